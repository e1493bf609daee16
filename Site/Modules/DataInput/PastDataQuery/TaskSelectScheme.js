/*
 * The past-data query's task selectors (078: TaskSelectClient, and the source and target selectors
 * SourTaskSelectClient, DesTaskSelectClient): the task selector's page side (TaskSelect.js) and the
 * formula schemes' list the server fills (089 TaskSelectExModel's AllSchemeList, option HTML).
 */
(function ($) {
    if (!$.m.taskSelector) {
        var self = $('script[src*="TaskSelectScheme.js"]').attr('src') || '/Modules/DataInput/PastDataQuery/TaskSelectScheme.js';
        $.loadScript(self.replace(/DataInput\/PastDataQuery\/TaskSelectScheme\.js.*$/, 'Entity/EntityTree/TaskSelect/TaskSelect.js'));
    }
    $.each(['TaskSelectClient', 'SourTaskSelectClient', 'DesTaskSelectClient'], function (i, name) {
        $.extend($.m(name), $.m.taskSelector, {
            onSetSchemeList: function (html) { this.fill('SchemeList', html).prop('multiple', false); }
        });
    });
})(jQuery);
