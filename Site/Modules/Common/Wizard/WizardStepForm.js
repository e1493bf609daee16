/* A wizard step (WizardStepForm.ascx): what the provider setters and getters of 089's StepForm call.
   Its number and other information are the options its address gave; its control loads in a frame. */
var UIWizard = window.UIWizard || {};

UIWizard.step = function (name) {
    var model = $.m(name);
    $.extend(model, {
        OnGetStepNum: function () { return parseInt(this.options.StepNum, 10) || 0; },
        OnGetOtherInfo: function () { return this.options.OtherInfo || ''; },
        OnWarning: function (value) { jAlert(value, '向导'); },
        /* The step's control (its CtrlUrl with StepNum and Domain). */
        OnReloadCtr: function (url) {
            $(this.elements).find('.wizard-step-ctrl').empty()
                .append($('<iframe frameborder="0" style="width:100%;height:340px;border:0"></iframe>').attr('src', url));
        }
    });
    return model;
};
