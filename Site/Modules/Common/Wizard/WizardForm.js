/* The wizard (WizardForm.ascx): what the provider setters and getters of 089's WizardForm call.
   The steps that InitStepTemp hands over (the WizardParam's StepParams) each stand in a frame of the
   wizard's element, one shown at a time; the process step (ProcessParam) in one more. */
var UIWizard = window.UIWizard || {};

/* Closes the window that shows this page (or the page itself). */
UIWizard.close = function () {
    var top = window.top;
    if (top !== window && top.jQuery && top.jQuery.ui && top.jQuery.ui.window) {
        top.jQuery.ui.window.close(null, top.jQuery(window.frameElement).closest('.ui-window'));
    } else {
        window.close();
    }
};

UIWizard.form = function (name) {
    var model = $.m(name);
    var state = { total: '0', current: null, updated: null, loaded: null, param: null, quitUrl: null, title: '' };

    function find(selector) { return $(model.elements).find(selector); }

    /* Shows step i (its frame loads the step's page the first time) and hides the others. */
    function show(i) {
        find('.wizard-step, .wizard-process').hide();
        var step = find('.wizard-step[step="' + i + '"]');
        var frame = step.find('iframe');
        if (!frame.attr('src') && state.param) frame.attr('src', state.param.StepParams[i].StepUrl);
        step.show();
    }

    /* [enabled, visible] of a command's button. */
    function button(command, status) {
        find('[command="' + command + '"]').prop('disabled', !status[0]).toggle(!!status[1]);
    }

    $.extend(model, {
        OnAlertMessage: function (value) { jAlert(value, state.title || '向导'); },
        OnCloseWizardForm: function () {
            if (state.quitUrl) window.location.href = state.quitUrl; else UIWizard.close();
        },
        OnSetQuitUrl: function (value) { state.quitUrl = value; },
        OnSetWizardName: function (value) { state.title = value; find('.wizard-title').text(value); },
        OnChangeWizardTitle: function (value) { find('.wizard-title').text(value); },
        OnSetNextTitle: function (value) { find('[command="OnNext"]').val(value); },
        OnChangeNextBtnStatus: function (value) { button('OnNext', value); },
        OnChangePrevBtnStatus: function (value) { button('OnPrev', value); },
        OnChangeFinishBtnStatus: function (value) { button('OnFinish', value); },
        OnChangeCancelBtnStatus: function (value) { button('OnCancel', value); },

        /* The steps' configuration (WizardParam JSON): a frame for each step, then the server loads the first
           (once the provider's later values, such as IsEachStepLoaded, have reached their setters). */
        OnInitStepTemp: function (value) {
            state.param = typeof value === 'string' ? JSON.parse(value) : value;
            var steps = find('.wizard-steps').empty();
            $.each(state.param.StepParams || [], function (i, step) {
                $('<div class="wizard-step"><iframe frameborder="0" style="width:100%;height:360px;border:0"></iframe></div>')
                    .attr('step', i).attr('title', step.StepTitle || '').hide().appendTo(steps);
            });
            setTimeout(function () { model.command('InitStepTempFinish'); }, 0);
        },
        /* [current, next] and [current, previous]: the step to show. */
        OnLoadNextStep: function (value) { show(value[1]); },
        OnLoadPrevStep: function (value) { show(value[1]); },
        /* The last step is done: its process page shows in place of the steps. */
        OnLoadProcessStep: function () {
            find('.wizard-step').hide();
            var process = find('.wizard-process');
            if (!process.find('iframe').length && state.param && state.param.ProcessParam) {
                $('<iframe frameborder="0" style="width:100%;height:360px;border:0"></iframe>')
                    .attr('src', state.param.ProcessParam.ProcessUrl).appendTo(process);
            }
            process.show();
        },
        OnHideProcessStep: function (value) { show(value[0]); },

        /* Values the server keeps on the page between its commands. */
        OnSetTotalStep: function (value) { state.total = value; },
        OnGetTotalStep: function () { return state.total; },
        OnSetCurrentStep: function (value) { state.current = value; },
        OnGetCurrentStep: function () { return state.current; },
        OnSetIsEachStepResultUpdate: function (value) { state.updated = value; },
        OnGetIsEachStepResultUpdate: function () { return state.updated; },
        OnSetIsEachStepLoaded: function (value) { state.loaded = value; },
        OnGetIsEachStepLoaded: function () { return state.loaded; }
    });
    return model;
};
