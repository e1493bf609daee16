/*
 * Adds workflow controls for the data-upload mode to a form-entry studio's toolbar: a state label,
 * buttons to view and write comments, a trace button and one button per workflow action. PlugIn
 * must run first, because it stores the context and studio that every other member reads. It also
 * adds the toolbar items with their click handlers and subscribes to form change, entity
 * selection, data load and message events. SetButtonState recomputes the flags of those items from
 * the current work, workflow support, admin rights and area code, and writes a writable flag into
 * the studio's user data. An action click opens a form picker; its selection message opens a
 * multi-comment window, whose message runs the action as a batch over the chosen work items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Workflow.Report.Action;
using CaltaFen.ROL.UI.Admin;
using CaltaFen.ROL.Authority.ActorManage;

using CaltaFen.ROL.UI.DataInput.MSG;

using CaltaFen.ROL.UI.DataInput.Win;
using com.miletra.authority.accredit.authtarget;
using CaltaFen.Framework.Host;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Portal.Modules.DataInput;
using CaltaFen.ROL.UI.DataInput.Plugin;

using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.Trace;
using CaltaFen.ROL.Workflow.Report.Comment;

using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.Workflow;
using com.miletra.dna.workflow.define;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Workflow.Report;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.DataAccess;
using CaltaFen.ROL.Query.DataAccess.ConvertQuery;
using CaltaFen.ROL.UI.DataInput.QueryResult.FromGraph;
using CaltaFen.ROL.UI.DataInput.QueryResult.ORMap;
using CaltaFen.ROL.UI.DataInput.QueryResult.ToGraph;
using CaltaFen.ROL.UI.DataInput.QueryResult;
using CaltaFen.ROL.UI.DataInput.FormPanel;
using CaltaFen.ROL.Export;

using com.miletra.expression.common;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Common;
using com.miletra.analyzer.formula.check.dna;
using com.miletra.analyzer.formula.check;
using CaltaFen.ROL.UI.Model;
using com.miletra.dna.core.type;
using com.miletra.dna.core.def.query;
using com.miletra.dna.core;


namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    // The sibling namespace FmlPlugin.Comment is found before the imported type, so the type is named here.
    using Comment = CaltaFen.ROL.Workflow.Report.Comment.Comment;
    #region 数据上传方式下的工作流菜单插件
    /// <summary>
    /// 数据上传方式下的工作流菜单插件
    /// </summary>
    public class CsWorkflowToolBarPlug : IPlugin
    {
        #region 变量
        #region 常量
        /// <summary>
        /// 填报节点查看批注的批注类型
        /// </summary>
        const string CommentType_FormComment = "DataUpLoadPlugin_FormComment";

        #endregion

        #region 变量

        #region 虚拟值

        /// <summary>
        /// Ids of the workflow actions offered as buttons. Each id is resolved through
        /// ActionManager.FindById when the buttons are added and again on every state refresh. The
        /// array order sets the button order after the four fixed items.
        /// </summary>
        private readonly int[] _allWfActions = new int[] { 
            101, 
            102,
            105,
            104,
            103
        };

        /// <summary>
        /// Key of the info-viewer view that holds comment rows. OnComment sends rows to it,
        /// SetButtonState closes it on every refresh, and SetButtonState also passes it as a
        /// toolbar item name.
        /// </summary>
        public const string InformationViewType_Comment = "Comment";

        /// <summary>
        /// Key of the info-viewer view that OnTraceComment fills with trace rows.
        /// </summary>
        public const string InformationViewType_FormTrace = "FormTrace";
        #endregion

        /// <summary>
        /// Both fields stay null until PlugIn sets them, and every property and handler
        /// dereferences them, so no member may run before PlugIn. _studio comes from an "as" cast,
        /// so a studio of another type leaves it null.
        /// </summary>
        IContext _context = null;
        IPluggableFormStudioNew _studio = null;

        #endregion
        #endregion

        #region 私有属性

        /// <summary>
        /// 获取当前正在操作的任务ID
        /// </summary>
        private int TaskId
        {
            get
            {
                // Read from the services on every access rather than cached, so it follows task
                // changes made in the studio.
                return _studio.Services.WorkingTask.ID;
            }
        }

        /// <summary>
        /// 获取当前正在操作的表单ID
        /// </summary>
        private int FormId
        {
            get
            {
                return _studio.FormSelector.ActiveFormId;
            }
        }

        /// <summary>
        /// 获取当前正在操作的时期
        /// </summary>
        private string Period
        {
            get
            {
                // Turns a null or empty period into "", so callers never receive null.
                if (!string.IsNullOrEmpty(_studio.Services.WorkPeriod))
                {
                    return _studio.Services.WorkPeriod;
                }
                return "";
            }
        }

        /// <summary>
        /// 获取当前正在操作的区域
        /// </summary>
        private string AreaCode
        {
            get
            {
                return _studio.Services.DataAreaCode;
            }
        }

        /// <summary>
        /// 获取当前正在操作的主体Key字段Name
        /// </summary>
        private string EntityKeyFiledName
        {
            get
            {
                // Returns the name of the entity key field. It walks the task's master entities in
                // order and returns the dimension name of the first one whose table is not a
                // period entity. It returns empty when all are period entities or there are none.
                // Definitions are queried again on every read, and EntityKey, AfterEntityChanged
                // and GetStatuTxt all read this property.
                IRunTimeViewController view = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(_context);

                TaskDefine task = view.QueryTaskDefine(this.TaskId);
                for (int j = 0; j < task.MasterEntitiesID.Length; j++)
                {
                    EntityViewDefine masterDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(task.MasterEntitiesID[j]);
                    if (!simpleAccess.IsPeriodEntity(masterDefine.TableID))
                    {
                        return simpleAccess.GetMasterDimensionName(task.MasterEntitiesID[j]);
                    }
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// 获取当前正在操作的主体Key值
        /// </summary>
        private string EntityKey
        {
            get
            {
                // With no selected keys this returns "" instead of indexing. When keys exist, it
                // indexes by EntityKeyFiledName, so the selected key set must contain that field.
                if (_studio.EntitySelector.EntityKeys.Count > 0)
                {
                    return _studio.EntitySelector.EntityKeys[this.EntityKeyFiledName].ToString();
                }
                return "";
            }
        }

        #endregion

        #region IPlugin 成员

        public string UniqueCode
        {
            // Code under which the host identifies this plugin.
            get { return "DataUploadPlugin"; }
        }

        public string Caption
        {
            get
            {
                // Taken from StaticNames, so the upload wording matches the labels built in
                // GetDataStateTitle and GetStatuTxt.
                return StaticNames.StaticName.Upload;
            }
        }
        public string Description
        {
            get { return "处理数据"+ StaticNames.StaticName.Upload +"流程"; }
        }

        public string LoadOrder
        {
            // Empty load order and, below, no required plugins.
            get { return ""; }
        }

        public string[] RequiredPlugins
        {
            get { return new string[] { }; }
        }

        public void PlugIn(IContext context, IStudio studio)
        {
            // Stored for every later handler; the context is also passed to the comment
            // controllers and the batch runner.
            _context = context;    
            _studio = studio as IPluggableFormStudioNew;

            // Each added item takes the current value and then increments it, so the four fixed
            // items get orders 100 to 103 and the five action buttons get 104 to 108.
            int order = 100;
            
            CaltaFen.ROL.UI.Controls.ToolItem item = null;

            //数据状态
            item = new CaltaFen.ROL.UI.Controls.ToolItem();
            // Text-style label added with no click handler; SetButtonState writes its text through
            // UpdateItemData.
            item.Name = "wfCurrentState";
            item.Title = "状态";
            item.Style = "text";
            item.CanClick = true;
            item.Width = 80;
            item.Target = "form";
            item.Order = (order++).ToString();

            _studio.ToolBar.AddItem(item, null);

            //任务批注
            item = new CaltaFen.ROL.UI.Controls.ToolItem();
            item.Name = "wfComment";
            item.Title = "查看批注";
            item.CanClick = true;
            item.Group = "state";
            item.Order = (order++).ToString();
            item.Target = "form";

            // The first three buttons share the "state" group and each gets its own handler.
            _studio.ToolBar.AddItem(item, OnComment);

            //任务批注
            item = new CaltaFen.ROL.UI.Controls.ToolItem();
            item.Name = "wfInputComment";
            item.Title = "填写批注";
            item.CanClick = true;
            item.Group = "state";
            item.Order = (order++).ToString();
            item.Target = "form";

            // Opens the single-form comment window; SetButtonState turns this item off when there
            // is no current work item.
            _studio.ToolBar.AddItem(item, OnInputOneFormComment);

            //跟踪信息
            item = new CaltaFen.ROL.UI.Controls.ToolItem();
            item.Name = "wfTraceComment";
            item.Title = "流程跟踪";
            item.CanClick = true;
            item.Group = "state";
            item.Order = (order++).ToString();
            item.Target = "form";

            // Shows the trace of the workflow process for the current task, unit and form.
            _studio.ToolBar.AddItem(item, OnTraceComment);

            foreach (int id in _allWfActions)
            {
                // The action's Name becomes the toolbar item name. SetButtonState uses that same
                // name in UpdateItemState, and OnWfActionClicked passes it to FindByName, so the
                // item name and the action name must match. The result is used without a null
                // check, so every id must resolve.
                CaltaFen.ROL.Workflow.Report.Action.Action action = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindById(id);
                CaltaFen.ROL.UI.Controls.ToolItem actionItem = new CaltaFen.ROL.UI.Controls.ToolItem();

                actionItem.Name = action.Name;
                actionItem.Title = action.Title;
                actionItem.ImageCssClass = action.CssClass;
                actionItem.Target = "default";
                actionItem.Group = "state";
                actionItem.Order = (order++).ToString();

                _studio.ToolBar.AddItem(actionItem, OnWfActionClicked);
            }

            // Only while the services are not yet initialized are the toolbar and button state
            // refreshed here; otherwise state is set later by the form and entity events.
            if (!_studio.Services.Inited)
            {
                _studio.ToolBar.Update();
                this.SetButtonState();
            }

            // From here on, a form switch or unit selection recomputes the button state through
            // SetButtonState.
            _studio.FormSelector.AfterFormChange.Add(AfterFormChanged);
            _studio.EntitySelector.OnEntitySelect.Add(AfterEntityChanged);

            // The form editor may not exist when plugging in; in that case AfterDataLoad is never
            // hooked.
            if (_studio.CurFormEditor != null)
            {
                _studio.CurFormEditor.AfterDataLoad.Add(AfterDataLoad);
            }

            // Typed registrations for comment submit and form selection messages; the results come
            // back from the windows opened by this class.
            _studio.Services.Register<OneFormCommentSumbitMessage>(OnOneFormComment);
            _studio.Services.Register<CommentSumbitMessage>(OnMutilComment);
            _studio.Services.Register<FormsSelectMessage>(OnFormsSelect);

            // The same two comment handlers are also registered as listeners keyed by message type
            // name, so either delivery route reaches them.
            _studio.Services.RegMessageListener(typeof(SingleCommentMsg).FullName, new CaltaFen.ROL.UI.Core.MessageListener(OnOneFormComment));
            _studio.Services.RegMessageListener(typeof(MutilCommentMsg).FullName, new CaltaFen.ROL.UI.Core.MessageListener(OnMutilComment));
        }

        public void Initialize(IContext context, IStudio studio)
        {
        }

        public void PlugOut(IContext context, IStudio studio)
        {

        }



        /// <summary>
        /// 当任务表单发生变化时
        /// </summary>
        /// <param name="oldFormId">原表单的id</param>
        /// <param name="newFormId">现表单的id</param>
        public void AfterFormChanged(int oldFormId, int newFormId)
        {
            // Uses the form id carried by the event, together with the current task, period and
            // entity key.
            SetButtonState(this.TaskId, newFormId, this.Period, this.EntityKey);
        }

        /// <summary>
        /// 当单位树发生了变化时，通知本插件更改流程按钮的状态
        /// </summary>
        public void AfterEntityChanged(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title)
        {
            // The entity key value of the newly selected unit.
            string entityKey = allEntityKeys[this.EntityKeyFiledName].ToString();

            // The key is read from the event's key set rather than from the selector, so state
            // reflects the unit just chosen. That set must contain the field named by
            // EntityKeyFiledName.
            SetButtonState(this.TaskId, this.FormId, this.Period, entityKey);
        }

        /// <summary>
        /// 当表单插件{录入}的数据装载后
        /// </summary>
        /// <param name="formId">当前表单ID</param>
        /// <param name="masterKeys">当前实体</param>
        public void AfterDataLoad(int formId, NameValueSet masterKeys)
        {
            DataLoad(formId);
        }

        /// <summary>
        /// 数据装载处理
        /// </summary>
        /// <param name="formId"></param>
        public void DataLoad(int formId)
        {
        }

        /// <summary>
        /// 设置当前按钮状态
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="formid"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private void SetButtonState(int taskid, int formid, string period, string entityKey)
        {
            // With workflow support, items are set from the current work. Without it, every
            // workflow item gets both flags false and the writable flag is cleared to null. The
            // area-code block further down runs in either case and overrides both.
            if (_studio.Services.IsSupportWorkflow)
            {
                // Both flags of the upload item are cleared first; only the no-work-item branch
                // below touches it again.
                _studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, false);

                if (_studio.Services.IsSupportWorkflow)
                {

                    // The writable flag is true only when the current work has a work item for the
                    // active form and that work can edit. It is false in every other case, but a
                    // data admin always gets true, overriding the checks above.
                    if (_studio.Services.CurrentWork != null)
                    {
                        if (_studio.Services.CurrentWork.FindWorkItemDataByFormId(_studio.FormSelector.ActiveFormId) != null)
                        {
                            _studio.Services.UserData["Form_WorkFlow_DataWritable"] = _studio.Services.CurrentWork.CanEdit;
                        }
                        else
                        {
                            _studio.Services.UserData["Form_WorkFlow_DataWritable"] = false;
                        }
                    }
                    else
                    {
                        _studio.Services.UserData["Form_WorkFlow_DataWritable"] = false;
                    }

                    if (_studio.Services.IsDataAdmin)
                    {
                        _studio.Services.UserData["Form_WorkFlow_DataWritable"] = true;
                    }
                }
                // The trace item is switched on whenever workflow is supported, before any
                // per-form checks.
                _studio.ToolBar.UpdateItemState("wfTraceComment", true, true);

                // A form id of zero or less means no form: the label shows the empty-state text
                // and the comment-view item is switched off. A positive id fetches the stored
                // upload state for task, form, period, area and entity.
                if (formid <= 0)
                {
                    _studio.ToolBar.UpdateItemData("wfCurrentState", "空");
                    _studio.ToolBar.UpdateItemState("wfComment", false, false);
                }
                else
                {
                    string str = "";
                    // The tooltip returned through the out argument is not used here; only the
                    // state reaches the label through GetDataStateTitle.
                    var v = DataUploadManager.Instance.GetCurrentState(taskid, formid, period, AreaCode, entityKey, out str);
                    _studio.ToolBar.UpdateItemData("wfCurrentState", GetDataStateTitle(v));
                    _studio.ToolBar.UpdateItemState("wfCurrentState", true, true);
                    _studio.ToolBar.UpdateItemState("wfComment", true, true);

                }

                // With no current work item, comment entry and the upload, confirm and reject
                // items are all switched off. The comment view key constant is also used here as
                // an item name.
                WorkItemData wid = _studio.Services.CurrentWorkItem;
                if (wid == null)
                {
                    _studio.ToolBar.UpdateItemState("wfInputComment", false, false);
                    _studio.ToolBar.UpdateItemState(InformationViewType_Comment, false, false);
                    _studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, false);
                    _studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, false);
                    _studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, false);
                }
                else
                {
                    _studio.ToolBar.UpdateItemState("wfInputComment", true, true);
                }

                // Each action button gets both flags false when there is no current work or the
                // work has no data for that action. Otherwise the first flag is true and the
                // second comes from ActionData.Usable. For example, action data for 102 with
                // Usable false leaves that button with flags (true, false).
                CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo works = _studio.Services.CurrentWork;
                if (works == null)
                {
                    foreach (int id in _allWfActions)
                    {
                        CaltaFen.ROL.Workflow.Report.Action.Action action = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindById(id);
                        _studio.ToolBar.UpdateItemState(action.Name, false, false);
                    }
                }
                else
                {
                    foreach (int id in _allWfActions)
                    {
                        CaltaFen.ROL.Workflow.Report.Action.Action action = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindById(id);
                        if (works.FindActionDataByActionId(id) == null)
                        {
                            _studio.ToolBar.UpdateItemState(action.Name, false, false);
                        }
                        else
                        {
                            ActionData actionData = works.FindActionDataByActionId(id);
                            _studio.ToolBar.UpdateItemState(action.Name, true, actionData.Usable);
                        }

                    }
                }

                // Closes the comment view on every recompute, so rows shown for an earlier form or
                // unit do not stay open.
                _studio.InfoViewer.CloseView(InformationViewType_Comment);
            }
            else
            {
                _studio.Services.UserData["Form_WorkFlow_DataWritable"] = null;

                _studio.ToolBar.UpdateItemState("wfCurrentState", false, false);
                _studio.ToolBar.UpdateItemState("wfComment", false, false);
                _studio.ToolBar.UpdateItemState("wfInputComment", false, false);
                _studio.ToolBar.UpdateItemState("wfTraceComment", false, false);

                foreach (int id in _allWfActions)
                {
                    CaltaFen.ROL.Workflow.Report.Action.Action action = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindById(id);
                    _studio.ToolBar.UpdateItemState(action.Name, false, false);
                }
            }

            // A data area code other than "" overrides everything above: every action item and the
            // comment and trace items get both flags false, and the state label gets (true,
            // false). A null code also differs from "" and takes this path.
            if (_studio.Services.DataAreaCode != "")
            {
                foreach (int id in _allWfActions)
                {
                    CaltaFen.ROL.Workflow.Report.Action.Action action = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindById(id);
                    _studio.ToolBar.UpdateItemState(action.Name, false, false);
                }

                _studio.ToolBar.UpdateItemState("wfCurrentState", true, false);
                _studio.ToolBar.UpdateItemState("wfComment", false, false);
                _studio.ToolBar.UpdateItemState("wfInputComment", false, false);
                _studio.ToolBar.UpdateItemState("wfTraceComment", false, false);
            }


            //发送消息给录入状态控制栏的按钮状态类。
            if (_studio.Services.CurrentDataVerNo > 0)
            {
                // Tells the data-entry status bar to refresh its buttons, only when a data version
                // number above zero is set.
                _studio.Services.SendMessage(new UpdateStateForDateInputButtonMsg());
            }
        }

        /// <summary>
        /// 返回数据上传状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private static string GetDataStateTitle(RolDataState state)
        {
            // Maps the state to a label made of "未" or "已" and the matching StaticNames word; any
            // other state gives "". GetStatuTxt repeats this mapping, so a new state has to be
            // added in both places.
            switch (state)
            {
                case RolDataState.None:
                    return "未" + StaticNames.StaticName.Upload;
                case RolDataState.Upload:
                    return "已" + StaticNames.StaticName.Upload;
                case RolDataState.Confirm:
                    return "已" + StaticNames.StaticName.Confirm;
                case RolDataState.Reject:
                    return "已" + StaticNames.StaticName.Return;
                default:
                    return "";
            }
        }

        private void SetButtonState()
        {
            // Reads task, active form, period and entity key from the current selection; PlugIn
            // calls this overload.
            SetButtonState(this.TaskId, this.FormId, this.Period, this.EntityKey);
        }


        private void OnComment(string name)
        {
            CaltaFen.ROL.Workflow.Report.Comment.CommentController controller = new CommentController(_context);
            // Fetches the comments for the current task, period, area, entity key and active form.
            // Each comment becomes one row, sent separately to the info viewer.
            List<Comment> list2 = controller.Query(this.TaskId, this.Period, AreaCode, this.EntityKey, this.FormId);

            // Running number shown in each title, starting at 1 and rising for each comment in
            // query order.
            int i = 1;

            IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            WorkflowController workFlowController = new WorkflowController();
            MyUserManager userMan = new MyUserManager();
            if (list2.Count > 0)
            {
                List<string> explains = new List<string>();
                // Every row shares this single list, which holds one empty string, as its
                // explanation.
                explains.Add(string.Empty);
                foreach (Comment comment in list2)
                {
                    CheckErrorData errorData = new CheckErrorData();
                    // Title pattern: running number, node title, then "多表" for Inputting comments
                    // and "单表" otherwise. For example, the second comment at node "审核" of single
                    // type gets "【2】【审核】【单表】", to which participant names are appended below.
                    errorData.Title = string.Format("【{0}】【{1}】【{2}】", i++, comment.Comment_NodeTitle, comment.Comment_Type == CommentType.Inputting ? "多表" : "单表");

                    StringBuilder forms = new StringBuilder();
                    // Inputting comments list the titles of all their forms separated by "，";
                    // forms titled A, B and C give "A，B，C".
                    if (comment.Comment_Type == CommentType.Inputting)
                    {
                        //多表批注
                        for (int j = 0; j < comment.Comment_FormIds.Length; j++)
                        {
                            CaltaFen.ROL.Definitions.FormDefine form = runtimeController.QueryFormById(comment.Comment_FormIds[j]);
                            forms.Append(form.Title);
                            if (j < comment.Comment_FormIds.Length - 1)
                            {
                                forms.Append("，");
                            }
                        }

                    }
                    else
                    {
                        //单表批注.
                        WorkItemDecoder workItem = new WorkItemDecoder(workFlowController.QueryWorkItem(comment.WorkItemId[0]));
                        // Other comment types use only the first work item id and the first form
                        // id, so both arrays must hold at least one entry. The participants of
                        // that work item are appended to the title, separated by "，".
                        CaltaFen.ROL.Definitions.FormDefine form = runtimeController.QueryFormById(comment.Comment_FormIds[0]);

                        forms.Append(form.Title.ToString());

                        int len = workItem.Participants.Count;
                        for (int j = 0; j < len; j++)
                        {
                            // The user found for each participant guid is dereferenced directly
                            // for its title.
                            com.miletra.authority.actors.User user = userMan.findUser(workItem.Participants[j].Userguid);
                            errorData.Title += user.Title;
                            if (j < workItem.Participants.Count - 1)
                            {
                                errorData.Title += "，";
                            }
                        }

                        errorData.Kind = CaltaFen.ROL.Definitions.FormulaCheckKind.None;

                    }

                    errorData.Comment = comment.Comment_Content;
                    // Creator name, action title and time (with seconds and colons) fill the row;
                    // the form titles go into Expression.
                    errorData.User = userMan.findUser(comment.Comment_Creator).Title;
                    errorData.Action = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindById(comment.ActionId).Title;
                    errorData.Timer = comment.Comment_CreateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    errorData.Expression = forms.ToString();
                    errorData.ErrorExplain = explains;

                    _studio.InfoViewer.SendInformation(new Information(InformationViewType_Comment, errorData, true));
                }
            }
            else
            {
                // With no comments, only a notice is shown, and SendMessage also refreshes the
                // status text.
                SendMessage("没有任何批注记录");
            }
        }

        private void OnInputOneFormComment(string name)
        {
            // Without a current work item, no window opens.
            WorkItemData wid = this._studio.Services.CurrentWorkItem;
            if (wid == null)
            {
                return;
            }

            // The parameters carry the domain, CommentType_FormComment as the operation name, and
            // the work item object itself under "WorkItemId".
            WebWindowDefine web = new WebWindowDefine("填写批注", "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/OneFormComment.ascx", true);
            web.Width = 600;
            web.Height = 460;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Domain", "DataInput");
            param.Add("OperationName", CommentType_FormComment);
            param.Add("WorkItemId", wid);
            web.UrlParams = param;
            _studio.Services.OpenWindow(web);
        }

        /// <summary>
        /// 单表批——消息处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        protected void OnOneFormComment(object sender, object msg)
        {
            SingleCommentMsg mm = msg as SingleCommentMsg;

            // Acts only when the message's operate name is "wfInputComment", the same string as
            // the toolbar item name. Each of the three checks below stops with the same
            // parameter-error notice.
            if (mm.OperateName == "wfInputComment")
            {
                if (this.FormId <= 0)
                {
                    SendMessage("确认参数错误！");
                    return;
                }

                CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo works = _studio.Services.CurrentWork;
                if (works == null)
                {
                    SendMessage("确认参数错误！");
                    return;
                }

                // The work item is the one in the current work whose form matches the active form.
                CaltaFen.ROL.Workflow.Report.ToDo.WorkItemData work = works.FindWorkItemDataByFormId(this.FormId);
                if (work == null)
                {
                    SendMessage("确认参数错误！");
                    return;
                }


                CaltaFen.ROL.Workflow.Report.Comment.CommentController controller = new CommentController(this._context);
                // Keeps at most one comment per work item: an existing one is overwritten,
                // otherwise a new one gets a fresh GUID id.
                CaltaFen.ROL.Workflow.Report.Comment.Comment comment = controller.QueryByWorkItemId(work.WorkItemId);
                bool isNew = comment == null;

                if (isNew) { comment = new Comment(); comment.Comment_Id = Guid.NewGuid().ToString(); }
                comment.Comment_Content = mm.Context;
                // Creation time and creator are reset on update too, so they record the last
                // editor rather than the first author.
                comment.Comment_CreateTime = DateTime.Now;
                comment.Comment_Creator = this._context.GetRolContext().UserName;
                // A single-form comment is scoped to one form id and one work item id, which
                // OnComment later reads at index 0.
                comment.Comment_FormIds = new int[] { work.FormId };
                comment.TaskId = _studio.Services.WorkingTask.ID;
                comment.Period = _studio.Services.WorkPeriod;
                comment.DataAreaCode = _studio.Services.DataAreaCode;
                comment.WorkItemId = new string[] { work.WorkItemId };
                comment.Unit = this.EntityKey;

                // Insert or update follows isNew, and the notice tells the user which one
                // happened.
                if (isNew) { controller.Insert(comment); SendMessage("新建批注成功！"); }
                else { controller.Update(comment); SendMessage("修改批注成功！"); }
            }
        }

        /// <summary>
        /// 批注——消息处理
        /// </summary>
        /// <param name="name"></param>
        private void OnWfActionClicked(string name)
        {
            CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo works = _studio.Services.CurrentWork;
            // Does nothing when there is no current work or it holds no work items.
            if (works == null || works.Works.Length == 0)
            {
                return;
            }
            CaltaFen.ROL.Workflow.Report.Action.Action action = ActionManager.FindByName(name);
            // Actions flagged IsForward stop here without opening anything; the others open the
            // form picker.
            if (action.IsForward)
            {
                return;
            }
            SelectForms(name);
        }


        /// <summary>
        /// 按称输入批注
        /// </summary>
        ///
        private void SelectForms(string name)
        {
            // The action name goes into the query string as OperateName; OnFormsSelect later
            // forwards the message's OperateName as the action name.
            WebWindowDefine web = new WebWindowDefine("选择表单", "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/FormsSelect.ascx?Domain=DataInput&OperateName=" + name, true);
            web.Width = 300;
            web.Height = 350;
            _studio.Services.OpenWindow(web);
        }

        /// <summary>
        /// 通过表单ID获得WorkItem
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="workItemDatas"></param>
        /// <returns></returns>
        private WorkItemData FindWorkItemDataByFormId(int formId, WorkItemData[] workItemDatas)
        {
            // Linear search that returns the first work item with the given form id, or null when
            // none matches.
            foreach (WorkItemData data in workItemDatas)
            {
                if (data.FormId == formId)
                {
                    return data;
                }
            }

            return null;
        }


        /// <summary>
        /// 多选表单汇总消息处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnFormsSelect(object sender, object msg)
        {
            FormSelecttMsg formslect = msg as FormSelecttMsg;
            CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo works = _studio.Services.CurrentWork;
            List<WorkItemData> workItems = new List<WorkItemData>();

            // Keeps the current work's items whose form id is in the selection, in the order of
            // Works rather than selection order. Works with forms [3, 5, 7] and selection {7, 3}
            // give the items for 3 and then 7.
            for (int i = 0; i < works.Works.Length; i++)
            {
                if (formslect.SelectedForms.Contains(works.Works[i].FormId))
                {
                    workItems.Add(works.Works[i]);
                }
            }
            inputComment(workItems.ToArray(), formslect.OperateName);
        }


        /// <summary>
        /// 多表汇总批注西型
        /// </summary>
        /// <param name="workItemDatas"></param>
        /// <param name="name"></param>
        private void inputComment(CaltaFen.ROL.Workflow.Report.ToDo.WorkItemData[] workItemDatas, string name)
        {
            // An unknown action name opens no window.
            CaltaFen.ROL.Workflow.Report.Action.Action act = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindByName(name);
            if (act == null)
            {
                return;
            }


            // Flattens the items into alternating id and form pairs joined by commas; items (a, 3)
            // and (b, 7) give "a,3,b,7".
            List<string> strworkItemDatas = new List<string>();
            foreach (CaltaFen.ROL.Workflow.Report.ToDo.WorkItemData workItemData in workItemDatas)
            {
                strworkItemDatas.Add(workItemData.WorkItemId);
                strworkItemDatas.Add(workItemData.FormId.ToString());
            }

            string WorkItems = string.Join(",", strworkItemDatas.ToArray());

            bool MustFill = true;
            // The initial true is always replaced by the current work's IsMustInputWholeComment.
            MustFill = _studio.Services.CurrentWork.IsMustInputWholeComment;

            WebWindowDefine web = new WebWindowDefine("填写批注", "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/multi_Comment.ascx", true);
            web.Width = 600;
            web.Height = 400;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Domain", "DataInput");
            param.Add("ShowMode", "0");
            param.Add("OperateName", name);
            param.Add("WorkItems", WorkItems);
            // Passed as lower-case "true" or "false".
            param.Add("MustFill", MustFill.ToString().ToLower());

            web.UrlParams = param;
            // Named window, so it can be referred to by this name.
            web.Name = "datainput_multicomment";
            _studio.Services.OpenWindow(web);
        }
        /// <summary>
        /// 多表-批注消息处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnMutilComment(object sender, object msg)
        {
            // Any exception is recorded through MarkException and its message shown instead of
            // propagating.
            try
            {
                CaltaFen.ROL.Workflow.Report.MutilCommentMsg commentMsg = msg as CaltaFen.ROL.Workflow.Report.MutilCommentMsg;
                CaltaFen.ROL.Workflow.Report.Action.Action wfAction = CaltaFen.ROL.Workflow.Report.Action.ActionManager.FindByName(commentMsg.OperateName);
                if (wfAction == null)
                {
                    return;
                }

                // The runner receives the action, the current work, the work items chosen in the
                // message, the context and the model domain. The overall comment and the per-item
                // comments must be set before Run.
                CaltaFen.ROL.Workflow.Report.Workflow.ActionBATRunner runner =
                    new CaltaFen.ROL.Workflow.Report.Workflow.ActionBATRunner(wfAction, _studio.Services.CurrentWork, commentMsg.CurrentWork.ToArray(),
                        this._context, _studio.Services.ModelDomain);
                runner.MultiComment = commentMsg.MultiContent;
                runner.EachComments = commentMsg.EachContents;

                BoolResult b = runner.Run();

                // BoolResult is tested as a bool; on failure its Message is shown and nothing is
                // reselected.
                if (!b)
                {
                    SendMessage(b.Message);
                }
                else
                {
                    // On success, the entity is selected again in the selector before the client
                    // tree is notified.
                    _studio.EntitySelector.Select();

                    // Actions 102, 105 and 103 send state codes 2, 4 and 8 to the client entity
                    // tree; any other action sends none.
                    if (wfAction.Id == 102)
                    {
                        SendMessageToClientEntityTree(2);
                    }
                    else if (wfAction.Id == 105)
                    {
                        SendMessageToClientEntityTree(4);
                    }
                    else if (wfAction.Id == 103)
                    {
                        SendMessageToClientEntityTree(8);
                    }

                    // The success text is the action title plus "成功！"; a non-empty runner.Error is
                    // appended as ignored errors.
                    string str = wfAction.Title + "成功！";
                    if (!string.IsNullOrEmpty(runner.Error))
                    {
                        str += "忽略错误：" + runner.Error;
                    }
                    SendMessage(str);
                }
            }
            catch (Exception ex)
            {
                this._context.MarkException(ex);
                SendMessage(ex.Message);
            }
        }
        /// <summary>
        /// 查看表单流程跟踪信息
        /// </summary>
        /// <param name="name"></param>
        private void OnTraceComment(string name)
        {
            WorkflowController wc = new WorkflowController();
            // Looks up the task configuration for task, entity key and period; without one, a
            // notice says the form has no workflow.
            CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig task = wc.QueryConfigByTaskIdAndUnit(
                _studio.Services.WorkingTask.ID, this.EntityKey, _studio.Services.WorkPeriod);
            if (task != null)
            {
                // WORKFLOWID is parsed as a Guid, so a value that is not a valid Guid throws here.
                // A null root process shows nothing and gives no notice.
                ProcessInstance rootProcess = wc.QueryProcessInfo(new Guid(task.WORKFLOWID), 
                    _studio.Services.WorkingTask.ID, 
                    _studio.Services.WorkPeriod, 
                    _studio.Services.DataAreaCode, 
                    this.EntityKey, 
                    this.FormId);
                if (rootProcess != null)
                {
                    //获得流程跟踪信息
                    List<CaltaFen.ROL.Workflow.Report.Trace.FormTraceItem> givenData = GetFlowTraceData(rootProcess.Guid);

                    // Trace rows go to the FormTrace view as one information item.
                    _studio.InfoViewer.SendInformation(new Information(InformationViewType_FormTrace, givenData, true));
                }
            }
            else
            {
                SendMessage("当前表单没有启用工作流");
            }
        }

        /// <summary>
        /// 获得流程跟踪信息
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private List<CaltaFen.ROL.Workflow.Report.Trace.FormTraceItem> GetFlowTraceData(string guid)
        {
            // Fetches every work item of the process from the form-report engine; each becomes one
            // row, numbered from 1 in the returned order.
            IList<WorkItem> workItems = CaltaFen.ROL.Workflow.ServiceFactory.WorkItemService().QueryProcessWorkItems(CaltaFen.ROL.Workflow.ServiceFactory.FormReportEngineName,new Guid(guid));
            List<CaltaFen.ROL.Workflow.Report.Trace.FormTraceItem> temp_data = new List<CaltaFen.ROL.Workflow.Report.Trace.FormTraceItem>();
            for (int i = 0; i < workItems.Count; i++)
            {
                WorkItem item = workItems[i];
                WorkItemDecoder decoder = new WorkItemDecoder(item as WorkItem);
                CaltaFen.ROL.Workflow.Report.Trace.FormTraceItem row = new CaltaFen.ROL.Workflow.Report.Trace.FormTraceItem();
                // Manual nodes get Display "block" and all other nodes "none".
                if (decoder.Node.NodeType == NodeType.MANUAL)//非手工节点没有"操作步骤"和"附加内容"
                {
                    row.Display = "block";
                }
                else
                {
                    row.Display = "none";
                }
                row.No = Convert.ToString(i + 1);
                row.Gid = item.getGuid();
                row.Node = decoder.Node.Title;
                var users = decoder.Users;
                StringBuilder sb = new StringBuilder();

                MyUserManager userMan = new MyUserManager();
                // Users that cannot be found show "未知"; names are joined with "，". With no users,
                // Participants is "".
                if (decoder.Users != null)
                {

                    for (int j = 0; j < users.Length; j++)
                    {
                        var user = userMan.findUser(users[j]);
                        if (user == null)
                        {
                            sb.Append("未知");
                        }
                        else
                        {
                            sb.Append(user.Title);
                        }

                        if (j < users.Length - 1)
                        {
                            sb.Append("，");
                        }
                    }
                }
                row.Participants = sb.ToString();
                row.State = item.getState().ToString();

                CommentController controller = new CommentController(_context);
                // All comments of the work item are concatenated, each followed by a CRLF.
                var lstc = controller.QueryListByWorkItemId(row.Gid);
                foreach (var c in lstc)
                {
                    row.Comment += c.Comment_Content + "\r\n";
                }

                // Finish time and action are filled only for completed items. Here the time uses
                // hyphens ("HH-mm-ss"), unlike the colons in OnComment.
                if (decoder.WorkItem.getState().Value == EnumWorkItemState.COMPLETE.Value)//只有完成才有"操作时间"和"操作步骤"
                {
                    row.DateTime = decoder.WorkItem.getFinishTime().ToString("yyyy-MM-dd HH-mm-ss");
                    row.Action = decoder.Action == null ? string.Empty : decoder.Action.Title;
                }

                temp_data.Add(row);
            }
            return temp_data;
        }

        /// <summary>
        /// 消息处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void SendMessage(string msg)
        {
            // Shows the text on the toolbar, then rebuilds the status text, so every notice also
            // runs a state query through GetStatuTxt.
            _studio.ToolBar.SetMessage(msg);

            _studio.Services.RefreshStatus(this.GetStatuTxt());
        }

        private string GetStatuTxt()
        {
            RolDataState state;
            string tooltip = "";
            // For DataUpload, Statistic and Zb tasks the state is read for the active form; other
            // tasks pass form id 0. In both cases the entity key is read straight from the
            // selector's keys, without the empty check that EntityKey makes.
            if (_studio.Services.WorkingTask.RunOptions == TaskRunOptions.DataUpload 
                || _studio.Services.WorkingTask.RunOptions == TaskRunOptions.Statistic 
                || _studio.Services.WorkingTask.RunOptions == TaskRunOptions.Zb)
            {
                state = DataUploadManager.Instance.GetCurrentState(_studio.Services.WorkingTask.ID, _studio.FormSelector.ActiveFormId,
                 _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys[this.EntityKeyFiledName].ToString(), out tooltip);
            }
            else
            {
                state = DataUploadManager.Instance.GetCurrentState(_studio.Services.WorkingTask.ID, 0,
                _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys[this.EntityKeyFiledName].ToString(), out tooltip);
            }

            // States not matched below leave the text empty.
            string statusStr = "";
            switch (state)
            {
                case RolDataState.None:
                    statusStr = "未" + StaticNames.StaticName.Upload;
                    break;
                case RolDataState.Upload:
                    statusStr = "已" + StaticNames.StaticName.Upload;
                    break;
                case RolDataState.Confirm:
                    statusStr = "已" + StaticNames.StaticName.Confirm;
                    break;
                case RolDataState.Reject:
                    statusStr = "已" + StaticNames.StaticName.Return;
                    break;
            }

            // Output pattern is "task / unit / form / state / tooltip".
            return string.Format("{0} / {1} / {2} / {3} / {4}",
                _studio.Services.WorkingTask.Title, _studio.EntitySelector.EntityTitle,
                _studio.FormSelector.ActiveFormDefine.Title, statusStr, tooltip);
        }

        /// <summary>
        /// 发送刷新单位树消息到客户端
        /// </summary>
        /// <param name="state"></param>
        private void SendMessageToClientEntityTree(int state)
        {
            string dm = string.Empty;
            // Builds a client script that calls sendMessage on the EntityTree domain with
            // "msg_datainput_statechanged" and an object holding the state and a one-element key
            // array. State 2 with key K1 gives "{State:2, EntityKeys:['K1']}".
            dm += "CaltaFen.UI.Runtime.ModelEngine.getDomain('EntityTree').sendMessage('msg_datainput_statechanged', null,";
            dm += "{State:" + state + ", EntityKeys:['" + this.EntityKey + "']});";

            // The script is handed to the services for evaluation on the client.
            _studio.Services.EvalScript(dm);
        }

        #endregion
    }

    #endregion
}
