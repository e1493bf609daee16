/*
 * Drives the data-input entity tree: it works out which task, period and data area to open, loads
 * the matching entity view or entity group into the shared "DefaultEntityModel" tree, and keeps
 * this model's provider, the session and per-user profile sections in step. OnInit registers
 * handlers for task selection, multi-entity selection, view changes and entity-group updates. On
 * the first request OnLoad gathers start-up values for TaskSelectDlgManager, and a later
 * MSGTaskSelect reaches OnTaskSelected, which builds a TaskInfo and reloads the tree. After that,
 * the other handlers rewrite EntityGroupSelFlag, the entity counts and the task info, and append
 * client script to Domain.AfterScript. The current multi-selection lives in Domain.UserState under
 * EntitySelectDataKey: OnSelectEntitys writes it, and OnChangeView and SelectEntitys read it.
 */
namespace CaltaFen.ROL.UI.EntityTree
{
    #region using

    using CaltaFen.Nep;
    using CaltaFen.ROL.BLL.EntityViewUtil;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataAccess.EntityGroup;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.Definitions.Data;
    using CaltaFen.ROL.FormulaBuild;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.EntityTree.TaskSelect;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.Workflow.Report;
    using CaltaFen.ROL.Workflow.Report.ToDo;
    using global::Portal;
    using global::Portal.API;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;

    using CaltaFen.ROL.UI.EntityTree;

    using com.miletra.period;

    using CaltaFen.ROL.Profile;
    using CaltaFen.ROL.SystemOption;
using global::Portal.API;

    #endregion

    /// <summary>
    /// The Model attribute and the base Model&lt;IDataInputEntityTreeProvider&gt; give this class
    /// its Provider, Domain, Context, Register and SendMessage members. All state that must survive
    /// between requests is kept on the Provider, in Domain.UserState, in HttpContext.Session or in
    /// the profile store, not in fields of this class. Many steps reach into
    /// Domain["DefaultEntityModel"] and cast it to EntityTreeModel, so those steps need that tree
    /// model in the same domain.
    /// </summary>
    [
        Model
    ]
    public class DataInputEntityTreeModel : Model<IDataInputEntityTreeProvider>, IDataInputEntityTreeModel
    {
        #region Ctor

