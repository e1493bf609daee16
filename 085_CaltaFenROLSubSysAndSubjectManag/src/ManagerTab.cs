/*
 * Drives the tab strip and toolbar of a page that manages subsystems and subjects, and defines the
 * message objects the page's models exchange. ManagerTabModel reads the manage mode (0 for
 * subjects only, 1 for subsystems and subjects) to build its tabs. On a tab click it queues client
 * script, sends an ItemStateUpdateMsg that the toolbar uses to switch button visibility, and sends
 * a LoadTableDataMsg for the selected tree node. ManagerToolBar's click handler resolves the
 * active table model, then either saves subjects directly, opens a popup window, or queues a
 * client confirm whose command is handled elsewhere. Both classes share the form tree's selected
 * node, the tab's SelectedIndex and keys in Domain.UserState.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [Model]
    public class ManagerTabModel : WebTab
    {
        /// <summary>
        /// Passes name and scope straight to the WebTab base; the tab items are built in OnLoad.
        /// </summary>
        public ManagerTabModel(string name, ScopeCode scope) : base(name, scope) { }

        /// <summary>
        /// 加载页面
        /// </summary>
        public override void OnLoad(System.Web.HttpContext context)
        {
            // Tabs are built only on the first request. If the manage mode is neither 0 nor 1,
            // Items is left as it was, but SelectedIndex is still reset to 0.
            if (!IsPostBack)
            {
                ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
                int manageMode = new ConfigureManager().GetManageMode(provider.PageCode, provider.ModuleCode);
                if (manageMode == 0)     //科目管理
                {
                    // In mode 0 there is a single tab at index 0, so the subject tab's position
                    // differs from its index 2 in the four-tab layout below.
                    Provider.Items = new WebTabItem[1] { new WebTabItem("SubjectManager", "科目管理", true) };
                }
                else if (manageMode == 1)   //子系统及科目管理
                {
                    // Order matters: OnItemClick and GetTabItemModel take a tab's index, so index
                    // 0 is subsystem management, 1 subsystem apply, 2 subject management and 3
                    // subject apply.
                    Provider.Items = new WebTabItem[4] 
                    { new WebTabItem("SubSystemManager", "子系统管理", true), 
                      new WebTabItem("SubSystemApply", "子系统应用", true),
                      new WebTabItem("SubjectManager", "科目管理", true),
                      new WebTabItem("SubjectApply", "科目应用", true) };
                }
                Provider.SelectedIndex = 0;
            }
            // Attached on every load, postbacks included, outside the IsPostBack block.
            OnClick += TabItem_OnClick;
        }

        /// <summary>
        /// Steps run in order: client script first, then the toolbar update, then the table load.
        /// If no tree node is selected, the toolbar has already switched to the clicked tab, but no
        /// table data is requested.
        /// </summary>
        private void TabItem_OnClick(object sender, WebTabEventArgs e)
        {
            // The tab name is encoded with JavaScriptStringEncode so a quote in it cannot end the
            // single-quoted JavaScript literal.
            Domain.AfterScript += "$.m('SubSysAndSubjectManager').onSetWebTabItem('" + HttpUtility.JavaScriptStringEncode(e.Item.Name) + "');";
            Domain.AfterScript += "$.m('SubSysAndSubjectManager').onCancelFilter();";
            // The tab name becomes OperateType, which matches the case labels in
            // ManagerToolBar.OnItemStateUpdate, for example "SubjectApply".
            SendMessage(new ItemStateUpdateMsg("ManagerToolBar", e.Item.Name, null));
            var treeNode = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
            if (treeNode == null)
            {
                Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                return;
            }
            // The model name comes from the tab's SelectedIndex, not from e.Item.
            string modelName = new CommonMethod().GetTabItemModel(Provider.SelectedIndex);
            int selectedYear = Domain.FindModel<SubSysAndSubjectManager>().Provider.GetPeriodYear;
            // The subsystem info table gets a null parameter. Every other table gets the period
            // year as a string, so a year of 2020 is sent as "2020".
            SendMessage(new LoadTableDataMsg(modelName, treeNode.Key, modelName.Equals("SubSysInfoTable") ? null : selectedYear.ToString()));
        }
    }

    /// <summary>
    /// Toolbar with eleven buttons. Their visibility is driven by ItemStateUpdateMsg addressed to
    /// "ManagerToolBar", and their clicks by OnItemClick.
    /// </summary>
    [Model]
    public class ManagerToolBar : WebToolbar
    {
        /// <summary>
        /// 加载页面
        /// </summary>
        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            // Arguments in order: item name, caption, image CSS class, style, target, width and
            // clickable flag. The item names are the strings that SetVisable, SetEnabled and
            // OnItemClick match on.
            AddToolbarItem("AddSubSystem", "新建", "AddSubSystem", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("DeleteObject", "删除", "DeleteObject", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("SaveData", "保存", "SaveSubject", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("ApplyItem", "应用", "ApplyItem", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("ApplyAllItem", "全部应用", "ApplyAllItem", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("InitApplyState", "初始化", "InitApplyState", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("SelectFields", "指标选择", "SelectFields", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("CancelFilter", "取消过滤", "CancelFilter", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("SynchEnumData", "同步枚举", "SynchEnumData", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("SynchState", "同步状态", "SynchItem", "none", "default", 0, true, OnItemClick);
            AddToolbarItem("RefreshState", "刷新", "RefreshState", "none", "default", 0, true, OnItemClick);


            if (!IsPostBack)
            {
                // The first request calls Update and then posts an "Init" state message so the
                // buttons start in the visibility set for the current manage mode.
                Update();
                SendMessage(new ItemStateUpdateMsg("ManagerToolBar", "Init", null));
            }

            // The handler is registered on every load, postbacks included, outside the IsPostBack
            // block.
            Register<ItemStateUpdateMsg>(OnItemStateUpdate);
        }

        /// <summary>
        /// Any message whose ModelName is not "ManagerToolBar" is ignored. The manage mode is read
        /// again from ConfigureManager on every message.
        /// </summary>
        private void OnItemStateUpdate(object sender, ItemStateUpdateMsg msg)
        {
            if (!msg.ModelName.Equals("ManagerToolBar"))
                return;
            ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
            int manageMode = 0;
            manageMode = new ConfigureManager().GetManageMode(provider.PageCode, provider.ModuleCode);
            if (manageMode == 0)     //科目管理
            {
                // In mode 0 the client is told on every state message to select the subject tab,
                // whatever the operate type.
                Domain.AfterScript += "$.m('SubSysAndSubjectManager').onSetWebTabItem('SubjectManager');";
            }
            switch (msg.OperateType)
            {
                case "Init":
                    {
                        // Mode 0 shows only the subject tools, and each of them only when
                        // CommonMethod.CanMsd is true. Save, apply and filter cancel are hidden.
                        if (manageMode == 0) //科目管理
                        {
                            SetVisable("AddSubSystem", false);
                            SetVisable("DeleteObject", CommonMethod.CanMsd);
                            SetVisable("SaveData", false);
                            SetVisable("ApplyItem", false);
                            SetVisable("ApplyAllItem", CommonMethod.CanMsd);
                            SetVisable("InitApplyState", CommonMethod.CanMsd);
                            SetVisable("SelectFields", CommonMethod.CanMsd);
                            SetVisable("CancelFilter", false);
                            SetVisable("SynchEnumData", false);
                            SetVisable("SynchState", false);
                        }
                        else if (manageMode == 1) //子系统及科目管理
                        {
                            // Mode 1 shows AddSubSystem but disables it. It becomes enabled only
                            // when a "FormTreeSelect" message arrives with a true parameter.
                            SetVisable("AddSubSystem", CommonMethod.CanMsd);
                            SetEnabled("AddSubSystem", false);
                            SetVisable("DeleteObject", CommonMethod.CanMsd);
                            SetVisable("SaveData", false);
                            SetVisable("ApplyItem", false);
                            SetVisable("ApplyAllItem", false);
                            SetVisable("InitApplyState", false);
                            SetVisable("SelectFields", false);
                            SetVisable("CancelFilter", false);
                            SetVisable("SynchEnumData", false);
                            SetVisable("SynchState", false);
                        }
                    }
                    break;
                // The four tab cases below set eight buttons and leave SynchEnumData, SynchState
                // and RefreshState as they were. The HasInit block after the switch may still
                // change the sync buttons.
                case "SubSystemManager":
                    {
                        SetVisable("AddSubSystem", CommonMethod.CanMsd);
                        SetVisable("DeleteObject", CommonMethod.CanMsd);
                        SetVisable("SaveData", false);
                        SetVisable("ApplyItem", false);
                        SetVisable("ApplyAllItem", false);
                        SetVisable("InitApplyState", false);
                        SetVisable("SelectFields", false);
                        SetVisable("CancelFilter", false);
                    }
                    break;
                case "SubSystemApply":
                    {
                        SetVisable("AddSubSystem", false);
                        SetVisable("DeleteObject", false);
                        SetVisable("SaveData", false);
                        SetVisable("ApplyItem", CommonMethod.CanMsd);
                        SetVisable("ApplyAllItem", false);
                        SetVisable("InitApplyState", false);
                        SetVisable("SelectFields", false);
                        SetVisable("CancelFilter", false);
                    }
                    break;
                case "SubjectManager":
                    {
                        SetVisable("AddSubSystem", false);
                        // Subject management depends on the mode. Mode 0 gets delete, apply-all,
                        // initialise and field selection, while mode 1 gets only save. CanMsd must
                        // also be true in both cases.
                        SetVisable("DeleteObject", CommonMethod.CanMsd && manageMode == 0);
                        SetVisable("SaveData", CommonMethod.CanMsd && manageMode == 1);
                        SetVisable("ApplyItem", false);
                        SetVisable("ApplyAllItem", CommonMethod.CanMsd && manageMode == 0);
                        SetVisable("InitApplyState", CommonMethod.CanMsd && manageMode == 0);
                        SetVisable("SelectFields", CommonMethod.CanMsd && manageMode == 0);
                        SetVisable("CancelFilter", false);
                    }
                    break;
                case "SubjectApply":
                    {
                        SetVisable("AddSubSystem", false);
                        SetVisable("DeleteObject", false);
                        SetVisable("SaveData", false);
                        SetVisable("ApplyItem", CommonMethod.CanMsd);
                        SetVisable("ApplyAllItem", false);
                        SetVisable("InitApplyState", false);
                        SetVisable("SelectFields", false);
                        SetVisable("CancelFilter", false);
                    }
                    break;
                case "FormTreeSelect":
                    {
                        // Param must hold a boxed bool. A null or any other value makes the cast
                        // throw.
                        SetEnabled("AddSubSystem", CommonMethod.CanMsd && (bool)msg.Param);
                        SetEnabled("SelectFields", CommonMethod.CanMsd && (bool)msg.Param);
                        break;
                    }
                default:
                    break;
            }

            // Sync buttons are shown only after UserState holds "HasInit" set to true. Their
            // visibility then follows IsMsdEntity, whatever the operate type.
            if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
            {
                SetVisable("SynchEnumData", CommonMethod.IsMsdEntity(Domain));
                SetVisable("SynchState", CommonMethod.IsMsdEntity(Domain));
            }
        }

        /// <summary>
        /// Handles every toolbar click. A selected tree node is required first. Without one the
        /// handler alerts and returns before any action, RefreshState included.
        /// </summary>
        protected void OnItemClick(string name)
        {
            WebWindowDefine windowDefine = new WebWindowDefine();
            var treeNode = Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
            if (treeNode == null)
            {
                Domain.AfterScript += "jAlert('获取树形选择节点出错！', '系统提示', null);";
                return;
            }
            var tabProvider = Domain.FindModel<ManagerTabModel>().Provider;
            int selectedIndex = tabProvider.SelectedIndex;
            ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
            int manageMode = new ConfigureManager().GetManageMode(provider.PageCode, provider.ModuleCode);
            // In mode 0 index 2 is passed instead of the live tab index. Index 2 is the
            // subject-management tab's position in the four-tab layout, while mode 0 shows that
            // tab alone at index 0.
            string modelName = manageMode == 0 ? new CommonMethod().GetTabItemModel(2) : new CommonMethod().GetTabItemModel(selectedIndex);
            switch (name)
            {
                case "AddSubSystem":
                    // The subsystem dialog loaded next can read this UserState key to know the
                    // operation type.
                    Domain.UserState["OperateType"] = "AddSubSystem";
                    windowDefine = new WebWindowDefine("新建子系统", base.ResolveControlUrl("~/Modules/SubSysAndSubjectManager/SubSystem.ascx"), true);
                    windowDefine.Name = "SubSystem";
                    windowDefine.Width = 300;
                    windowDefine.Height = 250;
                    windowDefine.Buttons = "close";
                    SendMessage(new MSGWindowOpen(windowDefine));
                    break;
                case "DeleteObject":
                    ISubSysAndSubjectManagerProvider provider0 = Domain.FindModel<SubSysAndSubjectManager>().Provider;
                    string[] deleteItems;
                    // Mode 0 takes the items to delete from GetDeleteSubjects, and other modes
                    // take the selected items.
                    if (new ConfigureManager().GetManageMode(provider.PageCode, provider.ModuleCode) == 0)
                        deleteItems = provider0.GetDeleteSubjects;
                    else
                        deleteItems = provider0.GetSelectedItems;
                    if (deleteItems.Length <= 0)
                    {
                        Domain.AfterScript += "jAlert('未选择任何对象！', '系统提示', null);";
                        return;
                    }
                    // Ids are joined with '&' and the trailing one is trimmed, so ["3","7"]
                    // becomes "3&7&" and then "3&7".
                    string ids = string.Empty;
                    foreach (string item in deleteItems)
                    {
                        ids += item + "&";
                    }
                    // Only the subsystem info table and the subject info table get a confirm. For
                    // any other model, the ids are built and nothing is queued.
                    if (modelName.Equals("SubSysInfoTable"))
                    {
                        // Nothing is deleted here. The client confirm sends back the
                        // DeleteSubSystem command with the ids, to be handled by the command
                        // handler.
                        Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'确定删除选中的子系统吗？', CommandName:'DeleteSubSystem', CommandArgs:'" + HttpUtility.JavaScriptStringEncode(ids.TrimEnd('&')) + "'});";
                    }
                    else if (modelName.Equals("SubjectInfoTable"))
                    {
                        Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'确定删除选中的科目吗？', CommandName:'DeleteSubject', CommandArgs:'" + HttpUtility.JavaScriptStringEncode(ids.TrimEnd('&')) + "'});";
                    }
                    break;
                case "SaveData":        //科目管理 、科目应用
                    IContext commonContext = this.Context;
                    try
                    {
                        // Each entry has the form "code|title". The save stops early if the list
                        // is null or empty.
                        string[] selectSubjects = Domain.FindModel<SubSysAndSubjectManager>().Provider.GetSubjectInfo;
                        if (selectSubjects == null || selectSubjects.Length <= 0)
                            break;
                        ISubjectManager subjectManager = new SubjectManager(commonContext);
                        // Only the part before the first '|' of the province and task values in
                        // UserState is used, so "11|Name" yields "11".
                        string province = Domain.UserState["ProvinceInfo"].ToString().Split('|')[0];
                        string task = Domain.UserState["TaskInfo"].ToString().Split('|')[0];
                        var runTimeViewController = _runTimeViewController;
                        var taskDefine = runTimeViewController.QueryTaskDefineByCode(task);
                        string notConfigureSubjects = string.Empty;
                        string haveFormUploadSubjects = string.Empty;
                        string haveApplyStateSubjects = string.Empty;
                        string subjectsNotExistSchema = string.Empty;
                        // The default period is derived from the period type of the task's
                        // FromPeriod.
                        string period = CommonMethod.GetDefaultPeriod(new com.miletra.period.PeriodWrapper(taskDefine.FromPeriod).Type);
                        var applyStateManager = new ApplyStateManager();
                        ApplyManager applyManager = new ApplyManager();
                        foreach (string str in selectSubjects)
                        {
                            // A non-numeric code makes int.Parse throw, which reaches the catch
                            // below. Subjects handled earlier in the loop stay added or updated.
                            int code = int.Parse(str.Split('|')[0]);
                            string strCode = new CommonMethod().GetCodeExpression(code);
                            // Subject codes combine province, task and formatted code with dashes,
                            // for example province "11", task "T1" and formatted code C give
                            // "11-T1-C".
                            string codeExpression = province + "-" + task + "-" + strCode;
                            // A blank title is stored as a single space. For example "5|   "
                            // yields code 5 and title " ".
                            string title = !string.IsNullOrEmpty(str.Split('|')[1].Trim(' ')) ? str.Split('|')[1].Trim(' ') : " ";
                            SubjectDefine subject = subjectManager.QuerySubject(codeExpression);
                            // An unknown code is created with the given title and logged as
                            // "新建科目".
                            if (subject == null)
                            {
                                subject = new SubjectDefine();
                                subject.Code = codeExpression;
                                subject.Title = title;
                                subjectManager.AddSubject(subject);
                                commonContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.AddSubject, "新建科目", "科目编码：" + codeExpression, CaltaFen.Nep.Context.GetRolContext(commonContext).UserID, "子系统及科目管理"));
                            }
                            else
                            {
                                string oldTitle = subject.Title;
                                // An existing subject is touched only when its title changed.
                                // Unchanged rows are skipped without a log entry.
                                if (!oldTitle.Equals(title))
                                {
                                    // Clearing a title needs extra checks. If a form has been
                                    // uploaded for any period in which the subject is applied, the
                                    // row is listed and skipped.
                                    if (string.IsNullOrEmpty(title.Trim(' ')))
                                    {
                                        bool canDelete = true;
                                        IList<ApplyStateDefine> applyStates = applyStateManager.QueryApplyState(codeExpression, ApplyKind.Subject);
                                        foreach (ApplyStateDefine applyState in applyStates)
                                        {
                                            bool isUpload = new CommonMethod().IsFormUploaded(applyManager, commonContext, codeExpression, applyState.Period);
                                            if (isUpload)
                                            {
                                                canDelete = false;
                                                haveFormUploadSubjects += "【" + codeExpression + "(" + applyState.Period + ")】,";
                                                break;
                                            }
                                        }
                                        if (!canDelete)
                                            continue;
                                        // If the subject has any apply state, the title is not
                                        // cleared here. The code is collected for the confirm
                                        // built after the loop.
                                        if (applyStateManager.IsApplyStateExist(codeExpression, ApplyKind.Subject))
                                        {
                                            haveApplyStateSubjects += codeExpression + "、";
                                            continue;
                                        }
                                    }
                                    // Only code and title are set on the update object, which is
                                    // then logged as "编辑科目".
                                    SubjectDefine subject1 = new SubjectDefine();
                                    subject1.Code = codeExpression;
                                    subject1.Title = title;
                                    subjectManager.UpdateSubject(subject1);
                                    commonContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.AddSubject, "编辑科目", "科目编码：" + codeExpression, CaltaFen.Nep.Context.GetRolContext(commonContext).UserID, "子系统及科目管理"));
                                }
                            }
                        }
                        // Success needs all four collecting strings to be empty. The data set is
                        // then reloaded and a success alert is queued.
                        if (string.IsNullOrEmpty(notConfigureSubjects) && string.IsNullOrEmpty(haveFormUploadSubjects) && string.IsNullOrEmpty(haveApplyStateSubjects) && string.IsNullOrEmpty(subjectsNotExistSchema))
                        {
                            Domain.GetModel<WebDataSet>(modelName + "DataSet").Provider.EvalScript = (string)new WebDataSet.Reload();
                            Domain.AfterScript += "jAlert('保存成功！', '系统提示', null);";
                        }
                        else
                        {
                            var messages = string.Empty;
                            if (!string.IsNullOrEmpty(subjectsNotExistSchema))
                            {
                                messages += "科目名称 " + subjectsNotExistSchema.TrimEnd(',') + "在该表单下已存在，请重新输入！<br />";
                            }
                            if (!string.IsNullOrEmpty(notConfigureSubjects))
                            {
                                messages += notConfigureSubjects.TrimEnd(',') + "在历史时期已被应用，不允许修改科目名称！<br />";
                            }
                            if (!string.IsNullOrEmpty(haveFormUploadSubjects))
                            {
                                messages += haveFormUploadSubjects.TrimEnd(',') + "在对应时期被应用且表单已" + StaticName.Upload + "，不允许修改科目名称！<br />";
                            }

                            // Error texts take priority. If any are present, the table is reloaded
                            // and only the alert is shown, and the apply-state confirm below is
                            // not queued.
                            if (!string.IsNullOrEmpty(messages))
                            {
                                Domain.GetModel<WebDataSet>(modelName + "DataSet").Provider.EvalScript = (string)new WebDataSet.Reload();
                                Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(messages) + "', '系统提示', null);";
                                break;
                            }

                            if (!string.IsNullOrEmpty(haveApplyStateSubjects))
                            {
                                // Collected codes are separated by "、" with the trailing separator
                                // trimmed, so "A、B、" becomes "A、B". The confirm passes that list
                                // as the arguments of the UpdateSubjectTitle command.
                                string confirmMsg = "【" + haveApplyStateSubjects.TrimEnd('、') + "】已被应用，清空科目名称可能导致数据丢失，确定吗？";
                                Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'" + HttpUtility.JavaScriptStringEncode(confirmMsg) + "', CommandName:'UpdateSubjectTitle', CommandArgs:'" + HttpUtility.JavaScriptStringEncode(haveApplyStateSubjects.TrimEnd('、')) + "'});";
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(error.Message) + "', '系统提示', null);";
                    }
                    break;
                case "ApplyItem":       //子系统应用 、科目应用
                    {
                        // Selected items are read from the main provider. With none selected, an
                        // alert is queued and no confirm.
                        if (provider.GetSelectedItems.Length == 0)
                        {
                            Domain.AfterScript += "jAlert('没有可应用的对象！', '系统提示', null);";
                            break;
                        }
                        if (modelName.Equals("SubSysApplyTable"))
                        {
                            // The confirm says checked items will be applied and unchecked ones
                            // unapplied. The actual work runs when the ApplySubSystem or
                            // ApplySubject command returns.
                            Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'子系统勾选的将被应用，未勾选的将被取消应用，取消应用所对应的月份数据有可能丢失，确定吗？', CommandName:'ApplySubSystem'});";
                        }
                        else if (modelName.Equals("SubjectApplyTable"))
                        {
                            Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'科目勾选的将被应用，未勾选的将被取消应用，取消应用所对应的月份数据有可能丢失，确定吗？', CommandName:'ApplySubject'});";
                        }
                    }
                    break;
                case "ApplyAllItem":
                    // ApplyAllItem and InitApplyState only queue client confirms. The named
                    // command does the work after confirmation.
                    Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'应用所有子系统及科目，此操作将会导致数据被修改，是否确定？', CommandName:'ApplyAllItem'});";
                    break;
                case "InitApplyState":
                    Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'初始化应用状态表，以保持应用数据与应用状态的一致性，是否确定？', CommandName:'InitApplyState'});";
                    break;
                case "SelectFields":
                    try
                    {
                        // The scheme id is the second '_'-separated part of the tree key, so a key
                        // "x_12" gives 12. A key without '_' or with a non-numeric part throws and
                        // is reported by the catch.
                        int schemeID = int.Parse(treeNode.Key.Split('_')[1]);
                        string task = Domain.UserState["TaskInfo"].ToString().Split('|')[0];
                        var runTimeViewController = _runTimeViewController;
                        var taskDefine = runTimeViewController.QueryTaskDefineByCode(task);

                        // The field chooser is limited to the current task and the one scheme,
                        // offers only ZB-type fields, and blocks tree clicks. Its result is
                        // requested as data-link fields.
                        FormulaBuild.ModelDefine.Public.FieldAccessArray param = new FormulaBuild.ModelDefine.Public.FieldAccessArray(null, taskDefine.ID, schemeID, "SelectFields");
                        param.TaskIdList = new List<int>() { taskDefine.ID };
                        param.SetShowFormList(new List<int>() { schemeID });
                        param.SetDesignatedFieldType(Definitions.FieldType.ZB);
                        param.SetCanClickTree(false);
                        param.SetResultIsDataLinkField(true);
                        // The parameters are stored in UserState, converted to a dictionary, under
                        // "FieldResultParam". The chooser page opened below reads them there,
                        // because its URL carries only the domain id.
                        Domain.UserState["FieldResultParam"] = (Dictionary<string, object>)param;
                        string fieldUrl = FormulaBuild.ModelDefine.Public.FieldAccessArray.GetFieldChooseUrl(Domain.Id);
                        windowDefine = new WebWindowDefine("科目指标选择", base.ResolveControlUrl(fieldUrl), true);
                        windowDefine.Name = "FieldChoose";
                        windowDefine.Resizable = true;
                        windowDefine.FullScreen = true;
                        SendMessage(new MSGWindowOpen(windowDefine));
                    }
                    catch (Exception error)
                    {
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(error.Message) + "', '系统提示', null);";
                    }
                    break;
                case "CancelFilter":
                    {
                        var dataSetProvider = Domain.GetModel<WebDataSet>(modelName + "DataSet").Provider;
                        // The data set tag is reset to the tree key with a null second entry
                        // before the reload.
                        dataSetProvider.Tag = new object[] { treeNode.Key, null };
                        dataSetProvider.EvalScript = (string)new WebDataSet.Reload();
                        SetVisable("CancelFilter", false);
                        Domain.AfterScript += "$.m('SubSysAndSubjectManager').onCancelFilter();";
                        break;
                    }
                case "SynchEnumData":
                    Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'是否同步子系统、科目枚举及应用状态等数据？', CommandName:'SynchEnumData'});";
                    break;
                case "SynchState":
                    // Opens the sync-history popup at 1000 by 500 pixels, with no window name set.
                    windowDefine = new WebWindowDefine("查看同步历史信息", base.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/SynchronizationHistory.ascx"), true);
                    windowDefine.Width = 1000;
                    windowDefine.Height = 500;
                    SendMessage(new MSGWindowOpen(windowDefine));
                    break;
                case "RefreshState":
                    // Reloads the active table's data set, named by the model name plus "DataSet".
                    var dataSetProvider0 = Domain.GetModel<WebDataSet>(modelName + "DataSet").Provider;
                    dataSetProvider0.EvalScript = (string)new WebDataSet.Reload();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Created once per toolbar instance from the factory. Both the save and the
        /// field-selection branches use it to look up the task definition.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// Wraps the arguments in a ToolItem and registers it with its click handler. Every button
        /// in OnLoad passes OnItemClick, so dispatch is done by item name.
        /// </summary>
        private void AddToolbarItem(string name, string title, string imageCss, string itemStyle,
            string target, int width, bool canClick, ToolBarItemClick onClick)
        {
            var item = new ToolItem()
            {
                Name = name,
                Title = title,
                ImageCssClass = imageCss,
                Style = itemStyle,
                Target = target,
                Width = width,
                CanClick = canClick
            };
            AddItem(item, onClick);
        }
    }

    /// <summary>
    /// Asks a table model to load data. ManagerTabModel sends the tree node key and, for every
    /// table except SubSysInfoTable, the period year as a string.
    /// </summary>
    public class LoadTableDataMsg
    {
        /// <summary>
        /// 加载表格数据消息
        /// </summary>
        /// <param name="modelName">目标模型</param>
        /// <param name="nodeTag">树形节点标识</param>
        /// <param name="param">附录参数</param>
        public LoadTableDataMsg(string modelName, string nodeTag, object param)
        {
            // All three values are set only here. The private setters keep the message unchanged
            // after it is sent.
            ModelName = modelName;
            NodeTag = nodeTag;
            Param = param;
        }

        public string ModelName { get; private set; }

        public string NodeTag { get; private set; }

        public object Param { get; private set; }
    }

    /// <summary>
    /// Receivers filter on ModelName. OperateType names a tab or "Init" or "FormTreeSelect", and
    /// for "FormTreeSelect" Param carries a bool.
    /// </summary>
    public class ItemStateUpdateMsg
    {
        public ItemStateUpdateMsg(string modelName, string operateType, object param)
        {
            // Set once here and read-only afterwards.
            ModelName = modelName;
            OperateType = operateType;
            Param = param;
        }

        public string ModelName { get; private set; }

        public string OperateType { get; private set; }

        public object Param { get; private set; }
    }

    /// <summary>
    /// Carries a command name and its argument string to the model named by ModelName.
    /// </summary>
    public class TableItemClickMsg
    {
        public TableItemClickMsg(string modelName, string commandName, string commandArgs)
        {
            // Set once here and read-only afterwards.
            ModelName = modelName;
            CommandName = commandName;
            CommandArgs = commandArgs;
        }

        public string ModelName { get; private set; }

        public string CommandName { get; private set; }

        public string CommandArgs { get; private set; }
    }

    /// <summary>
    /// Carries a page index for the model named by ModelName.
    /// </summary>
    public class PageMsg
    {
        public PageMsg(string modelName, int pageIndex)
        {
            // Set once here and read-only afterwards.
            ModelName = modelName;
            PageIndex = pageIndex;
        }

        public string ModelName { get; private set; }

        public int PageIndex { get; private set; }
    }
}
