/*
 * The past-data query's task selectors (078 TaskPeriod, PopWindow name it: TaskSelectClient, and the source and target
 * selectors SourTaskSelectClient, DesTaskSelectClient): as the task selector's (TaskSelect.js), and the formula schemes'
 * list the server fills (089 TaskSelectExModel's AllSchemeList, option HTML).
 */
(function ($) {
    $.each(['TaskSelectClient', 'SourTaskSelectClient', 'DesTaskSelectClient'], function (i, name) {
        $.extend($.m(name), {
            onAllPeriodsOfTask: function (value) { this.allPeriods = value; },
            onSetSchemeList: function (html) { this.selectList('SchemeList', html); }
        });
    });
})(jQuery);