        /// <summary>
        /// Passes the model name and scope straight to the base class; message handlers are not
        /// wired here but in OnInit.
        /// </summary>
        public DataInputEntityTreeModel(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        #endregion Ctor

        #region 默认任务选项，用作URP旧的方式，请不要修改

        /// <summary>
        /// Name of the profile section that GetTaskFromProfile reads to get the user's last task
        /// id; its content is parsed as an int there.
        /// </summary>
        public const string DefaultTaskProfileSection = "entitymanage_task_default";

        /// <summary>
        /// 获取某任务的默认时期的profile标识（保存时调用）
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetDefaultPeriodProfileSection(int taskId)
        {
            // Per-task section name for the remembered period, built by concatenating the task id
            // with no separator, so task 12 gives "entitymanage_tsk_period12".
            // GetPeriodFromProfile reads this section.
            return "entitymanage_tsk_period" + taskId;
        }

        /// <summary>
        /// 获取某任务的默认区域的profile标识（保存时调用）
        /// </summary>
        public static string GetDefaultDataAreaProfileSection(int taskId)
        {
            // Per-task section name for the remembered data area; unlike the period section it
            // ends in an underscore, so task 12 gives "entitymanage_tsk_dataarea_12".
            // GetDataAreaFromProfile reads this section.
            return "entitymanage_tsk_dataarea_" + taskId;
        }

        #endregion 默认任务选项，用作URP旧的方式，请不要修改

        #region 数据保存用户当前打开的工作单位，标识

        /// <summary>
        /// Profile section holding the key of the user's default entity. There is one section per
        /// user, not per task, so saving while in one task also changes the default seen from every
        /// other task.
        /// </summary>
        public const string DefaultEntity = "entitymanage_DefaultEntity";

        /// <summary>
        /// Key under which an EntitySelectData object is stored in Domain.UserState while only part
        /// of a view's entities is selected. OnSelectEntitys adds it or removes it, and
        /// OnChangeView and SelectEntitys read it to get the selected count and keys.
        /// </summary>
        public const String EntitySelectDataKey = "EntitySelectData";

        /// <summary>
        /// 保存任务固定单位实体选项
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKeyData"></param>
        public static void SaveDefaultEntityToProfile(IContext context, string entityKeyData)
        {
            // Builds an unserialized string profile for the current user's DefaultEntity section;
            // UserID comes from the ROL context, so the call needs a context that resolves to a
            // user.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<String> profileDef = new ProfileDef<String>();
            profileDef.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profileDef.Section = DefaultEntity;
            profileDef.IsSerialize = false;
            profileDef.Contents = entityKeyData;
            // The stored content is the raw entity key string; GetDefaultEntityFromProfile reads
            // the same user and section back.
            profileServices.SaveProfile(profileDef);
        }

        /// <summary>
        /// 获取任务的默认单位实体
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static String GetDefaultEntityFromProfile(IContext context)
        {
            // Mirrors SaveDefaultEntityToProfile: same user, same section and IsSerialize false,
            // so the query matches what was saved.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<String> profileDef = new ProfileDef<String>();
            profileDef.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profileDef.Section = DefaultEntity;
            profileDef.IsSerialize = false;
            // QueryProfile returns the stored profile or null; when nothing was saved this method
            // returns null, and callers then pass that null key to FindByEntityKey or fall back to
            // the first root row.
            profileDef = profileServices.QueryProfile(profileDef);
            if (null != profileDef)
            {
                return profileDef.Contents;
            }
            return null;
        }

        #endregion 数据保存用户当前打开的工作单位

        #region OnInit

        /// <summary>
        /// Wires the four message handlers once per model initialisation; the messages they listen
        /// for come from the task selector, the multi-select dialog, the entity card view switch
        /// and the entity-group settings window.
        /// </summary>
        public override void OnInit(HttpContext context)
        {
            // The base initialisation runs before the Register calls.
            base.OnInit(context);

            //监听输入报表框架发送过来的任务选择通知，用于加载实体树
            Register<MSGTaskSelect>(new MessageListener<MSGTaskSelect>(OnTaskSelected));

            // 监听实体树多选工作单位之后的通知，setDatas到单位卡片中

            this.Register<MSGSelectEntitys>(new MessageListener<MSGSelectEntitys>(OnSelectEntitys));

            // 监听视图切换通知，用作单位卡片关联任务切换视图，保存默认视图和单位
            this.Register<MSChangeView>(new MessageListener<MSChangeView>(OnChangeView));

            //监听工作单位设置和修改通知，用以对当前用户默认实体树的动态刷新
            Register<EntityTree.MSGEntityGroupSetted>(new MessageListener<EntityTree.MSGEntityGroupSetted>(OnUpdateEntityGroup));
        }

        /// <summary>
        /// 动态更新界面工作单位和视图下拉框数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnUpdateEntityGroup(object sender, EntityTree.MSGEntityGroupSetted msg)
        {
            // 取消操作直接返回
            if (msg.Operation == "None")
            {
                // The settings window sends Operation "None" when the user cancels; nothing is
                // refreshed then. Operations other than "None", "Add" and "Modify" also end with
                // no change, because the switch below has no default branch.
                return;
            }

            // Needs a task to be already chosen, so OnTaskSelected must have stored the TaskInfo
            // on the provider before this handler is useful.
            TaskInfo taskInfo = Provider.GetTaskInfo;

            // 获取默认的任务实体视图和单位
            EntityViewDefine defaultEntityViewDefine;
            EntityGroupDefine defaultEntityGroup;
            // Looks up the task's default entity view and, if the user has one, the default entity
            // group; the "Modify" branch falls back to these when the changed group is not marked
            // as priority.
            EntityViewUtil.FindDefaultDisplayEntityView(Context, taskInfo.TaskId, out defaultEntityViewDefine, out defaultEntityGroup);

            // 根据工作单位操作类型执行动态刷新
            switch (msg.Operation)
            {
                // A new group was created: the dropdown list is rebuilt first so the new group
                // appears, and the tree is reloaded only when the new group is the priority one
                // and is not already the selected one.
                case "Add":
                    {
                        // 切换任务时，根据默认单位/视图 切换树枝
                        GetShowStyleItems(taskInfo.TaskId);

                        // 如果优先单位，设为优先单位为当前的选中单位
                        if (msg.Priority && !Provider.EntityGroupSelFlag.Equals(Convert.ToString(msg.EntityGroupId)))
                        {
                            // EntityGroupSelFlag holds the id of whichever group or view is shown,
                            // as a string; comparing against it keeps the tree from reloading for
                            // a group already on screen.
                            this.Provider.EntityGroupSelFlag = Convert.ToString(msg.EntityGroupId);

                            // UI上显示默认单位的切换模式图片
                            Domain.AfterScript += "$.m('DataInputEntityTree').onAddSelFlag();";

                            // A positive group id makes RefreshTreeByGroupIdOrViewId switch the
                            // tree to group mode with the message's linked view.
                            RefreshTreeByGroupIdOrViewId(msg.EntityGroupId, msg.EntityViewId);
                        }

                        break;
                    }
                // An existing group was edited. A priority group is always reloaded, since its
                // contents may have changed even when it is already shown; a non-priority group
                // makes the tree fall back to the task default.
                case "Modify":
                    {
                        // 更新视图切换跳展示模式和数据并修改任务信息（默认视图Id和默认单位Id）
                        if (msg.Priority)
                        {
                            // The flag and the marker script are updated only when the selection
                            // actually moves to another group, but the reload below runs in both
                            // cases.
                            if (!Provider.EntityGroupSelFlag.Equals(Convert.ToString(msg.EntityGroupId)))
                            {
                                Provider.EntityGroupSelFlag = Convert.ToString(msg.EntityGroupId);

                                // UI上显示默认单位的切换模式图片
                                Domain.AfterScript += "$.m('DataInputEntityTree').onAddSelFlag();";
                            }
                            // Reloads with the ids carried by the message rather than the
                            // looked-up defaults.
                            RefreshTreeByGroupIdOrViewId(msg.EntityGroupId, msg.EntityViewId);
                        }
                        else
                        {
                            //获得默认展现的实体视图定义
                            if (defaultEntityGroup != null)
                            {
                                // Fallback when the group lost priority: if the user still has a
                                // default group, show it together with its default view.
                                Provider.EntityGroupSelFlag = Convert.ToString(defaultEntityGroup.ID);
                                RefreshTreeByGroupIdOrViewId(defaultEntityGroup.ID, defaultEntityViewDefine.ID);
                            }
                            else
                            {
                                // With no default group the flag holds the view id instead, and -1
                                // as group id keeps RefreshTreeByGroupIdOrViewId in plain view
                                // mode. Group ids and view ids share this one flag, so the client
                                // tells them apart by the current mode, not by the number.
                                Provider.EntityGroupSelFlag = Convert.ToString(defaultEntityViewDefine.ID);
                                RefreshTreeByGroupIdOrViewId(-1, defaultEntityViewDefine.ID);
                            }
                            // UI上显示默认单位的切换模式图片
                            Domain.AfterScript += "$.m('DataInputEntityTree').onAddSelFlag();";
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// 向导组入口
        /// </summary>
        public void OnOpenSetEntityGroupWindow()
        {
            // Reads the current task so the settings page opens with the task's current default
            // group and view preselected.
            TaskInfo taskInfo = Provider.GetTaskInfo;

            // The domain id, task id, default group id and default view id go into the query
            // string, so a task with no group yet passes 0 as EntityGroupId.
            string url = string.Format("~/Modules/Entity/EntityTree/MyEntityView/EntityGroupSetting.ascx?Domain={0}&TaskId={1}&EntityGroupId={2}&EntityViewId={3}", this.Domain.Id, taskInfo.TaskId, taskInfo.DefaultEntityGroupId, taskInfo.DefaultEntityViewId);

            //打开向导组的弹出窗口
            WebWindowDefine windowDefine = new WebWindowDefine();
            windowDefine.Name = "entitygroup";
            windowDefine.Title = "设置工作单位";
            // Fixed 370 by 190 modal window named "entitygroup"; the settings page reports back
            // through MSGEntityGroupSetted, which OnUpdateEntityGroup handles.
            windowDefine.Width = 370;
            windowDefine.Height = 190;
            windowDefine.Url = ResolveControlUrl(url);
            windowDefine.Modal = true;

            // The window is opened by message, not directly, so whichever component listens for
            // MSGWindowOpen in the domain decides how it is shown.
            SendMessage(new MSGWindowOpen(windowDefine));
        }

        /// <summary>
        /// 删除工作单位，返回默认单位
        /// </summary>
        public void OnDeleteEntityGroup()
        {
            // 获取单位视图关联表查询操作实体
            IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();

            // Finds the group currently linked to this user for the current task; the two calls
            // below both use its EntityGroupId.
            IActorEntityGroupLinkManager actorEntityGroupLinkInstance = ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance();
            // The link is read before anything is deleted, because afterwards the group id would
            // no longer be reachable.
            ActorEntityGroupLink actorEntityGroupLink = actorEntityGroupLinkInstance.GetUserLinkedEntityGroup(this.Context, Provider.GetTaskInfo.TaskId, Context.GetRolContext(this.Context).UserID);

            // 数据库中移除单位视图关联
            entityGroupQuery.RemoveAllEntityFromGroup(actorEntityGroupLink.EntityGroupId, Context.GetRolContext(this.Context).UserID);
            // 删除代表用户、任务单位视图关联；本组授权无法继续使用
            entityGroupQuery.DeleteGroupByID(actorEntityGroupLink.EntityGroupId, Context.GetRolContext(this.Context).UserID);

            // 设置默认单位信息
            ActorEntityGroupLink newAEGLink = new ActorEntityGroupLink(Context.GetRolContext(
                this.Context).UserID, Provider.GetTaskInfo.TaskId, 0, false);
            // Re-links the user and task to group 0 with the flag false, so later lookups of the
            // user's linked group no longer find the deleted one.
            ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().ForceLink(
                this.Context, newAEGLink);

            // 切换任务时，根据默认单位/视图 切换树枝
            GetShowStyleItems(Provider.GetTaskInfo.TaskId);

            // 如果视图切换上下文
            if (this.Provider.IsRefreshEntityTree)
            {
                // Only when the provider asks for a live refresh is the tree reloaded; otherwise
                // just the dropdown list built just above changes.
                EntityViewDefine defaultEntityViewDefine;
                EntityGroupDefine defaultEntityGroup;

                // 获取单位视图
                EntityViewUtil.FindDefaultDisplayEntityView(this.Context, this.Provider.GetTaskInfo.TaskId, out defaultEntityViewDefine, out defaultEntityGroup);

                // After the deletion the default lookup can still return another group of the
                // user's; if so that group becomes both the task's default and the shown
                // selection.
                if (defaultEntityGroup != null)
                {
                    // 修改默认视图标识
                    TaskInfo taskInfoToEntityGroup = Provider.GetTaskInfo;
                    taskInfoToEntityGroup.DefaultEntityViewId = defaultEntityViewDefine.ID;
                    taskInfoToEntityGroup.DefaultEntityGroupId = defaultEntityGroup.ID;
                    Provider.SetTaskInfo = taskInfoToEntityGroup;

                    // The flag is set before the refresh, so the marker script appended at the end
                    // sees the new selection.
                    Provider.EntityGroupSelFlag = Convert.ToString(defaultEntityGroup.ID);

                    RefreshTreeByGroupIdOrViewId(defaultEntityGroup.ID, defaultEntityViewDefine.ID);
                }
                else
                {
                    // 修改默认视图标识
                    TaskInfo taskInfoToEntityGroup = Provider.GetTaskInfo;
                    taskInfoToEntityGroup.DefaultEntityViewId = defaultEntityViewDefine.ID;
                    taskInfoToEntityGroup.DefaultEntityGroupId = 0;
                    Provider.SetTaskInfo = taskInfoToEntityGroup;

                    // No group left: the task falls back to its default view, DefaultEntityGroupId
                    // becomes 0 and the flag holds the view id.
                    Provider.EntityGroupSelFlag = Convert.ToString(defaultEntityViewDefine.ID);

                    // -1 as group id keeps RefreshTreeByGroupIdOrViewId in view mode.
                    RefreshTreeByGroupIdOrViewId(-1, defaultEntityViewDefine.ID);
                }

                // UI上显示默认单位的切换模式图片
                Domain.AfterScript += "$.m('DataInputEntityTree').onAddSelFlag();";
            }
        }

        /// <summary>
        /// 监听单位卡片视图切换操作，保存默认视图和默认单位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnChangeView(object sender, MSChangeView msg)
        {
            //当ModelName等于单位界面DefaultEntityModel表示通过单位卡片视图切换发送通知，当ModelName等于单位滚动界面DefaultEntitySelectModel推送过来的通知又要保存
            if (msg.ModelName == "DefaultEntityModel")
            {
                // Only changes announced by the "DefaultEntityModel" tree are taken over; messages
                // carrying any other ModelName are ignored here.
                TaskInfo taskInfo = Provider.GetTaskInfo;

                // 设置切换后的视图和单位信息给任务对象
                taskInfo.DefaultEntityViewId = msg.NewEntityViewId;
                taskInfo.DefaultEntityGroupId = msg.NewEntityGroupId;

                Provider.SetTaskInfo = taskInfo;

                // For a group the total comes precomputed in the message, while for a plain view
                // it is the row count of the reloaded table, which is also when the flag takes the
                // view id instead of the group id.
                if (msg.ResetEntityTreeData.EntityGroupId > 0)
                {
                    Provider.AllEntityCount = msg.ResetEntityTreeData.AllEntityCount;
                    Provider.EntityGroupSelFlag = Convert.ToString(msg.NewEntityGroupId);
                }
                else
                {
                    Provider.AllEntityCount = msg.ResetEntityTreeData.EntityTable.Count;
                    Provider.EntityGroupSelFlag = Convert.ToString(msg.NewEntityViewId);
                    // An empty view only produces an alert with the view's title; the new view ids
                    // stay on the task info.
                    if (Provider.AllEntityCount.Equals(0))
                    {
                        string alertMessage = string.Format("当前视图【{0}】下无单位！", msg.ResetEntityTreeData.EntityViewDefine.Title);
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(alertMessage) + "', '系统提示', null);";
                    }
                }

                // By default the visible count equals the total; the next check lowers it when
                // only part of the view is selected.
                Provider.ViewEntityCount = Provider.AllEntityCount;

                // When the tree is bound to the partial-selection data source, the visible count
                // is the number of keys stored by OnSelectEntitys; for example 40 entities in the
                // view with 5 selected gives AllEntityCount 40 and ViewEntityCount 5.
                if (msg.BindsDS == "DefaultEntitySelectEnttiysDS")
                {
                    object tmp;
                    // If the selection data was removed in the meantime, the visible count stays
                    // equal to the total.
                    if (Domain.UserState.TryGetValue(EntitySelectDataKey, out tmp))
                    {
                        Provider.ViewEntityCount = ((EntitySelectData)tmp).SelectEntitys.Count;
                    }
                }

                Domain.AfterScript += "$.m('DataInputEntityTree').onAddSelFlag();";
            }
        }

        #endregion OnInit

        #region OnLoad

        /// <summary>
        /// Start-up runs only on the first request; on postbacks the task dialog is not reopened
        /// and the tree keeps the state the handlers gave it.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
			// s_init collects the values handed to TaskSelectDlgManager.TryOpenDialog, which
			// receives the keys TaskId, Period, DataArea, Domains and TaskGroup when known.
			if (!this.IsPostBack)
			{
                // 获取任务变化界面传入任务、时期、地区等信息并传值给实体树
				Dictionary<string, string> s_init = new Dictionary<string, string>();

                // Values coming from an OriginalWork string take part only when it is present; a
                // TaskId of 0 or an empty period or data area code is left out of the dictionary.
                if (!string.IsNullOrEmpty(Provider.OriginalWork))
                {
                    WaitingWorksInfoDecoder waitingWorksInfoDecoder = new WaitingWorksInfoDecoder(Provider.OriginalWork);
                    // The unit from OriginalWork becomes the provider's default entity key even
                    // when the decoder's task id is 0.
                    Provider.DefaultEntityKey = waitingWorksInfoDecoder.Unit;

                    if (waitingWorksInfoDecoder.TaskId != 0)
                    {
                        s_init.Add("TaskId", waitingWorksInfoDecoder.TaskId.ToString());
                    }
                    if (!string.IsNullOrEmpty(waitingWorksInfoDecoder.Period))
                    {
                        s_init.Add("Period", waitingWorksInfoDecoder.Period);
                    }
                    if (!string.IsNullOrEmpty(waitingWorksInfoDecoder.DataAreaCode))
                    {
                        s_init.Add("DataArea", waitingWorksInfoDecoder.DataAreaCode);
                    }
                }                

                // template相关信息传值给实体树
				string value_domains = string.Format("['{0}']", HttpContext.Server.UrlEncode(string.Join("','", this.Provider.Domains)));
				// Domains is passed as a bracketed, quoted list: the domain names joined with
				// "','" are URL-encoded and wrapped in "['" and "']", so domains A and B yield the
				// encoded form of ['A','B'].
				s_init.Add("Domains", value_domains);

				// The task group can only be looked up when a task id is known.
				if (!s_init.ContainsKey("TaskGroup") && s_init.ContainsKey("TaskId"))
				{
                    int taskId;
                    // A TaskId that does not parse leaves taskId at 0, and the query below then
                    // runs for task 0.
                    int.TryParse(s_init["TaskId"], out taskId);
                    IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    TaskDefine taskDefine = controller.QueryTaskDefine(taskId);

					// An unknown task gives an empty group name instead of leaving the key out, so
					// the dialog always receives TaskGroup whenever TaskId is present.
					s_init.Add("TaskGroup", taskDefine == null ? string.Empty : taskDefine.GroupName);
				}

                // 打开任务选择
				TaskSelectDlgManager.TryOpenDialog(this, s_init, this.Provider.DataInputModuleTabRef, this.Provider.DataInputModuleRef);
			}
        }

        /// <summary>
        /// 获得当前任务的key
        /// </summary>
        /// <returns></returns>
        private EntityParams GetEntityParams()
        {
            // Collects the task, period, data area and unit to start from, trying sources in a
            // fixed order and returning the first that applies: a single visible task with exactly
            // one period row, then OriginalWork, then the data-input module parameters, then the
            // task session, and otherwise null.
            EntityParams decoder = null;

            //获取服务器（数据源）允许的全部任务
            IList<TaskDefine> taskDefineList = EntityUtil.GetAllTasks(Context);

            //如果只有一个任务，直接使用之（客户端区分任务）
            if (taskDefineList.Count == 1)
            {
                // The shortcut applies only when the data source exposes exactly one task; the
                // entity view used here is that task's period view.
                int taskId = taskDefineList[0].ID;
                EntityViewDefine entityViewDefine = EntityUtil.GetPeriodEntityView(Context, EntityUtil.QueryTaskDefine(Context, taskId));
                if (null != entityViewDefine)
                {
                    //获得默认时期的key
                    IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, entityViewDefine, DateTime.Now);
                    using (IEntityTable entityTable = entityQuery.ExecuteReader(Context))
                    {
                        IList<IDataRow> dataRowList = entityTable.GetAllRows();
                        // A single period row is taken as the period key; if the period view has
                        // zero or several rows the shortcut gives up and the next sources are
                        // tried.
                        if (dataRowList.Count == 1)
                        {
                            string periodKey = dataRowList[0].EntityKeyData;
                            decoder = new EntityParams(taskId, periodKey, string.Empty, null);
                            return decoder;
                        }
                    }
                }
            }

            //原始工作
            //entitycounter任务（用于传递任务和时期）
            if (!string.IsNullOrEmpty(Provider.OriginalWork))
            {
                // OriginalWork supplies all four values at once; TaskType and AllowTaskModify keep
                // whatever defaults EntityParams gives them.
                decoder = new EntityParams();

                //由父task传递过来的， 设置为默认值
                WaitingWorksInfoDecoder waitingWorksInfoDecoder = new WaitingWorksInfoDecoder(Provider.OriginalWork);
                decoder.TaskId = waitingWorksInfoDecoder.TaskId;
                decoder.Period = waitingWorksInfoDecoder.Period;
                decoder.DataAreaCode = waitingWorksInfoDecoder.DataAreaCode;
                decoder.Unit = waitingWorksInfoDecoder.Unit;
            }
            else
            {
                // Without OriginalWork the parameters configured on the data-input module are
                // read; a null or empty list falls through to the task session.
                System.Collections.Generic.List<global::Portal.ModulePara> paras = Module.GetModuleParas(Provider.DataInputModuleTabRef, Provider.DataInputModuleRef);

                if (paras != null && paras.Count > 0)
                {
                    decoder = new EntityParams();

                    foreach (global::Portal.ModulePara para in paras)
                    {
                        switch (para.name)
                        {
                            case "TaskId":
                                // Parameter values can carry a caption in parentheses, so only the
                                // part before the first '(' is used: a value of "12(Sales tasks)"
                                // gives task id 12, and "default(...)" leaves TaskId unset.
                                string taskId = para.value.Split('(')[0];
                                if (!string.IsNullOrEmpty(taskId) && taskId != "default")
                                {
                                    decoder.TaskId = Convert.ToInt32(taskId);
                                }
                                break;

                            case "Period":
                                decoder.Period = para.value.Split('(')[0];
                                break;

                            case "DataLinks":
                                string dataarea = para.value.Split('(')[0];
                                // A data area value of "default" becomes an empty code, so later
                                // checks treat it as no data area given.
                                decoder.DataAreaCode = dataarea.Equals("default") ? string.Empty : dataarea;
                                break;

                            case "TaskShowType":
                                // TaskShowType must start with an integer before any '('; any
                                // other text makes Convert.ToInt32 throw.
                                decoder.TaskType = Convert.ToInt32(para.value.Split('(')[0]);
                                break;

                            case "AllowChangeTask":
                                // Task changes are allowed for any value other than exactly "0",
                                // including an empty value.
                                decoder.AllowTaskModify = para.value != "0";
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // Last source is the task kept in the session; choosing it also allows the
                    // user to change task.
                    if (TaskSessionClass.GetTaskSession() != null)
                    {
                        decoder = new EntityParams();

                        TaskSessionClass taskSession = TaskSessionClass.GetTaskSession();
                        decoder.TaskId = taskSession.TaskSessionId;
                        decoder.Period = taskSession.PeriodSession;
                        decoder.DataAreaCode = taskSession.DataAreaSession;
                        decoder.AllowTaskModify = true;
                    }
                }
            }

            // Null means no source supplied a task; callers then fall back to the profile-stored
            // task.
            return decoder;
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to this method fails to compile;
        /// SetDataInputParams is the method named in the attribute.
        /// </summary>
        [Obsolete("为避免使用goto语句，该方法已被重构，请使用SetDataInputParams方法。", true)]
        private void SetDefaultParam(EntityParams param)
        {
            if (param != null)
            {
                Provider.DefaultEntityKey = param.Unit;
            }

            //默认 0，-1, "" (包括类似于EntityCounter的无任务调用)

            int taskId = 0, taskType = 0;
            string entityKeyData = "", dataAreaCode = "";

            //1、（客户端）非首次打开；2、URP流程传参数
            bool allowTaskModify = true;

            //从profile中取上一次退出时的任务
            int taskIdFromProfile = param == null ? CurrentTaskOperatorAtProfile.GetTaskFromProfile(Context) : param.TaskId;

            // With a null param the task id comes from the profile, and with a param it comes from
            // the param.
            if (taskIdFromProfile >= 0)
            {
                //任务是否存在
                TaskDefine taskDefineFromProfile = EntityUtil.QueryTaskDefine(Context, taskIdFromProfile);
                if (null != taskDefineFromProfile)
                {                    
                    // 赋值任务Id
                    taskId = taskIdFromProfile;

                    //根据任务获得有时期维的实体时期视图
                    EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(Context, taskDefineFromProfile);

                    // 时期是否有效
                    bool isPeriodValid = true;

                    //设置时期的默认值
                    IDataRow periodDataRow = null;
                    if (null != periodEntityView)
                    {
                        // The period is chosen by the configured PeriodViewMode: "RememberLast"
                        // checks the stored or passed period key against the period table, and
                        // "LastDate" checks the computed default period against all period rows.
                        if (EntityTreeSystemOption.PeriodViewMode == "RememberLast")
                        {
                            //从Profile中读取时期的key
                            string periodKey = param == null ? CurrentTaskOperatorAtProfile.GetPeriodFromProfile(Context, taskIdFromProfile) : param.Period;
                            if (periodKey != null)
                            {
                                //验证时期是否存在
                                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, periodEntityView, DateTime.Now);
                                entityQuery.DataAreaCode = dataAreaCode;
                                using (IEntityTable periodEntityTable = entityQuery.ExecuteReader(Context))
                                {
                                    periodDataRow = periodEntityTable.FindByEntityKey(periodKey);
                                    if (null != periodDataRow)
                                    {
                                        //从当前有效性对象集合中获得对应的key。该key主要防止标识大小写不一致时，排除，取值仍采用哪个key
                                        entityKeyData = periodKey;
                                    }
                                    else
                                    {
                                        isPeriodValid = false;
                                    }
                                }
                            }
                            else
                            {
                                isPeriodValid = false;
                            }
                        }
                        else if (EntityTreeSystemOption.PeriodViewMode == "LastDate")
                        {
                            //首期数据是动态的
                            IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, periodEntityView, DateTime.Now);
                            entityQuery.DataAreaCode = dataAreaCode;
                            using (IEntityTable periodEntityTable = entityQuery.ExecuteReader(Context))
                            {
                                //设置时期的默认值
                                ICollection<IDataRow> periodDataRows = periodEntityTable.GetAllRows();
                                if (0 == periodDataRows.Count)
                                {
                                    isPeriodValid = false;
                                }
                                else
                                {
                                    string defaultPeriodDate = param == null ? SystemOption.EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(taskDefineFromProfile.FromPeriod).Type, taskDefineFromProfile.ID.ToString(), DateTime.Now) : param.Period;
                                    IEnumerable<IDataRow> defaultPeriodDates = periodDataRows.Where(c => c.EntityKeyData == defaultPeriodDate);
                                    if (defaultPeriodDates.Count() == 0)
                                    {
                                        isPeriodValid = false;
                                    }
                                    else
                                    {
                                        //从当前有效性对象集合中获得对应的key。该key主要防止标识大小写不一致时，排除，取值仍采用哪个key
                                        entityKeyData = defaultPeriodDate;
                                        periodDataRow = defaultPeriodDates.ElementAt(0);
                                    }
                                }
                            }
                        }
                    }

                    // A task message is sent only when the task, period and data area all check
                    // out; every other path falls through to opening the task selection window.
                    if (isPeriodValid)
                    {
                        //从Profile数据区域的key
                        string dataArea = param == null ? CurrentTaskOperatorAtProfile.GetDataAreaFromProfile(Context, taskIdFromProfile) : param.DataAreaCode;
                        if (null != dataArea)
                        {
                            //验证数据区域是否存在
                            IList<DataAreaDefine> dataAreaDefines = EntityUtil.GetAllActiveDataAreas(Context);
                            IEnumerable<DataAreaDefine> dataAreaDefine = dataAreaDefines.Where(t => t.Code == dataArea);
                            if (dataAreaDefine.Count() > 0)
                            {
                                //从当前有效性对象集合中获得对应的key。该key主要防止标识大小写不一致时，排除，取值仍采用哪个key
                                dataAreaCode = dataArea;

                                SendMessage(new MSGTaskSelect(taskIdFromProfile, taskDefineFromProfile.Title, periodDataRow != null,
                                    periodEntityView == null ? default(Nullable<int>) : periodEntityView.ID,
                                    periodEntityView == null ? default(Nullable<int>) : periodEntityView.TableID, periodDataRow == null ? null : periodDataRow.EntityKeyData,
                                    periodDataRow == null ? (String)null : periodDataRow.EntitySelectInfo, periodDataRow == null ? null : periodDataRow.RowCaption, dataArea, dataAreaDefine.ElementAt(0).Title));

                                return;
                            }
                        }
                    }
                }
            }


            // When no valid data area was found but a param exists, the param's own data area code
            // is kept if it names an active data area.
            if (string.IsNullOrEmpty(dataAreaCode) && null != param)
            {
                // URP传了数据区域过来，但是拿到的实体树上没有地区

                IList<DataAreaDefine> dataAreaDefines = EntityUtil.GetAllActiveDataAreas(Context);
                IEnumerable<DataAreaDefine> dataAreaDefine = dataAreaDefines.Where(t => t.Code == param.DataAreaCode);
                if (dataAreaDefine.Count() > 0)
                {
                    dataAreaCode = param.DataAreaCode;
                }
            }

            if (param != null)
            {
                allowTaskModify = param.AllowTaskModify;
                taskType = param.TaskType;
            }

            OpenTaskSelectWindow(taskId, entityKeyData, dataAreaCode, allowTaskModify, taskType);
        }

        private void OpenTaskSelectWindow(int taskId, string period, string dataArea, bool isAllowTaskModify, int taskType)
        {
            // Builds the optional query string: a task id of 0, an empty period or an empty data
            // area adds nothing, while AllowTaskModify and TaskType are always present. Task 7
            // with period key P1 and no area gives
            // "&taskId=7&periodKeyData=P1&AllowTaskModify=true&TaskType=0".
            string urlParam = (taskId == 0 ? "" : "&taskId=" + taskId) +
                (string.IsNullOrEmpty(period) ? "" : "&periodKeyData=" + period) +
                (string.IsNullOrEmpty(dataArea) ? "" : "&dataAreaCode=" + dataArea) +
                "&AllowTaskModify=" + (isAllowTaskModify ? "true" : "false") + "&TaskType=" + taskType;

            // The task type is also kept on the provider, so it is known after the selection
            // window replies.
            Provider.TaskType = taskType;

            // Domains are encoded the same way as in OnLoad and placed before the other
            // parameters.
            string domains = HttpContext.Server.UrlEncode(string.Join("','", this.Provider.Domains));
            WebWindowDefine windowDefine = new WebWindowDefine("选择任务", ResolveControlUrl(
                string.Format("~/Modules/Entity/EntityTree/TaskSelect/TaskSelect.ascx?Domains=['{0}']{1}", domains, urlParam)), true);

            // Fixed 420 by 270 window; the third constructor argument is passed as true.
            windowDefine.Width = 420;
            windowDefine.Height = 270;
            SendMessage(new MSGWindowOpen(windowDefine));
        }

        /// <summary>
        /// Validates the start values step by step: task, then period, then data area. At the first
        /// value that fails, the task selection window opens, prefilled with what has been
        /// validated so far. When everything checks out, it sends MSGTaskSelect directly, so
        /// OnTaskSelected loads the tree without asking the user.
        /// </summary>
        private void SetDataInputParams(EntityParams entityParams)
        {
            if (entityParams != null)
            {
                Provider.DefaultEntityKey = entityParams.Unit;
            }

            bool allowTaskModify = true;
            int taskType = 0;
            if (entityParams != null)
            {
                //允许选择任务
                allowTaskModify = entityParams.AllowTaskModify;
                //任务展示模式
                taskType = entityParams.TaskType; 
            }

            //判断任务是否有效
            int taskIdFromProfile = CurrentTaskOperatorAtProfile.GetTaskFromProfile(this.Context);
            // Parameters win over the profile: the profile task is read every time but used only
            // when entityParams is null.
            int taskId = entityParams == null ? taskIdFromProfile : entityParams.TaskId;
            TaskDefine taskDefine = EntityUtil.QueryTaskDefine(Context, taskId);
            // A task id of 0 or less, or a task that cannot be found, opens the window with
            // nothing prefilled but the data area, which PopUpTaskSelectWindow may still take from
            // entityParams.
            if (taskId <= 0 || taskDefine == null)
            {
                //有URP参数时，如果参数中任务非法，弹出窗口
                this.PopUpTaskSelectWindow(entityParams, 0, string.Empty, string.Empty, allowTaskModify, taskType);
                return;
            }

            //根据任务获得有时期维的实体时期视图
            EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(Context, taskDefine);

            string validPeriodKeyData = string.Empty;

            IDataRow periodDataRow = null;
            // Tasks without a period view skip period checks entirely; periodDataRow then stays
            // null and the message reports no period table.
            if (periodEntityView != null)
            {
                // Any PeriodViewMode other than "RememberLast" and "LastDate" also skips the
                // checks below, so no period is chosen.
                if (EntityTreeSystemOption.PeriodViewMode == "RememberLast")
                {
                    //从Profile中获取时期 2016-11-28
                    string periodKey = CurrentTaskOperatorAtProfile.GetPeriodFromProfile(Context, taskId);

                    //从Porofile中获得时期的key、 URP传过来的时期优先显示
                    string period = entityParams == null ? periodKey : entityParams.Period;

                    // No stored and no passed period: the window opens with the task prefilled and
                    // the period left empty.
                    if (period == null)
                    {
                        //时期不存在
                        PopUpTaskSelectWindow(entityParams, taskId, null, string.Empty, allowTaskModify, taskType);
                        return;
                    }
                    else
                    {
                        //直接查询DB
                        IEntityQuery periodQuery = EntityUtil.NewEntityQuery(Context, periodEntityView, DateTime.Now);
                        // The period lookup is done with an empty data area code, so the period's
                        // existence does not depend on the data area chosen later.
                        periodQuery.DataAreaCode = string.Empty;

                        //根据任务查询DB服务器，符合条件的数据
                        using (IEntityTable periodDataTable = periodQuery.ExecuteReader(Context))
                        {
                            periodDataRow = periodDataTable.FindByEntityKey(period);
                            // A period key not found among the readable rows opens the window with
                            // the task only.
                            if (periodDataRow == null)
                            {
                                //清除任务下无使用权限的数据
                                PopUpTaskSelectWindow(entityParams, taskId, null, string.Empty, allowTaskModify, taskType);
                                return;
                            }
                            else
                            {
                                //从当前有效性对象集合中获得对应的key。该key主要防止标识大小写不一致时，排除，取值仍采用哪个key
                                validPeriodKeyData = period;
                            }
                        }
                    }
                }
                else if (EntityTreeSystemOption.PeriodViewMode == "LastDate")
                {
                    //首期数据是动态的
                    IEntityQuery periodQuery = EntityUtil.NewEntityQuery(Context, periodEntityView, DateTime.Now);
                    // "LastDate" ignores the stored period and uses the computed default period,
                    // unless a parameter supplies a period.
                    periodQuery.DataAreaCode = string.Empty;

                    //根据任务查询DB服务器，符合条件的数据
                    using (IEntityTable periodDataTable = periodQuery.ExecuteReader(Context))
                    {
                        //设置时期的默认值
                        ICollection<IDataRow> periodDataRows = periodDataTable.GetAllRows();
                        // A period table with no rows for this task cannot give a default period,
                        // so the window opens with the task only.
                        if (0 == periodDataRows.Count)
                        {
                            //任务下无数据
                            PopUpTaskSelectWindow(entityParams, taskId, null, string.Empty, allowTaskModify, taskType);
                            return;
                        }

                        #region[首期数据-设置默认时期]

                        // The default period key is computed from the task's starting period type,
                        // the task id and the current time.
                        string defaultPeriodDate = EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(taskDefine.FromPeriod).Type, taskDefine.ID.ToString(), DateTime.Now);
                        // A passed period wins over the computed one, and must still be one of the
                        // rows read above.
                        string presentDefaultPeriodDate = entityParams == null ? defaultPeriodDate : entityParams.Period;
                        IEnumerable<IDataRow> presentDefaultPeriodDates = periodDataRows.Where(c => c.EntityKeyData == presentDefaultPeriodDate);

                        // Matching compares EntityKeyData with plain string equality, so keys that
                        // differ only in letter case do not match and the window opens.
                        if (!presentDefaultPeriodDates.Any())
                        {
                            //首期数据不存在，弹出窗口
                            PopUpTaskSelectWindow(entityParams, taskId, null, string.Empty, allowTaskModify, taskType);
                            return;
                        }

                        // The key used afterwards is the one that matched, and the matching row
                        // supplies the selection info and caption for the message.
                        validPeriodKeyData = presentDefaultPeriodDate;
                        periodDataRow = presentDefaultPeriodDates.ElementAt(0);

                        #endregion
                    }
                }
            }

            //获取地区的Key
            string dataAreaCodeFromProfile = CurrentTaskOperatorAtProfile.GetDataAreaFromProfile(Context, taskId);
            // Same precedence as the task: the profile value is always read but only used when
            // entityParams is null.
            string dataAreaCode = entityParams == null ? dataAreaCodeFromProfile : entityParams.DataAreaCode;
            // A null code opens the window with task and validated period prefilled. An empty code
            // does not stop here: it goes on to the active data area check below.
            if (dataAreaCode == null)
            {
                // 与URP地区不一致，或者缺省值不在有效性中
                //任务下无数据
                PopUpTaskSelectWindow(entityParams, taskId, validPeriodKeyData, string.Empty, allowTaskModify, taskType);
                return;
            }

            // 模糊查询得到数据
            IList<DataAreaDefine> dataAreaDefines = EntityUtil.GetAllActiveDataAreas(Context);
            // Codes are matched exactly against the active data areas; the first match supplies
            // the title sent with the task.
            IEnumerable<DataAreaDefine> dataAreaDefine = dataAreaDefines.Where(t => t.Code == dataAreaCode);
            // An unknown code still opens the window with that code prefilled, so the user sees
            // what was requested.
            if (!dataAreaDefine.Any())
            {
                //数据区域不存在
                PopUpTaskSelectWindow(entityParams, taskId, validPeriodKeyData, dataAreaCode, allowTaskModify, taskType);
                return;
            }

            //触发任务选择事件，目的：（1）加载树（2）获得可选任务
            this.SendMessage(new MSGTaskSelect(taskId, taskDefine.Title, periodDataRow != null,
                periodEntityView == null ? default(Nullable<int>) : periodEntityView.ID,
                periodEntityView == null ? default(Nullable<int>) : periodEntityView.TableID, periodDataRow == null ? null : periodDataRow.EntityKeyData,
                periodDataRow == null ? (String)null : periodDataRow.EntitySelectInfo, periodDataRow == null ? null : periodDataRow.RowCaption, dataAreaCode, dataAreaDefine.ElementAt(0).Title));
        }

        /// <summary>
        /// 打开任务向导窗口
        /// </summary>
        private void PopUpTaskSelectWindow(EntityParams entityParams, int taskId, string period, string dataAreaCode, bool isAllowTask, int taskType)
        {
            // 地区URP有传参赋值，地区不存在或不匹配打开任务向导窗口
            if (null != entityParams && string.IsNullOrEmpty(dataAreaCode))
            {
                IList<DataAreaDefine> dataAreaDefines = EntityUtil.GetAllActiveDataAreas(Context);
                IEnumerable<DataAreaDefine> dataAreaDefine = dataAreaDefines.Where(t => t.Code == entityParams.DataAreaCode);
                if (dataAreaDefine.Any())
                {
                    dataAreaCode = entityParams.DataAreaCode;
                }
            }
            //打开任务向导窗口
            OpenTaskSelectWindow(taskId, period, dataAreaCode, isAllowTask, taskType);
        }

        /// <summary>
        /// 强制刷新实体树
        /// </summary>
        private void OnForceOpenDialog(string alertMessage)
        {
            // The alert text is escaped with JavaScriptStringEncode before it is placed inside the
            // single-quoted jAlert call, so quotes in task titles cannot break the script.
            Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(alertMessage) + "', '系统提示');";

            // The task dialog is opened regardless of any earlier check, so a user whose task has
            // no entities or forms can pick another task.
            TaskSelectDlgManager.ForceOpenDialog(this);
        }

        /// <summary>
        /// 任务选择动作，加载实体树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnTaskSelected(object sender, MSGTaskSelect msg)
        {
            // Handles both first load and later task or period changes. Its order is: choose the
            // entity view or group, build and store TaskInfo, decide which entity to preselect,
            // query the entities, reload the shared tree, then send
            // DataInputEntityTreeTaskSelectData to the entity card.
            int taskId = msg.TaskId;
            string taskTitle = msg.TaskTitle;
            bool hasPeriodTable = msg.HasPeriodTable;
            // When HasPeriodTable is true the message must carry a period view id, table id and
            // key, since Value and ToString are taken without null checks; without a period table
            // the ids become 0 and the key null.
            int periodViewId = msg.HasPeriodTable ? msg.PeriodViewId.Value : 0;
            int periodTableId = msg.HasPeriodTable ? msg.PeriodTableId.Value : 0;
            string periodKeyData = msg.HasPeriodTable ? msg.PeriodKeyData.ToString() : null;
            string periodTitle = msg.PeriodTitle;
            string dataAreaCode = msg.DataAreaCode;
            string dataAreaTitle = msg.DataAreaTitle;

            // canSwitch is filled here but not read later in this method.
            string canSwitch = string.Empty;
            string entityFilterExp = string.Empty;
            int entityViewId = 0;
            // Module parameters decide whether a fixed view or a filter expression overrides the
            // user's defaults.
            GetModuleParams(out canSwitch, out entityFilterExp, out entityViewId);

            //根据任务，获取可选择的实体视图
            GetShowStyleItems(taskId);

            // A view id from OriginalWork outranks every other source and also cancels any entity
            // filter expression.
            int entityViewIdByWaitingWorksInfoDecoder = 0;
            if (!string.IsNullOrEmpty(Provider.OriginalWork))
            {
                WaitingWorksInfoDecoder decoder = new WaitingWorksInfoDecoder(Provider.OriginalWork);
                entityViewIdByWaitingWorksInfoDecoder = decoder.ViewId;
            }

            //获取默认的任务实体视图
            EntityViewDefine defaultEntityViewDefine = null;
            EntityGroupDefine defaultEntityGroup = null;
            // Without an OriginalWork view the precedence is: a filter expression uses the task
            // default view ignoring the profile, a configured DefaultEntityView is loaded by id,
            // and otherwise the user's default view and group are looked up.
            if (entityViewIdByWaitingWorksInfoDecoder <= 0)
            {
                // Only the last of the three branches can set defaultEntityGroup, so a filter
                // expression or a fixed view always shows the tree in view mode.
                if (!string.IsNullOrEmpty(entityFilterExp))
                {
                    defaultEntityViewDefine = EntityViewUtil.GetDefaultEntityViewWithoutProfile(this.Context, taskId);
                }
                else if (entityViewId > 0)
                {
                    //根据自定义 表单参数 查询实体视图
                    defaultEntityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewId);
                }
                else
                {
                    //获取默认的实体视图和单位
                    EntityViewUtil.FindDefaultDisplayEntityView(this.Context, taskId, out defaultEntityViewDefine, out defaultEntityGroup);
                }
            }
            else
            {
                defaultEntityViewDefine = EntityUtil.GetEntityViewDefine(entityViewIdByWaitingWorksInfoDecoder);
                entityFilterExp = string.Empty;
            }

            // A group id takes precedence over a view id for the selection flag; when neither
            // exists the flag keeps its previous value.
            if (defaultEntityGroup != null)
            {
                Provider.EntityGroupSelFlag = Convert.ToString(defaultEntityGroup.ID);
            }
            else if (defaultEntityViewDefine != null)
            {
                Provider.EntityGroupSelFlag = Convert.ToString(defaultEntityViewDefine.ID);
            }

            // IsAddSelFlag tells the client to draw the selection marker once a flag value exists.
            if (!string.IsNullOrEmpty(Provider.EntityGroupSelFlag))
            {
                // 需在$('#')范围内添加，有全局变量冲突
                Provider.IsAddSelFlag = true;
            }

            //获取默认的任务实体视图
            if (null == defaultEntityViewDefine)
            {
                // No usable entity view: the user is told, the task dialog is forced open, and no
                // TaskInfo is stored for this task.
                string strView = "任务【" + taskTitle + "】下无单位，请切换任务或联系管理员！";
                OnForceOpenDialog(strView);

                return;
            }

            // Forms are read through the authority-aware controller; a null list aborts with an
            // alert, while an empty list goes on.
            IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            IList<FormDefine> formDefines = runTimeViewCtl.GetAllFormByTask(taskId);
            // Only null is treated as no forms here.
            if (null == formDefines)
            {
                string strForm = "任务【" + taskTitle + "】下无表单，请切换任务或联系管理员！";
                OnForceOpenDialog(strForm);

                return;
            }

            // The twelve-argument constructor also records whether the task changed;
            // DefaultEntityGroupId is set separately below, with 0 when there is no group.
            TaskInfo taskInfo = new TaskInfo(taskId, taskTitle, hasPeriodTable, periodViewId, periodTableId, periodKeyData,
                msg.PeriodEntitySelectInfo, periodTitle, dataAreaCode, dataAreaTitle, defaultEntityViewDefine.ID, msg.IsTaskChange);

            // 任务动态树显示模式
            taskInfo.DefaultEntityGroupId = defaultEntityGroup == null ? 0 : defaultEntityGroup.ID;

            // Stored on the provider first, because the other handlers, SelectEntitys and
            // GetShowStyleItems read the task through Provider.GetTaskInfo.
            Provider.SetTaskInfo = taskInfo;

            // The same TaskInfo instance is also kept in the session under "DataInput_Task".
            HttpContext.Session["DataInput_Task"] = taskInfo;

            // 从Porofile中获得默认实体
            string entityKey = GetDefaultEntityFromProfile(Context);

            // 实体发生变化，但是任务不变，其他模块出发刷新
            if (null != Provider.CurrentEntity && !msg.IsTaskChange)
            {
                // Start from the profile's default entity. If only the period or area changed
                // while the task stayed the same, keep the entity already selected. An
                // OriginalWork unit overrides both.
                entityKey = Provider.CurrentEntity.EntityId;
            }
            // URP传过来的实体优先
            if (!string.IsNullOrEmpty(Provider.OriginalWork))
            {
                // The unit from OriginalWork is used even when it is empty.
                WaitingWorksInfoDecoder decoder = new WaitingWorksInfoDecoder(Provider.OriginalWork);
                entityKey = decoder.Unit;
            }

            // 直接查询DB
            IEntityTable entityTable = GetEntityTable(taskInfo, defaultEntityViewDefine);

            // The outer try/finally disposes the entity table on every path, including the early
            // return when the reload gives no result.
            try
            {
                // 获取完整的实体行
                if (null != entityTable)
                {
                    // BuildFullTree runs before any lookup, so FindByEntityKey and
                    // ParentsEntityKeyDataPath below work on the complete hierarchy.
                    entityTable.BuildFullTree();
                }

                // 获得默认选中单位的数据行
                IDataRow localDefaultEntity = entityTable.FindByEntityKey(entityKey);
                // The preselection dictionary maps the entity key to its parent path so the tree
                // can expand down to it; it stays null when the key is not in the table, and the
                // reload then chooses its own selection.
                Dictionary<String, String[]> localDefaultEntityDic = null;
                if (null != localDefaultEntity)
                {
                    //默认选中单位
                    Provider.DefaultEntityKey = localDefaultEntity.EntityKeyData;

                    //将需选中的Id和完全路径放在字典里
                    localDefaultEntityDic = new Dictionary<string, string[]>();
                    localDefaultEntityDic.Add(Provider.DefaultEntityKey, localDefaultEntity.ParentsEntityKeyDataPath);
                }

                //重载树
                try
                {
                    //重新加载树
                    EntityTreeModel model = ((EntityTreeModel)Domain["DefaultEntityModel"]);
                    // The tree is versioned by the end date of the chosen period, looked up from
                    // the message's period key.
                    DateTime dat = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, msg.PeriodKeyData).EndDate;

                    MSGResetEntityTree resetEntityTreeMsg = null;

                    // Group mode passes the group id and its view, and view mode passes -1 as
                    // group id; both pass the filter expression and the message's task, period and
                    // data area.
                    if (defaultEntityGroup != null)
                    {
                        resetEntityTreeMsg = model.Reload("showEntityGroup", defaultEntityGroup.ID, defaultEntityViewDefine.ID, dat, null, localDefaultEntityDic, null, null, entityFilterExp, msg.TaskId, msg.PeriodKeyData, msg.DataAreaCode);
                    }
                    else
                    {
                        resetEntityTreeMsg = model.Reload("showEntityView", -1, defaultEntityViewDefine.ID, dat, null, localDefaultEntityDic, null, null, entityFilterExp, msg.TaskId, msg.PeriodKeyData, msg.DataAreaCode);
                    }

                    // A null reload result is reported with the same alert as a task without
                    // forms, and the task dialog is forced open.
                    if (resetEntityTreeMsg == null)
                    {
                        string strForm = "任务【" + taskTitle + "】下无表单，请切换任务或联系管理员！";
                        OnForceOpenDialog(strForm);
                        return;
                    }

                    // 当前视图下的实体总数量【界面显示数量】
                    Provider.ViewEntityCount = Provider.AllEntityCount = resetEntityTreeMsg.AllEntityCount;

                    //单位卡片中带树
                    if (resetEntityTreeMsg.AllEntityCount == 1)
                    {
                        // With exactly one entity the script clicks the left split button of the
                        // layout.
                        Domain.AfterScript += "$('#BorderLayoutSplitDiv5 div.leftSplitButton').click();";
                    }

                    //设置视图下单位数量
                    if (resetEntityTreeMsg.AllEntityCount == 0)
                    {
                        // Zero entities only raise an alert with the view title; the task stays
                        // loaded and the message below is still sent.
                        string alertMessage = string.Format("当前视图【{0}】下无单位！", defaultEntityViewDefine.Title);
                        Domain.AfterScript = Domain.AfterScript + "jAlert('" + HttpUtility.JavaScriptStringEncode(alertMessage) + "', '系统提示', null);";
                    }

                    // 发送消息通知状态栏更新为一共多少条记录
                    DataInputEntityTreeTaskSelectData widgetData = new DataInputEntityTreeTaskSelectData(resetEntityTreeMsg, taskInfo);

                    // 判断实体树是否含有层级结构
                    widgetData.HasEntityLevel = HasEntityLevel(entityTable);

                    // 将默认选中的实体发送给单位卡片进行关联
                    SendMessage(widgetData);
                }
                catch (Exception exp)
                {
                    // Any exception from the reload or from building the message is shown as an
                    // alert with its message text; it is not rethrown, so the outer finally still
                    // disposes the table.
                    Domain.AfterScript = Domain.AfterScript + "jAlert('加载单位时出错：" + HttpUtility.JavaScriptStringEncode(exp.Message) + "', '系统提示', null);";
                }
            }
            finally
            {
                // Disposes through the IDisposable cast, so the table must implement it.
                if (null != entityTable)
                {
                    //释放资源
                    ((IDisposable)entityTable).Dispose();
                }
            }
        }

