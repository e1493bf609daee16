/* The wizard's step of chosen units (089 CustomEntityStep, the model "CustomEntityStep" of
   WizardStepForm.ascx): the keys of the units checked in its element (inputs named EntityKeys). */
(function ($) {
    $.m('CustomEntityStep').OnGetEntitySelectKeys = function () {
        return $(this.elements).find('input[name="EntityKeys"]:checked').map(function () { return this.value; }).get();
    };
})(jQuery);
