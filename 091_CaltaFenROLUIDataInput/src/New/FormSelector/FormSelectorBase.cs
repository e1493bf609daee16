/*
 * Tracks which form group and which form are active in the data-entry form selector, and which
 * groups and forms are hidden for the current entity. It also keeps a to-do group with id -1000,
 * built from the forms of the current workflow works. All state is shared through provider keys:
 * "Code" and "OldCode" hold form ids, "NewFormGroupSelectId" holds the group id, and
 * "GroupHiddens", "FormHiddens" and "FormGroupItem" hold the hidden maps and the group tree.
 * Action's init names, entity-selection callbacks and task-selection callbacks reload the tree and
 * the hidden maps, then pick a visible group and form. Select then raises the before and after
 * change events and sends the workspace-load message for the form type.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.DataInput.LeftTree;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.Nep.DataCenter;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Workflow.Report.Workflow;
using com.miletra.dbi.jdbc.command;
using CaltaFen.ROL.Profile;
using com.miletra.expression.common;
using com.miletra.expression.result;
using CaltaFen.Nep.PlatformInterface.PluginContract;
using CaltaFen.ROL.Export;
using CaltaFen.Nep.RuntimeWorkspace;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.Nep.PlatfromManagerCtrl.Core.Scene;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.Nep.RuntimeLua;
using CaltaFen.Nep.LuaDebug;
using Portal.API;
using CaltaFen.Nep.RuntimeMiddlewareOfRolMigrate;
using CaltaFen.ROL.UI.R1API;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using System.Linq;

namespace CaltaFen.ROL.UI.DataInput.New.FormSelector
{
    /// <summary>
    /// 展示
    /// </summary>
    public class FormSelectorBase : CaltaFen.ROL.UI.Core.Model, IFormSelector
    {
        /// <summary>
        /// 取隐藏表单的group/表单
        /// </summary>
        public Dictionary<string, object> GroupHiddens;

        /// <summary>
        /// 表单隐藏
        /// </summary>
        public Dictionary<string, object> FormHiddens;

        /// <summary>
        /// Hidden-group map keyed by group id string, set by IntiGroupHidden and read by
        /// RefreshGroupAndForm. It stays null until IntiGroupHidden finds entity keys.
        /// </summary>
        private Dictionary<string, object> GroupHidden;

        /// <summary>
        /// Hidden-form map keyed by form id string, set by InitFormHidden and read by IsFormInGroup
        /// and RefreshGroupAndForm.
        /// </summary>
        private Dictionary<string, object> FormHidden;

        /// <summary>
        /// The to-do group with id -1000 built in OnEntitySelectNotify; it is null until the first
        /// entity selection arrives.
        /// </summary>
        private FormGroupItem ToDoWorksGroup;

        /// <summary>
        /// Top-level groups of the current task, loaded by Action's init path or
        /// OnTaskChangeNotify; InitSelectCondition searches only these.
        /// </summary>
        private FormGroupItem[] GroupFormItems;

        /// <summary>
        /// _dataDefineRuntimeCtl
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// Keyed by form id string; the same dictionary instance is republished to the provider on
        /// each update, so entries for other forms are kept.
        /// </summary>
        private readonly Dictionary<string, object> _titlePrefix = new Dictionary<string, object>();

        private readonly Dictionary<string, object> _titleSuffix = new Dictionary<string, object>();

        /// <summary>
        /// Same keying and publishing scheme as the title prefix and suffix maps, here for font
        /// colours.
        /// </summary>
        private readonly Dictionary<string, object> _fontColor = new Dictionary<string, object>();

        private readonly Dictionary<string, object> _backgroundColor = new Dictionary<string, object>();

        /// <summary>
        /// Handlers may throw PriorityEventCancel to veto a form change; Select and the
        /// ActiveFormId setter catch it and keep the previous form.
        /// </summary>
        private readonly PriorityEvent<ActiveFormChange> _onBeforeFormChange = new PriorityEvent<ActiveFormChange>();

        /// <summary>
        /// Raised only after a change has gone through; it is never raised for a vetoed change.
        /// </summary>
        private readonly PriorityEvent<ActiveFormChange> _onAfterFormChange = new PriorityEvent<ActiveFormChange>();

        #region 属性过滤

        /// <summary>
        /// SyncDao
        /// </summary>
        protected IDataDefinitionSyncManager SyncDao
        {
            get
            {
                // Created on first access and reused afterwards; FormDefine loads form definitions
                // through it.
                if (m_SyncDao == null)
                {
                    m_SyncDao = DataDefinitionSyncManagerFactory.NewInstance();
                }
                return m_SyncDao;
            }
        }

        private IDataDefinitionSyncManager m_SyncDao;

        /// <summary>
        /// Holds the type of the last form that had a definition, so the type is still returned
        /// while no form is active.
        /// </summary>
        private FormType _activeFormType;

        /// <summary>
        /// 当前表单类型
        /// </summary>
        public FormType ActiveFormType
        {
            get
            {
                // When no form is active, FormDefine returns its last cached definition or null.
                // In the null case, the previously stored type or the enum default is returned.
                if (FormDefine != null)
                {
                    _activeFormType = FormDefine.FormType;
                }
                return _activeFormType;
            }
        }

        /// <summary>
        /// 当前工作项
        /// </summary>
        public WorkItemsInfo WorkItems { get; set; }

        /// <summary>
        /// 当前表单是否为只读
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public bool IsFormReadOnly(int formId)
        {

            // Returns true at the first failed check, in this order: entity write, form write,
            // data-area read, then period write. It returns false only when every check that
            // applies passes.
            var modelPFSServices = Domain.FindModel<IPFSServices>();
            var pfsServices = modelPFSServices as IPFSServices;
            string dataAreaCode = null;
            if (pfsServices != null)
            {
                // With the task services present, the data-area code passed to the authority
                // checks is the current data area; otherwise it stays null.
                dataAreaCode = pfsServices.DataAreaCode;
            }
            //判断实体权限
            bool noEntityAuthrority = false;
            // The entity check runs only when the entity selector's provider exists and its
            // EntityTableId resolves to a table definition.
            IProvider modelentities = Domain.FindProvider("ModelNEntitySelectorBase");
            if (modelentities != null)
            {
                TableDefine entity = _dataDefineRuntimeCtl.QueryTableDefine(Convert.ToInt32(modelentities["EntityTableId"]));
                if (entity != null) //有实体tableId
                {
                    var EntityKeys = new NameValueSet();
                    // The entity keys are kept in the provider as a string and parsed into a
                    // name-value set here.
                    EntityKeys.ParseString(modelentities["EntityKeys"].ToString());
                    if (pfsServices != null)
                    {
                        // Without task services, noEntityAuthrority stays false, so the entity
                        // check is treated as passed.
                        noEntityAuthrority = !DataAuthority.CanWriteEntitys(Context, dataAreaCode, EntityKeys, pfsServices.WorkingTask.ID);
                    }
                    if (noEntityAuthrority)
                    { return true; }
                }
            }
            //当与实体权限都满足时
            bool noFormAuthrority = !DataAuthority.CanWriteForm(Context, formId);
            if (noFormAuthrority)
            { return true; }
            // dataAreaCode is null here when no task services were found.
            bool noDataAreaAuthrority = !DataAuthority.CanReadDataArea(Context, dataAreaCode);
            if (noDataAreaAuthrority)
            { return true; }

            if (pfsServices != null)
            {
                // The period check needs the working task and the work period, so it is skipped
                // without task services.
                IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                if (!runtimeViewController.IsCurrentPeriodCanWrite(pfsServices.WorkingTask.ID, pfsServices.WorkPeriod))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// 设置按隐藏项初始化
        /// </summary>
        public void SetInitItemsByHiddes()
        {
            // Only records the flag in the shared provider state.
            Provider["InitItemByHiddens"] = true;
        }

        /// <summary>
        /// 初始化条件，根据隐藏的group和隐藏的form
        /// </summary>
        /// <param name="actionName"></param>
        private void InitSelectCondition(string actionName)
        {
            // Reloads the hidden maps from the provider, so InitFormHidden and IntiGroupHidden
            // must have stored them first; Action calls them in that order. "Init" reselects when
            // groups and both maps exist. "ChangeGroupStatus" reselects only when the current Code
            // is a hidden form. Any other name, such as "FormSelectorInit", leaves the selection
            // unchanged.
            bool change = false;
            GroupHiddens = (Dictionary<string, object>)Provider["GroupHiddens"];
            FormHiddens = (Dictionary<string, object>)Provider["FormHiddens"];
            if (actionName == "Init")
            {
                if (GroupFormItems == null||
                    GroupFormItems.Length == 0 ||
                    GroupHiddens == null ||
                    FormHiddens == null)
                {
                    return;
                }
                change = true;
            }
            else if (actionName == "ChangeGroupStatus")
            {
                int oldCode = Convert.ToInt32(Provider["OldCode"]);
                // Example: with Code 12 and FormHiddens containing "12", the current form has just
                // been hidden, so a new one is chosen.
                int code = Convert.ToInt32(Provider["Code"]);
                if (FormHiddens.ContainsKey(code.ToString()))
                {
                    change = true;
                }
                else
                {
                    change = false;
                }
            }
            if (change)
            {

                //设置展示格式
                Dictionary<string, object> pro = DataInput.FormSelector.FormSelectorBase.GetFormShowFormatProfile(Context);
                // The show-format profile is refreshed in the provider only when one is stored.
                if (pro != null)
                {
                    Provider["Profile_FormShowFormat"] = pro;
                }

                //查找所有当前显示的group
                List<FormGroupItem> groups = GroupFormItems.ToList();
                FormGroupItem group = null;
                var finded = false;

                // Action resets this id to 0 for every name except "ChangeGroupStatus", so a
                // preferred group is honoured only on a status change.
                int newGroup = Convert.ToInt32(Provider["NewFormGroupSelectId"]);
                if (newGroup != 0)
                {
                    foreach (var item in groups)
                    {
                        if (item.GroupId == newGroup)
                        {
                            //找到最先一个可见的group
                            if (!GroupHiddens.ContainsKey(item.GroupId.ToString()))
                            {
                                group = item;
                                finded = true;
                                break;
                            }
                        }
                    }
                }

                // Falls back to the first group, in array order, that is not hidden.
                if (!finded)
                {
                    foreach (var item in groups)
                    {
                        //找到最先一个可见的group
                        if (!GroupHiddens.ContainsKey(item.GroupId.ToString()))
                        {
                            group = item;
                            break;
                        }
                    }
                }
                //查找当前group下的所有form
                if (group != null)
                {
                    //查找第一个form
                    List<FormItem> forms = GetAllFormItems(group, GroupHiddens);
                    FormItem form = null;
                    // Takes the first form not hidden, in the depth-first order built by
                    // GetAllFormItems. That order is the group's own forms first, then those of
                    // its visible subgroups.
                    foreach (var item in forms)
                    {
                        if (!FormHiddens.ContainsKey(item.FormId.ToString()))
                        {
                            form = item;
                            break;
                        }
                    }
                    if (form != null)
                    {
                        // With OldCode set to 0, the Select that Action calls next sees a nonzero
                        // Code that differs from OldCode and treats it as a change.
                        Provider["OldCode"] = 0;
                        Provider["Code"] = form.FormId;
                        // The setter raises the before and after events; if a handler cancels,
                        // Code keeps its previous value.
                        ActiveFormId = form.FormId;
                    }
                    else
                    {
                        //如果都没有form，就拦截住
                        throw new PriorityEventCancel();
                    }
                }
                else
                {
                    // With no visible group, and likewise with no visible form above,
                    // PriorityEventCancel propagates out of Action.
                    throw new PriorityEventCancel();
                }
            }

        }

        /// <summary>
        /// 获取所有的formitem
        /// </summary>
        /// <param name="groupItems"></param>
        /// <param name="groupHiddens"></param>
        /// <returns></returns>
        private List<FormItem> GetAllFormItems(FormGroupItem groupItems, Dictionary<string, object> groupHiddens)
        {
            // Collects the group's own forms, then recursively the forms of each subgroup that is
            // not hidden, in pre-order. Example: group A has forms [1,2], hidden subgroup B has
            // [3], visible subgroup C has [4], giving [1,2,4]. Forms are not filtered against the
            // hidden-form map here; the caller does that.
            List<FormItem> returnItems = new List<FormItem>();
            returnItems.AddRange(groupItems.Forms);
            if (groupItems.Groups == null || groupItems.Groups.Length == 0)
            {
                return returnItems;
            }
            else
            {
                foreach (var item in groupItems.Groups)
                {
                    if (!groupHiddens.ContainsKey(item.GroupId.ToString()))
                    {
                        //写递归
                        returnItems.AddRange(GetAllFormItems(item, groupHiddens));
                    }
                }
            }
            return returnItems;
        }

        public override void Load()
        {
            // On the first request, the show-format profile is put into the provider. On every
            // load, both task-change and entity-change callbacks are added with priority 0.
            base.Load();
            if (!IsPostBack)
            {//设置展示格式
                Dictionary<string, object> pro = DataInput.FormSelector.FormSelectorBase.GetFormShowFormatProfile(Context);
                if (pro != null)
                {
                    Provider["Profile_FormShowFormat"] = pro;
                }
            }
            // The entity-selector model must exist here, because Origin is called on it without a
            // null check.
            IModel modelEntitySelect = Domain.FindModel("ModelNEntitySelectorBase");
            IEntitySelector entitySelector = modelEntitySelect.Origin<IEntitySelector>();
            entitySelector.OnTaskSelect.Add(OnTaskChangeNotify, 0);//绑定到实体与任务的选择器
            entitySelector.OnEntitySelect.Add(OnEntitySelectNotify, 0);
        }

        /// <summary>
        /// 实体切换后，设置一下隐藏的表单
        /// </summary>
        private void OnEntitySelectNotify(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title)
        {
            //先设置隐藏的group
            IModel mdel = Domain.FindModel<IPFSServices>();
            // Builds a fresh to-do group, recomputes hidden groups and then hidden forms, and lets
            // RefreshGroupAndForm choose the group and form for the new entity.
            IPFSServices pfs = mdel.Origin<IPFSServices>();


            //root的待办事项
            FormGroupItem toDoWorksGroup = new FormGroupItem();
            // The negative id keeps the to-do group apart in RefreshGroupAndForm, which reloads
            // forms only for positive group ids. It is also the key IntiGroupHidden adds to hide
            // this group.
            toDoWorksGroup.GroupId = -1000;
            toDoWorksGroup.Title = "待办事项";
            toDoWorksGroup.Forms = new FormItem[0];


            //R1集成，表单待办列表
            if (pfs.IsSupportWorkflow && pfs.CurrentWork != null)
            {
                List<FormDefine> forms = new List<FormDefine>();
                IRunTimeViewCtlWithAuthority authorityViewControl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                for (int i = 0; i < pfs.CurrentWork.Works.Length; i++)
                {
                    // Every work's form must be readable through the authority-aware view control;
                    // a single missing form aborts the whole notification with an exception.
                    FormDefine formDefine = authorityViewControl.QueryFormById(pfs.CurrentWork.Works[i].FormId);
                    if (formDefine == null)
                    {
                        throw new Exception("表单【" + pfs.CurrentWork.Works[i].FormId + "】没有权限");
                    }
                    forms.Add(formDefine);
                }
                List<FormItem> formItems = new List<FormItem>();
                for (int i = 0; i < forms.Count; i++)
                {
                    FormDefine form = forms[i];
                    FormItem formItem = new FormItem();
                    formItems.Add(formItem);
                    formItem.FormId = form.ID;
                    formItem.Code = form.Code;
                    formItem.Title = form.Title;
                    formItem.SubTitle = form.SubTitle;
                    formItem.Code = form.Code;
                    formItem.SerialNumber = form.SerialNumber;
                    // The form type enum is stored as its integer value.
                    formItem.FormType = Convert.ToInt32(form.FormType);
                }
                toDoWorksGroup.Forms = formItems.ToArray();
            }

            ToDoWorksGroup = toDoWorksGroup;
            // Kept both privately and in the provider; the private copy is what
            // RefreshGroupAndForm reads.
            Provider["ToDoWorksGroup"] = toDoWorksGroup;

            IntiGroupHidden();
            //然后设置隐藏的form
            InitFormHidden();
            RefreshGroupAndForm();
        }

        /// <summary>
        /// 判断表单是否在group中且未被隐藏
        /// </summary>
        /// <returns></returns>
        private bool IsFormInGroup(FormGroupItem group, int fromId)
        {
            // Looks only at the group's direct forms, not subgroups. Returns true only when fromId
            // matches a form that is not hidden; for example, a profile form id of 0 normally
            // gives false.
            foreach (var item in group.Forms)
            {
                if (!FormHidden.ContainsKey(item.FormId.ToString()))
                {
                    if (fromId == item.FormId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 初始化表单树
        /// </summary>
        public void RefreshGroupAndForm()
        {
            IModel model = Domain.FindModel<IPFSServices>();
            IPFSServices pfsServices = model.Origin<IPFSServices>();
            // Groups are fetched again here rather than taken from GroupFormItems.
            var groups = DataInput.FormSelector.FormSelectorBase.GetFromGroupItems(pfsServices.WorkingTask.ID, Context, pfsServices, true, true);
            //先判断有没有上一次选中的节点信息
            int newGroup;
            // A missing or non-numeric value counts as 0, meaning no group was selected before.
            if (Provider["NewFormGroupSelectId"] == null || !int.TryParse(Provider["NewFormGroupSelectId"].ToString(), out newGroup))
            {
                newGroup = 0;
            }
            int code;
            if (Provider["Code"] == null || !int.TryParse(Provider["Code"].ToString(), out code))
            {
                code = 0;
            }
            // With neither a group nor a form remembered, the choice comes from the user's profile
            // and the to-do group. Otherwise the remembered selection is checked against the
            // hidden maps in the else branch.
            if (newGroup == 0 && code == 0)
            {
                //说明没有上次选中的节点，读取profile中的信息，如果没有，就会默认定位到待办事项
                //读取profileInfo，如果没有就直接定位到待办事项下的第一项且有权限的表单
                //如果能定位到选中负责的表单，就先找到找到待办任务下的第一个有效表单
                //如果没有选中的表单，就默认定位到待办任务
                int profileGroupId = 0;
                int profileFormId = 0;
                // The profile value has the form "groupId&formId"; for example, "7&42" gives group
                // 7 and form 42.
                string profileFormInfo = DataInput.FormSelector.FormSelectorBase.GetDefaultFormFromProfile(Context, pfsServices.WorkingTask.ID);
                if (profileFormInfo != null)
                {
                    profileGroupId = int.Parse(profileFormInfo.Split(new char[] { '&' })[0]);
                    profileFormId = int.Parse(profileFormInfo.Split(new char[] { '&' })[1]);
                }
                bool tempFormNotFound = string.IsNullOrEmpty(pfsServices.OriginalWork);
                FormGroupItem group = null;
                // Group preference, in order: the to-do group whenever OriginalWork is set (even
                // if hidden), then the visible to-do group if it holds the profile form, then the
                // visible group matching the profile group id, then the visible to-do group, then
                // the first visible group.
                if (ToDoWorksGroup != null)
                {
                    //判断修改
                    if (!string.IsNullOrEmpty(pfsServices.OriginalWork))
                    {
                        group = ToDoWorksGroup;
                    }
                    else if (!GroupHidden.ContainsKey(ToDoWorksGroup.GroupId.ToString()) && IsFormInGroup(ToDoWorksGroup, profileFormId))
                    {
                        group = ToDoWorksGroup;
                    }
                }
                if (group == null)
                {
                    //根据已读的profile中找到合适的表单
                    foreach (var item in groups)
                    {
                        if (item != null)
                        {
                            if (!GroupHidden.ContainsKey(item.GroupId.ToString()) && profileGroupId == item.GroupId)
                            {
                                group = item;
                                break;
                            }
                        }
                    }
                }
                if (group == null)
                {
                    if (ToDoWorksGroup != null)
                    {
                        if (!GroupHidden.ContainsKey(ToDoWorksGroup.GroupId.ToString()))
                        {
                            group = ToDoWorksGroup;
                        }
                    }
                    //没找到就默认取出第一个有效的表单
                    if (group == null)
                    {
                        foreach (var item in groups)
                        {
                            if (item != null)
                            {
                                if (!GroupHidden.ContainsKey(item.GroupId.ToString()))
                                {
                                    group = item;
                                    break;
                                }
                            }
                        }
                    }
                }


                if (group != null)
                {
                    //如果这个group是获取自profile默认定位阶段，那么form会没有值，这时候就要动态给form赋值
                    if (group.GroupId > 0)
                    {
                        IRunTimeViewCtlWithAuthority authorityViewControl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                        IList<FormDefine> allForms = authorityViewControl.GetAllFormsInGroup(group.GroupId);

                        group.Forms = new FormItem[allForms.Count];
                        for (var i = 0; i < allForms.Count; i++)
                        {
                            FormDefine form = allForms[i];
                            FormItem formItem = new FormItem();

                            group.Forms[i] = formItem;
                            formItem.FormId = form.ID;
                            formItem.Code = form.Code;
                            formItem.Title = form.Title;
                            formItem.SubTitle = form.SubTitle;
                            formItem.Code = form.Code;
                            formItem.SerialNumber = form.SerialNumber;
                            formItem.FormType = Convert.ToInt32(form.FormType);
                        }
                    }


                    // Selects the profile form if it is visible in this group; otherwise it
                    // selects the group's first visible form.
                    FormItem formSelected = null;
                    foreach (var item in group.Forms)
                    {
                        if (!FormHidden.ContainsKey(item.FormId.ToString()))
                        {
                            if (profileFormId == item.FormId)
                            {
                                formSelected = item;
                                break;
                            }
                        }
                    }
                    if (formSelected == null)
                    {
                        //没有找到profile中的表单，就默认去第一个表单
                        foreach (var item in group.Forms)
                        {
                            if (!FormHidden.ContainsKey(item.FormId.ToString()))
                            {
                                formSelected = item;
                                break;
                            }
                        }
                    }
                    // If the group has no visible form, nothing is stored, Select is not called,
                    // and both ids stay 0.
                    if (formSelected != null)
                    {
                        Provider["NewFormGroupSelectId"] = group.GroupId;
                        Provider["Code"] = formSelected.FormId;
                        // The FormChange flag is set in the task services' user data before Select
                        // runs.
                        pfsServices.UserData["FormChange"] = true;
                        Select();
                    }
                }
            }
            else
            {
                //如果有选中的表单，就不用修改
                FormGroupItem group = null;
                FormItem form = null;
                // A hidden remembered group is replaced by the visible to-do group, or else the
                // first visible group. A visible one is looked up by exact id.
                if (GroupHidden.ContainsKey(newGroup.ToString()))
                {
                    if (ToDoWorksGroup != null)
                    {
                        if (!GroupHidden.ContainsKey(ToDoWorksGroup.GroupId.ToString()))
                        {
                            group = ToDoWorksGroup;
                        }
                    }
                    if (group == null)
                    {
                        //如果选中的group被隐藏了，就取第一个能展示的group
                        foreach (var item in groups)
                        {
                            if (item != null)
                            {
                                if (!GroupHidden.ContainsKey(item.GroupId.ToString()))
                                {
                                    group = item;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    //如果没有被隐藏，就取定位信息中的groupid
                    if (ToDoWorksGroup != null)
                    {
                        if (newGroup == ToDoWorksGroup.GroupId)
                        {
                            group = ToDoWorksGroup;
                        }
                    }
                    if (group == null)
                    {
                        foreach (var item in groups)
                        {
                            if (item != null && newGroup == item.GroupId)
                            {
                                group = item;
                                break;
                            }
                        }
                    }
                }
                // If no group is found, for example when newGroup is 0 and no group has id 0, both
                // ids are cleared and Select is skipped.
                if (group == null)
                {
                    Provider["NewFormGroupSelectId"] = 0;
                    Provider["Code"] = 0;
                    return;
                }
                Provider["NewFormGroupSelectId"] = group.GroupId;
                //再判断formid有没有被隐藏，如果被隐藏，也要重新选择一张表单
                bool groupContainsForm = group.Forms.Any(t => t.FormId == code);
                if (FormHidden.ContainsKey(code.ToString()) || !groupContainsForm)
                {
                    bool reach = false;
                    FormItem lastItem = null;
                    // Scans backwards, so lastItem is the first visible form at or after index i.
                    // With forms [10, 11 hidden, 12] and code 11, it picks 12. If 12 is also
                    // hidden, the scan continues and picks 10. If code is not in the group, it
                    // ends with the first visible form, 10. If every form is hidden, Code is left
                    // unchanged.
                    for (int i = group.Forms.Length - 1; i >= 0; i--)
                    {
                        FormItem item = group.Forms[i];
                        if (!FormHidden.ContainsKey(item.FormId.ToString()))
                        {
                            lastItem = item;
                        }
                        if (item.FormId == code)
                        {
                            reach = true;
                        }
                        if (reach && lastItem != null)
                        {
                            form = lastItem;
                            Provider["Code"] = form.FormId;
                            break;
                        }
                    }
                    if (!reach && lastItem != null)
                    {
                        Provider["Code"] = lastItem.FormId;
                    }
                }
                // Code is read back because the block above may have replaced it.
                code = int.Parse(Provider["Code"].ToString());

                if (code != 0)
                {
                    Select();
                }
            }
        }

        /// <summary>
        /// 任务切换更新
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        private void OnTaskChangeNotify(int taskId, string period, string dataAreaCode)
        {

            // Loads the new task's groups, publishes them, and clears the group and form
            // selection. The next RefreshGroupAndForm then takes the profile path.
            IModel modelPFS = Domain.FindModel<IPFSServices>();
            IPFSServices pfsServices = modelPFS.Origin<IPFSServices>();
            GroupFormItems = DataInput.FormSelector.FormSelectorBase.GetFromGroupItems(taskId, Context, pfsServices, true, true);

            if (GroupFormItems == null || GroupFormItems.Length == 0)
            {
                // Without groups, PriorityEventCancel is thrown back into the task selector's
                // event, the same signal Select treats as a veto.
                throw new PriorityEventCancel();
            }
            else
            {

                Provider["FormGroupItem"] = GroupFormItems;
                Provider["NewFormGroupSelectId"] = 0;
                Provider["Code"] = 0;
            }
        }

        /// <summary>
        /// Action
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {
            // "Init", "FormSelectorInit" and "ChangeGroupStatus" share one path that reloads
            // everything and then selects. "Select" only refreshes workflow state before
            // selecting. "SaveFormShowFormat" stores the display format.
            switch (name)
            {
                case "Init":
                case "FormSelectorInit":
                case "ChangeGroupStatus":
                    {
                        // Only a group-status change keeps the previously selected group id.
                        if (name != "ChangeGroupStatus")
                        {
                            Provider["NewFormGroupSelectId"] = 0;
                        }


                        IProvider globalProvider = Domain.FindProvider("ModelNGlobalBase");
                        //加载并检查元素数据
                        int taskId = Convert.ToInt32(globalProvider["WorkingTaskId"]);
                        IModel mdel = Domain.FindModel<IPFSServices>();
                        IPFSServices pfsServices = mdel.Origin<IPFSServices>();
                        // This must run before the hidden maps are built, because IntiGroupHidden
                        // reads IsSupportWorkflow and CurrentWork, which this sets.
                        JudgeIsSupportWorkflow(taskId, pfsServices);
                        GroupFormItems = DataInput.FormSelector.FormSelectorBase.GetFromGroupItems(taskId, Context, pfsServices, true, true);
                        if (GroupFormItems == null || GroupFormItems.Length == 0)
                        {
                            throw new PriorityEventCancel();
                        }
                        else
                        {

                            Provider["FormGroupItem"] = GroupFormItems;
                        }
                        // Both maps are stored in the provider here, before InitSelectCondition
                        // reads them back from it.
                        InitFormHidden();
                        IntiGroupHidden();
                        InitSelectCondition(name);
                        Select();

                    }
                    break;
                case "Select":
                    {
                        IProvider globalProvider = Domain.FindProvider("ModelNGlobalBase");
                        int taskId = Convert.ToInt32(globalProvider["WorkingTaskId"]);
                        IModel model = Domain.FindModel<IPFSServices>();
                        IPFSServices pfsServices = model.Origin<IPFSServices>();
                        JudgeIsSupportWorkflow(taskId, pfsServices);
                        Select();
                    }
                    break;
                case "SaveFormShowFormat":
                    {
                        OnSaveFormShowFormat();
                    }
                    break;
                default:
                    // Any other action name is rejected.
                    throw new NotSupportedException(name);
            }
        }
        private void JudgeIsSupportWorkflow(int taskId, IPFSServices pfsServices)
        {
            // Finds the current entity's key for the task's entity dimension and loads the task
            // configuration for that unit and the work period.
            IProvider entityProvider = Domain.FindProvider("ModelNEntitySelectorBase");
            NameValueSet entityKeys = (NameValueSet)entityProvider["EntityKeys"];
            var dim = QueryCommon.GetEntityDimension(taskId, Context);
            var sceneObject1 = entityKeys[dim].ToString();
            var workflowController = new WorkflowController();
            TaskConfig taskConfig = workflowController.QueryConfigByTaskIdAndUnit(taskId, sceneObject1, pfsServices.WorkPeriod);
            if (taskConfig != null)
            {
                //兼容老数据
                System.Collections.Generic.List<SYS_TASKIDCONFIG_DWinfo> dwinfo = taskConfig.getDW();
                // IsSupportWorkflow is set to true when any configured entry matches the entity
                // key; it is never set to false here, so an earlier true stays.
                foreach (SYS_TASKIDCONFIG_DWinfo oneInfo in dwinfo)
                {
                    if (oneInfo.DWZDM == sceneObject1)
                    {
                        pfsServices.IsSupportWorkflow = true;
                    }
                }
            }
            // The current work is refreshed for the entity key whether or not a configuration was
            // found.
            pfsServices.RefreshCurrentWork(entityKeys[dim].ToString());
        }

        /// <summary>
        /// Profile文件内容 [Profile_FormShowFormat]保存
        /// </summary>        
        public void OnSaveFormShowFormat()
        {
            // The stored format dictionary must contain the keys Code, SerialNumber, Title and
            // SubTitle; a missing key makes the Dictionary indexer throw KeyNotFoundException. The
            // values are saved as JSON under the section "Profile_FormShowFormat" for the current
            // user.
            if (Provider["Profile_FormShowFormat"] != null)
            {
                //Profile_FormShowFormat中内容
                Dictionary<string, object> dict = (Dictionary<string, object>)Provider["Profile_FormShowFormat"];

                IProfileServices profileService = new ProfileServices();
                JsonObject propertyValue = new JsonObject();
                propertyValue["Code"] = dict["Code"];
                propertyValue["SerialNumber"] = dict["SerialNumber"];
                propertyValue["Title"] = dict["Title"];
                propertyValue["SubTitle"] = dict["SubTitle"];

                ProfileDef<JsonObject> profileDef =
                    new ProfileDef<JsonObject>()
                    {
                        UserID = CaltaFen.Nep.Context.GetRolContext(Context).UserID,
                        Section = "Profile_FormShowFormat",
                        IsSerialize = true,
                        Contents = propertyValue
                    };

                profileService.SaveProfile(profileDef);
            }
        }

        /// <summary>
        /// 初始化被隐藏的group
        /// </summary>
        public void IntiGroupHidden()
        {
            // Builds the hidden-group map for the current entity, data area and task, and decides
            // whether to add the to-do group's id to it.
            NameValueSet entityKeys = new NameValueSet();
            // 获取实体
            IModel modelItem = Domain.FindModel<IPFSServices>();
            IPFSServices pfsServices = modelItem.Origin<IPFSServices>();
            entityKeys.ParseString(EntitySelectorEntityKeys);
            // Without entity-selector keys, nothing is recomputed and GroupHidden keeps its
            // earlier value.
            if (EntitySelectorEntityKeys != null)
            {
                NameValueSet entityKeyToNVS = new NameValueSet();
                entityKeyToNVS.ParseString(EntitySelectorEntityKeys);
                Dictionary<string, object> temp = DataInputCommon.GetHiddenFormGroups(Context, entityKeys, pfsServices.DataAreaCode, pfsServices.WorkingTask.ID);
                // With workflow supported, the to-do group stays visible only if at least one
                // current work's form is not hidden. For example, with works on forms 5 and 6 and
                // form 5 hidden, form 6 keeps it shown. Without workflow, it is always hidden.
                if (pfsServices.IsSupportWorkflow)
                {
                    bool innerHidden = false;
                    Dictionary<string, object> formHidden = DataInputCommon.GetHiddenForms(Context, entityKeyToNVS, pfsServices.DataAreaCode, pfsServices.WorkingTask.ID);
                    if (pfsServices.CurrentWork != null)
                    {
                        foreach (var item in pfsServices.CurrentWork.Works)
                        {
                            if (!formHidden.ContainsKey(item.FormId.ToString()))
                            {
                                innerHidden = true;
                            }
                        }
                    }
                    if (!innerHidden)
                    {
                        temp.Add((-1000).ToString(), true);
                    }
                }
                else
                {
                    temp.Add((-1000).ToString(), true);
                }
                // Published to the provider and kept privately; InitSelectCondition and
                // RefreshGroupAndForm read these two copies respectively.
                Provider["GroupHiddens"] = temp;
                GroupHidden = temp;
            }
        }

        public void InitFormHidden()
        {
            NameValueSet entityKeys = new NameValueSet();
            IModel modelItem = Domain.FindModel<IPFSServices>();
            IPFSServices pfsServices = modelItem.Origin<IPFSServices>();
            // Recomputes only when both the entity keys and the task services are available;
            // otherwise the earlier map stays.
            if (EntitySelectorEntityKeys != null && pfsServices != null)
            {
                entityKeys.ParseString(EntitySelectorEntityKeys);
                // The chained assignment stores the same dictionary in both the provider and the
                // private field.
                Provider["FormHiddens"] = FormHidden = DataInputCommon.
                                                GetHiddenForms(Context, entityKeys, pfsServices.DataAreaCode, pfsServices.WorkingTask.ID);
            }

        }

        /// <summary>
        /// Select
        /// </summary>
        public virtual void Select()
        {
            // FormDefine is resolved from the Code current on entry, before any veto could restore
            // the old value.
            Provider["ActiveFormDefine"] = FormDefine;

            int oldCode = 0;
            // int.TryParse sets its output to 0 on failure, so a non-numeric value counts as 0 for
            // both ids.
            int.TryParse(Provider["OldCode"].ToString(), out oldCode);

            int code = -1;
            int.TryParse(Provider["Code"].ToString(), out code);

            // Nothing happens when the ids are equal. Select leaves OldCode as it is; in this
            // class only InitSelectCondition sets it.
            if (oldCode != code)
            {
                bool doFormChange = false;
                try
                {
                    // If a before handler cancels, Code is set back to OldCode and neither the
                    // workspace message nor the after event is sent.
                    _onBeforeFormChange.Invoke(Provider["OldCode"], Provider["Code"]);
                    doFormChange = true;
                }
                catch (PriorityEventCancel)
                {
                    Provider["Code"] = Provider["OldCode"];
                    //不改变表单，保留原值

                }

                //2.发布本次表单切换通知
                if (doFormChange)
                {
                    try
                    {
                        if (FormDefine != null)
                        {
                            #region ...
                            //旧表单权限app直接通过权限控制前端表单选择器的表单显示，后台不再需要控制              
                            WorkspaceLoad urlLoad;
                            // Image and report forms load the "grid" workspace and also send
                            // FormSelectChangeMsg with the form id. Table forms load
                            // "attachments", analysis forms load "analysis", and every other type
                            // loads "document".
                            switch (FormDefine.FormType)
                            {
                                case FormType.image:
                                case FormType.report:

                                    urlLoad = new WorkspaceLoad("grid");
                                    SendMessage(typeof(FormSelectChangeMsg).FullName, new FormSelectChangeMsg(FormDefine.ID));
                                    break;
                                case FormType.table:
                                    urlLoad = new WorkspaceLoad("attachments");
                                    break;
                                case FormType.analysis:
                                    urlLoad = new WorkspaceLoad("analysis");
                                    break;
                                default:
                                    urlLoad = new WorkspaceLoad("document");
                                    break;

                            }
                            // The workspace message carries the id from Code, which has passed the
                            // before handlers at this point.
                            urlLoad.UserData["FormId"] = Provider["Code"];
                            SendMessage(WorkspaceLoad.MsgTypeStr, urlLoad);
                            #endregion
                        }

                        _onAfterFormChange.Invoke(Provider["OldCode"], Provider["Code"]);

                    }
                    catch (Exception ex)
                    {
                        var title = FormDefine == null ? "" : FormDefine.Title;
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.YJBB, "选择表单‘" + title + "’时出错", ex.Message, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "数据录入"));
                    }

                }
            }
        }

        #region IFormSelector

        /// <summary>
        /// 当前选中的表单
        /// </summary>
        public int ActiveFormId
        {
            // Reads Code as an int; a null value converts to 0, meaning no active form.
            get { return Convert.ToInt32(Provider["Code"]); }
            set
            {
                //用于切换到指定表单使用
                try
                {
                    // The setter raises the before handlers with the current and the requested id.
                    // A cancel leaves Code unchanged; otherwise Code is stored and the after
                    // handlers receive the old id. No workspace message is sent here.
                    _onBeforeFormChange.Invoke(Provider["Code"], value);
                }
                catch (PriorityEventCancel)
                {
                    return;
                }
                int oldFormId = Convert.ToInt32(Provider["Code"]);
                Provider["Code"] = value;
                _onAfterFormChange.Invoke(oldFormId, Provider["Code"]);
            }
        }

        private FormDefine _formDefine;

        /// <summary>
        /// 当前的表单定义
        /// </summary>
        public FormDefine FormDefine
        {
            // Caches the definition for the active id and reloads it only when the id changes.
            // While the active id is 0, it returns whatever definition was cached last.
            get
            {
                if (ActiveFormId != 0)
                {
                    if (_formDefine == null || _formDefine.ID != ActiveFormId)
                    {
                        _formDefine = SyncDao.GetFormDefineById(ActiveFormId);
                    }
                }
                return _formDefine;
            }
        }

        /// <summary>
        /// 获取表单条件计算的值
        /// </summary>
        /// <param name="formDefine">表单定义</param>
        public bool GetActiveConditionValue(FormDefine formDefine)
        {
            throw new NotSupportedException();
        }

        private string _entitySelectorEntityKeys;

        private string EntitySelectorEntityKeys
        {
            get
            {
                // Reads the entity-selector's keys once and reuses the string while it is
                // non-empty. When the provider is absent, it returns null without caching.
                if (String.IsNullOrEmpty(_entitySelectorEntityKeys))
                {
                    IProvider provider1 = Domain.FindProvider("ModelNEntitySelectorBase");
                    if(provider1 == null) 
                        return null;
                    _entitySelectorEntityKeys = provider1["EntityKeys"].ToString();
                }
                return _entitySelectorEntityKeys;
            }
        }

        /// <summary>
        /// 更新表单标题的前缀
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="titlePrefix">标题前缀</param>
        public void UpdateFormTitlePrefix(int formId, string titlePrefix)
        {
            // Each form keeps one prefix, and a later call for the same form overwrites it.
            _titlePrefix[formId.ToString()] = titlePrefix;
            Provider["TitlePrefix"] = _titlePrefix;
        }

        /// <summary>
        /// 更新表单是否为空
        /// </summary>
        /// <param name="dictionary">表单是否为空</param>
        public void UpdateIsEmptyFormList(Dictionary<string, bool> dictionary)
        {
        }

        /// <summary>
        /// 更新表单标题的后缀
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="titleSuffix">标题后缀</param>
        public void UpdateFormTitleSuffix(int formId, string titleSuffix)
        {
            // Each form keeps one suffix, and a later call for the same form overwrites it.
            _titleSuffix[formId.ToString()] = titleSuffix;
            Provider["TitleSuffix"] = _titleSuffix;
        }

        /// <summary>
        /// 更新表单标题的颜色
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="fontColor">标题颜色</param>
        public void UpdateFormFontColor(int formId, string fontColor)
        {
            // Each form keeps one font colour, and a later call for the same form overwrites it.
            _fontColor[formId.ToString()] = fontColor;
            Provider["FontColor"] = _fontColor;
        }

        /// <summary>
        /// 更新表单标题的背景颜色
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="backgroundColor">背景颜色</param>
        public void UpdateFormBackgroundColor(int formId, string backgroundColor)
        {
            // Each form keeps one background colour, and a later call for the same form overwrites
            // it.
            _backgroundColor[formId.ToString()] = backgroundColor;
            Provider["BackgroundColor"] = _backgroundColor;
        }

        /// <summary>
        /// 外部切换表单时的可过滤方法
        /// </summary>
        public FormShowFilter ExternalFormFilter { get; set; }

        /// <summary>
        /// Exposes the before-change event so other models can add handlers that veto a change by
        /// throwing PriorityEventCancel.
        /// </summary>
        public PriorityEvent<ActiveFormChange> BeforeFormChange
        {
            get { return _onBeforeFormChange; }
        }

        /// <summary>
        /// Exposes the after-change event, raised by Select and the ActiveFormId setter once a
        /// change is accepted.
        /// </summary>
        public PriorityEvent<ActiveFormChange> AfterFormChange
        {
            get { return _onAfterFormChange; }
        }

        public FormDefine ActiveFormDefine
        {
            get
            {
                return FormDefine;
            }
        }
        #endregion

        /// <summary>
        /// 展示form
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="formId"></param>
        public void GoForm(int groupId, int formId)
        {
            return;
        }

        public int GroupId
        {
            get
            {
                // Returns 0 when no group id has been stored yet.
                if (Provider["NewFormGroupSelectId"] != null)
                {
                    return Convert.ToInt32(Provider["NewFormGroupSelectId"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 获取当前任务的表单分组
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FormItem> GetFromGroupItems()
        {
            // A lazy iterator: nothing is queried until it is enumerated. It yields the task's
            // root group, then each root-level group that has at most one child group, or else
            // that group's children instead. Example: A has no children and B has children B1 and
            // B2, so it yields root, A, B1, B2. FormId carries the group id in these items.
            IRunTimeViewCtlWithAuthority authorityViewControl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            IProvider globalProvider = Domain.FindProvider("ModelNGlobalBase");
            int taskId = Convert.ToInt32(globalProvider["WorkingTaskId"]);
            // A non-positive working task id yields nothing.
            if (taskId <= 0)
            {
                yield break;
            }
            TaskDefine task = _runTimeViewControl.QueryTaskDefine(taskId);
            FormGroup rootGroup = authorityViewControl.GetFormGroupByTask(taskId);
            if (rootGroup == null)
            {
                yield break;
            }
            FormItem rootItem = new FormItem();
            rootItem.FormId = rootGroup.ID;
            rootItem.Title = rootGroup.Title;
            yield return rootItem;

            IList<FormGroup> rootGroups = authorityViewControl.GetRootFormGroupsByTask(task.ID);
            foreach (FormGroup group in rootGroups)
            {
                IList<FormGroup> childGroups = authorityViewControl.GetChildFormGroups(group.ID);
                if (childGroups == null || childGroups.Count == 0 || childGroups.Count == 1)
                {
                    FormItem groupItem = new FormItem();
                    groupItem.FormId = group.ID;
                    groupItem.Title = group.Title;
                    yield return groupItem;
                }
                else
                {
                    foreach (FormGroup childGroup in childGroups)
                    {
                        FormItem childItem = new FormItem();
                        childItem.FormId = childGroup.ID;
                        childItem.Title = childGroup.Title;
                        yield return childItem;
                    }
                }
            }
        }

        /// <summary>
        /// 获取指定group下的表单
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private IEnumerable<FormItem> GetFormItems(int groupId)
        {
            // A lazy iterator over the forms of a given group. The task's root group id yields
            // every form of the task, and any other id yields the forms in that group. Group id 0,
            // a non-positive task id, or an empty result yields nothing. Form type is not filled
            // in these items.
            IRunTimeViewCtlWithAuthority authorityViewControl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            IProvider globalProvider = Domain.FindProvider("ModelNGlobalBase");
            int taskId = Convert.ToInt32(globalProvider["WorkingTaskId"]);
            if (taskId <= 0)
            {
                yield break;
            }
            _runTimeViewControl.QueryTaskDefine(taskId);
            FormGroup rootGroup = authorityViewControl.GetFormGroupByTask(taskId);
            if (groupId == 0)
            {
                yield break;
            }
            IList<FormDefine> forms = null;
            if (groupId == rootGroup.ID)
            {
                forms = authorityViewControl.GetAllFormByTask(taskId);
            }
            else
            {
                forms = authorityViewControl.GetAllFormsInGroup(groupId);
            }
            if (forms == null || forms.Count <= 0)
            {
                yield break;
            }
            foreach (FormDefine form in forms)
            {
                FormItem formItem = new FormItem();
                formItem.FormId = form.ID;
                formItem.Title = form.Title;
                formItem.SubTitle = form.SubTitle;
                formItem.Code = form.Code;
                formItem.SerialNumber = form.SerialNumber;
                yield return formItem;
            }
        }

        /// <summary>
        /// 获取当前选中group下的表单
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FormItem> GetFormItems()
        {
            // Same as the overload taking a group id, but uses the currently selected group from
            // GroupId.
            IRunTimeViewCtlWithAuthority authorityViewControl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            IProvider globalProvider = Domain.FindProvider("ModelNGlobalBase");
            int taskId = Convert.ToInt32(globalProvider["WorkingTaskId"]);
            if (taskId <= 0)
            {
                yield break;
            }
            _runTimeViewControl.QueryTaskDefine(taskId);
            int groupId = GroupId;
            FormGroup rootGroup = authorityViewControl.GetFormGroupByTask(taskId);
            if (groupId == 0)
            {
                yield break;
            }
            IList<FormDefine> forms = null;
            if (groupId == rootGroup.ID)
            {
                forms = authorityViewControl.GetAllFormByTask(taskId);
            }
            else
            {
                forms = authorityViewControl.GetAllFormsInGroup(groupId);
            }
            if (forms == null || forms.Count <= 0)
            {
                yield break;
            }
            foreach (FormDefine form in forms)
            {
                FormItem formItem = new FormItem();
                formItem.FormId = form.ID;
                formItem.Title = form.Title;
                formItem.SubTitle = form.SubTitle;
                formItem.Code = form.Code;
                formItem.SerialNumber = form.SerialNumber;
                yield return formItem;
            }
        }

        /// <summary>
        /// Created at construction and used by the iterators above to query the task definition.
        /// </summary>
        private IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
    }

}