        #region[获得URP传过来的参数]
        /// <summary>
        /// Reads the data-input module's parameters once: DefaultEntityView as a view id,
        /// CanSwitchEntityGrpOrView as a raw string, and EntityFilterExp as a filter text. If a
        /// name occurs twice, the later entry wins.
        /// </summary>
        private void GetModuleParams(out string canSwitch, out string entityFilterExp, out int entityViewId)
        {
            canSwitch = string.Empty;
            entityFilterExp = string.Empty;
            entityViewId = 0;

            // 获取工作单位的初始化参数
            List<ModulePara> formParams = Module.GetModuleParas(Provider.DataInputModuleTabRef, Provider.DataInputModuleRef);
            // Parameters with other names are ignored; all three outputs start empty or 0, so
            // missing parameters mean no override.
            foreach (ModulePara para in formParams)
            {
                // 是否初始化实体树视图
                if (para.name.Equals("DefaultEntityView") && para.value != null)
                {
                    // A non-numeric view id makes TryParse set entityViewId to 0, which callers
                    // treat as not configured.
                    int.TryParse(para.value, out entityViewId);
                }

                // 是否可以在视图和向导间切换
                if (para.name.Equals("CanSwitchEntityGrpOrView"))
                {
                    canSwitch = para.value;
                }

                // 是否展示所有实体的查询条件
                if (para.name.Equals("EntityFilterExp"))
                {
                    entityFilterExp = para.value;
                }
            }
        }
        #endregion

