/*
 * The browser's side of the UI.Model framework, on jQuery.
 * - $.m(name): the page's model of that instance name. The server defines each model of a page
 *   ($.m.define(name, {provider, getters, setters}), written by ModelUserControl); an element with
 *   the attributes entry (the client model it starts) and opt ("{options:{ModelName:..., Domains:...}}")
 *   joins the model its ModelName names.
 * - model.command(name, args): posts the command to the page (__MODEL, __COMMAND, __ARGS and
 *   __PROVIDER: the values of the inputs inside the model's elements named after provider
 *   properties, and what the [ModelScriptGetter] scripts return); the answer's changed provider
 *   values go to those inputs and their [ModelScriptSetter] scripts, then the domain's scripts run.
 *   A click on an element with a command attribute inside a model's element sends that command
 *   (its args attribute as the argument).
 * - $.ui.window.open(WebWindowDefine) / close(name), $.ui.status.refresh, $.loadScript, jAlert, jConfirm.
 */
(function ($) {
    var models = {};

    function Model(name) {
        this.name = name;
        this.provider = {};
        this.getters = {};
        this.setters = {};
        this.elements = [];
        this.options = {};
    }

    Model.prototype = {
        /* The inputs inside the model's elements bound to a provider property (by name). */
        inputs: function (prop) {
            return $(this.elements).find('[name="' + prop + '"]').filter('input,select,textarea');
        },

        /* A provider value from the server: bound inputs take it, then the property's setter runs. */
        set: function (prop, value, initial) {
            this.provider[prop] = value;
            this.inputs(prop).each(function () {
                if (this.type === 'checkbox' || this.type === 'radio') {
                    this.checked = this.type === 'checkbox' ? !!value : this.value == value;
                } else {
                    $(this).val(value == null ? '' : value);
                }
            });
            var setter = this.setters[prop];
            if (setter && (!initial || value)) {
                try { setter.call(this, value); } catch (e) { report(this.name + '.' + prop, e); }
            }
        },

        /* The values sent with a command: bound inputs, then the getters' results. */
        values: function () {
            var values = {}, self = this;
            $.each(this.provider, function (prop) {
                var input = self.inputs(prop);
                if (input.length) {
                    values[prop] = input.is(':checkbox') ? input.is(':checked')
                        : input.is(':radio') ? input.filter(':checked').val() : input.val();
                }
            });
            $.each(this.getters, function (prop, getter) {
                try { values[prop] = getter.call(self); } catch (e) { report(self.name + '.' + prop, e); }
            });
            return values;
        },

        command: function (name, args) {
            var self = this;
            return $.ajax({
                url: window.location.href,
                type: 'POST',
                dataType: 'json',
                data: {
                    __MODEL: this.name,
                    __COMMAND: name,
                    __ARGS: args == null ? '' : (typeof args === 'string' ? args : JSON.stringify(args)),
                    __PROVIDER: JSON.stringify(this.values())
                }
            }).done(function (answer) {
                $.m.answer(answer);
            }).fail(function (xhr) {
                jAlert(xhr.status + ' ' + xhr.statusText, self.name);
            });
        },

        /* What the server's scripts ask of any model: show a message. */
        onAlert: function (value) {
            if (value) jAlert(value, '系统提示');
        }
    };

    function report(where, e) {
        if (window.console) console.error(where, e);
    }

    $.m = function (name) {
        return models[name] || (models[name] = new Model(name));
    };

    $.m.define = function (name, def) {
        var model = $.m(name);
        $.extend(model.getters, def.getters);
        $.extend(model.setters, def.setters);
        model.initial = def.provider || {};
        $.each(model.initial, function (prop, value) { model.provider[prop] = value; });
        return model;
    };

    /* Applies a command's answer: {models: {name: {prop: value}}, script: "..."}. */
    $.m.answer = function (answer) {
        $.each(answer.models || {}, function (name, values) {
            var model = $.m(name);
            $.each(values, function (prop, value) { model.set(prop, value, false); });
        });
        if (answer.script) $.globalEval(answer.script);
    };

    /* Joins the elements with entry/opt to their models and gives them their first values. */
    $.m.attach = function (root) {
        $(root || document).find('[entry]').addBack('[entry]').each(function () {
            var opt = {};
            try { opt = (new Function('return ' + ($(this).attr('opt') || '{}') + ';'))(); } catch (e) { report('opt', e); }
            var options = opt.options || {};
            var model = $.m(options.ModelName || this.id);
            /* the element: the models' scripts look inside it ($('.x', this.entry)) */
            model.entry = this;
            model.options = options;
            model.elements.push(this);
            $(this).on('click', '[command]', function (event) {
                event.preventDefault();
                model.command($(this).attr('command'), $(this).attr('args'));
            });
        });
        $.each(models, function (name, model) {
            $.each(model.initial || {}, function (prop, value) { model.set(prop, value, true); });
            model.initial = null;
        });
    };

    $.loadScript = function (url) {
        $.ajax({ url: url, dataType: 'script', async: false, cache: true });
    };

    /* Windows live in the top page, so that a page inside a window opens and closes them there. */
    function topUi() {
        try {
            if (window.top !== window && window.top.jQuery && window.top.jQuery.ui && window.top.jQuery.ui.window) {
                return window.top.jQuery.ui;
            }
        } catch (e) { /* another origin */ }
        return null;
    }

    $.ui = $.ui || {};
    $.ui.window = {
        open: function (def) {
            var top = topUi();
            if (top) return top.window.open(def);
            var url = def.Url || '';
            if (def.UrlParams) url += (url.indexOf('?') < 0 ? '?' : '&') + $.param(def.UrlParams);
            var box = $('<div class="ui-window"><div class="ui-window-title"><span></span><a class="ui-window-close" href="javascript:;">×</a></div>'
                + '<iframe frameborder="0"></iframe></div>');
            box.attr('name', def.Name || '').find('span').text(def.Title || '');
            var width = def.FullScreen ? $(window).width() - 20 : (def.Width || 600);
            var height = def.FullScreen ? $(window).height() - 40 : (def.Height || 400);
            box.css({ position: 'fixed', left: Math.max(0, ($(window).width() - width) / 2), top: def.FullScreen ? 5 : 40,
                width: width, background: '#fff', border: '1px solid #678', zIndex: 1000 });
            box.find('iframe').attr('src', url).css({ width: '100%', height: height, border: 0 });
            box.find('.ui-window-close').on('click', function () { $.ui.window.close(def.Name, box); });
            if (def.Modal) {
                box.data('mask', $('<div class="ui-window-mask"></div>').css({ position: 'fixed', left: 0, top: 0, right: 0, bottom: 0,
                    background: 'rgba(0,0,0,.2)', zIndex: 999 }).appendTo(document.body));
            }
            box.appendTo(document.body);
            return box;
        },
        close: function (name, box) {
            var top = topUi();
            if (top) return top.window.close(name, box);
            box = box || $('.ui-window').filter(function () { return $(this).attr('name') === name; });
            box.each(function () {
                var mask = $(this).data('mask');
                if (mask) mask.remove();
            }).remove();
        }
    };

    $.ui.status = {
        refresh: function (text, details) {
            if (text != null) $('.ui-status').text(text);
            $('.ui-status-details').text((details || []).join(' '));
        }
    };

    function dialog(message, title, buttons, callback) {
        var box = $('<div class="ui-alert" role="dialog"><div class="ui-alert-title"></div><div class="ui-alert-message"></div><div class="ui-alert-buttons"></div></div>');
        box.find('.ui-alert-title').text(title || '');
        box.find('.ui-alert-message').text(message == null ? '' : String(message));
        box.css({ position: 'fixed', left: '35%', top: 80, minWidth: 240, background: '#fff', border: '1px solid #678', padding: 8, zIndex: 2000 });
        $.each(buttons, function (i, button) {
            $('<input type="button"/>').val(button.text).on('click', function () {
                box.remove();
                if (callback) callback(button.result);
            }).appendTo(box.find('.ui-alert-buttons'));
        });
        box.appendTo(document.body);
        return box;
    }

    window.jAlert = function (message, title, callback) {
        return dialog(message, title, [{ text: '确定', result: true }], callback);
    };

    window.jConfirm = function (message, title, callback) {
        return dialog(message, title, [{ text: '确定', result: true }, { text: '取消', result: false }], callback);
    };

    $(function () { $.m.attach(document); });
})(jQuery);
