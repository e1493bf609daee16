/*
 * The task selector's page side (092 TaskSelectModel and the models built on it, client model TaskSelectClient, the
 * name the selector's element gives in its options): the lists the server fills (task groups, tasks, periods, data
 * areas: option HTML; "Loaded" keeps the list shown, "Empty" or " " empties it), the choice it reads back
 * (AllSelectInfo), and the commands its lists send (GroupChange, TaskChange).
 */
(function ($) {
    function fill(model, name, html, command) {
        if (html === 'Loaded') return;
        var list = model.fill(name, html === 'Empty' || $.trim(html || '') === '' ? '' : html).prop('multiple', false);
        if (command) {
            list.off('change.taskselect').on('change.taskselect', function () { model.command(command, $(this).val()); });
        }
    }

    function chosen(model, name) {
        var option = model.list(name).find('option:selected');
        return { value: option.val() || '', text: option.text(), tag: option.attr('tag') || '' };
    }

    var selector = {
        onSetTaskGroup: function (html) { fill(this, 'TaskGroup', html, 'GroupChange'); },
        onSetTask: function (html) { fill(this, 'Task', html, 'TaskChange'); },
        onSetPeriod: function (html) { fill(this, 'Period', html); },
        onSetDataArea: function (html) { fill(this, 'DataArea', html); },
        onAllPeriodsOfTask: function (value) { this.allPeriods = value; },
        /* The choice as the server reads it (a JSON object: TaskID a number, the period's tag its selected info). */
        onGetAllSelectInfo: function () {
            var task = chosen(this, 'Task'), period = chosen(this, 'Period'), area = chosen(this, 'DataArea');
            return JSON.stringify({
                TaskID: parseInt(task.value, 10) || 0, TaskTitle: task.text,
                PeriodID: period.value, PeriodTitle: period.text, PeriodSelectedInfo: period.tag,
                DataAreaID: area.value, DataAreaTitle: area.text
            });
        }
    };

    $.m.taskSelector = selector;
    $.extend($.m('TaskSelectClient'), selector);
})(jQuery);