        /// <summary>
        /// 判断实体树是否含有层级结构
        /// </summary>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        private static bool HasEntityLevel(IEntityTable entityTable)
        {
            // 实体树只有一级菜单时，隐藏查询按钮
            IList<IDataRow> rootRows = entityTable.GetRootRows();
            // Returns true as soon as any root row has at least one descendant, so a tree with
            // roots A (no children) and B (one child) gives true; only a flat list, or a table
            // with no roots, gives false.
            foreach (IDataRow row in rootRows)
            {
                IList<IDataRow> allChildRows = entityTable.GetAllChildRows(row.EntityKeyData);
                if (allChildRows != null && allChildRows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 直接查询DB得到实体行集合
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <param name="entityViewDefine"></param>
        /// <returns></returns>
        private IEntityTable GetEntityTable(TaskInfo taskInfo, EntityViewDefine entityViewDefine)
        {
            // Queries entities for the task's period: without a period key every date version is
            // read, otherwise the query is built from the period key and task id.
            IEntityQuery entityQuery = null;
            if (String.IsNullOrEmpty(taskInfo.PeriodKeyData))
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, entityViewDefine, TableDefine.DateVersionForAll);
            }
            else
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, entityViewDefine, taskInfo.PeriodKeyData, null, taskInfo.TaskId);
            }

