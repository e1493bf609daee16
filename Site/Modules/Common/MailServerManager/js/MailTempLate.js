/* The mail template window (MailTempLate.ascx): what the provider setters of MailTempLateFormModel call. */
(function ($) {
    var model = $.m('MailTempLateFormModel');

    /* ErrorTag: the template cannot be kept (no mail server yet); saving is turned off. */
    model.onError = function (message) {
        if (!message) return;
        $(model.elements).find('[command]').prop('disabled', true);
        jAlert(message, '系统提示');
    };

    /* Result: whether the template was saved. */
    model.ReciveResult = function (saved) {
        jAlert(saved ? '保存成功' : '保存失败', '系统提示');
    };
})(jQuery);
