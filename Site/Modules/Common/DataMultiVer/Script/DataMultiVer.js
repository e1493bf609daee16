/* The data version windows (CompareDataVerSelect, ViewDataVerSelect, FieldDataCompare,
   FloatRegIncrmtDetail): what the provider getters of their models call. */
(function ($) {
    /* Whether the chosen version's data may be edited (the window's check box). */
    $.m('ViewDataVerSelectModel').onGetCanEditData = function () {
        return $(this.elements).find('input[name="CanEditData"]').is(':checked');
    };
})(jQuery);