            // Permission filtering comes from the shared tree model, so the rows here match what
            // that tree may show.
            EntityTreeModel m = (EntityTreeModel)Domain["DefaultEntityModel"];
            entityQuery.AuthorityOperations = m.Provider.AuthorityOperations;

            // The data area is applied last; the caller owns the returned table and must dispose
            // it.
            entityQuery.DataAreaCode = taskInfo.DataAreaCode;
            IEntityTable entityTable = entityQuery.ExecuteReader(Context);

            return entityTable;
        }

        /// <summary>
        /// 获取默认选中单位
        /// </summary>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        private IDataRow GetDefaultRow(IEntityTable entityTable)
        {
            // Prefers the profile's default entity and falls back to the first root row; returns
            // null only when the entity is not found and there are no roots.
            string profileEntity = GetDefaultEntityFromProfile(Context);

            IDataRow defaultEntity = entityTable.FindByEntityKey(profileEntity);
            if (defaultEntity == null)
            {
                IList<IDataRow> rootDatas = entityTable.GetRootRows();

                if (rootDatas.Count == 0)
                {
                    return null;
                }

                if (rootDatas.Count > 0)
                {
                    defaultEntity = rootDatas[0];
                }
            }

            return defaultEntity;
        }

        /// <summary>
        /// 获取默认选中单位的Keys
        /// </summary>
        /// <param name="defaultRow"></param>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        private string[] GetEntityKeys(IDataRow defaultRow, TaskInfo taskInfo)
        {
            // Produces the entity's selection info, followed by the task's period selection info
            // when there is one, so one or two strings.
            ArrayList keys = new ArrayList();
            keys.Add(defaultRow.EntitySelectInfo);
            if (taskInfo.PeriodEntitySelectInfo != null)
            {
                keys.Add(taskInfo.PeriodEntitySelectInfo);
            }
            return (string[])keys.ToArray(typeof(string));
        }

