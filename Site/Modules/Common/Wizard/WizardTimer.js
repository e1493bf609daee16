/* The process step's timer (089 WizardTimerModel on WizardProcessForm.ascx): the job's guid and the
   interval, kept on the page between the timer's calls. */
var UIWizard = window.UIWizard || {};

UIWizard.timer = function (name) {
    var model = $.m(name), kept = { guid: null, interval: 0 };
    $.extend(model, {
        saveData: function (value) { kept.guid = value; },
        loadData: function () { return kept.guid; },
        saveTimeInterval: function (value) { kept.interval = value; },
        loadTimeInterval: function () { return kept.interval; }
    });
    return model;
};
