/*
 * Runs a web form for managing subsystems and subjects. On the first request it checks the
 * configured management mode and default task, saves the page and module codes in
 * Domain.UserState, and opens either a view-link dialog or the init dialog. Every later client
 * action arrives in Command, which branches on Provider.CommandName. Branches that change data
 * write each change to an EnumOperationHistoryManager and to the log, collect user messages in
 * errorMessage, ask the active tab's WebDataSet to reload, and start a background
 * CommonMethod.MSDRun thread before queuing one alert. The task code is always the first '|' field
 * of Domain.UserState["TaskInfo"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 子系统及科目管理窗体
    /// </summary>
    [ModelAttribute()]
    public class SubSysAndSubjectManager : WebForm<ISubSysAndSubjectManagerProvider>, IWebForm, ICommand
    {
        #region 定义

        /// <summary>
        /// Shared by every branch for task, form and data-region lookups. It is obtained once per
        /// form instance from a fresh factory instance.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        #endregion

        #region 构造函数

        /// <summary>
        /// Passes name and scope straight to the base WebForm. The form keeps no state of its own
        /// beyond the view controller field.
        /// </summary>
        public SubSysAndSubjectManager(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        #endregion

        #region 方法

        #region 窗体加载

        /// <summary>
        /// Only the first request does any setup here. On postbacks the method returns without
        /// doing anything, so all user actions must go through Command.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            #region 是否首次加载

            // Setup runs once. It reads configuration, stops early on any configuration problem,
            // and otherwise opens exactly one dialog.
            if (!IsPostBack)
            {
                #region 加载页面配置信息

                try
                {
                    ConfigureManager configureManager = new ConfigureManager();
                    // The mode is read again by several Command branches. Mode 0 fixes the table
                    // to tab model 2, while mode 1 follows the selected tab index.
                    int mode = configureManager.GetManageMode(Provider.PageCode, Provider.ModuleCode);
                    int defaultTask = configureManager.GetDefaultTask(Provider.PageCode, Provider.ModuleCode);
                    // Any mode other than 0 or 1 queues an alert whose callback sets CommandName
                    // to CloseWindow and calls Command, so the close branch runs when the user
                    // dismisses the message.
                    if (mode != 0 && mode != 1)
                    {
                        Domain.AfterScript +=
                            ("jAlert('当前模块的管理模式配置错误，请至门户管理中重新配置！', '系统提示', function(){var _this=$.m('SubSysAndSubjectManager');_this.CommandName='CloseWindow';_this.Command();});");
                        
                        // Returning here means the page and module codes are not stored and no
                        // dialog opens.
                        return;
                    }

                    // This check treats -1 as a default task that is not configured. It shows the
                    // same close-on-dismiss alert as the mode check.
                    if (defaultTask == -1)
                    {
                        Domain.AfterScript +=
                            ("jAlert('当前模块的默认任务配置错误，请至门户管理中重新配置！', '系统提示', function(){var _this=$.m('SubSysAndSubjectManager');_this.CommandName='CloseWindow';_this.Command();});");
                        return;
                    }

                    // Stored so that later requests and the dialogs opened below can read which
                    // page and module this form serves. This only happens after both configuration
                    // checks pass.
                    Domain.UserState["PageCode"] =
                        Provider.PageCode;
                    Domain.UserState["ModuleCode"] =
                        Provider.ModuleCode;
                }
                catch (Exception ex)
                {
                    // The exception text goes through ToScriptText because it is placed inside a
                    // single-quoted script literal. The callback closes the window, the same as
                    // for a configuration error.
                    Domain.AfterScript +=
                        ("jAlert('" + ToScriptText(ex.Message) +
                         "', '系统提示', function(){var _this=$.m('SubSysAndSubjectManager');_this.CommandName='CloseWindow';_this.Command();});");
                    
                    return;
                }

                #endregion

                #region 如果没有配置枚举视图关联关系，则打开关联对话框

                // Both enum links must be present before the init dialog is offered. If either is
                // empty, the link dialog opens instead and this request ends without opening the
                // init dialog.
                if (!HasLinkToEnum())
                {
                    WebWindowDefine syswd = new WebWindowDefine("关联视图",
                                                                ResolveControlUrl(
                                                                    "~/Modules/SubSysAndSubjectManager/LinkToEnum.ascx"),
                                                                true);
                    syswd.Name = "LinkToEnum";
                    syswd.Width = 300;
                    syswd.Height = 250;
                    // Asks the client to open the link control in a 300×250 window named
                    // LinkToEnum.
                    SendMessage(new MSGWindowOpen(syswd));
                    return;
                }

                #endregion

                // With the enum links in place, the InitPage control opens in a 300×150 window.
                // The ChangeInitInfo command reopens the same control later.
                WebWindowDefine wd = new WebWindowDefine("省份选择",
                                                         ResolveControlUrl(
                                                             "~/Modules/SubSysAndSubjectManager/InitPage.ascx"), true);
                wd.Name = "InitPage";
                wd.Width = 300;
                wd.Height = 150;
                // This is the last step of first-load setup. There is no further work after the
                // dialog request is sent.
                SendMessage(new MSGWindowOpen(wd));
            }

            #endregion 
        }
        #endregion

        #region 是否配置枚举视图关联
        /// <summary>
        /// Reads the link codes from a new ConfigureManager on every call, so there is no caching
        /// between requests. It returns true only when both the "SubSystem" and "Subject" entries
        /// are non-empty.
        /// </summary>
        private static bool HasLinkToEnum()
        {
            ConfigureManager configureManager = new ConfigureManager();
            Dictionary<string, string> idList = configureManager.GetLinkEnumCode();
            
            // The dictionary indexer is used directly, so a key that is absent throws instead of
            // counting as unlinked. An empty or null value returns false.
            if (!string.IsNullOrEmpty(idList["SubSystem"]) && !string.IsNullOrEmpty(idList["Subject"]))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region 获取当前时期
        /// <summary>
        /// 获取当前任务的默认时期
        /// </summary>
        /// <returns></returns>
        private string GetCurrentPeriod()
        {
            // Takes the task code from the first '|'-separated field of TaskInfo. For example,
            // "T01|x" gives "T01". It then looks up the task definition through the shared
            // controller.
            string taskInfo = Domain.UserState["TaskInfo"].ToString();
            string taskCode = taskInfo.Split('|')[0];
            TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);
            // The period type of the task's FromPeriod decides which default period CommonMethod
            // returns. This becomes the "current period" used in the history-apply checks.
            return CommonMethod.GetDefaultPeriod(new com.miletra.period.PeriodWrapper(task.FromPeriod).Type);
        }
        #endregion

        #region 提示文本编码
        /// <summary>
        /// Prepares text for use inside a single-quoted script literal that the alert shows as
        /// HTML.
        /// </summary>
        private static string ToScriptText(string text)
        {
            // HTML-encoding first stops markup in the message from rendering. JavaScript-string
            // encoding second keeps quotes and backslashes from ending the literal.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(text));
        }
        #endregion

        #region 接收Controller的消息

        /// <summary>
        /// Handles every client command by comparing Provider.CommandName against fixed names. An
        /// unknown name falls through every branch and does nothing. Data-changing branches always
        /// end in a finally block that starts the sync thread and shows errorMessage.
        /// </summary>
        public override void Command()
        {
            IContext context = Context;
            // The current user's ID from the ROL context. Every log entry written below uses it.
            int taskPersonId = Nep.Context.GetRolContext(context).UserID;
            // Collects HTML lines, each ending in <br />, across a whole batch. The finally blocks
            // show the lines together in one alert.
            string errorMessage = string.Empty;

            // Loads the table for the tree node the user clicked and enables or disables a toolbar
            // item depending on the node kind.
            if (Provider.CommandName == "FormTreeSelect")
            {
                #region 树形选择
                try
                {
                    // A null selection gives an error alert and nothing is loaded.
                    HtmlTreeItem item = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                    if (item == null)
                    {
                        Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                        
                        return;
                    }

                    // Mode 0 always uses tab model 2 regardless of the selected index. Mode 1 maps
                    // the selected index through GetTabItemModel.
                    int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                    int mode = new ConfigureManager().GetManageMode(Provider.PageCode, Provider.ModuleCode);
                    string tabItemId = mode == 0
                                           ? new CommonMethod().GetTabItemModel(2)
                                           : new CommonMethod().GetTabItemModel(selectedIndex);
                    // Tree keys have the form "<kind>_<id>". For example, "F_12" is a form with ID
                    // 12, so isForm is true only when the prefix is "F".
                    bool isForm = item.Key.Split('_')[0].Equals("F");
                    bool isDataSetForm = false;
                    if (isForm)
                    {
                        // Only forms of type SUBJECTINFOFORM are scanned. For any other node,
                        // isDataSetForm stays false.
                        FormDefine form = _runTimeViewController.QueryFormById(int.Parse(item.Key.Split('_')[1]));
                        if (form.FormType == FormType.SUBJECTINFOFORM)
                        {
                            // 找到数据区域为档次判断
                            IList<DataRegionDefine> lstRegion = _runTimeViewController.GetAllRegionsInForm(form.ID);
                            // The scan stops at the first region of kind DATA_REGION_DSSUBSYSITEM.
                            // One such region is enough to mark the form as a dataset form.
                            foreach (DataRegionDefine region in lstRegion)
                            {
                                if (region.RegionKind == DataRegionKind.DATA_REGION_DSSUBSYSITEM)
                                {
                                    isDataSetForm = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The third argument depends on the table. The subsystem info table is
                    // filtered by the keyword, and every other table by the period year as a
                    // string.
                    SendMessage(new LoadTableDataMsg(tabItemId, item.Key,
                        tabItemId.Equals("SubSysInfoTable")
                                ? Provider.GetFilterKeyWord
                                : Provider.GetPeriodYear.ToString()));

                    // On the subject table the toolbar item follows isForm. On any other table it
                    // follows isDataSetForm.
                    SendMessage(
                        new ItemStateUpdateMsg("ManagerToolBar", "FormTreeSelect",
                                               tabItemId.Equals("SubjectInfoTable") ? isForm : isDataSetForm));
                }
                catch (Exception ex)
                {
                    // If any lookup or parse fails, the user sees the message and no load or
                    // toolbar message is sent.
                    Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                }
                #endregion
            }

            #region 树形双击弹出指标对话框

            else if (Provider.CommandName == "TreeDBClicked")
            {
                #region 树形双击
                try
                {
                    #region 判断管理模式

                    // Double-click only works in mode 0. In mode 1 the branch returns without a
                    // message.
                    int manageMode =
                        new ConfigureManager().GetManageMode(Provider.PageCode, Provider.ModuleCode);

                    if (manageMode != 0)
                    {
                        return;
                    }

                    #endregion

                    #region 判断当前Tab

                    int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                    // manageMode is always 0 at this point, so the tab model is always
                    // GetTabItemModel(2).
                    string tabItemId = manageMode == 0
                                           ? new CommonMethod().GetTabItemModel(2)
                                           : new CommonMethod().GetTabItemModel(selectedIndex);

                    // The field chooser opens only for the subject info table. Any other tab
                    // returns silently.
                    if (!tabItemId.Equals("SubjectInfoTable"))
                    {
                        return;
                    }

                    #endregion

                    #region 获取树形选择节点

                    HtmlTreeItem item = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                    if (item == null)
                    {
                        Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                        return;
                    }

                    // Takes the number after '_' without checking the prefix. "F_12" gives 12, and
                    // a non-numeric part throws into the catch below.
                    int formId = int.Parse(item.Key.Split('_')[1]);

                    #endregion

                    #region 获取当前任务

                    // Same task lookup as GetCurrentPeriod. The task ID scopes the field chooser.
                    string taskInfo = Domain.UserState["TaskInfo"].ToString();
                    string taskCode = taskInfo.Split('|')[0];
                    TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                    #endregion

                    // Builds the chooser parameters. The list is limited to this task and form,
                    // shows only indicator (ZB_FIELD) fields, disables tree clicks, and returns
                    // results as data-link fields.
                    FieldAccessArray fa = new FieldAccessArray(null, task.ID, formId, "SelectFields");
                    fa.TaskIdList = new List<int> { task.ID };
                    fa.SetShowFormList(new List<int> { formId });
                    fa.SetDesignatedFieldType(FieldType.ZB_FIELD);
                    fa.SetCanClickTree(false);
                    fa.SetResultIsDataLinkField(true);
                    // The explicit conversion to a dictionary is what gets stored. The chooser
                    // opened below is handed its parameters through UserState under this key.
                    Domain.UserState["FieldResultParam"] = (Dictionary<string, object>)fa;
                    // The chooser URL is built from this domain's ID.
                    string url = FieldAccessArray.GetFieldChooseUrl(Domain.Id);
                    WebWindowDefine wd = new WebWindowDefine("科目指标选择", ResolveControlUrl(url), true);
                    wd.Name = "FieldChoose";
                    wd.Resizable = true;
                    // The chooser opens resizable and full screen, unlike the fixed-size dialogs
                    // used elsewhere.
                    wd.FullScreen = true;
                    SendMessage(new MSGWindowOpen(wd));
                }
                catch (Exception ex)
                {
                    Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                }
                #endregion
            }

            #endregion

            #region 分页跳转

            else if (Provider.CommandName == "LoadTableDataByPage")
            {
                // Moves the current table to another page using the same mode and tab resolution
                // as tree selection.
                int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                int mode = new ConfigureManager().GetManageMode(Provider.PageCode, Provider.ModuleCode);
                string tabItemId = mode == 0
                                       ? new CommonMethod().GetTabItemModel(2)
                                       : new CommonMethod().GetTabItemModel(selectedIndex);

                // CommandArgs must be an integer page number, because int.Parse throws on anything
                // else. This branch has no try block.
                SendMessage(new PageMsg(tabItemId, int.Parse(Provider.CommandArgs)));
            }

            #endregion

            #region 改变年份，刷新数据

            else if (Provider.CommandName == "PerioYearChange")
            {
                #region 获取树形选择节点
                // Reloads the current table after the year changes, for the same tree node.
                HtmlTreeItem item = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                if (item == null)
                {
                    Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                    return;
                }

                #endregion

                #region 判断当前Tab级管理模式
                int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                int mode = new ConfigureManager().GetManageMode(Provider.PageCode, Provider.ModuleCode);
                string tabItemId = mode == 0
                                       ? new CommonMethod().GetTabItemModel(2)
                                       : new CommonMethod().GetTabItemModel(selectedIndex);
                #endregion

                // Reads the year from this form type's model found in the domain, not from
                // Provider directly.
                int year = Domain.FindModel<SubSysAndSubjectManager>().Provider.GetPeriodYear;

                // For the subsystem table the filter argument is null, so the year change drops
                // any keyword. Other tables receive the year.
                SendMessage(new LoadTableDataMsg(tabItemId, item.Key,
                                                 tabItemId.Equals("SubSysInfoTable")
                                                     ? null
                                                     : year.ToString()));
            }

            #endregion

            #region 修改初始化信息

            else if (Provider.CommandName == "ChangeInitInfo")
            {
                // Reopens the InitPage dialog shown on first load.
                WebWindowDefine wd = new WebWindowDefine("省份选择",
                                                         ResolveControlUrl(
                                                             "~/Modules/SubSysAndSubjectManager/InitPage.ascx"), true);
                wd.Name = "InitPage";
                wd.Width = 300;
                wd.Height = 150;
                // Unlike the first-load dialog, this one has a close button.
                wd.Buttons = "close";
                SendMessage(new MSGWindowOpen(wd));
            }

            #endregion

            else
            {
                #region 删除子系统
                if (Provider.CommandName == "DeleteSubSystem")
                {
                    try
                    {
                        // All the managers are created per request. The history manager is bound
                        // to the domain so changes can be synced by MSDRun.
                        ISubSystemManager subSystemManager = new SubSystemManager(context);
                        IApplyStateManager applyStateManager = new ApplyStateManager();
                        ApplyManager applyManager = new ApplyManager();
                        EnumOperationHistoryManager historyManager =
                            new EnumOperationHistoryManager(Domain);

                        // IDs arrive joined by '&'. For example, "A&B" is two subsystems.
                        string[] subSysIdList = Provider.CommandArgs.Split('&');

                        #region 统计所有被选记录条数
                        // allItemCount is the number of requested IDs. The success message appears
                        // only when oprSucCount reaches the same number.
                        int allItemCount = subSysIdList.Length;
                        int oprSucCount = 0;
                        #endregion

                        foreach (string id in subSysIdList)
                        {
                            #region 判断子系统是否被应用
                            // A subsystem with no apply state is deleted at once and recorded in
                            // history and the log, then the loop moves to the next ID.
                            if (!applyStateManager.IsApplyStateExist(id, ApplyKind.SubSystem))
                            {
                                subSystemManager.DeleteSubSystem(id);
                                historyManager.InsertEnumItem(MSDOperateType.Delete, id, string.Empty,
                                                              ApplyKind.SubSystem);
                                oprSucCount++;
                                context.LogOutsideTransaction(
                                    LogUtils.NewLogInfo(LogKind.DELETE, "删除子系统", "子系统编码：" + id, taskPersonId,
                                                        "子系统及科目管理"));
                                continue;
                            }

                            // Set to false only by the upload check below. A history hit skips the
                            // ID with continue instead.
                            bool canDelete = true;
                            // Any use in a period judged historical against the current period
                            // blocks deletion. The message is added and nothing is removed for
                            // this ID.
                            if (applyStateManager.IsApplyInHistory(id, ApplyKind.SubSystem, GetCurrentPeriod()))
                            {
                                errorMessage += "子系统【" + HttpUtility.HtmlEncode(id) + "】在历史时期中已被应用，不允许删除！<br />";
                                continue;
                            }

                            // The same apply-state list is used twice: first to check uploads,
                            // then to undo every application.
                            IList<ApplyStateDefine> lstApplyState = applyStateManager.QueryApplyState(id, ApplyKind.SubSystem);

                            // The first period whose form is already uploaded blocks the whole
                            // subsystem. One message names that period, and the loop stops.
                            foreach (ApplyStateDefine applyState in lstApplyState)
                            {
                                bool isUploaded = new CommonMethod().IsFormUploaded(applyManager, context, id, applyState.Period);
                                if (isUploaded)
                                {
                                    errorMessage += ("子系统【" + HttpUtility.HtmlEncode(id) + "】在时期【" + HttpUtility.HtmlEncode(applyState.Period) + "】已被应用且表单已" + StaticName.Upload + "，不允许删除！<br />");
                                    canDelete = false;
                                    break;
                                }
                            }

                            if (!canDelete)
                            {
                                continue;
                            }

                            #region 删除时同时反应用

                            // Each application is undone before the subsystem row is removed. For
                            // every period, the applied data is deleted first and then the
                            // apply-state row, and history is recorded for both.
                            foreach (ApplyStateDefine applyState in lstApplyState)
                            {
                                // Deletes the subsystem's data for the period and records it as a
                                // data delete in history.
                                applyManager.DeleteApplyData(context, id, applyState.Period);
                                historyManager.InsertDataDeleteItem(MSDOperateType.Delete, id, applyState.Period);

                                // The state row is removed after its data. The history entry
                                // stores the full state definition, so the sync can reproduce the
                                // removal.
                                applyStateManager.DeleteApplyState(id, ApplyKind.SubSystem, applyState.Period);
                                historyManager.InsertApplyState(MSDOperateType.Delete, applyState);
                                context.LogOutsideTransaction(
                                    LogUtils.NewLogInfo(LogKind.DELETE, "删除子系统应用数据", "子系统编码：" + id + "/时期：" + applyState.Period,
                                                        taskPersonId, "子系统及科目管理"));
                            }
                            // Reached only after all of its periods were unapplied. It counts as
                            // one success, just like the direct deletion above.
                            subSystemManager.DeleteSubSystem(id);
                            historyManager.InsertEnumItem(MSDOperateType.Delete, id, string.Empty, ApplyKind.SubSystem);
                            oprSucCount++;
                            context.LogOutsideTransaction(
                                LogUtils.NewLogInfo(LogKind.DELETE, "删除子系统", "子系统编码：" + id, taskPersonId,
                                                    "子系统及科目管理"));

                            #endregion

                            #endregion
                        }
                        
                        #region 刷新列表
                        // The tab here comes from the selected index alone, without the
                        // management-mode check used in the tree and subject branches.
                        int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                        string tabItemId = new CommonMethod().GetTabItemModel(selectedIndex);
                        ((IResultScriptModelProvider)
                         Domain.GetModel<WebDataSet>(tabItemId + "DataSet").
                                Provider).EvalScript = new WebDataSet.Reload();
                        #endregion

                        #region 提示
                        // A partial success shows only the per-item error lines and no success
                        // line.
                        if (oprSucCount == allItemCount)
                        {
                            errorMessage += "删除成功！<br />";
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // On an exception, the loading bar is hidden and the message is shown. The
                        // finally block still queues its own alert as well.
                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        // Starts CommonMethod.MSDRun with {Domain, context} as its single object
                        // parameter, and the request does not wait for it. Because it sits in
                        // finally, the thread starts after errors and early returns too.
                        Thread msdThread = new Thread(new CommonMethod().MSDRun);
                        object[] objs = {Domain, context};
                        msdThread.Start(objs);

                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        // The sync notice is added only when IsMsdEntity holds for this domain.
                        if (CommonMethod.IsMsdEntity(Domain))
                        {
                            errorMessage += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
                        }
                        
                        // errorMessage already holds HTML-encoded values and deliberate <br />
                        // tags. It is therefore only JavaScript-string encoded here, which keeps
                        // the line breaks working.
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(errorMessage) + "', '系统提示', null);";
                    }
                }

                #endregion

                #region 删除科目
                else if (Provider.CommandName == "DeleteSubject")
                {
                    try
                    {
                        #region 取当前时期
                        // The current period is worked out once here for the unapply comparison.
                        // The history checks below call GetCurrentPeriod, which repeats the same
                        // lookup.
                        string taskInfo = Domain.UserState["TaskInfo"].ToString();
                        string taskCode = taskInfo.Split('|')[0];
                        TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                        string currentPeriod = CommonMethod.GetDefaultPeriod(
                            new com.miletra.period.PeriodWrapper(task.FromPeriod).Type);
                        #endregion

                        ISubjectManager subjectManager = new SubjectManager(context);
                        IApplyStateManager applyStateManager = new ApplyStateManager();
                        ISubjectInfoManager subjectInfoManager = new SubjectInfoManager();
                        ApplyManager applyManager = new ApplyManager();
                        EnumOperationHistoryManager historyManager =
                            new EnumOperationHistoryManager(Domain);
                        // Each '&'-separated entry is a numeric subject-info ID, not a subject
                        // code.
                        string[] removeId = Provider.CommandArgs.Split('&');

                        int allItemCount = 0;

                        int oprSucCount = 0;

                        // allItemCount grows for every ID, including IDs that are blocked later.
                        foreach (string id in removeId)
                        {
                            allItemCount++;
                            // One ID is turned into a code expression, and every subject matching
                            // it is fetched. A single ID can therefore cover several subjects, all
                            // deleted or kept together.
                            string codeExpression =
                                new CommonMethod().GetCodeExpression(int.Parse(id));

                            // If the list is empty, both subject loops are skipped, and only the
                            // subject-info record below is deleted.
                            IList<SubjectDefine> lstSubject =
                                subjectManager.GetSubjectsByField(codeExpression);

                            // This first pass only checks. If any subject under the ID is blocked,
                            // none of them is deleted.
                            bool canDelete = true;
                            // The loop carries on through every subject after a block, so the user
                            // sees every reason at once rather than only the first.
                            foreach (SubjectDefine subject in lstSubject)
                            {
                                // A use in a historical period blocks the subject. continue moves
                                // to the next subject, which skips its upload check.
                                if (applyStateManager.IsApplyInHistory(subject.Code, ApplyKind.Subject, GetCurrentPeriod()))
                                {
                                    canDelete = false;
                                    errorMessage += "科目【" + HttpUtility.HtmlEncode(subject.Code) + "】在历史时期中已被应用，不允许删除！<br />";
                                    continue;
                                }

                                IList<ApplyStateDefine> lstApplyState =
                                    applyStateManager.QueryApplyState(subject.Code, ApplyKind.Subject);

                                // The first uploaded period blocks this subject. break ends only
                                // the period loop, not the subject loop.
                                foreach (ApplyStateDefine applyState in lstApplyState)
                                {
                                    bool isUploaded = new CommonMethod().IsFormUploaded(applyManager, context,
                                                                                        subject.Code, applyState.Period);
                                    if (isUploaded)
                                    {
                                        canDelete = false;
                                        errorMessage += ("科目【" + HttpUtility.HtmlEncode(subject.Title) + "(" + HttpUtility.HtmlEncode(subject.Code) + ")】在时期【" +
                                                         HttpUtility.HtmlEncode(applyState.Period) + "】已被应用且表单已" + StaticName.Upload +
                                                         "，不允许删除！<br />");
                                        break;
                                    }
                                }
                            }

                            // The whole ID is skipped, including its subject-info record, and it
                            // does not count as a success.
                            if (!canDelete)
                            {
                                continue;
                            }

                            // This second pass deletes. A subject with no apply state is removed
                            // directly, with history and a log entry.
                            foreach (SubjectDefine subject in lstSubject)
                            {
                                // A subject with apply states first has some of them undone and
                                // then is deleted in the same way.
                                if (!applyStateManager.IsApplyStateExist(subject.Code, ApplyKind.Subject))
                                {
                                    subjectManager.DeleteSubject(subject.Code);
                                    historyManager.InsertEnumItem(MSDOperateType.Delete, subject.Code, string.Empty,
                                                                  ApplyKind.Subject);
                                    context.LogOutsideTransaction(
                                        LogUtils.NewLogInfo(LogKind.DELETE, "删除科目", "科目编码：" + subject.Code, taskPersonId,
                                                            "子系统及科目管理"));
                                    continue;
                                }

                                IList<ApplyStateDefine> applyStates =
                                    applyStateManager.QueryApplyState(subject.Code, ApplyKind.Subject);

                                foreach (ApplyStateDefine applyState in applyStates)
                                {
                                    // CompareTo(...) <= 0 selects states whose period is the
                                    // current period or later. Only those are unapplied and
                                    // removed here, and earlier states are left untouched by this
                                    // loop.
                                    if (new com.miletra.period.PeriodWrapper(currentPeriod).
                                            CompareTo((new com.miletra.period.PeriodWrapper(applyState.Period))) <= 0)
                                    {
                                        applyManager.UnapplySubject(context, subject.Code,
                                                                    applyState.Period);
                                        historyManager.InsertEnumItem(MSDOperateType.UnApply, subject.Code,
                                                                      applyState.Period, ApplyKind.Subject);
                                        historyManager.InsertApplyState(MSDOperateType.Delete, applyState);
                                        applyStateManager.DeleteApplyState(subject.Code, ApplyKind.Subject,
                                                                           applyState.Period);
                                        context.LogOutsideTransaction(
                                            LogUtils.NewLogInfo(LogKind.DELETE, "取消科目应用",
                                                                "科目编码：" + subject.Code + "/时期：" + applyState.Period,
                                                                taskPersonId,
                                                                "子系统及科目管理"));
                                    }
                                }
                                // The subject is deleted after its current and future applications
                                // are undone.
                                subjectManager.DeleteSubject(subject.Code);
                                historyManager.InsertEnumItem(MSDOperateType.Delete, subject.Code, string.Empty,
                                                              ApplyKind.Subject);
                                context.LogOutsideTransaction(
                                    LogUtils.NewLogInfo(LogKind.DELETE, "删除科目", "科目编码：" + subject.Code, taskPersonId,
                                                        "子系统及科目管理"));
                            }

                            // The ID counts as a success once all its subjects are handled, before
                            // the info record is removed.
                            oprSucCount++;
                            // The definition is read before deletion so the history entry can
                            // carry it.
                            SubjectInfoDefine define = subjectInfoManager.QuerySubjectInfo(int.Parse(id));
                            historyManager.InsertSubjectInfo(MSDOperateType.Delete, define);
                            // Removes the subject-info record itself, after its history entry has
                            // been written.
                            subjectInfoManager.DeleteSubjectInfo(int.Parse(id));
                            context.LogOutsideTransaction(
                                LogUtils.NewLogInfo(LogKind.DELETE,
                                                    "删除科目指标", "数据链接：" + id, taskPersonId,
                                                    "子系统及科目管理"));
                        }

                        // Refreshes the table using the same mode-based tab choice as tree
                        // selection.
                        int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                        int mode =
                            new ConfigureManager().GetManageMode(Provider.PageCode, Provider.ModuleCode);
                        string tabItemId = mode == 0
                                               ? new CommonMethod().GetTabItemModel(2)
                                               : new CommonMethod().GetTabItemModel(selectedIndex);
                        ((IResultScriptModelProvider)
                         Domain.GetModel<WebDataSet>(tabItemId + "DataSet").
                                Provider).EvalScript = new WebDataSet.Reload();

                        // As with subsystems, any blocked ID suppresses the success line.
                        if (oprSucCount == allItemCount)
                        {
                            errorMessage += "删除成功！<br />";
                        }
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        Thread msdThread = new Thread(new CommonMethod().MSDRun);
                        object[] objs = {Domain, context};
                        msdThread.Start(objs);

                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        if (CommonMethod.IsMsdEntity(Domain))
                        {
                            errorMessage += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
                        }
                        
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(errorMessage) + "', '系统提示', null);";
                        
                    }
                }

                #endregion

                #region 子系统应用
                else if (Provider.CommandName == "ApplySubSystem")
                {
                    try
                    {
                        // Each entry is "id|months". For example, "S1|1,3,12" gives ID S1 with
                        // months 1, 3 and 12. An entry without '|' throws into the catch.
                        string[] subSysMsg = Provider.GetSelectedItems;
                        int applyYear = Provider.GetPeriodYear;

                        if (string.IsNullOrEmpty(applyYear.ToString()))
                        {
                            Domain.AfterScript +=
                                "jAlert('应用年份获取出错！', '系统提示', null);";
                            return;
                        }
                        // The task ID goes into new apply states. The current period bounds which
                        // months can change.
                        string taskInfo = Domain.UserState["TaskInfo"].ToString();
                        string taskCode = taskInfo.Split('|')[0];
                        TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                        string currentPeriod = CommonMethod.GetDefaultPeriod(
                            new com.miletra.period.PeriodWrapper(task.FromPeriod).Type);
                        // A year before the current year is refused with no message. The return
                        // still passes through finally, so the thread starts and an empty alert is
                        // queued.
                        if (new com.miletra.period.PeriodWrapper(currentPeriod).Year > applyYear)
                        {
                            return;
                        }

                        IApplyStateManager applyStateManager = new ApplyStateManager();
                        EnumOperationHistoryManager historyManager =
                            new EnumOperationHistoryManager(Domain);
                        ApplyManager applyManager =
                            new ApplyManager();

                        // Lists months blocked by an upload, joined by '、', across all selected
                        // subsystems.
                        string impossibleMonth = string.Empty;

                        foreach (string msg in subSysMsg)
                        {
                            // The month list is compared as strings, so "03" would not match month
                            // 3.
                            string id = msg.Split('|')[0];
                            List<string> selectedMonth = msg.Split('|')[1].Split(',').ToList();

                            // Every month 1–12 is visited, whether or not it was selected.
                            // Unselected months with an applied state are unapplied.
                            for (int i = 1; i <= 12; i++)
                            {
                                if (new com.miletra.period.PeriodWrapper(currentPeriod).Year == applyYear
                                    && i < new com.miletra.period.PeriodWrapper(currentPeriod).Period)
                                {
                                    continue;
                                }

                                // Builds the period for month i of the apply year. This string is
                                // the key for apply state and upload checks.
                                string period = new com.miletra.period.PeriodWrapper(applyYear, 4, i).ToString();

                                // A month whose form is uploaded is never changed in either
                                // direction. The month is recorded and skipped.
                                bool isUploaded = new CommonMethod().IsFormUploaded(applyManager, context, id, period);
                                if (isUploaded)
                                {
                                    // Dedupes across subsystems. If two subsystems are both
                                    // uploaded in month 3, "3、" is added only once.
                                    if (!impossibleMonth.TrimEnd('、').Split('、').ToList().Contains(i.ToString()))
                                    {
                                        impossibleMonth += (i + "、");
                                    }

                                    continue;
                                }

                                // For subsystems, an apply-state row can exist while IsApplied is
                                // false. Both flags decide the action below.
                                bool isExist = applyStateManager.IsApplyStateExist(id, ApplyKind.SubSystem, period);

                                bool isApplied = false;
                                // The row is queried only when it exists, so an absent state never
                                // reads IsApplied.
                                if (isExist && applyStateManager.QueryApplyState(id, ApplyKind.SubSystem, period).IsApplied)
                                {
                                    isApplied = true;
                                }

                                // For a selected month, a subsystem is applied when it has no
                                // state or an unapplied state. An already applied month is left
                                // alone.
                                if (selectedMonth.Contains(i.ToString()))
                                {
                                    if (!isExist || !isApplied)
                                    {
                                        applyManager.ApplySubSystem(context, id, period);
                                        historyManager.InsertEnumItem(MSDOperateType.Apply, id, period, ApplyKind.SubSystem);

                                        // A missing state gets a new row with IsApplied true. An
                                        // existing unapplied row is updated in place instead.
                                        if (!isExist)
                                        {
                                            ApplyStateDefine applyState = new ApplyStateDefine
                                            {
                                                Code = id,
                                                ApplyKind = ApplyKind.SubSystem,
                                                TaskId = task.ID,
                                                Period = period,
                                                IsApplied = true
                                            };
                                            applyStateManager.AddApplyState(applyState);
                                            historyManager.InsertApplyState(MSDOperateType.Add, applyState);
                                        }
                                        else
                                        {
                                            ApplyStateDefine applyState =
                                                applyStateManager.QueryApplyState(id, ApplyKind.SubSystem, period);
                                            applyState.IsApplied = true;
                                            applyStateManager.UpdateApplyState(applyState);
                                            historyManager.InsertApplyState(MSDOperateType.Edit, applyState);
                                        }

                                        context.LogOutsideTransaction(
                                            LogUtils.NewLogInfo(LogKind.DELETE, "子系统应用",
                                                                "子系统编码：" + id + "/时期：" + period,
                                                                taskPersonId,
                                                                "子系统及科目管理"));
                                    }
                                }
                                else if (applyStateManager.IsApplyStateExist(id, ApplyKind.SubSystem, period))
                                {
                                    // Only an applied state is unapplied. An existing unapplied
                                    // row for an unselected month is left as is.
                                    if (isExist && isApplied)
                                    {
                                        applyManager.UnapplySubSystem(context, id, period);
                                        historyManager.InsertEnumItem(MSDOperateType.UnApply, id, period, ApplyKind.SubSystem);

                                        ApplyStateDefine applyState =
                                            applyStateManager.QueryApplyState(id, ApplyKind.SubSystem, period);
                                        // The row is kept with IsApplied false rather than
                                        // deleted, unlike the subject branch.
                                        applyState.IsApplied = false;
                                        applyStateManager.UpdateApplyState(applyState);
                                        historyManager.InsertApplyState(MSDOperateType.Edit, applyState);

                                        context.LogOutsideTransaction(
                                            LogUtils.NewLogInfo(LogKind.DELETE, "取消子系统应用",
                                                                "子系统编码：" + id + "/时期：" + period,
                                                                taskPersonId,
                                                                "子系统及科目管理"));
                                    }
                                }
                            }
                        }

                        // Refreshes using the selected index alone, like DeleteSubSystem.
                        int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                        string tabItemId = new CommonMethod().GetTabItemModel(selectedIndex);
                        ((IResultScriptModelProvider)
                         Domain.GetModel<WebDataSet>(tabItemId + "DataSet").
                                Provider).EvalScript = new WebDataSet.Reload();

                        // Any blocked month replaces the success line with one line listing the
                        // months. For example, blocks in 3 and 5 give "3、5".
                        if (string.IsNullOrEmpty(impossibleMonth))
                        {
                            errorMessage += "应用成功！<br />";
                        }
                        else
                        {
                            errorMessage += "当前表单在【" + impossibleMonth.TrimEnd('、') + "】月份已" + StaticName.Upload + "，对应时期的应用或取消应用失败！<br />";
                        }
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        Thread msdThread = new Thread(new CommonMethod().MSDRun);
                        object[] objs = { Domain, context };
                        msdThread.Start(objs);

                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        if (CommonMethod.IsMsdEntity(Domain))
                        {
                            errorMessage += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
                        }
                        
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(errorMessage) + "', '系统提示', null);";
                    }
                }

                #endregion

                #region 科目应用
                else if (Provider.CommandName == "ApplySubject")
                {
                    try
                    {
                        // Uses the same "id|months" entry format and month walk as ApplySubSystem.
                        string[] subjectMsg = Provider.GetSelectedItems;
                        int applyYear = Provider.GetPeriodYear;
                        if (string.IsNullOrEmpty(applyYear.ToString()))
                        {
                            Domain.AfterScript +=
                                "jAlert('应用年份获取出错！', '系统提示', null);";
                            return;
                        }
                        string taskInfo = Domain.UserState["TaskInfo"].ToString();
                        string taskCode = taskInfo.Split('|')[0];
                        TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                        string currentPeriod = CommonMethod.GetDefaultPeriod(
                            new com.miletra.period.PeriodWrapper(task.FromPeriod).Type);
                        // Years before the current one are refused silently, with the same finally
                        // behaviour as the subsystem branch.
                        if (new com.miletra.period.PeriodWrapper(currentPeriod).Year > applyYear)
                        {
                            return;
                        }
                        IApplyStateManager applyStateManager = new ApplyStateManager();
                        EnumOperationHistoryManager historyManager =
                            new EnumOperationHistoryManager(Domain);
                        ApplyManager applyManager =
                            new ApplyManager();

                        string impossibleMonth = string.Empty;
                        foreach (string msg in subjectMsg)
                        {
                            string id = msg.Split('|')[0];
                            // Months are compared as strings, exactly as in the subsystem branch.
                            List<string> selectedMonth = msg.Split('|')[1].Split(',').ToList();

                            for (int i = 1; i <= 12; i++)
                            {
                                if (new com.miletra.period.PeriodWrapper(currentPeriod).Year == applyYear
                                    &&
                                    i < new com.miletra.period.PeriodWrapper(currentPeriod).Period)
                                {
                                    continue;
                                }

                                string period = new com.miletra.period.PeriodWrapper(applyYear, 4, i).ToString();

                                bool isUploaded = new CommonMethod().IsFormUploaded(applyManager, context, id, period);
                                if (isUploaded)
                                {
                                    if (!impossibleMonth.TrimEnd('、').Split('、').ToList().Contains(i.ToString()))
                                    {
                                        impossibleMonth += (i + "、");
                                    }

                                    continue;
                                }

                                // For subjects, the existence of a state row alone means the
                                // subject is applied. No IsApplied flag is consulted.
                                bool isExist = applyStateManager.IsApplyStateExist(id, ApplyKind.Subject, period);

                                // A selected month with an existing row is left unchanged. Only a
                                // missing row leads to applying.
                                if (selectedMonth.Contains(i.ToString()))
                                {
                                    // Applies the subject, then adds a state row with IsApplied
                                    // true, recording both in history.
                                    if (!isExist)
                                    {
                                        applyManager.ApplySubject(context, id, period);
                                        historyManager.InsertEnumItem(MSDOperateType.Apply, id, period, ApplyKind.Subject);

                                        ApplyStateDefine applyState = new ApplyStateDefine
                                        {
                                            Code = id,
                                            ApplyKind = ApplyKind.Subject,
                                            TaskId = task.ID,
                                            Period = period,
                                            IsApplied = true
                                        };
                                        applyStateManager.AddApplyState(applyState);
                                        historyManager.InsertApplyState(MSDOperateType.Add, applyState);

                                        context.LogOutsideTransaction(
                                            LogUtils.NewLogInfo(LogKind.DELETE, "科目应用", "科目编码：" + id + "/时期：" + applyState.Period,
                                                                taskPersonId, "子系统及科目管理"));
                                    }
                                }
                                else if (applyStateManager.IsApplyStateExist(id, ApplyKind.Subject, period))
                                {
                                    // An unselected month with a row is unapplied and its row
                                    // deleted.
                                    if (isExist)
                                    {
                                        applyManager.UnapplySubject(context, id, period);
                                        historyManager.InsertEnumItem(MSDOperateType.UnApply, id, period, ApplyKind.Subject);

                                        ApplyStateDefine applyState =
                                            applyStateManager.QueryApplyState(id, ApplyKind.Subject, period);
                                        // History is written before the row is deleted, so the
                                        // recorded state is the one being removed.
                                        historyManager.InsertApplyState(MSDOperateType.Delete, applyState);

                                        applyStateManager.DeleteApplyState(id, ApplyKind.Subject, period);

                                        context.LogOutsideTransaction(
                                            LogUtils.NewLogInfo(LogKind.DELETE, "取消科目应用", "科目编码：" + id + "/时期：" + period,
                                                                taskPersonId,
                                                                "子系统及科目管理"));
                                    }
                                }
                            }
                        }

                        // Refreshes using the selected index alone.
                        int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                        string tabItemId = new CommonMethod().GetTabItemModel(selectedIndex);
                        ((IResultScriptModelProvider)
                         Domain.GetModel<WebDataSet>(tabItemId + "DataSet").
                                Provider).EvalScript = new WebDataSet.Reload();

                        // Same message rule as subsystems: uploaded months replace the success
                        // line.
                        if (string.IsNullOrEmpty(impossibleMonth))
                        {
                            errorMessage += "应用成功！<br />";
                        }
                        else
                        {
                            errorMessage += "当前表单在【" + impossibleMonth.TrimEnd('、') + "】月份已" + StaticName.Upload + "，对应时期的应用或取消应用失败！<br />";
                        }
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        Thread msdThread = new Thread(new CommonMethod().MSDRun);
                        object[] objs = { Domain, context };
                        msdThread.Start(objs);

                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        if (CommonMethod.IsMsdEntity(Domain))
                        {
                            errorMessage += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
                        }
                        
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(errorMessage) + "', '系统提示', null);";
                    }
                }
                #endregion

                #region 科目重命名
                else if (Provider.CommandName == "UpdateSubjectTitle")
                {
                    try
                    {
                        #region 获取当前任务及当前时期

                        string taskInfo = Domain.UserState["TaskInfo"].ToString();
                        string taskCode = taskInfo.Split('|')[0];
                        TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                        string currentPeriod = CommonMethod.GetDefaultPeriod(
                            new com.miletra.period.PeriodWrapper(task.FromPeriod).Type);

                        #endregion

                        // Subject codes arrive separated by '、', not '&' as in the delete
                        // branches.
                        string[] subjects = Provider.CommandArgs.Split('、');
                        IApplyStateManager applyStateManager = new ApplyStateManager();
                        ISubjectManager subjectManager = new SubjectManager(context);
                        ApplyManager applyManager = new ApplyManager();
                        EnumOperationHistoryManager historyManager = new EnumOperationHistoryManager(Domain);

                        foreach (string id in subjects)
                        {
                            // Each subject's applications from the current period onward are
                            // undone before the update, using the same CompareTo rule as
                            // DeleteSubject.
                            IList<ApplyStateDefine> applyStates = applyStateManager.QueryApplyState(id, ApplyKind.Subject);
                            foreach (ApplyStateDefine applyState in applyStates)
                            {
                                // Earlier periods keep their applications. Only states at or after
                                // the current period are unapplied and removed.
                                if (new com.miletra.period.PeriodWrapper(currentPeriod).
                                            CompareTo((new com.miletra.period.PeriodWrapper(applyState.Period))) <= 0)
                                {
                                    applyManager.UnapplySubject(context, id, applyState.Period);
                                    historyManager.InsertEnumItem(MSDOperateType.UnApply, id, applyState.Period, ApplyKind.Subject);
                                    historyManager.InsertApplyState(MSDOperateType.Delete, applyState);

                                    applyStateManager.DeleteApplyState(id, ApplyKind.Subject, applyState.Period);
                                    context.LogOutsideTransaction(
                                        LogUtils.NewLogInfo(LogKind.DELETE, "取消科目应用",
                                                            "科目编码：" + id + "/时期：" + applyState.Period,
                                                            taskPersonId, "子系统及科目管理"));
                                }
                            }

                            // Writes a SubjectDefine carrying only the code and a one-space title
                            // through UpdateSubject. No history entry is added for this update.
                            SubjectDefine subject = new SubjectDefine { Code = id, Title = " " };
                            subjectManager.UpdateSubject(subject);
                            context.LogOutsideTransaction(
                                LogUtils.NewLogInfo(LogKind.DELETE, "编辑科目", "科目编码：" + id, taskPersonId, "子系统及科目管理"));
                        }

                        int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                        // The page and module codes come from this form type's model found in the
                        // domain.
                        ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
                        int mode = new ConfigureManager().GetManageMode(provider.PageCode, provider.ModuleCode);
                        string tabItemId = mode == 0
                                               ? new CommonMethod().GetTabItemModel(2)
                                               : new CommonMethod().GetTabItemModel(selectedIndex);
                        ((IResultScriptModelProvider)
                         Domain.GetModel<WebDataSet>(tabItemId + "DataSet").
                                Provider).EvalScript = new WebDataSet.Reload();

                        // Added only when every code was processed without an exception.
                        errorMessage += "保存成功！<br />";
                    }
                    catch (Exception ex)
                    {
                        // This catch does not hide the loading bar. The finally block below does
                        // that.
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        Thread msdThread = new Thread(new CommonMethod().MSDRun);
                        object[] objs = { Domain, context };
                        msdThread.Start(objs);

                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        if (CommonMethod.IsMsdEntity(Domain))
                        {
                            errorMessage += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
                        }
                        
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(errorMessage) + "', '系统提示', null);";
                    }
                }

                #endregion

                #region 条件过滤查询

                else if (Provider.CommandName == "SearchSubSystem")
                {
                    // An empty keyword does nothing. Clearing a filter is not handled here.
                    if (string.IsNullOrEmpty(Provider.CommandArgs))
                    {
                        return;
                    }

                    int selectedIndex = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;
                    string tabItemId = new CommonMethod().GetTabItemModel(selectedIndex);

                    HtmlTreeItem item = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                    if (item == null)
                    {
                        Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                            
                        return;
                    }

                    IWebDataSetProvider provider
                        = (Domain.GetModel<WebDataSet>(tabItemId + "DataSet").Provider);

                    // The reload is requested after Tag holds the tree key and the keyword with
                    // spaces trimmed. For example, " ab " becomes "ab".
                    provider.Tag =
                        new object[]
                            {
                                item.Key, Provider.CommandArgs.Trim(new[] {' '})
                            };
                    ((IResultScriptModelProvider)provider).EvalScript = new WebDataSet.Reload();

                    // Shows the toolbar's CancelFilter item once a filter has been set.
                    Domain.FindModel<ManagerToolBar>().SetVisable("CancelFilter", true);
                }

                #endregion

                #region 关闭窗口

                else if (Provider.CommandName == "CloseWindow")
                {
                    // In an SSO session (url contains "sso=1"), the page goes to whatever follows
                    // "returnurl=", skipping that prefix's 10 characters, when that is a path on this
                    // site. If nothing follows it, or it points elsewhere, the window closes. Without
                    // returnurl, the portal's SSO default page script runs. Outside SSO, the normal
                    // default page script runs. All checks ignore case.
                    Domain.AfterScript +=
                        ("var CurrentUrl=window.location.href;if(CurrentUrl.toLowerCase().indexOf('sso=1')!=-1)" +
                         "{if(CurrentUrl.toLowerCase().indexOf('returnurl=')!=-1)" +
                         "{var jumpUrl=CurrentUrl.substring(CurrentUrl.toLowerCase().indexOf('returnurl=')+10);" +
                         "if(jumpUrl!=''&&((jumpUrl.charAt(0)=='/'&&jumpUrl.charAt(1)!='/'&&jumpUrl.charAt(1)!='\\\\')||jumpUrl.indexOf(window.location.protocol+'//'+window.location.host+'/')==0)){window.location.href=jumpUrl;}else{window.open('','_self','');window.close();}}else{" +
                         global::Portal.API.Config.SSOGetDefultPageUrl() + "}}else{" + global::Portal.API.Config.GetDefultPageUrl() + "}");
                }

                #endregion

                #region 同步枚举数据

                else if (Provider.CommandName == "SynchEnumData")
                {
                    try
                    {
                        // Starts the same background sync as after data changes. The alert text is
                        // empty unless IsMsdEntity adds the notice.
                        Thread msdThread = new Thread(new CommonMethod().MSDRun);
                        object[] objs2 = { Domain, context };
                        msdThread.Start(objs2);

                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                        if (CommonMethod.IsMsdEntity(Domain))
                        {
                            errorMessage += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
                        }
                        
                        // The sync notice is the only text errorMessage can hold in this branch.
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(errorMessage) + "', '系统提示', null);";
                       
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                }

                #endregion

                #region 全部应用

                else if (Provider.CommandName == "ApplyAllItem")
                {
                    try
                    {
                        ApplyManager applyManager = new ApplyManager();

                        string taskInfo = Domain.UserState["TaskInfo"].ToString();
                        string taskCode = taskInfo.Split('|')[0];
                        TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                        // The year comes from the server clock, not from the page's selected year.
                        // The boolean result chooses between the success and failure alerts.
                        bool isSuccess = applyManager.ApplyAllItem(context, DateTime.Now.Year, task);

                        if (isSuccess)
                        {
                            Domain.AfterScript += "jAlert('操作成功！', '系统提示', null);";
                        }
                        else
                        {
                            Domain.AfterScript += "jAlert('操作失败！', '系统提示', null);";
                        }
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                    }
                }

                #endregion

                #region 初始化应用状态表

                else if (Provider.CommandName == "InitApplyState")
                {
                    try
                    {
                        ApplyManager applyManager = new ApplyManager();
                        
                        string taskInfo = Domain.UserState["TaskInfo"].ToString();
                        string taskCode = taskInfo.Split('|')[0];
                        TaskDefine task = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                        // Same pattern as ApplyAllItem. Only the boolean result decides the alert,
                        // and no sync thread or table reload follows.
                        bool isSuccess = applyManager.InitApplyState(context, task);

                        if (isSuccess)
                        {
                            Domain.AfterScript += "jAlert('操作成功！', '系统提示', null);";
                        }
                        else
                        {
                            Domain.AfterScript += "jAlert('操作失败！', '系统提示', null);";
                        }
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "jAlert('" + ToScriptText(ex.Message) + "', '系统提示', null);";
                    }
                    finally
                    {
                        Domain.AfterScript += "$('#divTableArea').hideloadingbar();";
                    }
                }

                #endregion
            }
        }

        #endregion

        #endregion
    }
}