        #endregion OnLoad

        #region 实体树选择

        /// <summary>
        /// 动态刷新实体树
        /// </summary>
        private void RefreshTreeByGroupIdOrViewId(int entityGroupId, int entityViewId)
        {
            // Switches the shared tree between group and view display: a group id above 0 selects
            // group mode, and 0 or -1 leaves view mode. Both the "Show" and plain ids are set
            // before RefreshTreeByShowId reads them.
            EntityTreeModel m = (EntityTreeModel)Domain["DefaultEntityModel"];
            m.Provider.ShowFlag = "showEntityView";

            // Example: group 5 with view 9 shows group 5 through view 9, while -1 with view 9
            // shows view 9 on its own.
            if (entityGroupId > 0)
            {
                m.Provider.ShowFlag = "showEntityGroup";
            }

            // The group id is stored even in view mode, so -1 reaches the tree provider in that
            // case.
            m.Provider.ShowEntityGroupId = entityGroupId;
            m.Provider.ShowEntityViewId = entityViewId;
            m.Provider.EntityGroupId = entityGroupId;
            m.Provider.EntityViewId = entityViewId;

            // 刷新单位
            m.RefreshTreeByShowId();
        }

        /// <summary>
        /// 切换任务时候，获得视图和向导及是否能切换的显示方式
        /// </summary>
        /// <param name="taskId"></param>
        private void GetShowStyleItems(int taskId)
        {
            //从URP工作任务中获得参数，给标签页命名、复制当前链接等功能，打开实体文件的视图
            int viewIdByWaitingWorksInfoDecoder = 0;

            // Builds the provider's JSON-like list of selectable views and groups for the task. An
            // OriginalWork view turns off the module parameters, and a fixed or filtered view
            // disables switching.
            if (!String.IsNullOrEmpty(Provider.OriginalWork))
            {
                WaitingWorksInfoDecoder decoder = new WaitingWorksInfoDecoder(Provider.OriginalWork);
                viewIdByWaitingWorksInfoDecoder = decoder.ViewId;
            }

            string canSwitch;
            string entityFilterExp;
            int entityViewId;

            //有原始任务，哪些参数均无效
            if (viewIdByWaitingWorksInfoDecoder > 0)
            {
                // With an OriginalWork view the module overrides are cleared, so the full list of
                // views and groups is offered.
                canSwitch = string.Empty;
                entityFilterExp = string.Empty;
                entityViewId = 0;
            }
            else
            {
                GetModuleParams(out canSwitch, out entityFilterExp, out entityViewId);
            }

            // 是否有传入的视图和向导显示方式不能切换。有则只展示一条
            string strWay = string.Empty;
            // A configured view with switching set to "0" and no filter shows that single view
            // only and disables switching.
            if (entityViewId > 0 && canSwitch == "0" && string.IsNullOrEmpty(entityFilterExp))
            {
                Provider.IsBanSwitch = true;
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                strWay = GetStrShowWay(null, entityViewDefine, taskId);
            }
            else if (!string.IsNullOrEmpty(entityFilterExp))
            {
                // A filter expression also restricts the list to one item: the task's default view
                // ignoring the profile, with switching disabled.
                Provider.IsBanSwitch = true;
                EntityViewDefine entityViewDefine = EntityViewUtil.GetDefaultEntityViewWithoutProfile(Context, taskId);
                strWay = GetStrShowWay(null, entityViewDefine, taskId);
            }
            else
            {
                // Otherwise all views are listed first, then all groups, joined by commas.
                Provider.IsBanSwitch = false;
                IList<EntityViewDefine> entityViews = EntityViewUtil.GetAllEntittyViews(Context, taskId);
                foreach (EntityViewDefine item in entityViews)
                {
                    // The comma check is on the text built so far, so an empty entry from
                    // GetStrShowWay adds no comma before itself.
                    if (!String.IsNullOrEmpty(strWay))
                    {
                        strWay += ",";
                    }
                    strWay += GetStrShowWay(null, item, taskId);
                }

                IList<EntityGroupDefine> entityGroups = EntityViewUtil.GetAllEntittyGroups(Context, taskId);
                foreach (EntityGroupDefine item in entityGroups)
                {
                    if (!String.IsNullOrEmpty(strWay))
                    {
                        strWay += ",";
                    }
                    strWay += GetStrShowWay(item, null, taskId);
                }
            }

            // Wraps the entries in brackets; with no entries the provider gets an empty string
            // instead of "[]".
            if (!String.IsNullOrEmpty(strWay))
            {
                Provider.EntityViewsAndGroups = "[" + strWay + "]";
            }
            else
            {
                Provider.EntityViewsAndGroups = string.Empty;
            }
        }

        /// <summary>
        /// 获取拼接int类型id防止后期reload时，标题与id不一一对应问题
        /// </summary>
        /// <param name="entityGroupDefine"></param>
        /// <param name="entityViewDefine"></param>
        /// <returns></returns>
        private string GetStrShowWay(EntityGroupDefine entityGroupDefine, EntityViewDefine entityViewDefine, int taskId)
        {
            // Both definitions null with a negative task id gives an empty string; with both null
            // and any other task id the result is also empty, because neither branch below runs.
            if ((entityGroupDefine == null && entityViewDefine == null) && taskId < 0)
            {
                return string.Empty;
            }

            string strResult = string.Empty;
            string showFlag;
            // For a group the entry includes the view the group opens with, and 'Meaning':'Setted'
            // when it is the group linked to the user for this task. Group 3 titled A with view 9
            // gives {'Id':'3','Title':'A','ShowFlag':'showEntityGroup','EntityViewId':'9'} plus
            // the Meaning pair when linked.
            if (entityGroupDefine != null)
            {
                showFlag = "showEntityGroup";
                //寻找单位默认选中视图
                int groupLinkedEntityViewId = Context.GetRolContext(this.Context).UserID;
                ActorEntityGroupLink linkedEntityGroup = ActorEntityViewLinkManagerFactory.GetActorEntityGroupLinkInstance().GetUserLinkedEntityGroup(this.Context, taskId, groupLinkedEntityViewId);

                //获取当前单位的默认视图
                int viewId = GetGroupLinkedEntityViewId(entityGroupDefine.EntityViewID, taskId);

                //将该实体单位设置为个人默认，标识图片进行区分
                if (linkedEntityGroup != null && linkedEntityGroup.EntityGroupId == entityGroupDefine.ID)
                {
                    //用于选择了某单位作为工作单位--有设置过
                    strResult = "{'Id':'" + entityGroupDefine.ID + "','Title':'" + HttpUtility.JavaScriptStringEncode(entityGroupDefine.Title) + "','ShowFlag':'" + showFlag + "','EntityViewId':'" + viewId + "','Meaning':'Setted'}";
                }
                else
                {
                    // Titles pass through JavaScriptStringEncode, but ids and flags are inserted
                    // as they are; the entries use single quotes, so they are read as script
                    // literals rather than strict JSON.
                    strResult = "{'Id':'" + entityGroupDefine.ID + "','Title':'" + HttpUtility.JavaScriptStringEncode(entityGroupDefine.Title) + "','ShowFlag':'" + showFlag + "','EntityViewId':'" + viewId + "'}";
                }
            }
            else if (entityViewDefine != null)
            {
                // A view entry has only Id, Title and ShowFlag, with no linked view id.
                showFlag = "showEntityView";
                strResult = "{'Id':'" + entityViewDefine.ID + "','Title':'" + HttpUtility.JavaScriptStringEncode(entityViewDefine.Title) + "','ShowFlag':'" + showFlag + "'}";
            }
            return strResult;
        }

        /// <summary>
        /// 清除授权信息时，设置单位视图关联。如果兼用以前的任务默认单位，则对于以前没有实体视图选项的情况，兼容为“默认”选项(2.10)
        /// </summary>
        /// <param name="groupLinkedEntityViewId">单位默认视图</param>
        /// <param name="taskId">任务ID</param>
        /// <returns></returns>
        private int GetGroupLinkedEntityViewId(int groupLinkedEntityViewId, int taskId)
        {
            // A group saved with view id 0 is given the task's default display view, or failing
            // that the task's default view, both ignoring the profile; any nonzero id is returned
            // unchanged.
            if (groupLinkedEntityViewId == 0)
            {
                EntityViewDefine definedView = EntityViewUtil.FindDefaultDisplayEntityViewWithoutProfile(Context, taskId);
                if (definedView == null)
                {
                    definedView = EntityUtil.GetDefaultEntityViewWithoutProfile(Context, taskId);
                }
                groupLinkedEntityViewId = definedView.ID;
            }
            return groupLinkedEntityViewId;
        }

        /// <summary>
        /// 读取Profile中保存的默认任务ID
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private int GetTaskFromProfile(IContext context)
        {
            // Reads the user's last task from the DefaultTaskProfileSection section.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<String> profileDef = new ProfileDef<String>();
            profileDef.UserID = Context.GetRolContext(context).UserID;
            profileDef.Section = DefaultTaskProfileSection;
            profileDef.IsSerialize = false;

            profileDef = profileServices.QueryProfile(profileDef);
            if (profileDef != null)
            {
                // Int32.Parse throws if the stored content is not an integer.
                return Int32.Parse(profileDef.Contents);
            }
            // -1 means no task was saved for this user.
            return -1;
        }

        /// <summary>
        /// 从Profile中获取某任务关联的默认时期
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private string GetPeriodFromProfile(IContext context, int taskId)
        {
            // Reads the remembered period for one task from the section built by
            // GetDefaultPeriodProfileSection.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<String> profileDef = new ProfileDef<String>();
            profileDef.UserID = Context.GetRolContext(context).UserID;
            profileDef.Section = GetDefaultPeriodProfileSection(taskId);
            profileDef.IsSerialize = false;

            profileDef = profileServices.QueryProfile(profileDef);
            if (profileDef != null)
            {
                // Returns the stored content, or null when no profile exists.
                return profileDef.Contents;
            }
            return null;
        }

