/* The mail server window (MailServerManager.ascx): what the provider setters of MailServerManagerFormModel call. */
(function ($) {
    var model = $.m('MailServerManagerFormModel');

    /* SuccessTag: the test mail went out and the settings were saved. */
    model.onSuccess = function (saved) {
        if (saved) jAlert('邮件服务器设置成功！', '系统提示');
    };

    /* ErrorTag: the test mail could not be sent, or the settings could not be saved. */
    model.onError = function (message) {
        if (message) jAlert(message, '系统提示');
    };
})(jQuery);
