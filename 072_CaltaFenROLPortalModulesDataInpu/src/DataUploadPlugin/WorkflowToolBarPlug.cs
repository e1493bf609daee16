/*
 * Adds workflow controls to a form-input studio's toolbar and keeps them in step with the selected
 * task, period, form and entity. The controls are a status label, view-comment, write-comment,
 * trace and retrieve buttons, plus one button per action from ActionManager. PlugIn stores the
 * context and studio, which every other member reads through, so it has to run first; it then adds
 * the items by name, hooks form and entity changes to SetButtonState, and registers listeners for
 * replies from the popup windows it opens. An action click opens a comment window, either directly
 * or after a form-selection window whose reply feeds back into it. The comment reply runs the
 * action through ActionBATRunner and then refreshes the entity selection and the trace view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using com.miletra.authority.actors;
using com.miletra.dna.workflow.engine;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using static CaltaFen.ROL.DataState.DataStatusManager;
using CaltaFen.ROL.DataState.FinalAccountsStatus;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Workflow;
using CaltaFen.ROL.Workflow.MsgProcessor;
using CaltaFen.ROL.Workflow.Report.Action;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.UI2;
using Action = CaltaFen.ROL.Workflow.Report.Action.Action;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    // The sibling namespace FmlPlugin.Comment is found before the imported type, so the type is named here.
    using Comment = CaltaFen.ROL.Workflow.Report.Comment.Comment;
    /// <summary>
    /// 业务流程
    /// </summary>
    public class WorkflowToolBarPlug : IPlugin
    {
        /// <summary>
        /// 批注类型
        /// </summary>
        private const string CommentType_FormComment = "DataUpLoadPlugin_FormComment";

        #region IPlugin 成员

        /// <summary>
        /// 批注展示页签名
        /// </summary>
        public const string InformationViewType_Comment = "Comment";

        /// <summary>
        /// 流程记录展示页签名
        /// </summary>
        public const string InformationViewType_FormTrace = "FormTrace";

        /// <summary>
        /// Set by PlugIn; used to build data access and the comment controller, and to read the
        /// current user name.
        /// </summary>
        private IContext context;

        /// <summary>
        /// Holds the studio cast to IPluggableFormStudio in PlugIn. Every property below reads
        /// through it, so touching them before PlugIn fails on a null reference.
        /// </summary>
        private IPluggableFormStudio studio;

        /// <summary>
        /// 当前任务ID
        /// </summary>
        private int TaskID
        {
            get
            {
                // Read from the working task on every access; nothing is cached.
                return this.studio.Services.WorkingTask.ID;
            }
        }
        /// <summary>
        /// 当前的表单ID
        /// </summary>
        private int FormID
        {
            get
            {
                return this.studio.FormSelector.ActiveFormId;
            }
        }

        /// <summary>
        /// 当前维ID
        /// </summary>
        private string Period
        {
            get
            {
                // Turns a null WorkPeriod into an empty string. Members that read
                // studio.Services.WorkPeriod directly, such as OnOneFormComment and the workflow
                // queries, do not get this.
                if (!string.IsNullOrEmpty(studio.Services.WorkPeriod))
                {
                    return studio.Services.WorkPeriod;
                }
                return "";

            }
        }
        /// <summary>
        /// 当前的地区
        /// </summary>
        private string AreaCode
        {
            get
            {
                return studio.Services.DataAreaCode;
            }
        }

        private string EntityKeyFiledName
        {
            get
            {
                // Walks the task's master entities in declared order and returns the dimension
                // name of the first one whose table is not a period entity. For example, with
                // entities [A, B] where A's table is a period entity, it returns B's dimension
                // name. It returns an empty string when there are none or when all of them are
                // period entities. The definitions are queried again on each access, and
                // EntityKey, AfterEntityChanged and GetStatuTxt all call it.
                IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                ISimpleAccess dao = DefaultDataAccessProvider.NewSimpleAccess(this.context);
                TaskDefine task = controller.QueryTaskDefine(this.TaskID);
                for (int i = 0, len = task.MasterEntitiesID.Length; i < len; i++)
                {
                    EntityViewDefine define = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(task.MasterEntitiesID[i]);
                    if (!dao.IsPeriodEntity(define.TableID))
                    {
                        return dao.GetMasterDimensionName(task.MasterEntitiesID[i]);
                    }
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 获得当前的实体主键
        /// </summary>
        private string EntityKey
        {
            get
            {
                // An empty key set gives "". Otherwise the key is the value stored under the
                // non-period dimension name found above.
                if (this.studio.EntitySelector.EntityKeys.Count > 0)
                {
                    return this.studio.EntitySelector.EntityKeys[EntityKeyFiledName].ToString();
                }

                return "";

            }
        }

        /// <summary>
        /// 组件名
        /// </summary>
        public string UniqueCode
        {
            // Fixed identifier of this plugin; it also differs from the "DataInput" domain passed
            // to the popup windows.
            get { return "DataUploadPlugin"; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return StaticNames.StaticName.Upload; }
        }

        /// <summary>
        /// 组件描述
        /// </summary>
        public string Description
        {
            get { return "处理数据" + StaticNames.StaticName.Upload + "流程"; }
        }

        /// <summary>
        /// 加载顺序
        /// </summary>
        public string LoadOrder
        {
            get { return ""; }
        }

        /// <summary>
        /// 必须依赖
        /// </summary>
        public string[] RequiredPlugins
        {
            // No plugins have to load before this one.
            get { return new string[] { }; }
        }

        /// <summary>
        /// 插入组件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="studio"></param>
        public void PlugIn(IContext context, IStudio studio)
        {
            this.context = context;
            this.studio = (IPluggableFormStudio)studio;

            // Without entity data or keys, PlugIn stops here. Context and studio are set, but no
            // toolbar item or listener is added.
            if (this.studio.EntitySelector.EntityData == null
                || this.studio.EntitySelector.EntityKeys.Count == 0)
            {
                return;
            }
            //状态 
            ToolItem wfCurState = new ToolItem();
            // The name "wfCurrentState" is the key that SetButtonState later uses to set this
            // non-clickable label's text and state. The same holds for the other item names below,
            // so renaming an item here means renaming it there too.
            wfCurState.Name = "wfCurrentState";
            wfCurState.Title = "状态";
            wfCurState.CanClick = false;
            wfCurState.Style = "text";
            wfCurState.Group = "Group_State";
            wfCurState.Order = "10";
            wfCurState.Width = 50;
            wfCurState.Target = "form";
            this.studio.ToolBar.AddItem(wfCurState, null);

            //查看批注
            ToolItem wfComment = new ToolItem();
            wfComment.Name = "wfComment";
            wfComment.Title = "查看批注";
            wfComment.CanClick = true;
            wfComment.Group = "Group_Flow";
            wfComment.Order = "11";
            wfComment.Target = "form";
            // Each clickable item is bound to a handler that receives the item's name.
            this.studio.ToolBar.AddItem(wfComment, this.OnComment);

            //填写批注
            ToolItem wfInputComment = new ToolItem();
            wfInputComment.Name = "wfInputComment";
            wfInputComment.Title = "填写批注";
            wfInputComment.CanClick = true;
            wfInputComment.Group = "Group_Flow";
            wfInputComment.ImageCssClass = "datainput datainput-writecomment";
            wfInputComment.Order = "11";
            wfInputComment.Target = "form";
            this.studio.ToolBar.AddItem(wfInputComment, this.OnInputOneFormComment);

            //流程跟踪
            ToolItem wfTraceComment = new ToolItem();
            wfTraceComment.Name = "wfTraceComment";
            wfTraceComment.Title = "流程跟踪";
            wfTraceComment.CanClick = true;
            wfTraceComment.Group = "Group_Flow";
            wfTraceComment.ImageCssClass = "datainput datainput-flowview";
            wfTraceComment.Order = "11";
            wfTraceComment.Target = "form";
            this.studio.ToolBar.AddItem(wfTraceComment, this.OnTraceComment);

            //流程取回
            ToolItem wfGetBack = new ToolItem();
            // "getBack" is enabled or disabled in SetButtonState from the result of CanRetrieve.
            wfGetBack.Name = "getBack";
            wfGetBack.Title = "流程取回";
            wfGetBack.CanClick = true;
            wfGetBack.Group = "Group_Flow";
            wfGetBack.ImageCssClass = "datainput Icon_PickUp";
            wfGetBack.Order = "11";
            wfGetBack.Target = "form";
            this.studio.ToolBar.AddItem(wfGetBack, this.OnWfGetBack);

            //action
            foreach (Action action in ActionManager.GetAllActions())
            {
                // Adds one item per action, named after the action. OnWfActionClicked gets that
                // name back and looks the action up again with ActionManager.FindByName.
                ToolItem item = new ToolItem();
                item.Name = action.Name;
                item.Title = action.Title;
                item.ImageCssClass = action.CssClass;
                item.Target = "default";
                item.Group = "Group_Flow";
                item.Order = "11";
                this.studio.ToolBar.AddItem(item, this.OnWfActionClicked);
            }

            // State is computed here only when Services.Inited is false. Otherwise the buttons
            // wait for the form, entity or message events wired below.
            if (!this.studio.Services.Inited)
            {
                this.SetButtonState();
            }

            // Form and entity changes both lead to SetButtonState with the new form id or the new
            // entity key.
            this.studio.FormSelector.AfterFormChange.Add(new ActiveFormChange(this.AfterFormChanged));
            this.studio.EntitySelector.OnEntitySelect.Add(new EntitySelectNotify(this.AfterEntityChanged));
            if (null != this.studio.CurFormEditor)
            {
                // The data-load hook is attached only when a form editor exists at plug-in time.
                this.studio.CurFormEditor.AfterDataLoad.Add(new FormDataNotify(AfterDataLoad));
            }
            // These listeners receive the submissions of the windows opened by
            // OnInputOneFormComment, inputComment and selectForms.
            this.studio.Services.Register(new MessageListener<OneFormCommentSumbitMessage>(this.OnOneFormComment));
            this.studio.Services.Register(new MessageListener<CommentSumbitMessage>(this.OnMutilComment));
            this.studio.Services.Register(new MessageListener<FormsSelectMessage>(this.OnFormsSelect));
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 初始化，如果是弹出窗口，并不调用此方法
        /// </summary>
        /// <param name="context"></param>
        /// <param name="studio"></param>
        public void Initialize(IContext context, IStudio studio)
        {
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }

        /// <summary>
        /// 当前表单更改之后触发
        /// </summary>
        /// <param name="oldFormId"></param>
        /// <param name="newFormId"></param>
        public void AfterFormChanged(int oldFormId, int newFormId)
        {
            // Takes the form id from the event rather than from the FormID property.
            this.SetButtonState(this.TaskID, newFormId, this.Period, this.EntityKey);
        }

        /// <summary>
        /// 当前的录入实体改变之后，刷新按钮状态
        /// </summary>
        /// <param name="allEntityKeys"></param>
        public void AfterEntityChanged(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title)
        {
            // When the new key set is missing or has no value under the entity dimension, the
            // current button state is left as it is.
            if (allEntityKeys == null||allEntityKeys[this.EntityKeyFiledName] == null)
            {
                return;
            }

            // Takes the entity key from the event's key set instead of the selector's current
            // keys.
            string newEntityKey2 = allEntityKeys[this.EntityKeyFiledName].ToString();
            SetButtonState(this.TaskID, this.FormID, this.Period, newEntityKey2);
        }

        /// <summary>
        /// 数据加载完成后调用
        /// </summary>
        public void AfterDataLoad(int formId, NameValueSet masterKeys)
        {
            // Passes on only the form id; the master keys are not used.
            this.DataLoad(formId);
        }

        /// <summary>
        /// 数据加载之后，设置按钮状态
        /// </summary>
        public void DataLoad(int formId)
        {
        }

        /// <summary>
        /// 设置工作流按钮状态
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="formid"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        private void SetButtonState(int taskid, int formid, string period, string entityKey)
        {
            // Works in three stages whose order matters. First it sets the workflow buttons when
            // the workflow is supported, or disables them all when it is not. Then a non-empty
            // area code disables everything again. Finally a non-default data version triggers a
            // message. Each later stage overrides the earlier result.
            if (this.studio.Services.IsSupportWorkflow)
            {
                // CanRetrieve opens the workflow and queries completed work items, so every state
                // refresh hits the workflow back end.
                bool bl = this.CanRetrieve();

                this.studio.ToolBar.UpdateItemState("getBack", bl, bl);
                this.studio.ToolBar.UpdateItemState("wfTraceComment", true, true);
                #region 刷新流程批注
                // With no active form (id 0 or less), the label shows "空" and both the label and
                // view-comment are disabled. Trace and retrieve keep the state set just above.
                if (formid <= 0)
                {
                    //刷新状态工具条

                    this.studio.ToolBar.UpdateItemData("wfCurrentState", "空");
                    this.studio.ToolBar.UpdateItemState("wfCurrentState", false, false);

                    //刷新查看批注工具条
                    this.studio.ToolBar.UpdateItemState("wfComment", false, false);

                }
                else
                {
                    #region 刷新状态工具
                    //刷新状态工具条

                    if (FinalAccountsFactory.GetServiceForFinalAccounts().IsRescriptumTask(this.TaskID))
                    {

                        //新决算业务在此设定状态
                        ApprovalStatus state = FinalAccountsStatusManager.GetApprovalStatusForEntity(EntityKey, TaskID, Period, AreaCode);
                        // For rescriptum tasks the status comes from FinalAccountsStatusManager.
                        // It uses the EntityKey, TaskID and Period properties rather than this
                        // method's parameters, so after an entity change it reads the selector's
                        // key, not the key passed in.
                        this.studio.ToolBar.UpdateItemData("wfCurrentState", ScriptHelper.GetApprovalStatusTxt(state));
                    }
                    else
                    {

                        string stateMessage = string.Empty;
                        // The UnUpload default is replaced by GetCurrentState. The returned
                        // stateMessage is not shown on this path.
                        RolDataState state = RolDataState.UnUpload;
                        //调用自定义状态对象
                        state = DataUploadManager.Instance.GetCurrentState(taskid, formid, period, AreaCode, entityKey, out stateMessage);
                        // States without a title in getDataStateTitle leave the label empty.
                        this.studio.ToolBar.UpdateItemData("wfCurrentState", this.getDataStateTitle(state));
                    }
                    this.studio.ToolBar.UpdateItemState("wfCurrentState", true, true);
                    #endregion
                    //刷新查看批注工具条
                    this.studio.ToolBar.UpdateItemState("wfComment", true, true);


                }

                #region 刷新填写批注工具条
                // Write-comment is enabled exactly when a current work item exists.
                // OnInputOneFormComment repeats this check before opening its window.
                WorkItemData current = this.studio.Services.CurrentWorkItem;
                if (current == null)
                {
                    this.studio.ToolBar.UpdateItemState("wfInputComment", false, false);
                }
                else
                {
                    this.studio.ToolBar.UpdateItemState("wfInputComment", true, true);
                }

                #endregion
                #region 刷新填写action工具条

                // Without current work, every action item is disabled.
                WorkItemsInfo workItems = this.studio.Services.CurrentWork;
                if (workItems == null)
                {
                    foreach (Action action in ActionManager.GetAllActions())
                    {
                        this.studio.ToolBar.UpdateItemState(action.Name, false, false);
                    }
                }
                else
                {
                    foreach (Action action in ActionManager.GetAllActions())
                    {
                        // An action with no ActionData in the current work items gets (false,
                        // false). One that has ActionData gets (true, Usable); for example, a
                        // present action with Usable false is set to (true, false).
                        if (workItems.FindActionDataByActionId(action.Id) == null)
                        {
                            this.studio.ToolBar.UpdateItemState(action.Name, false, false);
                        }
                        else
                        {
                            ActionData actionData = workItems.FindActionDataByActionId(action.Id);
                            this.studio.ToolBar.UpdateItemState(action.Name, true, actionData.Usable);
                        }
                    }
                }
                #endregion
                #endregion
                // Closes the comment view on every refresh, so comments that OnComment showed for
                // an earlier form or entity do not stay on screen.
                studio.InfoViewer.CloseView(InformationViewType_Comment);
            }
            else
            {
                // When the workflow is not supported, all five fixed items and every action item
                // are disabled.
                this.studio.ToolBar.UpdateItemState("wfCurrentState", false, false);
                this.studio.ToolBar.UpdateItemState("wfComment", false, false);
                this.studio.ToolBar.UpdateItemState("wfInputComment", false, false);
                this.studio.ToolBar.UpdateItemState("wfTraceComment", false, false);
                this.studio.ToolBar.UpdateItemState("getBack", false, false);
                foreach (Action action in ActionManager.GetAllActions())
                {
                    this.studio.ToolBar.UpdateItemState(action.Name, false, false);
                }
            }

            // Any non-empty area code disables every workflow item, even if the branch above
            // enabled it. For example, with the workflow supported and a current work item, an
            // area code still leaves write-comment disabled.
            if (studio.Services.DataAreaCode != "")
            {
                foreach (Action action in ActionManager.GetAllActions())
                {
                    this.studio.ToolBar.UpdateItemState(action.Name, false, false);
                }
                this.studio.ToolBar.UpdateItemState("wfCurrentState", false, false);
                this.studio.ToolBar.UpdateItemState("wfComment", false, false);
                this.studio.ToolBar.UpdateItemState("wfInputComment", false, false);
                this.studio.ToolBar.UpdateItemState("wfTraceComment", false, false);
                this.studio.ToolBar.UpdateItemState("getBack", false, false);
            }

            // When the current data version is not the default version, other listeners in the
            // studio are told to update the data-input buttons.
            if (!this.studio.Services.CurrentDataVerNo.Equals(DataVersion.DefaultVersion.VersionId))
            {
                studio.Services.SendMessage(new UpdateStateForDateInputButtonMsg());
            }
        }




        /// <summary>
        /// 获得上传状态标题
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private string getDataStateTitle(RolDataState state)
        {
            // Only four states have titles. Every other value, including Supplemented and Alarms,
            // maps to an empty string.
            switch (state)
            {
                case RolDataState.UnUpload:
                    return "未" + StaticNames.StaticName.Upload;
                case RolDataState.Uploaded:
                    return "已" + StaticNames.StaticName.Upload;
                case RolDataState.Confirmed:
                    return "已" + StaticNames.StaticName.Confirm;
                case RolDataState.Returned:
                    return "已" + StaticNames.StaticName.Return;
                default:
                    return "";
            }
        }


        /// <summary>
        /// 设置工作流按钮状态
        /// </summary>
        private void SetButtonState()
        {
            // Reads all four arguments from the current studio state; PlugIn uses this overload
            // for its first refresh.
            this.SetButtonState(this.TaskID, this.FormID, this.Period, this.EntityKey);
        }

        #endregion

        #region 业务操作

        /// <summary>
        /// 查看批注
        /// </summary>
        /// <param name="name"></param>
        private void OnComment(string name)
        {
            CommentController cc = new CommentController(this.context);
            WorkflowController wfc = new WorkflowController();
            // UintAsWhole selects the scope of the query. With 0, comments are queried with form
            // id 0. With 1, they are filtered to the active form. Any other value leaves the list
            // empty, and the "no comments" message follows.
            TaskConfig config = wfc.QueryConfigByTaskIdAndUnit(this.TaskID, this.EntityKey, this.Period);
            List<Comment> clist = new List<Comment>();
            if (config.UintAsWhole == 0)
            {
                clist = cc.Query(this.TaskID, this.Period, this.AreaCode, this.EntityKey, 0);
            }
            else if (config.UintAsWhole == 1)
            {
                clist = cc.Query(this.TaskID, this.Period, this.AreaCode, this.EntityKey, this.FormID);
            }
            // i numbers the entries from 1 in the titles; j is the participant index in the
            // single-form branch.
            int i = 1, j;
            IDataDefinitionSyncManager dm = DataDefinitionSyncManagerFactory.NewInstance();
            IUserManager um = UserService.UserServerProxy.CreateRoUserManager();
            if (clist.Count > 0)
            {
                List<string> errList = new List<string>();
                errList.Add(string.Empty);
                foreach (Comment item in clist)
                {
                    CheckErrorData ced = new CheckErrorData();
                    if (config.UintAsWhole == 0)
                    {
                        // Gives a title such as "【1】【node】". With UintAsWhole 1, the third call
                        // yields "【3】【node】【单表】" or "【3】【node】【多表】".
                        ced.Title = string.Format("【{0}】【{1}】", i++, item.Comment_NodeTitle);
                    }
                    else
                    {
                        ced.Title = string.Format("【{0}】【{1}】【{2}】", i++, item.Comment_NodeTitle, item.Comment_Type == CommentType.多表 ? "多表" : "单表");
                    }
                    ////流程节点名称
                    StringBuilder html = new StringBuilder();
                    if (config.UintAsWhole == 1)
                    {
                        if (item.Comment_Type == CommentType.多表)
                        {
                            ////表单名称
                            html.Append("表单：");
                            // Lists the titles of the forms covered by a multi-form comment. Form
                            // ids with no definition are skipped.
                            for (int k = 0; k < item.Comment_FormIds.Length; k++)
                            {
                                FormDefine form = dm.GetFormDefineById(item.Comment_FormIds[k]);
                                if (form != null)
                                {
                                    html.Append(form.Title);
                                    if (k < item.Comment_FormIds.Length - 1)
                                    {
                                        html.Append("，");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For a single-form comment, the first work item and first form id are
                            // used. The title gets "--" plus the form title, followed by the
                            // participants' user titles joined with "，", and the entry is marked
                            // as an input comment.
                            WorkItemDecoder wid = new WorkItemDecoder(wfc.QueryWorkItem(item.WorkItemId[0]));
                            FormDefine form = dm.GetFormDefineById(item.Comment_FormIds[0]);
                            ced.Title += "--" + form.Title;

                            for (j = 0; j < wid.Participants.Count; j++)
                            {
                                User user = um.findUser(wid.Participants[j].Userguid);
                                ced.Title += user.Title;
                                if (j < wid.Participants.Count - 1)
                                {
                                    ced.Title += "，";
                                }
                            }
                            ced.Kind = FormulaCheckKind.InputComment;
                        }
                    }
                    ////批注内容
                    html.Append("<br />批注：" + HttpUtility.HtmlEncode(item.Comment_Content));
                    html.Append("<table width='100%' height='100%' border=0 cellpadding=0 cellspacing=0><tr><td width=30%>");

                    ////填写人、日期 动作 时间
                    html.Append("填写人：" + HttpUtility.HtmlEncode(um.findUser(item.Comment_Creator).Title));
                    html.Append("<td/><td width=30%>");
                    html.Append("动作：" + ActionManager.FindById(item.ActionId).Title + "</td><td>");
                    // The creation time is printed as a 24-hour timestamp with seconds.
                    html.Append(" 时间：" + item.Comment_CreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    html.Append("</td></tr></table>");

                    ced.Expression = html.ToString();

                    ////ced.ErrorExplain是个集合，为了显示时换行显示
                    ced.ErrorExplain = errList;

                    // Each comment becomes its own Information item in the "Comment" view; the
                    // view is not cleared first.
                    this.studio.InfoViewer.SendInformation(new Information(WorkflowToolBarPlug.InformationViewType_Comment, ced, true));

                }
            }
            else
            {
                this.SendMessage("没有任何批注记录");
            }
        }

        /// <summary>
        /// 单表填写批注
        /// </summary>
        /// <param name="name"></param>
        private void OnInputOneFormComment(string name)
        {
            // With no current work item, nothing happens.
            WorkItemData current = this.studio.Services.CurrentWorkItem;
            if (current == null)
            {
                return;
            }
            // The window's reply comes back as OneFormCommentSumbitMessage, carrying the same
            // OperationName. OnOneFormComment uses that name to pick out its own submissions.
            WebWindowDefine win = new WebWindowDefine("填写批注", "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/OneFormComment.ascx", true);

            win.Width = 600;
            win.Height = 460;

            Dictionary<string, object> urlParams = new Dictionary<string, object>();
            urlParams.Add("Domain", "DataInput");
            urlParams.Add("OperationName", CommentType_FormComment);
            // The work item id is passed to the window, but OnOneFormComment finds the work item
            // again from the active form.
            urlParams.Add("WorkItemId", current.WorkItemId);

            win.UrlParams = urlParams;

            this.studio.Services.OpenWindow(win);
        }

        /// <summary>
        /// 更新批注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        protected void OnOneFormComment(object sender, OneFormCommentSumbitMessage msg)
        {
            // Messages from other operations are ignored.
            if (msg.OperationName == CommentType_FormComment)
            {
                // Each guard below reports the same message. A missing form, missing current work,
                // or no work item for the active form all stop the save.
                if (this.FormID <= 0)
                {
                    this.SendMessage("确认参数错误！");
                    return;
                }
                ////开始
                WorkItemsInfo wii = this.studio.Services.CurrentWork;
                if (wii == null)
                {
                    this.SendMessage("确认参数错误！");
                    return;
                }
                // Finds the work item of the active form within the current work.
                WorkItemData wid = wii.FindWorkItemDataByFormId(this.FormID);

                if (wid == null)
                {
                    this.SendMessage("确认参数错误！");
                    return;
                }

                CommentController cc = new CommentController(this.context);

                // A work item holds at most one comment here. An existing one is updated in place;
                // otherwise a new one is created with a fresh GUID.
                Comment comment = cc.QueryByWorkItemId(wid.WorkItemId);

                bool isNew = comment == null;
                if (isNew)
                {
                    comment = new Comment();
                    comment.Comment_Id = System.Guid.NewGuid().ToString();
                }
                comment.Comment_Content = msg.Content;
                // Creator and time are overwritten on updates as well, so an edited comment shows
                // the last editor and the last edit time.
                comment.Comment_CreateTime = DateTime.Now;
                comment.Comment_Creator = Nep.Context.GetRolContext(this.context).UserName;
                // Single-form comments store one-element form and work item arrays. This is the
                // shape OnComment's single-form branch reads through index 0.
                comment.Comment_FormIds = new int[] { wid.FormId };
                comment.TaskId = this.studio.Services.WorkingTask.ID;
                comment.Period = this.studio.Services.WorkPeriod;
                comment.DataAreaCode = this.studio.Services.DataAreaCode;
                comment.WorkItemId = new string[] { wid.WorkItemId };
                comment.Unit = this.EntityKey;

                if (isNew)
                {
                    cc.Insert(comment);
                    this.SendMessage("新建批注成功！");
                }
                else
                {
                    cc.Update(comment);
                    this.SendMessage("修改批注成功！");
                }
            }
        }

        #endregion

        /// <summary>
        /// 数据录入服务
        /// </summary>
        public static string DataInputEngineName
        {
            // The engine name that CanRetrieve passes when opening the workflow.
            get { return ServiceFactory.FormReportEngineName; }
        }

        /// <summary>
        /// 取回
        /// </summary>
        private List<WorkItem> GetWorkItemsCanRetrieve()
        {
            // Returns the current user's completed work items without the CanRetrieve filter that
            // GetRetrieveWorkItems applies.
            WorkflowController helper = new WorkflowController();
            TaskConfig config = helper.QueryConfigByTaskIdAndUnit(this.studio.Services.WorkingTask.ID, this.EntityKey, this.studio.Services.WorkPeriod);

            return helper.QueryCompletedWorkItems(this.studio.Services.WorkingTask.ID, this.studio.Services.WorkPeriod, this.studio.Services.DataAreaCode, this.EntityKey, Nep.Context.GetRolContext(this.context).UserName, config.WORKFLOWID);
        }

        /// <summary>
        /// 是否可以取回操作
        /// </summary>
        /// <returns></returns>
        private bool CanRetrieve()
        {
            WorkflowController helper = new WorkflowController();
            TaskConfig config = helper.QueryConfigByTaskIdAndUnit(this.studio.Services.WorkingTask.ID, this.EntityKey, this.studio.Services.WorkPeriod);
            // Retrieval is offered only when a config exists and UintAsWhole is not 1.
            if (config == null || config.UintAsWhole == 1)
            {
                return false;
            }
            IWorkflowEngineService engineService = ServiceFactory.WorkflowEngineService();

            // The workflow is opened on the engine before the retrievable items are queried.
            engineService.OpenWorkflow(DataInputEngineName, new Guid(config.WORKFLOWID));
            if (this.GetRetrieveWorkItems().Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 流程取回
        /// </summary>
        /// <param name="name"></param>
        private void OnWfGetBack(string name)
        {
            try
            {
                // The item list is fetched again at click time, not taken from the earlier
                // CanRetrieve check.
                List<WorkItem> itemList = this.GetRetrieveWorkItems();
                #region 取回工作项
                if (itemList.Count > 0)
                {
                    IMessageProcessorToLog proc = ServiceFactory.MessageService().NewMessageProcessorToLog(WorkflowController.DataInputEngineName);
                    foreach (WorkItem item in itemList)
                    {
                        // If an exception occurs part-way through, the calls already made are not
                        // undone here, and the catch below reports failure.
                        item.tryRetrieve(proc);
                    }
                    // Re-runs the entity selection after retrieving, before the success message.
                    this.studio.EntitySelector.Select();
                    this.SendMessage("取回成功！");
                }
                else
                {
                    this.SendMessage("没有可以取回的工作项！");
                }
                #endregion
            }
            catch (Exception)
            {
                this.SendMessage("取回失败！");
            }
        }

        /// <summary>
        /// 获取可以进行取回的工作项
        /// </summary>
        /// <returns></returns>
        private List<WorkItem> GetRetrieveWorkItems()
        {
            //代办取回，对于已办工作项，找到可以取回的。
            WorkflowController helper = new WorkflowController();
            // Without a task config there is nothing to retrieve, and an empty list is returned.
            TaskConfig config = helper.QueryConfigByTaskIdAndUnit(this.studio.Services.WorkingTask.ID, this.EntityKey, this.studio.Services.WorkPeriod);
            if (config == null)
            {
                return new List<WorkItem>();
            }
            List<WorkItem> completedItems = helper.QueryCompletedWorkItems(this.studio.Services.WorkingTask.ID, this.studio.Services.WorkPeriod, this.studio.Services.DataAreaCode, this.EntityKey, Nep.Context.GetRolContext(this.context).UserName, config.WORKFLOWID);//可以取回工作项
            // Keeps only the completed items that report CanRetrieve.
            List<WorkItem> result = WorkflowToolBarPlug.RetrieveItems(completedItems);
            return result;
        }

        /// <summary>
        /// 找出所有能回退的工作项
        /// </summary>
        private static List<WorkItem> RetrieveItems(List<WorkItem> workItems)
        {
            // A null list gives an empty result. Otherwise the items are kept in input order,
            // filtered by WorkItem.CanRetrieve.
            if (workItems == null)
                return new List<WorkItem>();

            List<WorkItem> result = new List<WorkItem>();
            for (int i = 0; i < workItems.Count; i++)
            {
                WorkItem item = workItems[i];
                if (item.CanRetrieve())
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// 点击action提交
        /// </summary>
        /// <param name="name"></param>
        private void OnWfActionClicked(string name)
        {
            WorkItemsInfo infos = this.studio.Services.CurrentWork;
            // Does nothing when there is no current work or when it holds no work items.
            if (infos == null || infos.Works.Length == 0)
            {
                return;
            }
            Action currentAction = ActionManager.FindByName(name);
            // Forward actions always comment on all current work items. Other actions do the same
            // for rescriptum tasks or when the work's FormId is 0, and otherwise first ask which
            // forms to act on.
            if (currentAction.IsForward)
            {
                this.inputComment(infos.Works, name);
            }
            else
            {
                bool isFinalAccounts = FinalAccountsFactory.GetServiceForFinalAccounts().IsRescriptumTask(this.studio.Services.WorkingTask.ID);
                if (isFinalAccounts || infos.FormId == 0)//如果是决算的任务，直接全表批注操作
                {
                    this.inputComment(infos.Works, name);
                }
                else
                {
                    ////显示选择表单窗口
                    this.selectForms(name);
                }
            }
        }

        /// <summary>
        /// 选择表单
        /// </summary>
        /// <param name="name"></param>
        private void selectForms(string name)
        {

            // The action name travels in the query string and comes back as
            // FormsSelectMessage.OperationName, which OnFormsSelect passes on to inputComment.
            WebWindowDefine win = new WebWindowDefine("选择表单", "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/FormsSelect.ascx?Domain=DataInput&OperateName=" + name, true);
            win.Width = 300;
            win.Height = 350;
            this.studio.Services.OpenWindow(win);
        }

        /// <summary>
        /// 通过formid查找工作项对象
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="workItemDatas"></param>
        WorkItemData findWorkItemDataByFormId(int formId, WorkItemData[] workItemDatas)
        {
            // Returns the first work item with the given form id, or null.
            foreach (WorkItemData data in workItemDatas)
            {
                if (data.FormId == formId)
                {
                    return data;
                }
            }
            return null;
        }

        private void OnFormsSelect(object sender, FormsSelectMessage msg)
        {
            // Keeps the work items whose form id is among the selected forms, in the order of the
            // current work, not the order of the selection.
            WorkItemsInfo infos = this.studio.Services.CurrentWork;

            List<WorkItemData> workItemDatas = new List<WorkItemData>();
            for (int i = 0; i < infos.Works.Length; i++)
            {
                if (msg.SelectedForms.Contains(infos.Works[i].FormId))
                {
                    workItemDatas.Add(infos.Works[i]);
                }
            }
            this.inputComment(workItemDatas.ToArray(), msg.OperationName);
        }

        private void inputComment(WorkItemData[] workItemDatas, string name)
        {
            // An unknown action name opens no window.
            Action currentAction = ActionManager.FindByName(name);
            if (currentAction == null)
            {
                return;
            }
            List<string> ids = new List<string>();
            // Flattens the items into id and form pairs. For example, (w1, 5) and (w2, 7) become
            // "w1,5,w2,7" for the WorkItems parameter.
            foreach (WorkItemData data in workItemDatas)
            {
                ids.Add(data.WorkItemId);
                ids.Add(data.FormId.ToString());
            }
            string workItems = string.Join(",", ids.ToArray());
            bool showAll = true;
            ////是否必输全流程批注
            {
                // Whether a whole-flow comment is required is taken from the current work, not
                // from the items passed in.
                showAll = this.studio.Services.CurrentWork.IsMustInputWholeComment;
            }


            WebWindowDefine win = new WebWindowDefine("填写批注", "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/multi_Comment.ascx", true);
            win.Width = 600;
            win.Height = 400;
            Dictionary<string, object> urlParams = new Dictionary<string, object>();
            urlParams.Add("Domain", "DataInput");
            // ShowMode depends only on the first item's form id: form 0 gives "1", anything else
            // "0". With no items, ids has no element at index 1 and this indexer throws.
            if (ids[1].ToString() == "0")
            {
                urlParams.Add("ShowMode", "1");
            }
            else
            {
                urlParams.Add("ShowMode", "0");
            }
            urlParams.Add("OperateName", name);
            urlParams.Add("WorkItems", workItems);
            urlParams.Add("MustFill", showAll ? "true" : "false".ToString().ToLower());

            win.UrlParams = urlParams;
            // OnMutilComment closes the window by this name once the action has run.
            win.Name = "datainput_multicomment";
            this.studio.Services.OpenWindow(win);
        }

        /// <summary>
        /// 确定批注
        /// </summary>
        /// <param name="msg"></param>
        private void OnMutilComment(object sender, CommentSumbitMessage msg)
        {
            // For an unknown action, it returns before the window is closed or the trace
            // refreshed.
            Action currentAction = ActionManager.FindByName(msg.OperateName);
            if (currentAction == null)
            {
                return;
            }
            // The runner receives the action, the current work, the chosen work item string and
            // the ModelDomain, plus the shared comment and the per-item comments.
            ActionBATRunner runner = new ActionBATRunner(currentAction, this.studio.Services.CurrentWork, msg.WorkItems, this.studio.Services.ModelDomain as ModelDomain);
            runner.MultiComment = msg.MultiContent;
            runner.EachComments = msg.EachContents;

            BoolResult br = runner.Run();
            // BoolResult is tested as a bool; on failure only its message is shown.
            if (!br)
            {
                this.SendMessage(br.Message);
            }
            else
            {
                this.studio.EntitySelector.Select();
                // Only action ids 102, 105 and 103 notify the entity tree, with states 2, 4 and 8
                // respectively. Other actions send nothing.
                if (currentAction.Id == 102)
                {
                    this.SendMessageToClientEntityTree(2);
                }
                else if (currentAction.Id == 105)
                {
                    this.SendMessageToClientEntityTree(4);
                }
                else if (currentAction.Id == 103)
                {
                    this.SendMessageToClientEntityTree(8);
                }
                string message = string.Format("{0}操作成功！", currentAction.Title);
                // On success, any error the runner recorded is appended to the success text as an
                // ignored error.
                if (!string.IsNullOrEmpty(runner.Error))
                {
                    message += "忽略错误：" + runner.Error;
                }
                this.SendMessage(message);
            }
            // The comment window is closed and the trace refreshed whether the run succeeded or
            // not.
            this.studio.Services.EvalScript("$.ui.window.close('datainput_multicomment');");
            //刷新流程跟踪
            this.OnTraceComment(string.Empty);

        }
        /// <summary>
        /// 流程跟踪
        /// </summary>
        /// <param name="name"></param>
        private void OnTraceComment(string name)
        {
            WorkflowController workflowLogic = new WorkflowController();
            // When UintAsWhole is 0, the process is queried for form id 0; otherwise it is queried
            // for the active form. A config without a process instance shows nothing and gives no
            // message.
            TaskConfig conf = workflowLogic.QueryConfigByTaskIdAndUnit(this.studio.Services.WorkingTask.ID, this.EntityKey, this.studio.Services.WorkPeriod);

            if (conf != null)
            {
                ProcessInstance processInfo;
                if (conf.UintAsWhole == 0)
                {
                    processInfo = workflowLogic.QueryProcessInfo(new Guid(conf.WORKFLOWID), this.studio.Services.WorkingTask.ID, this.studio.Services.WorkPeriod, this.studio.Services.DataAreaCode, this.EntityKey, 0);
                }
                else
                {
                    processInfo = workflowLogic.QueryProcessInfo(new Guid(conf.WORKFLOWID), this.studio.Services.WorkingTask.ID, this.studio.Services.WorkPeriod, this.studio.Services.DataAreaCode, this.EntityKey, FormID);
                }
                if (processInfo != null)
                {
                    this.studio.InfoViewer.SendInformation(new Information(WorkflowToolBarPlug.InformationViewType_FormTrace, processInfo.Guid, true));
                }
            }
            else
            {
                this.SendMessage("当前表单没有配置为工作流");
            }
        }

        private void SendMessage(string msg)
        {
            // All user feedback in this plugin goes to the toolbar's message area.
            this.studio.ToolBar.SetMessage(msg);
        }

        /// <summary>
        /// 获取当前表单客户端展示用的状态文本
        /// </summary>
        /// <returns></returns>
        private string GetStatuTxt()
        {
            string stateMessage;
            string state = string.Empty;
            RolDataState newstate;

            // For the three listed run options, the state is read for the active form; for any
            // other option it is read with form id 0. Supplemented and Alarms leave the state text
            // empty.
            if (studio.Services.WorkingTask.RunOptions == TaskRunOptions.可上传一表多实体
                || studio.Services.WorkingTask.RunOptions == TaskRunOptions.可上传一表单实体一期
                || studio.Services.WorkingTask.RunOptions == TaskRunOptions.可上传录入一表多实体)
            {
                newstate = DataUploadManager.Instance.GetCurrentState(studio.Services.WorkingTask.ID,
                    studio.FormSelector.ActiveFormId, studio.Services.WorkPeriod,
                    studio.Services.DataAreaCode, this.studio.EntitySelector.EntityKeys[EntityKeyFiledName].ToString(), out stateMessage);
            }
            else
            {
                newstate = DataUploadManager.Instance.GetCurrentState(studio.Services.WorkingTask.ID, 0, studio.Services.WorkPeriod, studio.Services.DataAreaCode, this.studio.EntitySelector.EntityKeys[EntityKeyFiledName].ToString(), out stateMessage);
            }
            switch (newstate)
            {
                case RolDataState.UnUpload:
                    state = "未" + StaticNames.StaticName.Upload;
                    break;
                case RolDataState.Uploaded:
                    state = "已" + StaticNames.StaticName.Upload;
                    break;
                case RolDataState.Confirmed:
                    state = "已" + StaticNames.StaticName.Confirm;
                    break;
                case RolDataState.Returned:
                    state = "已" + StaticNames.StaticName.Return;
                    break;
                case RolDataState.Supplemented:
                    break;
                case RolDataState.Alarms:
                    break;
            }
            // Joins task, entity, form, state and message. For example, it yields "T / E / F / S /
            // M" when each is one letter and S is a state title.
            return string.Format("{0} / {1} / {2} / {3} / {4}",
                this.studio.Services.WorkingTask.Title,
                this.studio.EntitySelector.EntityTitle,
                this.studio.FormSelector.ActiveFormDefine.Title, state, stateMessage);
        }

        private void SendMessageToClientEntityTree(int state)
        {
            string eval = string.Empty;
            // Builds a script that sends "msg_datainput_statechanged" to the EntityTree domain.
            // For state 2 and entity key "K", the payload is {State:2, EntityKeys:['K']}.
            eval += "CaltaFen.UI.Runtime.ModelEngine.getDomain('EntityTree').sendMessage('msg_datainput_statechanged', null,{";
            eval += "State:" + (int)state + ", EntityKeys:['";
            eval += this.EntityKey + "']";
            eval += "});";
            this.studio.Services.EvalScript(eval);

        }


    }
}
