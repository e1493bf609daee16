/* The upload window (UpForm.ascx): what the provider setters of UpFormModel call. */
(function ($) {
    var model = $.m('UpFormModel');

    /* CloseWnd: the file went up; the window that shows this page closes. */
    model.CloseWindow = function () {
        var top = window.top;
        if (top !== window && top.jQuery && top.jQuery.ui && top.jQuery.ui.window) {
            top.jQuery.ui.window.close(null, top.jQuery(window.frameElement).closest('.ui-window'));
        } else {
            window.close();
        }
    };

    /* ShowMessage: the upload was refused; the message is shown and the window stays open. */
    model.CloseWindowWithMsg = function (message) {
        jAlert(message, '系统提示');
    };
})(jQuery);
