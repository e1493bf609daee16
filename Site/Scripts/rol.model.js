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
 *   The page's other models' values go with it (__MODELS), as the command may read them in its domain.
 *   A click on an element with a command attribute inside a model's element sends that command
 *   (its args attribute as the argument).
 * - $.ui.window.open(WebWindowDefine) / close(name), $.ui.status.refresh, $.loadScript, jAlert, jConfirm.
 * - When the page goes (pagehide) it posts __CLOSE, and the server takes the page's models out of their domain.
 */
(function ($) {
    var models = {}, served = false; /* served: the server defined models in this page */

    function Model(name) {
        this.name = name;
        this.provider = {};
        this.getters = {};
        this.setters = {};
        this.elements = [];
        this.options = {};
        this.entry = $();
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

        /* The values sent with a command: bound inputs (an input's text read as the type of the
           server's value: a list by commas, a number, a flag), then the getters' results (a text read so too). */
        values: function () {
            var values = {}, self = this;
            $.each(this.provider, function (prop, sample) {
                var input = self.inputs(prop);
                if (input.length) {
                    values[prop] = input.is(':checkbox') ? input.is(':checked')
                        : input.is(':radio') ? input.filter(':checked').val() : typed(sample, input.val());
                }
            });
            $.each(this.getters, function (prop, getter) {
                try { var value = getter.call(self); values[prop] = typeof value === 'string' ? typed(self.provider[prop], value) : value; } catch (e) { report(self.name + '.' + prop, e); }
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
                    __PROVIDER: JSON.stringify(this.values()),
                    __MODELS: JSON.stringify(others(this))
                }
            }).done(function (answer) {
                $.m.answer(answer);
            }).fail(function (xhr) {
                jAlert(xhr.status + ' ' + xhr.statusText, self.name);
            });
        },

        /* A passive model's first load (PassiveLoadData), asked for by the page with its getters' values (__LOAD)
           and the page's other models' (__MODELS), written before the load. */
        load: function () {
            var self = this;
            return $.ajax({
                url: window.location.href,
                type: 'POST',
                dataType: 'json',
                data: { __MODEL: this.name, __LOAD: '1', __PROVIDER: JSON.stringify(this.values()), __MODELS: JSON.stringify(others(this)) }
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

    /*
     * What the modules' server scripts call on their models (the [ModelScriptSetter] and
     * [ModelScriptGetter] scripts, where this is the model, and the domain's AfterScript), each in
     * its plainest form over the model's own elements. A list the server sends (option HTML, or
     * [value, text] pairs) goes into a select marked with the provider property's name, made in the
     * model's element.
     */
    $.extend(Model.prototype, {
        /* The select of a list the server fills (made when absent; not a bound input, so the command does not send it). */
        list: function (name) {
            var list = $(this.elements).find('select[data-list="' + name + '"]');
            if (!list.length && this.elements.length) {
                list = $('<select multiple="multiple"></select>').attr('data-list', name).appendTo(this.elements[0]);
            }
            return list;
        },

        /* Fills a list: option HTML, or an array of [value, text] (or "value:text") items. */
        fill: function (name, value) {
            var list = this.list(name).empty();
            if (typeof value === 'string') {
                list.html(value);
            } else {
                $.each(value || [], function (i, item) {
                    var pair = $.isArray(item) ? item : String(item).split(':');
                    $('<option/>').val(pair[0]).text(pair.length > 1 ? pair[1] : pair[0]).appendTo(list);
                });
            }
            return list;
        },

        /* Every value in a list, joined by commas. */
        all: function (name) {
            return $.map(this.list(name).find('option'), function (o) { return o.value; }).join(',');
        },

        /* The values chosen in a list, joined by commas. */
        chosen: function (name) {
            return $.map(this.list(name).find('option:selected'), function (o) { return o.value; }).join(',');
        },

        /* A text the server sends to be shown (a span of that name in the model's element). */
        show: function (name, text) {
            var span = $(this.elements).find('.ui-model-text[data-name="' + name + '"]');
            if (!span.length && this.elements.length) {
                span = $('<span class="ui-model-text"></span>').attr('data-name', name).appendTo(this.elements[0]);
            }
            span.text(text == null ? '' : String(text));
            return span;
        },

        /* Closes the window that shows this page (the top page's $.ui.window), else the browser window. */
        closePage: function () {
            var top = topUi();
            if (top && window.frameElement) {
                top.window.close(null, window.top.jQuery(window.frameElement).closest('.ui-window'));
            } else {
                window.close();
            }
        },

        /* Turns the model's command buttons off (or on). */
        disable: function (disabled, name) {
            $(this.elements).find(name ? '[command="' + name + '"]' : '[command]').prop('disabled', disabled !== false);
        },

        /* The answer's messages. */
        onShowMessage: function (value) { if (value) jAlert(value, '系统提示'); },
        onAlertMsg: function (value) { this.onShowMessage(value); },
        onAlertMessage: function (value) { this.onShowMessage(value); },
        OnAlertMessage: function (value) { this.onShowMessage(value); },
        AlertMsg: function (value) { this.onShowMessage(value); },
        alertMsg: function (value) { this.onShowMessage(value); },
        ShowMsg: function (value) { this.onShowMessage(value); },
        onWarning: function (value) { this.onShowMessage(value); },
        onExcuteMsg: function (value) { if (value) this.show('ExcuteMsg', value); },
        onParamMsg: function (value) { if (value) jAlert(value, '系统提示'); },

        /* The window closes; with a message, once it is read. */
        onCloseWindow: function () { this.closePage(); },
        OnCloseWindow: function () { this.closePage(); },
        closeWindow: function () { this.closePage(); },
        onClose: function () { this.closePage(); },
        CloseWindow: function () { this.closePage(); },
        onAlertWithClose: function (value) {
            var self = this;
            jAlert(value, '系统提示', function () { self.closePage(); });
        },
        ShowWarningAndClose: function (value) { this.onAlertWithClose(value); },

        /* A question; the answer yes sends the command the server names. */
        onOperateComfirm: function (operate) {
            var self = this;
            jConfirm(operate.showInfo, '系统提示', function (yes) {
                if (yes) self.command(operate.commandName, operate.commandArgs);
            });
        },
        /* [question, command]. */
        onComfirm: function (value) {
            if (value && value.length) this.onOperateComfirm({ showInfo: value[0], commandName: value[1], commandArgs: value[2] });
        },
        /* LTUploadOption: the reject option is carried out once confirmed. */
        onAlertConfirm: function (value) {
            this.onOperateComfirm({ showInfo: value, commandName: 'Confirmed' });
        },
        /* TargetDataArea: the target data area exists; going on starts the process again with it. */
        Confirms: function () {
            this.onOperateComfirm({ showInfo: '此数据分区已存在，是否继续？', commandName: 'ReStartProcess' });
        },
        /* EntityGroupSetting: ToDelete deletes once confirmed, ToCancel closes. */
        onConfirm: function (kind) {
            var self = this;
            jConfirm(kind === 'ToDelete' ? '确定删除吗？' : '修改尚未保存，确定关闭吗？', '系统提示', function (yes) {
                if (!yes) return;
                if (kind === 'ToDelete') self.command('Delete');
                else $('#Close').click();
            });
        },

        /* The page goes to an address (a download, the next page). */
        onRedirectUrl: function (url) { window.location.href = url; },
        onExport: function (url) { if (url) window.location.href = url; },

        /* The wait shown while a long command runs. */
        onOpenWaitWindow: function () { this.entry.showloadingbar(); },
        onCloseWaitWindow: function () { this.entry.hideloadingbar(); },
        HideLoadingBar: function () { this.entry.hideloadingbar(); },
        IsShowLoading: function () { this.entry.hideloadingbar(); },
        onHideProcess: function () { this.entry.hideloadingbar(); },

        /* A running job's progress. */
        onChangeProcessRate: function (value) { this.show('ProcessRate', value + '%'); },
        onSetCurrentStep: function (value) { this.show('CurrentStep', value); },
        onSetTotalStep: function (value) { this.show('TotalStep', value); },
        onSetStatus: function (value) { this.show('Status', value); },
        ShowProcess: function (value) { this.show('ShowProcess', value); },

        /* Texts the server sends. */
        onSetDWSelect: function (value) { this.show('DWSelect', value); },
        onSetFormSelect: function (value) { this.show('FormSelect', value); },
        onSetOpenState: function (value) { this.openState = value; this.show('OpenState', value); },
        onSetEntityCount: function (value) { this.show('EntityCount', value); },
        onSetPageInfo: function (info) {
            this.show('PageInfo', '第' + info.pageIndex + '/' + info.pageCount + '页，共' + info.itemCount + '条');
        },

        /* Lists the server fills, and what is chosen in them. */
        onSetSchemaList: function (value) { this.fill('SetSchemaList', value === 'emputy' ? '' : value); },
        /* A list the server fills and then adds to; the getter gives every id in it (GroupLinkScheme, SynchronizationScheme, TargetServer). */
        onBindGroups: function (value) { this.fill('Groups', value); },
        onBindSelectedGroups: function (value) { this.list('Groups').append(value); },
        onGetGroups: function () { return this.all('Groups'); },
        onInitTargetServer: function (value) { this.fill('Servers', value); },
        onBindSelectedServers: function (value) { this.list('Servers').append(value); },
        onGetExistServers: function () { return this.all('Servers'); },
        onBindServerList: function (value) { this.list('Servers').append(value); },
        onGetSelectedServers: function () { return this.all('Servers'); },
        /* GroupToScheme: the groups to choose from. */
        onBindGroupList: function (value) { this.fill('BindGroupList', value); },
        onGetSelectedGroups: function () { return this.chosen('BindGroupList'); },
        /* SchemeToGroup, MSDOnceTaskParameter: the schemes linked already, the schemes to choose from; the getter gives both. */
        onInitSelectedSchemes: function (value) { this.fill('SelectedSchemes', value); },
        onBindSchemeList: function (value) { this.fill('BindSchemeList', value); },
        onGetSelectedSchemes: function () {
            var ids = [], add = function (id) { if (id && $.inArray(id, ids) < 0) ids.push(id); };
            $.each(this.all('SelectedSchemes').split(','), function (i, id) { add(id); });
            $.each(this.chosen('BindSchemeList').split(','), function (i, id) { add(id); });
            return ids.join(',');
        },
        onBindDataAreas: function (value) { this.fill('BindDataAreas', value); },
        /* ServerManager: the server's root units, then the units added to them; the getter gives them all. */
        onInitRootEntityKeys: function (value) { this.fill('RootEntityKeys', value); },
        onBindRootEntityKeys: function (value) { this.list('RootEntityKeys').append(value); },
        onAddSelectItems: function (value) { this.fill('AddSelectItems', value); },
        onAppendSelectHtml: function (value) { this.list('AppendSelectHtml').append(value); },
        onAppendToTbody: function (value) {
            var body = $(this.elements).find('tbody').first();
            if (!body.length && this.elements.length) body = $('<table><tbody></tbody></table>').appendTo(this.elements[0]).find('tbody');
            body.append(value);
        },
        SetTasks: function (value) { this.fill('SetTasks', value); },
        SetPeriods: function (value) { this.fill('SetPeriods', value); },
        SetDataAreas: function (value) { this.fill('SetDataAreas', value); },
        /* "index~id:title;id:title" (MSDTaskPeriod) or "id:title;..." (TaskSelect): the indexed one chosen. */
        onSetAllTasks: function (value) { this.fillIndexed('AllTasks', value); },
        onSetAllSQs: function (value) { this.fillIndexed('AllSQs', value); },
        fillIndexed: function (name, value) {
            if (!value) return;
            var parts = String(value).split('~'), items = parts[parts.length - 1];
            var list = this.fill(name, items ? items.split(';') : []).prop('multiple', false);
            if (parts.length > 1) list.prop('selectedIndex', parseInt(parts[0], 10));
        },
        onGetTask: function () { return this.list('AllTasks').val(); },
        onGetPeriod: function () { return this.list('AllSQs').val(); },
        onSetPeriodMode: function (value) { this.periodMode = value; this.show('PeriodMode', value); },
        onGetPeriodMode: function () { return this.periodMode; },

        /* Values kept in the page for the model's getters to send back. */
        saveTimeInterval: function (value) { this.timeInterval = value; },
        loadTimeInterval: function () { return this.timeInterval; },
        saveData: function (value) { this.data = value; },
        loadData: function () { return this.data; },
        onSaveStepInfo: function (value) { this.stepInfo = value; },
        onInstanceGuid: function (value) { this.instanceGuid = value; },
        onReturnInstanceGuid: function () { return this.instanceGuid; },
        onSetPostState: function (value) { this.postState = value; },
        onGetPostState: function () { return this.postState; },
        onSetOperateType: function (value) { this.operateType = value; },
        onSetSchemeSetting: function (value) { this.schemeSetting = value; },
        onGetSchemeSetting: function () { return this.schemeSetting; },

        /* Buttons the server turns off or on. */
        DisabledButton: function (name, disabled) { this.disable(String(disabled) !== 'false', name); },
        UpdateItemState: function (name, enabled) { this.disable(!enabled, name); },
        onButtonStatus: function () { this.disable(true); },

        /* The value of a provider property in the page: its bound input, else what the server last sent. */
        value: function (prop) {
            var input = this.inputs(prop);
            return input.length ? typed(this.provider[prop], input.val()) : this.provider[prop];
        },

        /* DataAreaMergerSplit, RecodeEntitySet: the tab, the rows' count, the page (12 rows a page) and the checked rows. */
        setTabDiv: function (tab) { this.show('SelectedTab', tab === 'merger' ? '数据分区合并' : '数据分区分离'); },
        setTableBottom: function (texts) { this.show('DataTableBottom', (texts || []).join('，')); },
        SetTableButton: function (page) { this.show('PageButtonStatus', '第' + page + '页'); },
        SetPages: function (rows) {
            this.totalPages = Math.max(1, Math.ceil(rows / 12));
            this.show('TotalPages', '共' + this.totalPages + '页');
        },
        GetPages: function () { return this.totalPages || 1; },
        SetSelectedAll: function (value) { $('input.damscheckall').prop('checked', value === 'true'); },
        onGetCheckedItems: function () { return $.map($('input.chkcharacter:checked'), function (b) { return b.value; }); },
        GetSplitDataArea: function () { return $('.dataareaoption', this.entry).val(); },
        /* FormMergerSet: "1" when it is opened for forms, "0" for documents. */
        onSetMerger: function (value) { this.show('SetMergerStatus', value === '1' ? '表单' : '文档'); },
        /* EntityFormula: the scheme's formula and its period. */
        OnSetTaltalixSchemeFormula: function (formula) { this.inputs('TaltalixSchemeFormula').val(formula); },
        OnGetSchemeFormula: function () { return this.value('TaltalixSchemeFormula'); },
        OnGetPeriod: function () { return this.value('Period'); },
        /* ViewDataVerSelect: the data may be edited unless the page says otherwise. */
        onGetCanEditData: function () { return String(this.value('CanEditData')) !== 'false'; },

        /* DataImportConfig: "schema,user,password,ip,database,type" kept, and shown but for the password. */
        onSetConfigValue: function (value) {
            if (!value) return;
            var parts = String(value).split(','), self = this;
            this.config = parts;
            $.each(['Schema', 'UserName', 'PassWord', 'Ip', 'DataBase', 'DoDataType'], function (i, name) {
                if (name !== 'PassWord') self.show(name, parts[i]);
            });
        },
        /* DataImportExport, FileImport: the separator of the text file's columns. */
        onGetSplitSymbol: function () { return this.value('SplitSymbol') || ','; },

        /* The wizards (export, past-data query): the step's page, the title, the steps kept. */
        onSetCurrentUrl: function (url) { this.frame('CurrentUrl', url); },
        onSetOptionUrl: function (url) { this.frame('optionUrl', url); },
        onSetMainUrl: function (url) { this.frame('MainUrl', url); },
        frame: function (name, url) {
            var frame = $(this.elements).find('iframe[name="' + name + '"]');
            if (!frame.length && this.elements.length) {
                frame = $('<iframe frameborder="0" style="width:100%;height:300px"></iframe>').attr('name', name).appendTo(this.elements[0]);
            }
            frame.attr('src', url);
        },
        onSetDialogTitle: function (titles) { this.show('TitleArray', $.isArray(titles) ? titles.join(' - ') : titles); },
        onGetStep: function () { return this.step || this.value('Step') || 0; },
        onGetAllStepInfo: function () { return this.stepInfo ? [this.stepInfo] : []; },
        onIsStepStatusChanged: function () { return !!this.stepInfo; },

        /* LTUploadOption: [active index, the tasks' option HTML]. */
        SetOptions: function (value) {
            this.fill('TaskOptions', value[1] || '').prop('selectedIndex', parseInt(value[0], 10));
        },

        /* DataInuptTotal, DataInuptMean, DataInuptImport. */
        onInitTotalSetting: function (value) { this.fill('InitTotalSetting', value); },
        onInitShowSumOnly: function (value) { this.showSumOnly = value; this.show('InitShowSumOnly', value === 'True' ? '只显示合计' : ''); },
        onGetShowSumOnly: function () { return this.showSumOnly; },
        onSetAllValue: function (values) {
            var self = this;
            $.each(['MaxValue', 'MinValue', 'CountValue', 'TotalValue', 'MeanValue'], function (i, name) {
                self.inputs(name).val(values ? values[i] : '');
            });
        },
        ShowOrHideAppendMode: function (hidden) { this.inputs('AppendMode').closest('label').addBack().toggle(!hidden); },

        /* TaskSelectManager: the tasks' table rows. */
        onSetTaskSelectTableValue: function (html) {
            var body = $(this.elements).find('tbody').first();
            if (!body.length && this.elements.length) body = $('<table><tbody></tbody></table>').appendTo(this.elements[0]).find('tbody');
            body.html(html);
        },

        /* ImportExcelParaSetting. */
        onSetTask: function (html) { this.fill('Task', html).prop('multiple', false); },
        onSetDataArea: function (html) { this.fill('DataArea', html).prop('multiple', false); },
        onSetViaFtp: function (value) { this.inputs('ViaFtp').val(value); },
        onGetViaFtp: function () { return this.value('ViaFtp'); },
        onGetPlanTaskId: function () { return this.value('PlanTaskId'); },

        /* The multi-stage wizards: the tasks and units chosen, the scheme. */
        onSetTaskSelectResult: function (value) { this.show('TaskSelectResult', (value || []).join(',')); },
        onNoTaskSelectResult: function (value) { this.show('NoTaskSelectResult', (value || []).join(',')); },
        onSetSchemeSelectResult: function (id) { this.schemeId = id; },
        onGetSchemeid: function () { return this.schemeId; },
        onSetSchemeType: function (type) { this.show('SynType', type); },
        onSetSchemeIncrement: function (increment) { this.show('IsIncrement', increment ? '增量' : '全量'); },
        onGoNextStep: function (next) { if (next) this.step = (this.step || 0) + 1; },
        onGetOpenState: function () { return this.openState; },

        /* The past-data query's windows. */
        SetIsCivilPickUp: function (value) { this.show('IsCivilPickUp', value ? '民间采集' : ''); },
        SetSelectFormLink: function (value) { this.show('SelectFormLink', value); },
        onDBParamStr: function (value) { this.show('DBParamStr', value); },
        onSetResultForms: function (ids) { this.resultForms = ids; },
        onGetResult: function () { return this.resultForms || this.chosen('AddSelectItems'); },
        onCloseTree: function () { this.list('AddSelectItems').hide(); },
        InsertLogInfo: function (text) { this.log = (this.log ? this.log + '\n' : '') + text; this.show('LogInfo', this.log); },
        GetLogInfo: function () { return this.log; },
        /* FormContainer: the page is up; its forms are asked for (the model's OnInit command). */
        LoadForm: function () { this.command('OnInit'); },
        EfdcFormulaScheme: function (value) { this.show('SetEfdcFormula', (value || []).join(',')); },

        /* The data-entry studio: the process window, the form selector's tabs. */
        onNothingDown: function (value) { this.onShowMessage(value); },
        onSetGroupTabsShow: function () { $(this.elements).find('[name="GroupsHTML"]').show(); },
        onSetGroupTabsHide: function () { $(this.elements).find('[name="GroupsHTML"]').hide(); },
        onSetFormTabsShow: function () { $(this.elements).find('[name="FormsHTML"]').show(); },
        onSetFormTabsHide: function () { $(this.elements).find('[name="FormsHTML"]').hide(); },

        /* DataInuptImport: the file names no sheet the form knows; the user may choose one. */
        ConfirmToChooseTab: function (tabs) {
            this.onOperateComfirm({ showInfo: '导入文件中没有与表单对应的页签，是否选择页签？', commandName: 'OpenChooseTabWin', commandArgs: tabs });
        },
        /* ImportIniFiles: the import is done; the window closes. */
        CancelOnClick: function () { this.closePage(); },
        /* LTUploadOption: a task's check box (its label's click reaches the box too). */
        optoinclick: function (element) {
            if (element.type !== 'checkbox') return;
            this.command(element.checked ? 'Checked' : 'NonChecked', $(element).attr('taskid'));
        },

        /* ServerTaskConfig: the tasks' list; the periods' check boxes changed are kept for Save ("period&in&out&inUpload&outUpload,..."). */
        onInit: function (options, serverCode) {
            var self = this;
            this.serverCode = serverCode;
            this.fill('Task', options).prop('multiple', false).off('change.rol').on('change.rol', function () {
                self.command('TaskChanged', $(this).find('option:selected').attr('taskid'));
            });
        },
        onSelect: function (period) {
            var state = function (out) { return $('input[period="' + period + '"][out="' + out + '"]').is(':checked') ? '1' : '0'; };
            this.records = this.records || {};
            this.records[period] = [period, state('in'), state('out'), state('inUpload'), state('outUpload')].join('&');
            $(this.elements).find('[command="Save"]').attr('args', $.map(this.records, function (r) { return r; }).join(','));
        },
        ClearRecords: function () {
            this.records = {};
            $(this.elements).find('[command="Save"]').attr('args', '');
        },
        ResetCheckbox: function () { this.ClearRecords(); },

        /* BatchUploadAndSynch: the select-all box ("gid#tag&..." chosen or cleared), the run once confirmed. */
        onSelectN: function () {
            var all = $('input[selectall]').is(':checked');
            var rows = $('input[mark="table_select_multientity"]').prop('checked', all);
            this.command(all ? 'selectall' : 'clearall', $.map(rows, function (b) { return $(b).attr('gid') + '#' + $(b).attr('tag'); }).join('&'));
        },
        onBatchUploadAndSynConfirm: function () {
            this.onOperateComfirm({ showInfo: '确定对选中的单位批量上报及同步吗？', commandName: 'BatchUploadAndSynConfirm' });
        },

        /* A list property's value in the page (none chosen: an empty list). */
        array: function (prop) {
            var value = this.value(prop);
            return value == null || value === '' ? [] : $.isArray(value) ? value : String(value).split(',');
        },

        /* Getters: the page's value of their property (what the user typed into its input, else what the server sent). */
        onGetPartEntityKeys: function () { return this.array('SelEntityKeys'); },
        onGetEntityViewId: function () { return this.value('EntityViewId'); },
        /* UploadStatusQuerySet: 'e' the units, 'f' the forms chosen. */
        onGetSelectedItem: function (kind) { return kind === 'f' ? $.map(this.array('Forms'), Number) : this.array('Entitys'); },
        onGetEntitySelected: function () { return this.array('SelectEntity'); },
        GetTaskId: function () { return this.value('TaskId'); },
        OnGetTaskId: function () { return this.value('TaskId'); },
        GetWizardConfig: function () { return this.value('WizardConfig'); },
        OnGetWizardStepNum: function () { return this.value('StepNum'); },
        OnGetStepNum: function () { return this.value('StepNum'); },
        GetFormula: function () { return this.value('GetScheme'); },
        GetPeriodOptions: function () { return this.array('PeriodOptinons'); },
        OnCallFormTitle: function () { return this.value('CallFormChooseModule'); },
        OnGetCallFormChooseTitle: function () { return this.value('CallFormChooseTitle'); },
        OnGetIsGetFormByEx: function () { return this.value('IsGetFormByEx'); },
        OnGetIsGetFormsByOut: function () { return this.value('IsGetFormsByOut'); },
        OnGetResultType: function () { return this.value('GetResultType'); },
        onGetResultFormTitles: function () { return this.array('ResultFormTitles'); },
        onGetEntitySelectResult: function () { return this.array('EntityIds'); },
        /* The plan task of the page (its address's planTaskId, as the module reads it), else the model's. */
        onReturnPlanTaskId: function () {
            var id = this.value('PlanTaskID'), query = /[?&]planTaskId=([^&#]*)/i.exec(window.location.search);
            return id != null ? id : query ? decodeURIComponent(query[1]) : this.value('TaskId');
        },
        onGetRootEntityKeys: function () { return this.all('RootEntityKeys'); },
        /* SynchronizationHistory: mode, type, increment, state, target server; none typed: any ("0", "0", "0", "-1", no server). */
        onGetSelectedCondition: function () {
            var condition = this.array('GetSelectedCondition');
            return condition.length ? condition : ['0', '0', '0', '-1', ''];
        },
        onReturnEtlParamStr: function () { return this.value('EtlParamStr'); },
        onReturnRoParamStr: function () { return this.value('RoParamStr'); },
        onReturnBoolStr: function () { return this.value('BoolStr'); },
        onReturnCurUnit: function () { return this.value('CurUnit'); },
        onReturnDataAreaCode: function () { return this.value('DataAreaCode'); },
        onReturnDefaultTaskId: function () { return this.value('DefaultTaskId'); },
        onReturnEntityKeys: function () { return this.value('EntityKeys'); },
        onReturnIsUpload: function () { return this.value('IsUpload'); },
        onReturnPeriod: function () { return this.value('Period'); },

        /* A grid model (FloatRegionSchemeSetting's): its data goes to the server by its "save" command. */
        SaveData: function () { this.command('save'); },

        /* A grid's row check box (value: the row's Gid) and its check-all box: CheckOne "gid,1|0", CheckAll/ClearCheck "gid,gid...". */
        CheckIsAll: function (box) {
            this.command('CheckOne', box.value + ',' + (box.checked ? 1 : 0));
        },
        CheckAll: function (box) {
            var boxes = $(box).closest('table').find('input.chkcharacter').prop('checked', box.checked);
            this.command(box.checked ? 'CheckAll' : 'ClearCheck', $.map(boxes, function (b) { return b.value; }).join(','));
        },
        /* SplitFormOption: a row chosen. */
        OnRowSelected: function (gid) { this.command('SetCurrentRow', gid); },
        /* UploadPluginRejectComment: a row's comment shown. */
        ViewCommonInfor: function (gid) { this.command('ViewComment', gid); },

        /* A server tree changed (moved, removed, assigned): the page shows it anew. */
        onServerTreeOperateType: function () { window.location.reload(); },
        onAssignServer: function () { window.location.reload(); }
    });

    /*
     * A tree (090 TreeControl, entry ITreeModel): its data set (the Binds option's model, else the page's
     * data set named after the tree) is asked for each level's nodes (command GetScriptObjects with the
     * parent's key as ParentId; the answer calls onResultItems). The nodes are nested lists in the tree's
     * element; a click marks the node, loads its children once, and makes the tree model's SelectedItem
     * getter give the node as the server reads it ({Key, Title, Tag}).
     */
    Model.prototype.onResultItems = function (items) { this.resultItems = items; };

    function tree(model) {
        var binds = model.options.Binds || {}, stem = model.name.replace(/Model$/, ''), data = null;
        if (typeof binds === 'string') binds = (new Function('return ' + binds + ';'))();
        $.each(models, function (name, m) {
            if (!data && (binds.model ? name === binds.model : m.entryType === 'CaltaFen.ROL.UI.Controls.Data.IWebDataSetModel' && name.indexOf(stem) >= 0)) data = m;
        });
        model.treeShown = true;
        if (!data) return;
        function load(parent, list) {
            data.getters.ParentId = function () { return parent; };
            data.command('GetScriptObjects').done(function () {
                $.each(data.resultItems || [], function (i, item) {
                    if (item.Key == null) return;
                    var node = $('<li><span class="tree-node"></span></li>').appendTo(list);
                    node.children('span').text(item.Title).on('click', function () {
                        model.entry.find('.tree-node.selected').removeClass('selected');
                        $(this).addClass('selected');
                        model.getters.SelectedItem = function () { return { Key: item.Key, Title: item.Title, Tag: item.Tag }; };
                        if (item.HasChildren && !node.children('ul').length) load(item.Key, $('<ul></ul>').appendTo(node));
                    });
                });
            });
            delete data.getters.ParentId;
        }
        load('', $('<ul></ul>').appendTo(model.elements[0]));
    }

    /* The loading bar of an element (what the server scripts hide once a long command is done). */
    $.fn.showloadingbar = function () {
        return this.each(function () {
            if (!$(this).children('.ui-loadingbar').length) $('<div class="ui-loadingbar">请稍候…</div>').appendTo(this);
        });
    };
    $.fn.hideloadingbar = function () {
        return this.each(function () { $(this).find('.ui-loadingbar').addBack('.ui-loadingbar').remove(); });
    };

    /* An input's text as the type of the server's value for it. */
    function typed(sample, text) {
        if ($.isArray(sample)) return text ? String(text).split(',') : [];
        if (typeof sample === 'number') return text === '' || text == null || isNaN(text) ? null : Number(text);
        if (typeof sample === 'boolean') return /^(true|1)$/i.test(String(text));
        return text;
    }

    /* The values of the page's other models (what values() gives), which a command reads in its domain
       (077's managers and pickers read their tree model's chosen node). */
    function others(self) {
        var values = {};
        $.each(models, function (name, model) {
            if (model === self) return;
            var value = model.values();
            if (!$.isEmptyObject(value)) values[name] = value;
        });
        return values;
    }

    function report(where, e) {
        if (window.console) console.error(where, e);
    }

    $.m = function (name) {
        return models[name] || (models[name] = new Model(name));
    };

    $.m.define = function (name, def) {
        var model = $.m(name);
        served = true;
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
            model.entryType = $(this).attr('entry');
            model.options = options;
            model.elements.push(this);
            model.entry = $(model.elements);
            $(this).on('click', '[command]', function (event) {
                event.preventDefault();
                model.command($(this).attr('command'), $(this).attr('args'));
            });
        });
        $.each(models, function (name, model) {
            $.each(model.initial || {}, function (prop, value) { model.set(prop, value, true); });
            model.initial = null;
        });
        $.each(models, function (name, model) {
            if (model.entryType === 'CaltaFen.ROL.UI.Controls.ITreeModel' && !model.treeShown) tree(model);
            if (model.passive) { model.passive = false; model.load(); }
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

    /* The page goes (its window closed, the page left or closed): the server takes its models out of their domain (__CLOSE). */
    $(window).on('pagehide', function () {
        if (served && navigator.sendBeacon) navigator.sendBeacon(window.location.href, new URLSearchParams({ __CLOSE: '1' }));
    });
})(jQuery);

// What 095's query studio (ROQuery's global model Global, a QueryGlobalBase, and its
// QueryWorkspace) calls on its models.
(function ($) {
    // The models' prototype, which the runtime above keeps in its closure.
    $.extend(Object.getPrototypeOf($.m('__prototype')), {
        /* Whether the query may be edited: the model's command buttons go off when not. */
        __setCanEdit: function (value) { this.canEdit = !!value; this.disable(!value); },
        /* The condition fields the server gives are kept in the page and go back with each command. */
        __setConditionDrags: function (value) { this.conditionDrags = value || []; },
        __getConditionDrags: function () { return this.conditionDrags || []; },
        /* The ranking: its caption ("A-升序;B-降序") shown, its value ("12+;15-") kept for the server. */
        __SetMingCiClient: function (caption) { this.show('MingCi', caption); },
        __SetMingCiValue: function (value) { this.mingCi = value; },
        __GetMingCiValue: function () { return this.mingCi; },
        /* The condition formula: the server's (from the formula builder) goes into the condition input, the page's text goes back. */
        __SetCondition: function (condition) { this.condition = condition; this.inputs('ClientCondition').val(condition); },
        __GetCondition: function () {
            var input = this.inputs('ClientCondition');
            return input.length ? input.val() : this.condition;
        },
        /* The condition's syntax check: "0" valid, else the check's message. */
        __SetConditionValidation: function (value) { this.show('ConditionValidation', value === '0' ? '' : value); }
    });

    /* QueryWorkspace: a notice (HTML with <br />, its quotes escaped for a script string) shown at the top of the element. */
    $.fn.showInfo = function (info) {
        var html = String(info).replace(/\\'/g, "'");
        return this.each(function () {
            var box = $(this).children('.ui-info');
            if (!box.length) box = $('<div class="ui-info"></div>').prependTo(this);
            box.html(html);
        });
    };
})(jQuery);

// What 092's models call on their client models: the unit tree's tabs (075 DataInputOneEntityTree's
// DataInputOneEntityTreeModel), the task selection's lists (TaskSelectModel).
(function ($) {
    $.extend(Object.getPrototypeOf($.m('__prototype')), {
        /* The tree tab chosen (0 the unit tree, 1 the form tree): its tree's container is shown, the other's hidden. */
        onTreeTabChange: function (index) {
            index = parseInt(index, 10) || 0;
            $('#EntityTreeContainerDiv').toggle(index === 0);
            $('#FormTreeContainerDiv').toggle(index === 1);
            $('[id$="LeftTreeTab"] li').removeClass('selected').eq(index).addClass('selected');
        },
        /* One tree only (the form tree is off): the tab strip is hidden. */
        hiddenTab: function () { $('#TreeTabDiv, [id$="LeftTreeTab"]').hide(); },

        /* 092 TaskSelectModel (TaskSelectClient, in the element of 069/077 TaskPeriod whose opt names it): the task groups,
           tasks, periods and data areas come as option HTML ("Loaded": the list stays; "Empty" or blank: none); a group or
           task chosen asks for its tasks or periods (GroupChange with the group's name, TaskChange with the task's id). */
        onSetTaskGroup: function (html) { this.selectList('TaskGroup', html, 'GroupChange'); },
        onSetTask: function (html) { this.selectList('Task', html, 'TaskChange'); },
        onSetPeriod: function (html) { this.selectList('Period', html); },
        onSetDataArea: function (html) { this.selectList('DataArea', html); },
        selectList: function (name, html, command) {
            var self = this;
            if (html === 'Loaded') return;
            if (!this.elements.length) {
                $('[opt]').each(function () { if ($(this).attr('opt').indexOf("ModelName:'" + self.name + "'") >= 0) self.elements.push(this); });
                this.entry = $(this.elements);
            }
            var list = this.fill(name, html === 'Empty' ? '' : $.trim(html || '')).prop('multiple', false);
            if (command) list.off('change.rol').on('change.rol', function () { self.command(command, $(this).val()); });
        },
        /* What is chosen, as the model's Submit reads it (a period's tag is its selection info). */
        onGetAllSelectInfo: function () {
            var task = this.list('Task').find('option:selected'), period = this.list('Period').find('option:selected'),
                area = this.list('DataArea').find('option:selected');
            return JSON.stringify({ TaskID: parseInt(task.val(), 10) || 0, TaskTitle: task.text(), PeriodID: period.val() || '',
                PeriodTitle: period.text(), PeriodSelectedInfo: period.attr('tag') || '', DataAreaID: area.val() || '', DataAreaTitle: area.text() });
        }
    });
})(jQuery);

// What the past-data query's windows (078) and the wizards call on their models.
(function ($) {
    // The models' prototype, which the runtime above keeps in its closure.
    $.extend(Object.getPrototypeOf($.m('__prototype')), {
        /* The wizards' server check answered (GoOnDefault): the default run goes on (the wizard's onDefaultExec). */
        GoOnDefaultExec: function () { this.command('onDefaultExec'); },

        /* BatchEfdcPostDataQuery: the scheme chosen in the page's scheme tree (its TreeControl TabTree), and the options. */
        onGetSchemeId: function () {
            var tree = $.m('TabTree'), item = tree.getters.SelectedItem ? tree.getters.SelectedItem.call(tree) : null;
            return item ? item.Key : this.value('SchemeId');
        },
        onGetTaskId: function () { return this.value('TaskId'); },
        onGetContainerDoc: function () { return !!this.value('ContainerDoc'); },
        onGetIsBestrowData: function () { return !!this.value('IsBestrowData'); },
        onGetStartAccount: function () { return this.value('StartAccount'); },
        onGetEndAccount: function () { return this.value('EndAccount'); },
        onGetStartDateTime: function () { return this.value('StartDateTime'); },
        onGetEndDateTime: function () { return this.value('EndDateTime'); }
    });
})(jQuery);

// ROQuery's panels: the panel container (090 WebPanelContainerControl, entry IWebPanelContainerModel), as
// 095's QueryWorkspace fills it: the panels the server defines (AddPanelDefines, UpdatePanelDefines, DeletePanelsName
// by Name) are shown in the container's element, each its page (Url) in a frame, and kept for the getter
// AllPanelsDefine. A panel's page sends its container's values with its models' loads and commands, so that the
// block's first load finds its panel.
(function ($) {
    var entry = 'CaltaFen.ROL.UI.Controls.IWebPanelContainerModel';

    /* A panel's box: its title (unless IsTitleVisible is false), its page in a frame; the whole container when IsFullScreen. */
    function show(model, define) {
        var element = $(model.elements[0]).css({ position: 'relative' });
        var box = $('<div class="ui-panel"><div class="ui-panel-title"></div><iframe frameborder="0"></iframe></div>').attr('name', define.Name).data('define', define);
        box.children('.ui-panel-title').text(define.Title || (define.Tag && define.Tag.BlockName) || '').toggle(define.IsTitleVisible !== false);
        var height = define.IsFullScreen ? Math.max(define.Height, $(window).height() - element.offset().top - 10) : define.Height;
        box.css(define.IsFullScreen ? { width: '100%' } : { position: 'absolute', left: define.Left, top: define.Top, width: define.Width });
        element.css('min-height', Math.max(parseInt(element.css('min-height'), 10) || 0, define.IsFullScreen ? height : define.Top + define.Height));
        box.children('iframe').attr('data-container', model.name).css({ width: '100%', height: height, border: 0 }).attr('src', define.Url);
        return box;
    }

    function panel(model, name) {
        return $(model.elements).children('.ui-panel').filter(function () { return $(this).attr('name') === name; });
    }

    /* The server's panels, added or updated: a panel of that name shows its new definition anew (one unchanged stays). */
    function put(model, defines) {
        $.each(defines || [], function (i, define) {
            var box = panel(model, define.Name);
            if (box.length && JSON.stringify(box.data('define')) === JSON.stringify(define)) return;
            var shown = show(model, define);
            if (box.length) box.replaceWith(shown); else shown.appendTo(model.elements[0]);
        });
    }

    function join(model) {
        if (model.panels) return;
        model.panels = true;
        model.setters.AddPanelDefines = function (defines) { put(this, defines); };
        model.setters.UpdatePanelDefines = function (defines) { put(this, defines); };
        model.setters.DeletePanelsName = function (names) {
            var self = this;
            $.each(names || [], function (i, name) { panel(self, name).remove(); });
        };
        /* The panels the page shows, as the server defined them. */
        model.getters.AllPanelsDefine = function () {
            return $.map($(this.elements).children('.ui-panel'), function (box) { return $(box).data('define'); });
        };
    }

    /* The page's panel containers join before the runtime gives its models their first values. */
    var attach = $.m.attach;
    $.m.attach = function (root) {
        $(root || document).find('[entry="' + entry + '"]').addBack('[entry="' + entry + '"]').each(function () {
            var opt = {};
            try { opt = (new Function('return ' + ($(this).attr('opt') || '{}') + ';'))(); } catch (e) { /* the runtime reports it */ }
            join($.m((opt.options || {}).ModelName || this.id));
        });
        return attach.apply(this, arguments);
    };

    /* A panel's page: its container's model (in the page that shows the panel) goes with this page's models' requests. */
    try {
        var frame = window.frameElement, name = frame && frame.getAttribute('data-container');
        if (name && window.parent.jQuery && window.parent.jQuery.m) {
            var container = window.parent.jQuery.m(name);
            $.m(name).values = function () { return container.values(); };
        }
    } catch (e) { /* another origin */ }
})(jQuery);

// What the server scripts of the site's other module pages call on their models.
(function ($) {
    $.extend(Object.getPrototypeOf($.m('__prototype')), {
        /* 058 ManagerForm (the mail server page, the wizards): the units chosen, and the forms' count the server last gave. */
        onGetEntityCount: function () { return this.onGetEntitySelected().length; },
        onGetFormCount: function () { return parseInt(this.value('TotalFormCount'), 10) || 0; },

        /* 060 FieldChooseForm: the chosen items (each a choose item's JSON, the formula the server sets among them) and the
           flag of the button that opened the chooser, sent back with the choice. */
        onSetCurFormular: function (item) { $('<option/>').val(item).text(item).appendTo(this.list('SelectResult')); },
        onGetAllResult: function () { return $.map(this.list('SelectResult').find('option'), function (o) { return o.value; }); },
        onSetIdentifyFlag: function (flag) { this.identifyFlag = flag; },
        onGetIdentifyFlag: function () { return this.identifyFlag || this.value('IdentifyFlag'); },
        onCloseFieldWindow: function () { this.closePage(); },

        /* 060 PeriodWebForm, MultiSelectForm, FormulaFieldForm: the options to choose from; SelectFormGroup: the form groups. */
        onAddItems: function (html) { this.list('Items').append(html); },
        onAddSelItems: function (html) { this.list('SelItems').append(html); },

        /* 089 RejectReasonModel: the wrong formulas of the unit. */
        onSetErrorFmlsInfo: function (value) { this.show('ErrorFmlsInfo', value); },

        /* 060 FormulaInfoWebForm: the formula list (FormulaHtml: li items with name = index, errorMsg, sceneData, taskId,
           eType), the current one clicked; the getters read it, SetNextFml moves on to the next. */
        AddFormulaList: function (html) {
            var list = $(this.elements).find('ul[data-list="FormulaHtml"]');
            if (!list.length) list = $('<ul data-list="FormulaHtml"></ul>').appendTo(this.elements[0]);
            list.html(html).children('li').first().addClass('current');
            list.off('click.fml').on('click.fml', 'li', function () { $(this).addClass('current').siblings().removeClass('current'); });
        },
        formulas: function () { return $(this.elements).find('ul[data-list="FormulaHtml"] > li'); },
        currentFormula: function () { return this.formulas().filter('.current'); },
        GetCurrentFormula: function () { return this.currentFormula().text(); },
        onGetCurrentFormulaType: function () { return this.currentFormula().attr('eType'); },
        onGetCurrentSceneData: function () { return this.currentFormula().attr('sceneData'); },
        GetCurrentIndex: function () { return parseInt(this.currentFormula().attr('name'), 10) || 0; },
        GetAllFmlExprs: function () { return $.map(this.formulas(), function (li) { return $(li).text(); }); },
        GetAllDataItems: function () { return $.map(this.formulas(), function (li) { return $(li).attr('sceneData') || ''; }); },
        GetAllFmlType: function () { return $.map(this.formulas(), function (li) { return $(li).attr('eType'); }); },
        onSetNextFml: function () {
            var next = this.currentFormula().next('li');
            if (next.length) next.addClass('current').siblings().removeClass('current');
        },
        Warning: function (value) { this.onShowMessage(value); },
        /* The first formula's description and scene data, the description's caption, and what the server hides or turns on. */
        initErrMsg: function (value) { this.show('ErrMsg', value); },
        initFieldData: function (value) { this.show('FieldData', value); },
        ChangeErrorMsg: function (title) { this.show('ErrMsgTitle', title); },
        HideBtnUpDown: function () { $(this.elements).find('[command="OnUp"],[command="OnDown"]').hide(); },
        HideErrorMsg: function () { $(this.elements).find('.ui-model-text[data-name="ErrMsg"],.ui-model-text[data-name="ErrMsgTitle"]').hide(); },
        HideSceneData: function () { $(this.elements).find('.ui-model-text[data-name="FieldData"]').hide(); },
        onSetBtnUpEnable: function () { this.disable(false, 'OnUp'); },
        /* The group's expression type and whether new formulas are made, kept in the page. */
        onSetGroupExprType: function (type) { this.exprType = type; },
        onSetIsCreateNew: function (value) { this.isCreateNew = value; },

        /* 058 DataCalManager (ManagerForm): every step's information, kept in the page. */
        onSetAllStepInfoStr: function (value) { this.allStepInfo = value; },

        /* 069 UpForm: the upload's message, then the window closes. */
        CloseWindowWithMsg: function (value) { this.onAlertWithClose(value); }
    });
})(jQuery);