        /// <summary>
        /// 从Profile中获取某任务关联的数据区域
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private string GetDataAreaFromProfile(IContext context, int taskId)
        {
            // Reads the remembered data area for one task from the section built by
            // GetDefaultDataAreaProfileSection.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<String> profileDef = new ProfileDef<String>();
            profileDef.UserID = Context.GetRolContext(context).UserID;
            profileDef.Section = GetDefaultDataAreaProfileSection(taskId);
            profileDef.IsSerialize = false;

            profileDef = profileServices.QueryProfile(profileDef);
            if (profileDef != null)
            {
                // A stored null content becomes an empty string.
                return profileDef.Contents == null ? "" : profileDef.Contents;
            }
            // Unlike the period lookup, a missing profile gives an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// 监听实体多选操作，重新加载实体树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        private void OnSelectEntitys(object sender, MSGSelectEntitys data)
        {
            // 打开操作过滤
            if (!string.IsNullOrEmpty(data.OperateName) && !"EntityGroupModel".Equals(data.OperateName))
            {
                // Handles replies from the multi-select dialog and the entity-group wizard:
                // messages with any other non-empty OperateName are ignored, while an empty name
                // is handled as a dialog reply.
                return;
            }

            // 是否全选
            bool isAllChecked = data.IsAllChecked || data.SelectedEntityKeyDatas == null || data.SelectedEntityKeyDatas.Length == 0;

            // 工作单位向导方式下为全选
            if ("EntityGroupModel".Equals(data.OperateName))
            {
                // Treats the selection as all entities when the dialog says so, or sends no keys
                // or an empty key array. A wizard reply always counts as all entities.
                isAllChecked = true;
            }

            // 清除全局变量中单位选中的记录
            if (Domain.UserState.ContainsKey(EntitySelectDataKey))
            {
                // Any earlier partial selection is dropped first, so after this handler the stored
                // selection exists only in the partial case below.
                Domain.UserState.Remove(EntitySelectDataKey);
            }

            // Both the shared tree model and the tree control's provider in the domain are changed
            // here, so "DefaultEntityModel" and "DefaultEntityTree" must exist.
            EntityTreeModel model = ((EntityTreeModel)Domain["DefaultEntityModel"]);

            ITreeProvider entityTreeProvider = (ITreeProvider)Domain["DefaultEntityTree"].Provider;

            // 获取默认选中
            string entityKey = Provider.CurrentEntity == null ? GetDefaultEntityFromProfile(this.Context) : Provider.CurrentEntity.EntityId;

            // 切换实体视图
            EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(data.NewEntityViewId);

            // Queries the new view at the task's latest date: the period end date when the task
            // has a period table, otherwise the current time. The query uses the task's data area
            // and the tree's permission filter.
            IEntityQuery entityQuerySwitch = EntityUtil.NewEntityQuery(this.Context, entityViewDefine,
                Provider.GetTaskInfo.GetLastestDate());
            entityQuerySwitch.DataAreaCode = Provider.GetTaskInfo.DataAreaCode;
            entityQuerySwitch.AuthorityOperations = model.Provider.AuthorityOperations;

            IEntityTable entityTable = entityQuerySwitch.ExecuteReader(Context);

            // The total is the row count of the new view; in wizard mode it is replaced later by
            // the group's entity count.
            Provider.AllEntityCount = entityTable.Count;

            // 树选中的数据
            Dictionary<string, string[]> localSelectedDic = null;

            // The try/finally disposes the table after the selection and the group count have been
            // computed, but before the tree is reloaded.
            try
            {
                // 全选
                if (isAllChecked)
                {
                    // All-selected binds the tree to the full data source and tries to keep the
                    // current entity selected.
                    model.Provider.BindDS = "DefaultEntityDS";

                    IDataRow localDefaultEntity = entityTable.FindByEntityKey(entityKey);
                    if (null == localDefaultEntity)
                    {
                        // If the current or profile entity is not in the new view, the first root
                        // row is selected; an empty view leaves the tree's selection as it was.
                        IList<IDataRow> rootDatas = entityTable.GetRootRows();
                        if (rootDatas.Count > 0)
                        {
                            localDefaultEntity = rootDatas[0];
                        }
                    }

                    if (null != localDefaultEntity)
                    {
                        localSelectedDic = new Dictionary<string, string[]>();
                        string unfoldKey = localDefaultEntity.EntityKeyData;
                        string[] parentKeys = localDefaultEntity.ParentsEntityKeyDataPath;
                        localSelectedDic.Add(unfoldKey, parentKeys);

                        // Sets the selection and expands only the parent path of the selected
                        // entity.
                        entityTreeProvider.SelectedKeys = localSelectedDic;
                        entityTreeProvider.UnfoldedKeys = new string[][] { parentKeys };
                    }

                    // All entities are visible, so the visible count equals the view's row count.
                    Provider.ViewEntityCount = entityTable.Count;
                }
                else
                {
                    // For a partial selection the tree is bound to the selection data source,
                    // which reads the EntitySelectData stored below.
                    model.Provider.BindDS = "DefaultEntitySelectEnttiysDS";

                    //这里需要转换为结果集，根据data.SelectedEntityKeyDatas中存的key
                    EntityTree_SelectEntitysDSModel entityTreeSelectEntityModel = (EntityTree_SelectEntitysDSModel)Domain["DefaultEntitySelectEnttiysDS"];

                    // The stored selection carries the view, the keys, the task (-1 when no task
                    // id above 0), the period, the area and the permission filter, so the data
                    // source can rebuild the same query.
                    EntitySelectData entitySelectData = new EntitySelectData();
                    entitySelectData.EntityViewId = data.NewEntityViewId;
                    entitySelectData.SelectEntitys = new System.Collections.ArrayList(data.SelectedEntityKeyDatas);
                    entitySelectData.TaskId = Provider.GetTaskInfo.TaskId > 0 ? Provider.GetTaskInfo.TaskId : -1;
                    entitySelectData.PeriodId = Provider.GetTaskInfo.PeriodKeyData;
                    entitySelectData.AreaCode = Provider.GetTaskInfo.DataAreaCode;
                    entitySelectData.AuthorityOperations = model.Provider.AuthorityOperations;

                    if (Provider.GetTaskInfo.HasPeriodTable)
                    {
                        DateTime lastestDateTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(Provider.GetTaskInfo.TaskId, Provider.GetTaskInfo.PeriodKeyData).EndDate;
                        // The version date is set only for tasks with a period table and is stored
                        // as DateTime.ToBinary; otherwise QueryVersionDate keeps its default.
                        entitySelectData.QueryVersionDate = lastestDateTime.ToBinary();
                    }

                    // Add rather than an indexer assignment is fine here, because the key was
                    // removed at the start of this handler.
                    Domain.UserState.Add(EntitySelectDataKey, entitySelectData);

                    // The visible count is the number of keys sent, so 5 selected out of 40 gives
                    // ViewEntityCount 5.
                    Provider.ViewEntityCount = data.SelectedEntityKeyDatas.Length;

                    // Keeps the current entity selected if it is among the chosen keys; otherwise
                    // the first key of the selection data source is selected with no parent path.
                    if (null != entityKey && entitySelectData.SelectEntitys.Contains(entityKey))
                    {
                        IDataRow localDefaultEntity = entityTable.FindByEntityKey(entityKey);
                        localSelectedDic = new Dictionary<string, string[]>();
                        string unfoldKey = localDefaultEntity.EntityKeyData;
                        string[] parentKeys = localDefaultEntity.ParentsEntityKeyDataPath;
                        localSelectedDic.Add(unfoldKey, parentKeys);
                    }
                    else
                    {
                        // 在名称查询下按返回，选中值发生变化
                        localSelectedDic = new Dictionary<string, string[]>();
                        // Falls back to the data source's first key, for example when returning
                        // from a name search changed the selection.
                        string firstKey = entityTreeSelectEntityModel.GetFirstKey();
                        localSelectedDic.Add(firstKey, null);
                    }
                }

                // 工作单位向导方式数据
                if (data.DisPlayViewMode == 1)
                {
                    // In wizard mode the total comes from the group's members, filtered by
                    // permission and the current period, instead of the whole view.
                    IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                    if (entityGroupQuery != null)
                    {
                        entityGroupQuery.Context = this.Context;
                        entityGroupQuery.EntityView = entityViewDefine;
                        entityGroupQuery.DefaultTaskId = Provider.GetTaskInfo.TaskId;
                        entityGroupQuery.FilterRowByAuthority = true;
                        entityGroupQuery.PeriodData = Provider.GetTaskInfo.PeriodKeyData;

                        IList<string> entityKeys = entityGroupQuery.QueryEntitysByGroupID(data.NewEntityGroupId, this.Context, entityViewDefine, Context.GetRolContext(
                            this.Context).UserID);

                        // A group with 12 members gives AllEntityCount 12 even if the view has
                        // more rows.
                        Provider.AllEntityCount = entityKeys.Count;

                        // Only in the all-selected case does the visible count follow the group
                        // count; a partial selection keeps its key count.
                        if (isAllChecked)
                        {
                            Provider.ViewEntityCount = Provider.AllEntityCount;
                        }
                    }
                }
            }
            finally
            {
                // The table is disposed before the reload below, which runs its own query.
                if (null != entityTable)
                {
                    //释放资源
                    ((IDisposable)entityTable).Dispose();
                }
            }

            // 工作单位向导方式
            if (data.DisPlayViewMode == 1)
            {
                // 工作单位向导方式下切换工作单位
                if (data.IsGroupChanged)
                {
                    // When the group changed, the old and new view and group ids are recorded on
                    // the tree provider before reloading in group mode, and the selection flag
                    // moves to the new group.
                    model.Provider.OldEntityViewId = data.EntityViewId;
                    model.Provider.EntityViewId = data.NewEntityViewId;
                    model.Provider.OldEntityGroupId = data.EntityGroupId;
                    // This line records the new group id; the Reload call below receives both ids
                    // as explicit arguments.
                    model.Provider.EntityGroupId = data.NewEntityGroupId;

                    // This reload takes its version date, task, period and area from the tree
                    // provider, not from this model's TaskInfo.
                    model.Reload("showEntityGroup", data.NewEntityGroupId, data.NewEntityViewId, DateTime.FromBinary(model.Provider.QueryVersionDate), null, localSelectedDic, null, null, model.Provider.TaskId, model.Provider.PeriodId, model.Provider.AreaCode);

                    // The flag is updated only after the reload.
                    Provider.EntityGroupSelFlag = Convert.ToString(data.NewEntityGroupId);
                }
                else
                {
                    // lastestDate 获取时期结束时间，判断当前时间是否超出时期
                    DateTime reloadVersionDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(
                    Provider.GetTaskInfo.TaskId, Provider.GetTaskInfo.PeriodKeyData).EndDate;
                    // Same group reloaded, for example after a selection change: the version date
                    // is the current period's end date instead of the provider's stored date.
                    model.Reload("showEntityGroup", data.NewEntityGroupId, data.NewEntityViewId, reloadVersionDate, null, localSelectedDic, null, null, model.Provider.TaskId, model.Provider.PeriodId, model.Provider.AreaCode);
                }
            }
            else
            {
                // A view change records old and new view ids, reloads in view mode and then sends
                // MSChangeView from the tree model, which OnChangeView handles because its
                // ModelName is "DefaultEntityModel".
                if (data.IsEntityViewIdChanged)
                {
                    // 切换实体视图的记录
                    model.Provider.OldEntityViewId = data.EntityViewId;
                    model.Provider.EntityViewId = data.NewEntityViewId;

                    // The reload result is kept because MSChangeView carries it to the listeners.
                    MSGResetEntityTree resetEntityTreeData = model.Reload("showEntityView", data.NewEntityGroupId, data.NewEntityViewId,
                        DateTime.FromBinary(model.Provider.QueryVersionDate), null, localSelectedDic, null, null, model.Provider.TaskId, model.Provider.PeriodId, model.Provider.AreaCode);

                    // 更新视图切换模式图片
                    model.SendMessage(new MSChangeView(model, resetEntityTreeData));

                    // After a view change the flag holds the new view id.
                    Provider.EntityGroupSelFlag = Convert.ToString(data.NewEntityViewId);
                }
                else
                {
                    // lastestDate 获取时期结束时间，判断当前时间是否超出时期
                    DateTime reloadVersionDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(
                        Provider.GetTaskInfo.TaskId, Provider.GetTaskInfo.PeriodKeyData).EndDate;
                    // The view did not change, so only the selection is reloaded, with the current
                    // period's end date.
                    model.Reload("showEntityView", data.NewEntityGroupId, data.NewEntityViewId, reloadVersionDate, null, localSelectedDic, null, null, model.Provider.TaskId, model.Provider.PeriodId, model.Provider.AreaCode);
                }
            }

            // 保存切换后的视图和单位信息给任务对象
            TaskInfo taskInfoToEntityView = Provider.GetTaskInfo;
            // The new view and group become the task's defaults, so SelectEntitys and
            // OnOpenSetEntityGroupWindow open with them.
            taskInfoToEntityView.DefaultEntityViewId = data.NewEntityViewId;
            taskInfoToEntityView.DefaultEntityGroupId = data.NewEntityGroupId;
            Provider.SetTaskInfo = taskInfoToEntityView;

            // 更新工作单位方式模式图片
            Domain.AfterScript += "$.m('DataInputEntityTree').onAddSelFlag();";
        }

        /// <summary>
        /// 选中实体树实体
        /// </summary>
        public void OnSelectChanged()
        {
            EntityData entityData = Provider.CurrentEntity;
            if (entityData == null)
            {
                return;
            }
        }

        #endregion 实体树选择

        /// <summary>
        /// 选择实体
        /// </summary>
        public void SelectEntitys()
        {
            // 多选界面中是单位过滤器，传过来视图单位集合-全选显示
            if (Domain.UserState.ContainsKey(EntitySelectDataKey) && Provider.ViewEntityCount != Provider.AllEntityCount)
            {
                // When a partial selection exists and it really is partial, its keys are copied to
                // "SelectEntitys_DefaultDatas" so the dialog can preselect them; otherwise any
                // earlier copy is removed and the dialog opens without preselection.
                Domain.UserState["SelectEntitys_DefaultDatas"] = ((EntitySelectData)Domain.UserState[EntitySelectDataKey]).SelectEntitys;
            }
            else if (Domain.UserState.ContainsKey("SelectEntitys_DefaultDatas"))
            {
                // Removing the key keeps a copy from an earlier partial selection from
                // preselecting entities after the user chose all of them.
                Domain.UserState.Remove("SelectEntitys_DefaultDatas");
            }

            SelectEntitysUrl selectEntitysUrl = null;

            // A task whose default group id is above 0 opens the selector for that group within
            // its view; otherwise it opens for the view alone.
            if (Provider.GetTaskInfo.DefaultEntityGroupId > 0)
            {
                selectEntitysUrl = SelectEntitysUrl.CreateInstanceForEntityGroup(Provider.GetTaskInfo.DefaultEntityViewId, Provider.GetTaskInfo.DefaultEntityGroupId, Provider.GetTaskInfo.TaskId);
            }
            else
            {
                selectEntitysUrl = SelectEntitysUrl.CreateInstanceForEntityView(Provider.GetTaskInfo.DefaultEntityViewId, Provider.GetTaskInfo.TaskId);
            }

            // The selector gets this model's own domain id in the bracketed form used by the other
            // windows, together with the task's data area, and may change view.
            selectEntitysUrl.Domains = "['" + Domain.Id + "']";
            selectEntitysUrl.DataArea = Provider.GetTaskInfo.DataAreaCode;
            selectEntitysUrl.CanChangeView = true;

            string url = ResolveControlUrl(selectEntitysUrl.GetSelectEntitysUrl());
            // Period key and version date are appended only for tasks with a period table; the
            // version date is LastestDate, the period end date as DateTime.ToBinary.
            if (Provider.GetTaskInfo.HasPeriodTable)
            {
                url = url + "&Period=" + Provider.GetTaskInfo.PeriodKeyData;
                url += "&QueryVersionDate=" + Provider.GetTaskInfo.LastestDate;
            }

            // Fixed 700 by 500 window named "DatainputSelectEntitys"; the selector replies with
            // MSGSelectEntitys, handled by OnSelectEntitys.
            WebWindowDefine windowDefine = new WebWindowDefine();
            windowDefine.Url = url;
            windowDefine.Width = 700;
            windowDefine.Height = 500;
            windowDefine.Title = "实体选择";
            windowDefine.Name = "DatainputSelectEntitys";
            SendMessage(new MSGWindowOpen(windowDefine));
        }

        #region 静态类

        /// <summary>
        /// Payload sent to the entity card after a task load: the reload result, the TaskInfo, the
        /// preselected row and whether the tree has more than one level.
        /// </summary>
        public class DataInputEntityTreeTaskSelectData
        {
            public TaskInfo TaskInfo { get; set; }

            public IDataRow DefaultEntity { get; set; }

            public MSGResetEntityTree ReloadData { get; set; }

            public Boolean HasEntityLevel { get; set; }

            /// <summary>
            /// reloadData must not be null, since its SelectedKeys is read without a check.
            /// </summary>
            public DataInputEntityTreeTaskSelectData(MSGResetEntityTree reloadData, TaskInfo taskInfo)
            {
                ReloadData = reloadData;

                TaskInfo = taskInfo;

                // Only the first selected key is used; with no keys or no entity table
                // DefaultEntity stays null.
                if (null != reloadData.SelectedKeys && reloadData.SelectedKeys.Count > 0)
                {
                    string key = reloadData.SelectedKeys.ElementAt(0).Key;

                    if (null != reloadData.EntityTable)
                    {
                        DefaultEntity = reloadData.EntityTable.FindByEntityKey(key);
                    }
                }
            }
        }

        /// <summary>
        /// 实体选择信息
        /// </summary>
        [Serializable]
        public class EntitySelectInfo
        {
            /// <summary>
            /// 界面标题
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// 存放选择的键
            /// </summary>
            public string[] EntityKeys { get; set; }

            /// <summary>
            /// 实体表标识
            /// </summary>
            public string EntityTableId { get; set; }

            /// <summary>
            /// 实体的标识
            /// </summary>
            public string EntityId { get; set; }

            /// <summary>
            /// 实体数据对象
            /// </summary>
            public EntityData EntityData { get; set; }
        }

        #region 任务信息

        /// <summary>
        /// 任务信息
        /// </summary>
        [Serializable]
        public class TaskInfo
        {
            /// <summary>
            /// Parameterless constructor; every property starts at its default.
            /// </summary>
            public TaskInfo()
            {
            }

            /// <summary>
            /// Sets every field but IsTaskChange and DefaultEntityGroupId, which stay false and 0.
            /// </summary>
            public TaskInfo(int taskId, String taskTitle, bool hasPeriodTable,
                int periodViewId, int periotTableId, String periodKeyData, String periodEntitySelectInfo,
                String periodTitle, String dataAreaCode, String dataAreaTitle, int defaultEntityViewId)
            {
                TaskId = taskId;
                TaskTitle = taskTitle;
                HasPeriodTable = hasPeriodTable;
                PeriodViewId = periodViewId;
                PeriodTableId = periotTableId;
                PeriodKeyData = periodKeyData;
                PeriodEntitySelectInfo = periodEntitySelectInfo;
                PeriodTitle = periodTitle;
                DataAreaCode = dataAreaCode;
                DataAreaTitle = dataAreaTitle;
                DefaultEntityViewId = defaultEntityViewId;
            }

            /// <summary>
            /// Same as the previous constructor, plus IsTaskChange; OnTaskSelected uses this
            /// overload.
            /// </summary>
            public TaskInfo(int taskId, String taskTitle, bool hasPeriodTable,
                int periodViewId, int periotTableId, String periodKeyData, String periodEntitySelectInfo,
                String periodTitle, String dataAreaCode, String dataAreaTitle, int defaultEntityViewId, bool isTaskChange)
            {
                TaskId = taskId;
                TaskTitle = taskTitle;
                HasPeriodTable = hasPeriodTable;
                PeriodViewId = periodViewId;
                PeriodTableId = periotTableId;
                PeriodKeyData = periodKeyData;
                PeriodEntitySelectInfo = periodEntitySelectInfo;
                PeriodTitle = periodTitle;
                DataAreaCode = dataAreaCode;
                DataAreaTitle = dataAreaTitle;
                DefaultEntityViewId = defaultEntityViewId;
                IsTaskChange = isTaskChange;
            }

            /// <summary>
            /// 任务ID
            /// </summary>
            public int TaskId { get; set; }

            /// <summary>
            /// 任务标题
            /// </summary>
            public String TaskTitle { get; set; }

            /// <summary>
            /// 是否有时期实体视图
            /// </summary>
            public bool HasPeriodTable { get; set; }

            /// <summary>
            /// 时期的视图标识
            /// </summary>
            public int PeriodViewId { get; set; }

            /// <summary>
            /// 时期的表标识
            /// </summary>
            public int PeriodTableId { get; set; }

            /// <summary>
            /// 时期的Key
            /// </summary>
            public String PeriodKeyData { get; set; }

            /// <summary>
            /// 时期的唯一选择Key
            /// </summary>
            public String PeriodEntitySelectInfo { get; set; }

            /// <summary>
            /// 时期的标题
            /// </summary>
            public String PeriodTitle { get; set; }

            /// <summary>
            /// 数据区域的标志
            /// </summary>
            public String DataAreaCode { get; set; }

            /// <summary>
            /// 数据区域的标题
            /// </summary>
            public String DataAreaTitle { get; set; }

            /// <summary>
            ///  任务是否发生变化
            /// </summary>
            public bool IsTaskChange { get; set; }

            /// <summary>
            /// 默认实体视图Id，与实体实体单位模型关联
            /// </summary>
            public int DefaultEntityViewId { get; set; }

            /// <summary>
            /// 工作单位重新设置后的单位ID
            /// </summary>
            public int DefaultEntityGroupId { get; set; }

            /// <summary>
            /// 时间戳
            /// </summary>
            public long LastestDate
            {
                // Returns the result of GetLastestDate as DateTime.ToBinary, a long that
                // DateTime.FromBinary turns back into the same date; SelectEntitys puts it in the
                // selector URL.
                get
                {
                    return GetLastestDate().ToBinary();
                }
            }

            /// <summary>
            /// 获取最近的查询时间
            /// </summary>
            /// <returns></returns>
            public DateTime GetLastestDate()
            {
                // Without a period table the latest date is the current time, so two calls give
                // different values; with one it is the end date of the task's current period, read
                // from the view definitions each time.
                DateTime lastestDateTime = DateTime.Now;
                if (HasPeriodTable)
                {
                    lastestDateTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(TaskId, PeriodKeyData).EndDate;
                }
                return lastestDateTime;
            }
        }

        #endregion 任务信息

        #endregion 静态类
    }
}
