/* The wizard's process step (WizardProcessForm.ascx): what the provider setters of 089's
   WizardProcessForm call. */
var UIWizard = window.UIWizard || {};

UIWizard.process = function (name) {
    var model = $.m(name);
    $.extend(model, {
        OnAlertMessage: function (value) { jAlert(value, '向导'); },
        OnUpdateProcess: function (value) { $(this.elements).find('.wizard-process-text').text(value); },
        OnHideProcess: function () { $(this.elements).hide(); }
    });
    return model;
};
