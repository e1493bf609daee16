/*
 * The task selector's own script (075 TaskSelect, 077 TaskPeriod, 078 PopWindow name it), for 092's task selection
 * model (client model TaskSelectClient): its lists and the choice it reads back are the methods every model has
 * (rol.model.js, the block of 092's models); the periods of the task the server sends (AllPeriodsOfTask) are kept here.
 */
(function ($) {
    $.m('TaskSelectClient').onAllPeriodsOfTask = function (value) { this.allPeriods = value; };
})(jQuery);
