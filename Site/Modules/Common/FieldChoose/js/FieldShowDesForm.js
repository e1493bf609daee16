/* The field description form (FieldShowDesForm.ascx): what the provider setters of FieldTableShowForm call. */
(function ($) {
    var model = $.m('FieldTableShowForm');

    /* ShowTaskSelect: the cell's task list is shown. */
    model.onSetShowTaskSelect = function (show) {
        $(model.elements).find('select.taskselect').toggle(!!show);
    };

    /* TaskOptions: the tasks of that list, each a script object {ID:..., Title:"..."}, the chosen one first. */
    model.onSetTaskOptions = function (options) {
        var select = $(model.elements).find('select.taskselect').empty();
        $.each(options || [], function (i, option) {
            var task = (new Function('return ' + option + ';'))();
            $('<option/>').val(task.ID).text(task.Title).appendTo(select);
        });
    };
})(jQuery);
