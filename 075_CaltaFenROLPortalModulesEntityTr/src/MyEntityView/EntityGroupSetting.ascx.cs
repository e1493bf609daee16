/*
 * Runs a portal web form where the current user creates, edits or deletes their own entity group
 * for a task. The group is either a specified list of entity keys or a conditional filter
 * expression. Page_Load points the form control at EntityGroupFormModel and its provider, and
 * passes query-string values in as options. On first load, OnLoad fills the provider from the
 * user's stored group link. Later postbacks arrive through Command and through two message
 * handlers that receive replies from the formula builder and the entity selector windows. Entity
 * keys travel as one '&'-joined string in EntitysSelected, and CurrentEntitys keeps the keys
 * loaded at first load as the baseline for change detection and member diffs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.control;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.DataAccess.EntityGroup.Resource;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UserService;
using Portal.API;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.EntityTree.EntityTree;
using CaltaFen.ROL.UI.EntityTree.EntityDatasControl;

namespace CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView
{
    /// <summary>
    /// The attribute ties the module to EntityGroupFormModel; Page_Load then names that model and
    /// its provider interface to the form control by type name.
    /// </summary>
    [UsingModels(typeof(EntityGroupFormModel))]
    public class EntityGroupSetting : Module
    {
        #region static members
        /// <summary>
        /// Used as the form control's model name, as the target of the client `$.m(...)` confirm
        /// scripts, and as OperateName so OnGetMsgSelectEntitys accepts only selector replies meant
        /// for this form.
        /// </summary>
        protected const string ModelName = "EntityGroupModel";
        /// <summary>
        /// Suggested name for a new group; when no group exists, IsChanged counts any other name as
        /// an unsaved change.
        /// </summary>
        protected const string DefaultGroupName = "我的单位分组";
        /// <summary>
        /// ChooseType values: Specified means an explicit list of entity keys, Conditional means
        /// members come from a filter expression.
        /// </summary>
        protected const string Specified = "Specified";
        protected const string Conditional = "Conditional";
        #endregion

        #region public interface
        /// <summary>
        /// Plain state holder for the form; the model reads and writes all form values through this
        /// class.
        /// </summary>
        public class EntityGroupProvider : WebFromProvider, IEntityGroupProvider
        {
            // -------- Properties of ViewIntf ------------

            public string AlertMessage { get; set; }

            public bool HasAGroup { get; set; }

            public bool IsPostBack { get; set; }

            public string GroupName { get; set; }

            public string ChooseType { get; set; }

            public string Condition { get; set; }

            public bool UseNow { get; set; }

            public string SelectResult { get; set; }

            public string EntitysSelected { get; set; }

            public int TaskId { get; set; }

            public int EntityGroupId { get; set; }

            public int EntityViewId { get; set; }
            
            public string PeriodData{get; set;}

            public string[] CurrentEntitys { get; set; }
        }

        /// <summary>
        /// AlertMessage, IsPostBack and SelectResult are set-only here, so the model writes them
        /// but never reads them back.
        /// </summary>
        [ModelProvider(typeof (EntityGroupProvider))]
        public interface IEntityGroupProvider : IWebFormProvider
        {
            string AlertMessage { set; }
            bool HasAGroup { get; set; }
            bool IsPostBack { set; }
            string GroupName { get; set; }
            string ChooseType { get; set; }
            string Condition { get; set; }
            bool UseNow { get; set; }
            string SelectResult { set; }
            string EntitysSelected { get; set; }
            int TaskId { get; set; }
            int EntityGroupId { get; set; }
            int EntityViewId { get; set; }
            string PeriodData{get; set;}
            string[] CurrentEntitys { get; set; }
        }

        [Model]
        public class EntityGroupFormModel : WebForm<IEntityGroupProvider>
        {
            #region construct
            public EntityGroupFormModel(string name, ScopeCode code) : base(name, code) { }

            /// <summary>
            /// The two message handlers are registered on every load, postbacks included, so
            /// replies from windows opened earlier still reach this model; only the first load
            /// fills the provider from storage.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                Register<MsgFormulaResultReturn>(OnGetFormulas);
                Register<MSGSelectEntitys>(OnGetMsgSelectEntitys);
                if (!IsPostBack)
                {
                    Provider.IsPostBack = false;
                    // "Use now" starts on for a new group. An existing group takes it from
                    // the stored link priority.
                    Provider.UseNow = true;
                    ActorEntityGroupLink actorEntityGroupLink;
                    // GetLinkedGroup returns null when the user has no group link for the task,
                    // and then the new-group defaults below apply.
                    EntityGroupDefine entityGroup = GetLinkedGroup(out actorEntityGroupLink);
                    
                    if (entityGroup == null)
                    {
                        Provider.HasAGroup = false;
                        Provider.GroupName = DefaultGroupName;
                        Provider.ChooseType = Specified;
                        Provider.Condition = "";
                        // Gives the label "已选择0家，设置", with a count of zero.
                        Provider.SelectResult = GetSelectResult(0);
                    }
                    else
                    {
                        Provider.HasAGroup = true;
                        // For an existing group, the link's Priority replaces the "use now"
                        // default.
                        Provider.UseNow = actorEntityGroupLink.Priority;
                        Provider.GroupName = entityGroup.Name;
                        // An empty FilterExp is what marks a stored group as a specified list
                        // rather than a conditional one.
                        if (string.IsNullOrEmpty(entityGroup.FilterExp))
                        {
                            Provider.ChooseType = Specified;
                            var query = EntityGroupFactory.GetEntityGroupQueryInstance();
                            query.DefaultTaskId = Provider.TaskId;
                            // The query filters rows by the user's authority and uses the current
                            // period, so CurrentEntitys holds only keys this user can see.
                            query.FilterRowByAuthority = true;
                            query.PeriodData = Provider.PeriodData;
                            
                            // These keys become the baseline that IsChanged and
                            // UpdateEntitysAndConditionInGroup compare the later selection
                            // against.
                            Provider.CurrentEntitys = query.QueryEntitysByGroupID(entityGroup.ID, Context, Dev, CurrentUser.Key).ToArray();

                            Provider.EntitysSelected = GetEntitysString(Provider.CurrentEntitys);

                            Provider.SelectResult = GetSelectResult(Provider.CurrentEntitys == null
                                                                        ? 0
                                                                        : Provider.CurrentEntitys.Length);
                            // A stored view ID of 0 leaves EntityViewId as it already was.
                            if (entityGroup.EntityViewID != 0)
                            {
                                Provider.EntityViewId = entityGroup.EntityViewID;
                            }
                        }
                        else
                        {
                            Provider.ChooseType = Conditional;
                            // With no baseline, a later switch to Specified goes through the null
                            // branch in UpdateEntitysAndConditionInGroup, which adds every
                            // selected key and removes none.
                            Provider.CurrentEntitys = null;
                            Provider.Condition = entityGroup.FilterExp;
                            Provider.SelectResult = GetSelectResult(0);
                            return;
                        }
                        
                    }
                }
                else 
                {
                    Provider.IsPostBack = true; 
                }
            }

            #endregion
            /// <summary>
            /// ToDelete and ToCancel change no data; they only append client script. The group
            /// itself is removed only by the Delete command.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "EditFormula":
                        OnEditFormula();
                        break;
                    case "Save":
                        OnSave();
                        break;
                    case "SelectForm":
                        OpenEntitySelectWindow();
                        break;
                    case "ToDelete":
                        Domain.AfterScript += string.Format("$.m('{0}').onConfirm('{1}');", ModelName, "ToDelete");
                        break;
                    case "Delete":
                        OnDelete();
                        break;
                    case "ToCancel":
                        // Asks for confirmation only when IsChanged reports unsaved edits;
                        // otherwise it clicks Close straight away.
                        Domain.AfterScript += IsChanged() ? string.Format("$.m('{0}').onConfirm('{1}');", ModelName, "ToCancel") : "$('#Close').click();";
                        break;
                }
            }

            #region private
            private EntityViewDefine _dev;
            /// <summary>
            /// Resolved once per model instance from the task's default display entity view. Its ID
            /// and TableID are used for new groups, for specified groups and for the selector
            /// window.
            /// </summary>
            private EntityViewDefine Dev
            {
                get
                {
                    if (_dev != null)
                    {
                        return _dev;
                    }
                    _dev = new EntityViewDefine();

                    _dev = EntityViewUtil.FindDefaultDisplayEntityViewWithoutProfile(Context, Provider.TaskId);

                    return _dev;
                }
            }

            private User _user;
            /// <summary>
            /// Looked up once by the authenticated identity name. Its Key is the owner key passed
            /// to every group, link and permission call below.
            /// </summary>
            private User CurrentUser
            {
                get
                {
                    if (_user != null)
                    {
                        return _user;
                    }
                    _user = UserServerProxy.CreateRoUserManager().findUser(HttpContext.User.Identity.Name);
                    return _user;
                }
            }


             
            /// <summary>
            /// Wraps the current condition as one common expression and hands it to the formula
            /// builder through Domain.UserState. The identify tag "设置工作单位" lets OnGetFormulas
            /// recognise the reply.
            /// </summary>
            private void OnEditFormula()
            {
                var formulaList = new List<FormulaAccess>();
                var formulaAccess = new FormulaAccess(Provider.Condition, "", "", ExprType.Common);
                formulaList.Add(formulaAccess);
                var formulaAccessList = new FormulaAccessList(formulaList, Provider.TaskId,false,false, -1, formulaAccess.EType);
                formulaAccessList.SetIdentify("设置工作单位");
                Domain.UserState["FormulaInputParam"] = formulaAccessList;

                const string url = "~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain={0}";
                var win = new WebWindowDefine("公式生成器", ResolveControlUrl(string.Format(url, Domain.Id)), true);
                win.FullScreen = true;
                win.Height = 600;
                win.Width = 700;
                win.Name = "FormulaManage";
                Domain.UserState["CreateType"] = 0;
                SendMessage(new MSGWindowOpen(win));
            }

            /// <summary>
            /// Replies from other formula requests fail the identify check and are ignored. The
            /// returned expressions are joined in order with no separator, so a single expression
            /// "A&gt;1" gives Condition "A&gt;1".
            /// </summary>
            private void OnGetFormulas(object sender, MsgFormulaResultReturn msg)
            {
                if (msg.FormulaAccessList.IdentifyFlag != "设置工作单位")
                {
                    return;
                }
                var formulaAccessList = msg.FormulaAccessList;

                var resultSb = new StringBuilder();
                foreach (var formulaAccess in formulaAccessList.FormulaList)
                {
                    resultSb.Append(formulaAccess.FormulaExpr);
                }

                Provider.Condition = resultSb.ToString();
            }

            /// <summary>
            /// Reads the user's link for the task and, when there is one, loads the linked group.
            /// The link is returned through the out parameter so callers can compare its Priority.
            /// </summary>
            private EntityGroupDefine GetLinkedGroup(out ActorEntityGroupLink actorEntityGroupLink)
            {
                var entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();

                actorEntityGroupLink = ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().
                    GetUserLinkedEntityGroup(Context, Provider.TaskId, CurrentUser.Key);
                if (actorEntityGroupLink != null)
                {
                    return entityGroupQuery.QueryGroupByID(actorEntityGroupLink.EntityGroupId, CurrentUser.Key);
                }
                return null;
            }

            /// <summary>
            /// Joins keys with '&amp;' and drops the trailing character. For example ["a","b"]
            /// becomes "a&amp;b&amp;" and then "a&amp;b"; a null or empty list becomes "&amp;" and
            /// then "".
            /// </summary>
            private string GetEntitysString(IList<string> entityKeys)
            {
                var resultSb = new StringBuilder();
                if (entityKeys != null && entityKeys.Count > 0)
                {
                    foreach (var entityKey in entityKeys)
                    {
                        resultSb.Append(entityKey).Append("&");
                    }
                }
                else
                {
                    resultSb.Append("&");
                }

                return resultSb.ToString(0, resultSb.Length - 1);
            }

            private string GetSelectResult(int entitysNum)
            {
                // For example, 3 gives "已选择3家，设置".
                return "已选择" + entitysNum + "家，设置";
            }

            /// <summary>
            /// Accepts only selector replies whose OperateName matches ModelName, which is the
            /// value OpenEntitySelectWindow sets. It updates both the count label and the joined
            /// key string.
            /// </summary>
            private void OnGetMsgSelectEntitys(object sender, MSGSelectEntitys msg)
            {
                if (msg.OperateName != ModelName)
                {
                    return;
                }
                Provider.SelectResult = GetSelectResult(msg.SelectedEntityKeyDatas.Length);
                Provider.EntitysSelected = GetEntitysString(msg.SelectedEntityKeyDatas);
            }

            /// <summary>
            /// Validates the form, adds or updates the group, resolves a view ID, and then
            /// announces the result with MSGEntityGroupSetted and closes the window. Any exception
            /// from storage is shown as "保存失败：" plus its message and stops the save.
            /// </summary>
            private void OnSave()
            {
                if (!Check())
                {
                    return;
                }

                string operation;
                EntityGroupDefine entityGroup;
                try
                {
                    entityGroup = AddOrUpdateGroup(out operation);
                }
                catch (Exception ex)
                {
                    Provider.AlertMessage = "保存失败：" + ex.Message;
                    return;
                }
                if (entityGroup != null)
                {
                    int entityViewId = entityGroup.EntityViewID;
                    // A view ID of 0, which conditional groups store, falls back to the task's
                    // default display view, or to the default view without profile when no display
                    // view is found.
                    if (entityViewId == 0)
                    {
                        EntityViewDefine entityViewDefn =
                            EntityViewUtil.FindDefaultDisplayEntityViewWithoutProfile(Context, Provider.TaskId);
                        entityViewId = entityViewDefn == null ? EntityUtil.GetDefaultEntityViewWithoutProfile( Context,  Provider.TaskId).ID : entityViewDefn.ID;
                    }
                    // "None" comes from UpdateGroup when neither the members, the condition nor
                    // the priority changed; nothing is announced and the window stays open.
                    if (operation == "None")
                    {
                        Provider.AlertMessage = "没有进行任何修改！";
                        return;
                    }

                    // Carries the operation ("Add" or "Modify"), the group ID, the resolved view
                    // ID and the "use now" flag.
                    SendMessage(new MSGEntityGroupSetted(operation, entityGroup.ID, entityViewId, Provider.UseNow));
                    Provider.AlertMessage = "保存成功！";
                    Domain.AfterScript += "$('#Close').click();";
                }
                else
                {
                    Provider.AlertMessage = "保存失败！";
                }
            }

            private EntityGroupDefine AddOrUpdateGroup(out string operation)
            {
                IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                // The split list is handed on and later trimmed in place by the diff code; for
                // example "a&b" gives ["a","b"], and an empty string gives an empty list.
                IList<string> entitys = string.IsNullOrEmpty(Provider.EntitysSelected)
                                            ? new List<string>()
                                            : Provider.EntitysSelected.Split('&').ToList();
                EntityGroupDefine entityGroup;
                if (Provider.HasAGroup)
                {
                    // The link is read again and the group reloaded here, so the update applies to
                    // the stored record rather than to form values.
                    ActorEntityGroupLink actorEntityGroupLink = ActorEntityViewLinkManagerFactory.
                        GetActorEntityGroupLinkInstance().GetUserLinkedEntityGroup(Context, Provider.TaskId, CurrentUser.Key);
                    entityGroup = entityGroupQuery.QueryGroupByID(actorEntityGroupLink.EntityGroupId, CurrentUser.Key);

                    operation = UpdateGroup(entityGroup, entitys, actorEntityGroupLink);
                }
                else
                {
                    // A new group sits at the top level (ParentID 0) on the table of the task's
                    // default view.
                    entityGroup = new EntityGroupDefine
                    {
                        Name = Provider.GroupName,
                        Description = "",
                        ParentID = 0,
                        EntityTableID = Dev.TableID
                    };
                    entityGroup = AddAGroup(entitys, entityGroup);

                    operation = "Add";
                }
                return entityGroup;
            }

            /// <summary>
            /// Empties the linked group, deletes it, and then forces the link to group 0 with
            /// priority false, so the user has no group for the task. The message carries "Delete"
            /// with zero IDs.
            /// </summary>
            private void OnDelete()
            {
                IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                var actorEntityGroupLink = ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().
                    GetUserLinkedEntityGroup(Context, Provider.TaskId, CurrentUser.Key);
                entityGroupQuery.RemoveAllEntityFromGroup(actorEntityGroupLink.EntityGroupId, CurrentUser.Key);
                entityGroupQuery.DeleteGroupByID(actorEntityGroupLink.EntityGroupId, CurrentUser.Key);

                actorEntityGroupLink = new ActorEntityGroupLink(CurrentUser.Key, Provider.TaskId, 0, false);
                ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().ForceLink(Context, actorEntityGroupLink);

                SendMessage(new MSGEntityGroupSetted("Delete", 0, 0, false));
                Provider.AlertMessage = "删除成功！";
                Domain.AfterScript += "$('#Close').click();";
            }

            /// <summary>
            /// Requires a name. Specified requires a non-empty key string, and Conditional requires
            /// a condition that passes the task's syntax checker. Any other ChooseType passes.
            /// </summary>
            private bool Check()
            {
                if (string.IsNullOrEmpty(Provider.GroupName))
                {
                    Provider.AlertMessage = "请填写单位分组名称！";
                    return false;
                }

                switch (Provider.ChooseType)
                {
                    case Specified:
                        if (string.IsNullOrEmpty(Provider.EntitysSelected))
                        {
                            Provider.AlertMessage = "请为分组选择至少一个单位！";
                            return false;
                        }
                        break;
                    case Conditional:
                        if (string.IsNullOrEmpty(Provider.Condition))
                        {
                            Provider.AlertMessage = "请设置自动选择单位的条件！";
                            return false;
                        }

                        string errorMessage;
                        var formulaSyntaxChecker = DefaultDataAccessProvider.
                            NewFormulaSyntaxChecker(Context, Provider.TaskId, 0);
                        if (!formulaSyntaxChecker.CheckConditionSyntax(Provider.Condition, out errorMessage))
                        {
                            Provider.AlertMessage = "单位过滤条件错误:" + errorMessage;
                            return false;
                        }
                        break;
                }

                return true;
            }

            /// <summary>
            /// Passes the current selection to the selector as its default; null clears a default
            /// left behind by an earlier opening.
            /// </summary>
            private void OpenEntitySelectWindow()
            {
                if (!string.IsNullOrEmpty(Provider.EntitysSelected))
                {
                    Domain.UserState["SelectEntitys_DefaultDatas"] = Provider.EntitysSelected.Split('&').ToArray();
                }
                else
                {
                    Domain.UserState["SelectEntitys_DefaultDatas"] = null;
                }

                // The selector is locked to the default view, cannot change views, and sends its
                // reply back to ModelName through MSGSelectEntitys.
                var url = SelectEntitysUrl.CreateInstanceForEntityView(Dev.ID);
                url.Domains = "['" + Domain.Id + "']";
                url.DataArea = "";
                url.OperateName = ModelName;
                url.CanChangeView = false;
                string ctrlUrl = ResolveControlUrl(url.GetSelectEntitysUrl());
                var win = new WebWindowDefine
                {
                    Name = "SelectForm",
                    Title = "选择单位",
                    Width = 700,
                    Height = 500,
                    Url = ResolveControlUrl(ctrlUrl)
                };

                SendMessage(new MSGWindowOpen(win));
            }

            /// <summary>
            /// Compares the form with stored state to decide whether cancelling needs a
            /// confirmation.
            /// </summary>
            private bool IsChanged()
            {
                if (Provider.HasAGroup)
                {
                    ActorEntityGroupLink actorEntityGroupLink;
                    EntityGroupDefine entityGroup = GetLinkedGroup(out actorEntityGroupLink);
                    switch (Provider.ChooseType)
                    {
                        case Specified:
                            // A stored conditional group now set to Specified always counts as
                            // changed.
                            if (entityGroup.IsAuto)
                            {
                                return true;
                            }
                            IList<string> entitys = string.IsNullOrEmpty(Provider.EntitysSelected)
                                                        ? new List<string>()
                                                        : Provider.EntitysSelected.Split('&').ToList();
                            // Each baseline key is removed from the selection. A baseline key not
                            // selected, or any leftover selected key, means a change; for example
                            // baseline [A,B] with "B&C" fails on A.
                            if (Provider.CurrentEntitys != null &&
                                Provider.CurrentEntitys.Any(entityId => !entitys.Remove(entityId)))
                            {
                                return true;
                            }
                            if (entitys.Count > 0)
                            {
                                return true;
                            }
                            break;
                        case Conditional:
                            // Unchanged only when the stored group is already conditional with the
                            // same expression; even then a priority difference is checked below.
                            if (entityGroup.IsAuto && entityGroup.FilterExp == Provider.Condition)
                            {
                                break;
                            }
                            return true;
                    }
                    if (actorEntityGroupLink.Priority != Provider.UseNow)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // With no group, these tests mirror the defaults OnLoad set: the default name,
                    // Specified with nothing selected, and "use now" on.
                    if (Provider.GroupName != DefaultGroupName)
                    {
                        return true;
                    }
                    switch (Provider.ChooseType)
                    {
                        case Conditional:
                            return true;
                        case Specified:
                            if (!string.IsNullOrEmpty(Provider.EntitysSelected))
                            {
                                return true;
                            }
                            break;
                    }
                    if (!Provider.UseNow)
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Applies the chosen type to the stored group and returns whether anything changed.
            /// The group record is written back only in that case.
            /// </summary>
            private bool UpdateEntitysAndConditionInGroup(EntityGroupDefine entityGroup, IList<string> entitys)
            {
                IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                bool isDataChanged = false;
                switch (Provider.ChooseType)
                {
                    case Specified:
                        // No baseline means the group had no loaded keys, so every selected key is
                        // added.
                        if (Provider.CurrentEntitys == null)
                        {
                            isDataChanged = true;
                            entityGroupQuery.AddEntityToGroup(entitys, entityGroup.ID, CurrentUser.Key);
                        }
                        else
                        {
                            // For example, baseline [A,B] with selection [B,C]: A cannot be
                            // removed from the selection, so it goes to entitysToRemove. B is
                            // consumed, and C is left to add.
                            var entitysToRemove = new List<string>();
                            foreach (var entity in Provider.CurrentEntitys)
                            {
                                if (!entitys.Remove(entity))
                                {
                                    entitysToRemove.Add(entity);
                                }
                            }
                            if (entitys.Count > 0)
                            {
                                entityGroupQuery.AddEntityToGroup(entitys, entityGroup.ID, CurrentUser.Key);
                            }
                            if (entitysToRemove.Count > 0)
                            {
                                entityGroupQuery.RemoveEntityFromGroup(entitysToRemove, entityGroup.ID, CurrentUser.Key);
                            }
                            isDataChanged = entitys.Count > 0 || entitysToRemove.Count > 0;
                        }
                        // These fields reach storage only when membership changed, because
                        // UpdateGroup below runs only when isDataChanged is true.
                        entityGroup.EntityViewID = Dev.ID;
                        entityGroup.IsAuto = false;
                        entityGroup.FilterExp = string.Empty;
                        break;
                    case Conditional:
                        // True when the expression differs or the group was a specified list; the
                        // existing explicit members are then cleared, and the view ID is reset to
                        // 0.
                        var origin = entityGroup.FilterExp != Provider.Condition || !entityGroup.IsAuto;
                        if (origin)
                        {
                            isDataChanged = true;
                            entityGroup.FilterExp = Provider.Condition;
                            entityGroup.IsAuto = true;
                            entityGroup.EntityViewID = 0;
                            entityGroupQuery.RemoveAllEntityFromGroup(entityGroup.ID, CurrentUser.Key);
                        }
                        break;
                }
                if (isDataChanged)
                {
                    entityGroupQuery.UpdateGroup(entityGroup, CurrentUser.Key);
                }   
                return isDataChanged;
            }

            /// <summary>
            /// Returns "Modify" when members or the condition changed, or when "use now" differs
            /// from the link's Priority; a priority change re-forces the link to the same group.
            /// </summary>
            private string UpdateGroup(EntityGroupDefine entityGroup, IList<string> entitys, ActorEntityGroupLink actorEntityGroupLink)
            {
                string operation = "None";
                if (UpdateEntitysAndConditionInGroup(entityGroup, entitys))
                {
                    operation = "Modify";
                }
                if (Provider.UseNow != actorEntityGroupLink.Priority)
                {
                    operation = "Modify";
                    actorEntityGroupLink = new ActorEntityGroupLink(CurrentUser.Key, Provider.TaskId, entityGroup.ID, Provider.UseNow);
                    ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().ForceLink(Context, actorEntityGroupLink);
                }

                return operation;
            }

            /// <summary>
            /// Stores a new group, grants the owner control on it for users whose key is not 1,
            /// adds members for Specified, and links it to the user with "use now" as the priority.
            /// </summary>
            private EntityGroupDefine AddAGroup(IList<string> entitys, EntityGroupDefine entityGroup)
            {
                IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();

                switch (Provider.ChooseType)
                {
                    case Specified:
                        entityGroup.IsAuto = false;
                        entityGroup.EntityViewID = Dev.ID;
                        break;
                    case Conditional:
                        // Sets the expression, the auto flag and view 0 unless the group already
                        // holds this expression as an auto group.
                        if (entityGroup.FilterExp != Provider.Condition ||
                            !entityGroup.IsAuto)
                        {
                            entityGroup.FilterExp = Provider.Condition;
                            entityGroup.IsAuto = true;
                            entityGroup.EntityViewID = 0;
                        }
                        break;
                }

                var groupId = entityGroupQuery.AddGroup(entityGroup, CurrentUser.Key);


                if (CurrentUser.Key != 1)
                {
                    // The control string repeats one packed character once for each operation in
                    // the category's set; a set of size 3 gives three copies.
                    var rc = Integration.Default.getResourceCategory(EntityGroupResourceCategory.Code);
                    if (rc != null)
                    {
                        char s = ControlDataPacking.getPackedData(true, false, true, false);
                        var controlString = string.Empty;
                    
                        for (var i = rc.OperationSet.Size; i > 0; i--)
                        {
                            controlString += s;
                        }
                        rc.ControlStringManager.forceControlString
                            (CurrentUser.Key, (object)groupId, controlString);
                    }
                }
                // Only specified groups get explicit members; conditional groups rely on their
                // filter expression.
                if (Provider.ChooseType == Specified)
                {
                    entityGroupQuery.AddEntityToGroup(entitys, groupId, CurrentUser.Key);
                }
                ActorEntityGroupLink actorEntityGroupLink = new ActorEntityGroupLink(CurrentUser.Key, Provider.TaskId, groupId, Provider.UseNow);
                ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().ForceLink(Context, actorEntityGroupLink);
                return entityGroup;
            }

            #endregion
        }
        #endregion

        #region 视图方法和属性
        /// <summary>
        /// BaseJsUrl and GroupSettingFormModel are set up for the page's markup.
        /// </summary>
        protected string BaseJsUrl;
        protected WebFormControl GroupSettingFormModel;
        /// <summary>
        /// Names the model and provider types for the form control, and passes TaskId,
        /// EntityGroupId, EntityViewId and PeriodData from the query string as options, with 0 or
        /// "" when absent.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            GroupSettingFormModel.ModelType = TypeUtil.GetTypeName(typeof(EntityGroupFormModel));
            GroupSettingFormModel.ProviderType = TypeUtil.GetTypeName(typeof(IEntityGroupProvider));

            BaseJsUrl = ResolveUrl("~/Modules/Entity/EntityTree/MyEntityView/JS/");
            
            // A non-empty value that is not a valid integer makes int.Parse throw a
            // FormatException, and the same holds for the two ID parameters below.
            var taskId = string.IsNullOrEmpty(Request.QueryString["TaskId"]) ? 0 : int.Parse(Request.QueryString["TaskId"]);
            GroupSettingFormModel.ModelName = ModelName;
            GroupSettingFormModel.Domains = string.IsNullOrEmpty(Request.QueryString["Domain"]) ? "" : Request.QueryString["Domain"];
            GroupSettingFormModel.Options.Add("TaskId", taskId);
            var entityGroupId = string.IsNullOrEmpty(Request.QueryString["EntityGroupId"]) ? 0 : int.Parse(Request.QueryString["EntityGroupId"]);
            var entityViewId = string.IsNullOrEmpty(Request.QueryString["EntityViewId"]) ? 0 : int.Parse(Request.QueryString["EntityViewId"]);
            var periodData = string.IsNullOrEmpty(Request.QueryString["PeriodData"]) ? "" : Request.QueryString["PeriodData"];
            GroupSettingFormModel.Options.Add("EntityGroupId", entityGroupId);
            GroupSettingFormModel.Options.Add("EntityViewId", entityViewId);
            GroupSettingFormModel.Options.Add("PeriodData", periodData);
        }
        #endregion

    }
}
