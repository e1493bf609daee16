/*
 * Drives the upload, confirm and reject workflow for report data of the selected entity, task and
 * period inside a data-entry form studio. PlugIn adds the toolbar items and registers the form,
 * entity and message handlers; SetButtonState then recomputes each button from the upload state,
 * the user's rights, parent/child task control and whether the period is writable. Whole-task
 * uploads run at once, while by-form actions store an "OperateType" in the studio's UserData and
 * finish when a comment message reaches OnComment and OnSubmitByForm. Cross-task checking runs
 * formula schemes with this object as the error processor, buffers the errors it receives and
 * writes them out in CheckFinished. The UserData keys "IsSubChecked", "SubCheckedHasError" and
 * "IsUploaded" carry state between these paths and other plugins that share the same services.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataState;
    using CaltaFen.ROL.DataState.DataUploadManageImpl;
    using CaltaFen.ROL.FmlCheck;
    using CaltaFen.ROL.FmlCheck.CheckBusiness;
    using CaltaFen.ROL.SystemOption;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.DataInput.MSG;
    using CaltaFen.ROL.UI.Plugin;
    using com.miletra.expression.common;
    using com.miletra.expression.nodes;
    using CaltaFen.Nep;
    using CaltaFen.ROL.UI.DataInput.Plugin;
    using CaltaFen.ROL.Gather.Log;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using MSG = CaltaFen.ROL.UI.DataInput.MSG;
    using UploadFlowJudger = CaltaFen.ROL.DataState.UploadFlowJudger;
    using MultiStageDeploy = CaltaFen.ROL.MultiStageDeploy;

    /// <summary>
    /// Serves as both the toolbar plugin and the ICheckErrorProcessor handed to
    /// IFormulaRunner.Prepare in OnSubChecked, so the cross-task check state lives in instance
    /// fields next to the upload UI state.
    /// </summary>
    public class ToolBarPlugNew : IPlugin, ICheckErrorProcessor
    {
        /// <summary>
        /// Comment-type tags that OnComment compares with MSGComment.CommentType when not
        /// submitting by form, to choose between confirm, upload and reject.
        /// </summary>
        private const string CommentType_Confirm = "DataUpLoadPlugin_Confirm";
        private const string CommentType_Reject = "DataUpLoadPlugin_Reject";
        private const string CommentType_Upload = "DataUpLoadPlugin_Upload";
        /// <summary>
        /// Toolbar item name of the view-comment button, reused wherever its state and title follow
        /// the entity's upload state.
        /// </summary>
        private const string DataInput_ViewCommint = "DataInput_ViewCommint";
        private IContext context;
        private IPluggableFormStudioNew studio;
        /// <summary>
        /// Id of the first readable scheme with AutoExecute set, found in PlugIn; 0 means none, and
        /// RefreshButtonState then turns the formula buttons off.
        /// </summary>
        private int _defaultSchemeId;
        /// <summary>
        /// Number of errors logged in the current cross-task check; reset in OnSubChecked, raised
        /// in LogCheckError and read by CheckFinished to choose the final message.
        /// </summary>
        private int _errorCount;
        /// <summary>
        /// True when the check is not limited to one form; it selects the "TaskCheck" view over
        /// "FormCheck" and adds the form code and title to each error title.
        /// </summary>
        private bool _isAllCheck;
        private ICheckDataAccess _checkAccess;
        /// <summary>
        /// Error records waiting to be written; flushed by WriteCheckErrors once more than 30 build
        /// up, and again in CheckFinished.
        /// </summary>
        private IList<ICheckErrorInfo> _checkErrorInfors = new List<ICheckErrorInfo>();
        /// <summary>
        /// Formula records keyed by formula id, so each failing formula is stored once per run even
        /// when it fails on many rows.
        /// </summary>
        private IDictionary<int, ICheckFormulaInfo> _checkFormulaInfors = new Dictionary<int, ICheckFormulaInfo>();
        /// <summary>
        /// Backing value for MaxErrorCount, recomputed on every read of that property.
        /// </summary>
        private int _maxErrorCount;
        /// <summary>
        /// Set in PlugIn only after a working task is found; LogCheckError uses it to look up a
        /// form's group.
        /// </summary>
        private IDataAssist _dataAssist;
        /// <summary>
        /// Runtime view controller from PlugIn, used by LogCheckError and ReturnFormTitle to query
        /// form definitions.
        /// </summary>
        private IRunTimeViewController _formController;
        /// <summary>
        /// Cache for EntityDimension; stays empty until the first error explanation is built.
        /// </summary>
        private string _entityDimension = string.Empty;
        /// <summary>
        /// Set by StartUpload when Upload throws, so OnUploadWithReject can skip its own success
        /// message after a failed upload.
        /// </summary>
        private bool _lastUploadFailed;

        /// <summary>
        /// Read from the studio on each access, so a change of working task shows up without
        /// reinitializing the plugin.
        /// </summary>
        private int TaskID { get { return (this.studio as IPluggableFormStudio).Services.WorkingTask.ID; } }
        private int FormID { get { return this.studio.FormSelector.ActiveFormId; } }
        /// <summary>
        /// Normalizes a null or empty work period to "", so callers always pass a non-null period
        /// to the upload manager.
        /// </summary>
        private string Period
        {
            get
            {
                if (!string.IsNullOrEmpty((this.studio as IPluggableFormStudio).Services.WorkPeriod))
                    return (this.studio as IPluggableFormStudio).Services.WorkPeriod;
                else
                    return "";
            }
        }
        /// <summary>
        /// A non-empty area code makes SetButtonState and RefreshButtonState turn off the upload
        /// and data-version buttons.
        /// </summary>
        private string AreaCode { get { return (this.studio as IPluggableFormStudio).Services.DataAreaCode; } }

        /// <summary>
        /// Walks the task's master entities in order and returns the dimension name of the first
        /// one whose table is not a period entity; if every master entity is a period entity it
        /// returns "". Example: masters [period table, unit table] give the unit's dimension name.
        /// Controllers and queries are created on every read.
        /// </summary>
        private string EntityKeyFiledName
        {
            get
            {
                IRunTimeViewController currentViewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(this.context);

                TaskDefine task = currentViewCtrl.QueryTaskDefine(this.TaskID);
                for (int i = 0, count = task.MasterEntitiesID.Length; i < count; i++)
                {
                    EntityViewDefine view = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(task.MasterEntitiesID[i]);
                    if (! access.IsPeriodEntity(view.TableID))
                        return access.GetMasterDimensionName(task.MasterEntitiesID[i]);

                }

                return  string.Empty;
            }
        }

        private NameValueSet DataKeyInfo
        {
            get
            {
                return this.studio.EntitySelector.EntityKeys;
            }
        }

        /// <summary>
        /// Each read asks the upload manager for the flow type again through IsSubmitByForm;
        /// IsSubTaskHaveUploaded and GetButtonState receive this value.
        /// </summary>
        private int[] Forms
        {
            get
            {
                //明确规定：按表单上报时目的表格为选中的形式，按单位上报时目标表单为null..
                int[] forms = null;
                if (IsSubmitByForm)
                {
                    forms = new int[] { FormID };
                }
                return forms;
            }
        }

        /// <summary>
        /// Returns "" when no entity is selected; otherwise it looks up the key under
        /// EntityKeyFiledName, which queries the task definition on every read, and the upload-type
        /// properties below read it each time too.
        /// </summary>
        private string EntityKey { get { return this.studio.EntitySelector.EntityKeys.Count > 0 ? this.studio.EntitySelector.EntityKeys[EntityKeyFiledName].ToString() : ""; } }

        /// <summary>
        /// True for three flow types; SubmitByFormConfirmBySystem and any other type give false.
        /// SetButtonState uses it to let the entity-level state force the by-form buttons on.
        /// </summary>
        private bool IsUploadByUser
        {
            get
            {
                UploadFlowJudger.UploadFlowType type = DataUploadManager.Instance.JudgeUploadType(this.TaskID, this.Period, this.EntityKey);
                switch (type)
                {
                    case UploadFlowJudger.UploadFlowType.SubmitByFormConfirmByUser:
                    case UploadFlowJudger.UploadFlowType.SubmitWhollyConfirmBySystem:
                    case UploadFlowJudger.UploadFlowType.SubmitWhollyConfirmByUser:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Only the two by-form flow types count. For flow types that are neither by-form nor
        /// whole-task, both this and IsSubmitWholly are false, and Upload, OnConfirmComment and
        /// OnRejectComment then make no manager call.
        /// </summary>
        private bool IsSubmitByForm
        {
            get
            {
                UploadFlowJudger.UploadFlowType type = DataUploadManager.Instance.JudgeUploadType(this.TaskID, this.Period, this.EntityKey);
                switch (type)
                {
                    case UploadFlowJudger.UploadFlowType.SubmitByFormConfirmByUser:
                    case UploadFlowJudger.UploadFlowType.SubmitByFormConfirmBySystem:
                        return true;
                    case UploadFlowJudger.UploadFlowType.SubmitWhollyConfirmByUser:
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True only for the two whole-task flow types; it picks form id 0, the entity level, in
        /// DataLoad, Upload and the comment handlers.
        /// </summary>
        private bool IsSubmitWholly
        {
            get
            {
                UploadFlowJudger.UploadFlowType type = DataUploadManager.Instance.JudgeUploadType(this.TaskID, this.Period, this.EntityKey);
                switch (type)
                {
                    case UploadFlowJudger.UploadFlowType.SubmitWhollyConfirmByUser:
                    case UploadFlowJudger.UploadFlowType.SubmitWhollyConfirmBySystem:
                        return true;
                    case UploadFlowJudger.UploadFlowType.SubmitByFormConfirmByUser:
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Created afresh by PrepareBaseInfor for each task group in a cross-task check; null
        /// before the first check, in which case LogCheckError and CheckFinished store nothing.
        /// </summary>
        private ICheckDataAccess CheckDataAccess
        {
            get;
            set;
        }

        /// <summary>
        /// Id of the current check run, taken from CheckDataAccess.GetCheckId and stamped on base,
        /// entity, error and formula records.
        /// </summary>
        private Guid _checkId
        {
            get;
            set;
        }
        /// <summary>
        /// Clamps the configured limit: values below 10 become 100, not 10, and values above 1000
        /// become 1000. Examples: 5 gives 100, 50 stays 50, 5000 gives 1000.
        /// </summary>
        protected int MaxErrorCount
        {
            get
            {
                _maxErrorCount = CaltaFen.ROL.DataAccess.DataOptions.MaxKeepCheckResultsInMem;
                if (_maxErrorCount < 10)
                    _maxErrorCount = 100;

                if (_maxErrorCount > 1000)
                    _maxErrorCount = 1000;

                return _maxErrorCount;
            }
        }
        #region IPlugin 成员

        public string UniqueCode { get { return "DataUploadPlugin"; } }

        public string Caption { get { return StaticNames.StaticName.Upload; } }

        public string Description { get { return "处理数据" + StaticNames.StaticName.Upload + "流程"; } }

        public string LoadOrder { get { return ""; } }

        public string[] RequiredPlugins { get { return new string[0]; } }

        /// <summary>
        /// Set-up runs in a fixed order: keep the context and studio, stop if there is no task,
        /// pick the default scheme, stop for to-do-workflow tasks, add the toolbar items, register
        /// handlers and message listeners, then set initial states. Handlers are registered only
        /// after the items they update exist.
        /// </summary>
        public void PlugIn(IContext context, IStudio studio)
        {
            this.context = context;
            this.studio = studio as IPluggableFormStudioNew;

            // Post-incremented for items shown in the title area, so CurrentState, Upload,
            // Confirm, Reject and task state get orders "1" to "5"; items with literal orders
            // ("18", "9", "8") do not use the counter.
            int order2 = 1;     //排序号

            TaskDefine task = (this.studio as IPluggableFormStudio).Services.WorkingTask;
            // Without a working task the plugin stays inert: no accessors, toolbar items or
            // listeners are set up.
            if (task == null)
                return;

            _dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            _formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            // The first readable scheme with AutoExecute wins; later ones are skipped once
            // _defaultSchemeId is positive. Example: readable schemes A (not auto), B (auto, id
            // 7), C (auto, id 9) give 7.
            ICollection<FormulaSchemeDefine> formulas = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).GetAllFormulaSchemeDefines(this.TaskID);
            _defaultSchemeId = 0;
            foreach (FormulaSchemeDefine scheme in formulas)
            {
                if (DataAuthority.CanReadScheme(context, scheme.ID))
                {
                    if (_defaultSchemeId <= 0 && scheme.AutoExecute)
                        _defaultSchemeId = scheme.ID;

                }
            }

            // To-do-workflow tasks leave here, after the scheme id and accessors are set but
            // before any toolbar item, handler or listener is added.
            if ((this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.ToDoWorkflow)
                return;

            // Non-clickable text item whose text is the entity status; OnUpdateState and
            // AfterEntityChanged fill it through GetStatusText.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "CurrentState",
                Title = "单位状态",
                CanClick = false,
                Style = "text",
                Order = (order2++).ToString(),
                Width = 120,
                Target = "title"
            }, null);

            // Per-form state text; SetButtonState turns it on only for by-form submission and
            // fills it per state.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "CurrentFormState",
                Title = "表单状态",
                CanClick = false,
                Style = "text",
                Order = "18",
                Width = 80,
                Target = "form",
                Group = "Group_State"
            }, null);

            // Upload, Confirm and Reject buttons; PlugIn only adds them, and SetButtonState
            // decides when they are active.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "DataInput_Upload_DataUpload",
                Title = StaticNames.StaticName.Upload,
                Order = (order2++).ToString(),
                ImageCssClass = "datainput datainput-upload",
                Target = "title"
            }, this.OnUpload);

            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "DataInput_Upload_DataConfirm",
                Title = StaticNames.StaticName.Confirm,
                Order = (order2++).ToString(),
                ImageCssClass = "datainput datainput-confirm",
                Target = "title"
            }, this.OnConfirm);

            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "DataInput_Upload_DataReject",
                Title = StaticNames.StaticName.Return,
                Order = (order2++).ToString(),
                ImageCssClass = "datainput datainput-reject",
                Target = "title"
            }, this.OnReject);

            // SetButtonState sets its title to the form or task wording and shows it only under
            // the parent/child upload-control rules.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "DataInput_Upload_ViewTaskUploadState",
                Title = "任务状态",
                ImageCssClass = "datainput datainput-viewtaskuploadstate",
                Target = "default",
                Group = "state",
                Order = (order2++).ToString()
            }, this.OnViewTaskUploadState);

            // Text item holding the current form's comment; SetButtonState and UpdateButtonState
            // write the comment into it.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "Comment",
                Title = "批注",
                CanClick = false,
                Style = "text",
                Group = "Group_State",
                Order = "9",
                Width = 80,
                Target = "form"
            }, null);

            // View-comment button; GetStatusText and the by-form block at the end of PlugIn switch
            // it and retitle it per upload state.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = DataInput_ViewCommint,
                Title = "查看批注",
                ImageCssClass = "datainput datainput-viewCommint",
                Target = "default",
                Group = "Group_Check",
                Order = "9"
            }, this.OnViewComment);

            // Cross-task check button wired to OnSubChecked; SetButtonState turns it on only when
            // upload control applies and sub tasks have uploaded.
            this.studio.ToolBar.AddItem(new ToolItem()
            {
                Name = "DataInput_Upload_SubCheck",
                Title = "跨任务审核",
                ImageCssClass = "datainput datainput-Calc",
                Target = "default",
                Group = "Group_Check",
                Order = "8"
            }, this.OnSubChecked);

            // Form changes, entity selection and data loads all lead back to SetButtonState or
            // DataLoad. AfterDataLoad is registered only if a form editor exists at plug-in time.
            this.studio.FormSelector.AfterFormChange.Add(this.AfterFormChanged);
            this.studio.EntitySelector.OnEntitySelect.Add(AfterEntityChanged);
            if (this.studio.CurFormEditor != null)
                this.studio.CurFormEditor.AfterDataLoad.Add(AfterDataLoad);

            (this.studio as IPluggableFormStudio).Services.RegMessageListener(typeof(MSGComment).FullName,
              new CaltaFen.ROL.UI.Core.MessageListener(this.CsOnComment));

            (this.studio as IPluggableFormStudio).Services.RegMessageListener("AutoExcuteUpload",
                new CaltaFen.ROL.UI.Core.MessageListener(this.AutoUploadParent));

            (this.studio as IPluggableFormStudio).Services.RegMessageListener(typeof(MsgUploadWithReject).FullName, new CaltaFen.ROL.UI.Core.MessageListener(this.OnUploadWithReject));

            (this.studio as IPluggableFormStudio).Services.RegMessageListener("Reresh", new CaltaFen.ROL.UI.Core.MessageListener(this.Reresh));

            (this.studio as IPluggableFormStudio).Services.RegMessageListener(typeof(CaltaFen.ROL.UI.DataInput.MSG.UpdateState).FullName, new CaltaFen.ROL.UI.Core.MessageListener(this.OnUpdateState));

            // Lets a toolbar refresh recompute every upload button; OnSubmitByForm fires this
            // event itself after an operation.
            this.studio.ToolBar.OnToolBarRefresh.Add(this.OnToolBarRefresh);

            if ((this.studio as IPluggableFormStudio).Services.CurrentDataVerNo > 0)
            {
                (this.studio as IPluggableFormStudio).Services.SendMessage("UpdateStateForDateInputButtonMsg",
                    new CaltaFen.ROL.UI.DataInput.MSG.UpdateStateForDateInputButtonMsg());
            }
            // Before the studio services report Inited, the toolbar is rebuilt and the comment,
            // upload, confirm, reject and task-state items are set with first flag false and
            // second flag true.
            if (!(this.studio as IPluggableFormStudio).Services.Inited)
            {
                this.studio.ToolBar.Update();
                this.studio.ToolBar.UpdateItemState("Comment", false, true);
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, true);
            }

            // For by-form submission with a selected entity, the entity status text plus the
            // "(uploaded/visible)" form count is stored in UserData["UploadFormState"]. Example: 3
            // of 5 visible forms uploaded give the state text followed by "(3/5)".
            if (IsSubmitByForm && !string.IsNullOrEmpty(EntityKey))
            {
                string title = string.Empty;

                DataState.RolDataState state;
                // Only the entity-level state from GetComment is used here; the returned comment
                // text is discarded.
                GetComment(out state, false);

                // Unlike GetStatusText, this switch has no WillReject case and does not update the
                // entity tree; FromDirect and Unknow leave the title empty before the count is
                // added.
                switch (state)
                {
                    case DataState.RolDataState.UnUpload:
                        title = "未" + StaticNames.StaticName.Upload;
                        this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, false, false);
                        break;
                    case DataState.RolDataState.Uploaded:
                        title = "已" + StaticNames.StaticName.Upload;
                        this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, true, true);
                        this.studio.ToolBar.UpdateItemTitle(DataInput_ViewCommint, StaticNames.StaticName.Upload + "说明");
                        break;
                    case DataState.RolDataState.Confirmed:
                        title = "已" + StaticNames.StaticName.Confirm;
                        this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, true, true);
                        this.studio.ToolBar.UpdateItemTitle(DataInput_ViewCommint, StaticNames.StaticName.Confirm + "说明");
                        break;
                    case DataState.RolDataState.Rejected:
                        title = "已" + StaticNames.StaticName.Return;
                        this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, true, true);
                        this.studio.ToolBar.UpdateItemTitle(DataInput_ViewCommint, StaticNames.StaticName.Return + "说明");
                        break;
                    case DataState.RolDataState.FromDirect:
                        break;
                    case DataState.RolDataState.Unknow:
                        break;
                }
                title += GetFormUploadStateInfo(this.TaskID, this.Period, this.AreaCode, this.EntityKey);
                (this.studio as IPluggableFormStudio).Services.UserData["UploadFormState"] = title;
            }
        }

        private void OnToolBarRefresh()
        {
            // Called through OnToolBarRefresh, including the explicit Invoke at the end of
            // OnSubmitByForm.
            this.SetButtonState();
        }

        /// <summary>
        /// SetButtonState ends by sending the UpdateState message, which arrives here and refreshes
        /// the CurrentState text, so both run on every normal button recompute.
        /// </summary>
        private void OnUpdateState(object sender, object msg)
        {
            this.studio.ToolBar.UpdateItemData("CurrentState", GetStatusText());
        }

        /// <summary>
        /// Builds the entity status text and, as side effects, sets the view-comment button and
        /// pushes the state to the entity tree. WillReject is shown like Rejected; FromDirect and
        /// Unknow give an empty title. For by-form submission the form count is added, e.g. the
        /// state text followed by "(2/4)".
        /// </summary>
        private String GetStatusText()
        {

            string title = "";
            DataState.RolDataState state;
            GetComment(out state, false);
            switch (state)
            {
                case DataState.RolDataState.UnUpload:
                    title = "未" + StaticNames.StaticName.Upload;
                    this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, false, false);
                    break;
                case DataState.RolDataState.Uploaded:
                    title = "已" + StaticNames.StaticName.Upload;
                    this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, true, true);
                    this.studio.ToolBar.UpdateItemTitle(DataInput_ViewCommint, StaticNames.StaticName.Upload + "说明");
                    this.SendMessageToClientEntityTree((int)state);
                    break;
                case DataState.RolDataState.Confirmed:
                    title = "已" + StaticNames.StaticName.Confirm;
                    this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, true, true);
                    this.studio.ToolBar.UpdateItemTitle(DataInput_ViewCommint, StaticNames.StaticName.Confirm + "说明");
                    this.SendMessageToClientEntityTree((int)state);
                    break;
                case DataState.RolDataState.Rejected:
                case DataState.RolDataState.WillReject:
                    title = "已" + StaticNames.StaticName.Return;
                    this.studio.ToolBar.UpdateItemState(DataInput_ViewCommint, true, true);
                    this.studio.ToolBar.UpdateItemTitle(DataInput_ViewCommint, StaticNames.StaticName.Return + "说明");
                    this.SendMessageToClientEntityTree((int)state);
                    break;
                case DataState.RolDataState.FromDirect:
                    break;
                case DataState.RolDataState.Unknow:
                    break;
            }
            if (IsSubmitByForm)
                title += GetFormUploadStateInfo(this.TaskID, this.Period, this.AreaCode, this.EntityKey);

            return title;
        }

        private void OnViewTaskUploadState(string name)
        {
        }

        /// <summary>
        /// Listener for the "Reresh" message; it recomputes the buttons for the current task, form,
        /// period and entity.
        /// </summary>
        private void Reresh(string modelname, Object msg)
        {
            this.SetButtonState();
        }

        /// <summary>
        /// Kept in the shared UserData under "Upload_EntityIsInLocalServer", so other plugins on
        /// the same services can read it; AfterEntityChanged writes it on each entity selection.
        /// </summary>
        private bool EntityIsInLoaclServer
        {
            get { return Convert.ToBoolean((this.studio as IPluggableFormStudio).Services.UserData["Upload_EntityIsInLocalServer"]); }
            set
            {
                (this.studio as IPluggableFormStudio).Services.UserData["Upload_EntityIsInLocalServer"] = value;
            }
        }

        #endregion

        #region IPlugin 成员

        public void Initialize(IContext context, IStudio studio)
        {
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }

        #endregion

        //主要是控制工具栏按钮状态和跨任务审核
        public void AfterFormChanged(int oldFormId, int newFormId)
        {
            //按任务上报
            if (IsSubmitWholly)
            {
                // With whole-task submission the state does not depend on the form, so a form
                // change needs no recompute.
                return;
            }

            // Form id 0 means no form is open; these flags are set first, and SetButtonState below
            // may overwrite them with values from the current state.
            if (newFormId == 0)
            {
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);

            }
            // Passes the new form id rather than FormID, so the state is computed for the form
            // being switched to.
            SetButtonState(this.TaskID, newFormId, this.Period, this.EntityKey);
        }

        /// <summary>
        /// Runs on every entity selection: closes comment views, clears the cross-task check flags
        /// so the new entity must be checked again, clears the data version id, and records whether
        /// the entity's server is local.
        /// </summary>
        public void AfterEntityChanged(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, String title)
        {
            // Open comment views belong to the previous entity, so they are closed before any
            // state is recomputed.
            CloseAllCommentViews();
            if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("IsSubChecked"))
            {
                (this.studio as IPluggableFormStudio).Services.UserData.Remove("IsSubChecked");
            }

            if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("SubCheckedHasError"))
            {
                (this.studio as IPluggableFormStudio).Services.UserData.Remove("SubCheckedHasError");
            }

            (this.studio as IPluggableFormStudio).Services.UserData["VersionId"] = null;

            // The flag holds the negation of IsChildServer for the entity's server id, and the
            // catch sets it to false for any exception raised by that lookup.
            int ServerId = Convert.ToInt32((this.studio as IPluggableFormStudio).EntitySelector.EntityData["Server"]);
            try//如果ServerId=0的时候，那么就会抛出异常，那么此时的ServerId就不是本地的Id了
            {
                this.EntityIsInLoaclServer = !MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().
                                            MSDDataUploadManager.IsChildServer(ServerId);
            }
            catch
            {
                this.EntityIsInLoaclServer = false;
            }

            //按单位上报
            if (IsSubmitByForm)
            {
                // By-form submission returns here; its buttons are recomputed through
                // AfterFormChanged and the toolbar refresh.
                return;
            }

            // The key comes from the event's allEntityKeys argument, using the field name from
            // EntityKeyFiledName.
            string entityKey = allEntityKeys[EntityKeyFiledName].ToString();
            this.SetButtonState(this.TaskID, this.FormID, this.Period, entityKey);

            // Refreshes the status text after SetButtonState, which has already sent UpdateState
            // and refreshed it once.
            this.studio.ToolBar.UpdateItemData("CurrentState", GetStatusText());
        }

        public void AfterDataLoad(int formId, NameValueSet masterKeys)
        {
            // Each data load recomputes UserData["IsUploaded"] for the loaded form.
            this.DataLoad(formId);
        }

        /// <summary>
        /// Sets the formula, pickup, delete and data-version buttons from the default scheme, the
        /// IsUploaded flag, the run options, workflow rights and the area code. Any exception is
        /// shown on the toolbar.
        /// </summary>
        private void RefreshButtonState()
        {
            try
            {
                // enabled needs a default scheme; enabled2 also needs the data not to be uploaded.
                // Example: scheme 7 with IsUploaded true gives enabled true and enabled2 false, so
                // the calc buttons keep their first flag but lose the second.
                bool enabled = _defaultSchemeId > 0;//方案默认不执行暂时当做没有方案
                bool enabled2 = enabled;

                if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("IsUploaded")
                     && Convert.ToBoolean((this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"]))
                {
                    enabled2 = false;
                }

                this.studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", enabled, enabled2);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", enabled, enabled2);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_Children", enabled, enabled2);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_AllChildren", enabled, enabled2);
                // Delete-all uses enabled2 for both flags, so it follows the uploaded state rather
                // than the scheme alone.
                this.studio.ToolBar.UpdateItemState("DataInput_deleteAll", enabled2, enabled2);//按钮状态 ： 显示清除数据按钮
                // The pickup buttons always get a true first flag; only the second depends on
                // enabled2.
                this.studio.ToolBar.UpdateItemState("DataInupt_FinancePickup", true, enabled2);
                this.studio.ToolBar.UpdateItemState("DataInupt_Pickup", true, enabled2);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", enabled, enabled);

                // True for the two multi-version run options; it drives the four data-version
                // buttons.
                bool canWrite = (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.RunWithMultyVersion ||
                    (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.RunWithMultyVersionReadOnly;

                this.studio.ToolBar.UpdateItemState("DataInput_Fml_CompareDataVersion", canWrite, canWrite);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_ViewDataVersion", canWrite, canWrite);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_CancelDataVersion", canWrite, canWrite);
                this.studio.ToolBar.UpdateItemState("DataInput_Fml_CurViewDataVersion", canWrite, canWrite);

                // With workflow support, CalcAll and CalcForm are reset again from data-admin
                // status and the current work item, overriding the values set above.
                if ((this.studio as IPluggableFormStudio).Services.IsSupportWorkflow)
                {
                    CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo workitemInfo = (this.studio as IPluggableFormStudio).Services.CurrentWork as CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo;
                    CaltaFen.ROL.Workflow.Report.ToDo.WorkItemData workItemData = (this.studio as IPluggableFormStudio).Services.CurrentWorkItem as CaltaFen.ROL.Workflow.Report.ToDo.WorkItemData;

                    // Data admins always get CalcAll; other users need work item info, and then
                    // its CanEdit decides.
                    if ((this.studio as IPluggableFormStudio).Services.IsDataAdmin
                        || workitemInfo != null)
                    {
                        this.studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll",
                            (this.studio as IPluggableFormStudio).Services.IsDataAdmin
                            || workitemInfo.CanEdit,
                            (this.studio as IPluggableFormStudio).Services.IsDataAdmin
                            || workitemInfo.CanEdit);
                    }
                    else
                    {
                        this.studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", false, false);
                    }

                    if ((this.studio as IPluggableFormStudio).Services.IsDataAdmin
                        || workItemData != null)
                    {
                        this.studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm",
                                (this.studio as IPluggableFormStudio).Services.IsDataAdmin
                                || workitemInfo.CanEdit,
                                (this.studio as IPluggableFormStudio).Services.IsDataAdmin
                                || workitemInfo.CanEdit);
                    }
                    else
                    {
                        this.studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", false, false);
                    }
                }

                // A non-empty data area code turns the version buttons off after the run-option
                // rule, so it takes precedence.
                if ((this.studio as IPluggableFormStudio).Services.DataAreaCode != "")
                {
                    this.studio.ToolBar.UpdateItemState("DataInput_Fml_CompareDataVersion", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Fml_ViewDataVersion", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Fml_CancelDataVersion", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Fml_CurViewDataVersion", false, false);
                }
            }
            catch (Exception ex)
            {
                // Errors go to the toolbar message instead of the caller, so a failed refresh
                // leaves earlier button states as they were.
                this.SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Turns the upload state into UserData["IsUploaded"], the flag RefreshButtonState reads.
        /// Uploaded, Confirmed, FromDirect and Unknow leave canWrite false, so IsUploaded becomes
        /// true; UnUpload and Rejected give false. If the flow is neither by-form nor whole-task,
        /// state stays UnUpload.
        /// </summary>
        public void DataLoad(int formId)
        {
            string comment = "";
            RolDataState state = RolDataState.UnUpload;
            //获取以及表单的状态和批注
            if (IsSubmitByForm)
            {
                // By-form uses the given form id; whole-task uses form id 0, the entity level.
                state = DataUploadManager.Instance.GetCurrentState(this.TaskID, formId, this.Period, this.AreaCode, this.EntityKey, out comment);
            }
            else if (IsSubmitWholly)
            {
                state = DataUploadManager.Instance.GetCurrentState(this.TaskID, 0, this.Period, this.AreaCode, this.EntityKey, out comment);
            }

            //设置表单只读性
            bool canWrite = false;
            switch (state)
            {
                case RolDataState.UnUpload:
                    canWrite = true;
                    break;
                case RolDataState.Uploaded:
                    canWrite = false;
                    break;
                case RolDataState.Confirmed:
                    canWrite = false;
                    break;
                case RolDataState.Rejected:
                    canWrite = true;
                    break;
                case RolDataState.FromDirect:
                    break;
                case RolDataState.Unknow:
                    break;
            }
            // The flag is written only when a form editor exists, so with no editor the previous
            // value stays.
            if (this.studio.CurFormEditor != null)
            {
                (this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"] = !canWrite;
            }
        }

        /// <summary>
        /// Main recompute of the upload toolbar. It reads entity and form state, works out input
        /// and approve rights, sets buttons per state, applies user-confirm and parent/child
        /// overrides, and finally turns everything off when the area or period is not writable.
        /// Normal completion sends UpdateState so OnUpdateState refreshes the status text.
        /// </summary>
        private void SetButtonState(int taskid, int formid, string period, string entityKey)
        {
            //注意：公式工具栏中方案列表改变不影响上报相关功能
            try
            {
                // Under workflow support or a to-do-workflow task the upload items are all set
                // with both flags false; the workflow drives these actions instead.
                if ((this.studio as IPluggableFormStudio).Services.IsSupportWorkflow || (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.ToDoWorkflow)
                {
                    this.studio.ToolBar.UpdateItemState("CurrentFormState", false, false);
                    this.studio.ToolBar.UpdateItemState("Comment", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                }
                else
                {
                    // Cached because each read of IsSubmitByForm queries the upload manager again.
                    bool isSubmitByFrom = this.IsSubmitByForm;

                    string comment = "";
                    RolDataState formState = RolDataState.UnUpload;
                    // Form id 0 gives the entity-level state; formState equals it unless
                    // submitting by form, where the active form's state is read.
                    RolDataState entityState = DataUploadManager.Instance.GetCurrentState(taskid, 0, period, this.AreaCode, entityKey, out comment);

                    if (isSubmitByFrom)
                    {
                        formState = DataUploadManager.Instance.GetCurrentState(taskid, formid, period, this.AreaCode, entityKey, out comment);
                    }
                    else
                    {
                        formState = entityState;
                    }

                    // Uploaded or Confirmed marks the data as uploaded at once; the switch below
                    // writes the flag again for the four known states.
                    if (formState == RolDataState.Uploaded || formState == RolDataState.Confirmed)
                    {
                        (this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"] = true;
                    }

                    this.studio.ToolBar.UpdateItemState("CurrentState", true, true);
                    // The per-form state and comment items matter only for by-form submission, and
                    // there the comment from the form-level query is shown.
                    if (isSubmitByFrom)
                    {
                        this.studio.ToolBar.UpdateItemState("CurrentFormState", true, true);
                        this.studio.ToolBar.UpdateItemState("Comment", true, true);
                        this.studio.ToolBar.UpdateItemData("Comment", comment);
                    }
                    else
                    {
                        this.studio.ToolBar.UpdateItemState("CurrentFormState", false, true);
                        this.studio.ToolBar.UpdateItemState("Comment", false, true);
                    }

                    // The entity tree always gets the entity-level state, even when the buttons
                    // follow a single form.
                    this.SendMessageToClientEntityTree((int)entityState);
                    //权限：分管单位的有录入的数据录入|审批的数据审批权限都可以进行相应操作
                    bool dataInputPermission = DataAuthority.CanOperateEntitys(context, this.AreaCode, DataKeyInfo, DataAuthority.Operate.DataInput, taskid);
                    bool dataApprovePermission = DataAuthority.CanOperateEntitys(context, this.AreaCode, DataKeyInfo, DataAuthority.Operate.DataApprove, taskid);

                    // Form-level rights apply only to by-form submission; otherwise both start
                    // true and the entity rights decide below.
                    bool confirmPermission = isSubmitByFrom ? DataAuthority.CanOperateForm(context, FormID, DataAuthority.Right.UploadAduitReturn) : true;
                    bool rejectPermission = isSubmitByFrom ? DataAuthority.CanOperateForm(context, FormID, DataAuthority.Right.AduitReturnApprove) : true;

                    // With FormAuthDepend, a granted form right is replaced by the matching entity
                    // right, input for upload and approve for reject.
                    if (confirmPermission && DataUploadManageUtil.FormAuthDepend)//表单进行控制
                    {
                        confirmPermission = dataInputPermission;
                    }

                    if (rejectPermission && DataUploadManageUtil.FormAuthDepend)//表单进行控制
                    {
                        rejectPermission = dataApprovePermission;
                    }

                    // By form this amounts to confirmPermission OR the entity right; otherwise
                    // only the entity right counts. Example: by form, confirmPermission false and
                    // dataInputPermission true gives true. The "confirm" result gates Upload, the
                    // "reject" result gates Confirm and Reject.
                    bool confirmByFormPermission = isSubmitByFrom ? (confirmPermission ? confirmPermission : dataInputPermission) : dataInputPermission;
                    bool rejectByFormPermission = isSubmitByFrom ? (rejectPermission ? rejectPermission : dataApprovePermission) : dataApprovePermission;

                    IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);

                    // UnUpload and Rejected allow Upload; Uploaded allows Confirm and Reject;
                    // Confirmed allows only Reject. IsUploaded follows: false for UnUpload and
                    // Rejected, true for Uploaded and Confirmed.
                    switch (formState)
                    {
                        case RolDataState.UnUpload:
                            this.studio.ToolBar.UpdateItemData("CurrentFormState", "未" + StaticNames.StaticName.Upload);
                            this.studio.ToolBar.UpdateItemTitle("Comment", "批注");
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", confirmByFormPermission, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);
                            (this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"] = false;
                            break;
                        case RolDataState.Uploaded:
                            this.studio.ToolBar.UpdateItemData("CurrentFormState", "已" + StaticNames.StaticName.Upload);
                            this.studio.ToolBar.UpdateItemTitle("Comment", "批注");
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", rejectByFormPermission, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", rejectByFormPermission, true);
                            (this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"] = true;
                            break;
                        case RolDataState.Confirmed:
                            this.studio.ToolBar.UpdateItemData("CurrentFormState", "已" + StaticNames.StaticName.Confirm);
                            this.studio.ToolBar.UpdateItemTitle("Comment", StaticNames.StaticName.Confirm + "说明");
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", rejectByFormPermission, true);
                            (this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"] = true;
                            break;
                        case RolDataState.Rejected:
                            this.studio.ToolBar.UpdateItemData("CurrentFormState", "已" + StaticNames.StaticName.Return);
                            this.studio.ToolBar.UpdateItemTitle("Comment", StaticNames.StaticName.Return + "说明");
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", confirmByFormPermission, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);
                            (this.studio as IPluggableFormStudio).Services.UserData["IsUploaded"] = false;
                            break;
                        case RolDataState.FromDirect:
                            break;
                        case RolDataState.Unknow:
                            break;
                    }
                    // When the user confirms and submission is by form, the entity-level state
                    // turns the matching buttons on whatever the permissions: UnUpload or Rejected
                    // enables Upload, Uploaded enables Confirm and Reject, Confirmed enables
                    // Reject.
                    if (this.IsUploadByUser)
                    {
                        if (isSubmitByFrom)
                        {
                            //单位的审核状态
                            string tempComment = null;
                            // Reads the same entity-level state as entityState above; the comment
                            // it returns is not used.
                            RolDataState entityUploadState = DataUploadManager.Instance.GetCurrentState(taskid, 0, period, this.AreaCode, entityKey, out tempComment);
                            switch (entityUploadState)
                            {
                                case RolDataState.FromDirect:
                                case RolDataState.Unknow:
                                    break;
                                case RolDataState.UnUpload:
                                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", true, true);
                                    break;
                                case RolDataState.Uploaded:
                                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", true, true);
                                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", true, true);
                                    break;
                                case RolDataState.Confirmed:
                                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", true, true);
                                    break;
                                case RolDataState.Rejected:
                                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", true, true);
                                    break;
                            }
                        }
                    }

                    (this.studio as IPluggableFormStudio).Services.UserData["UploadState"] = formState;
                    // Parent/child upload control applies only when enabled and the task's
                    // TaskSign is absent from the non-in-flow list; the same test recurs in
                    // OnUpload, StartUpload, OnReject and OnComment.
                    IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();
                    if (uploadPlugin.CanUploadControl && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
                    {
                        (this.studio as IPluggableFormStudio).Services.UserData["CanUploadControl"] = true;

                        this.studio.ToolBar.UpdateItemTitle("DataInput_Upload_ViewTaskUploadState", isSubmitByFrom ? "表单状态" : "任务状态");
                        if (IsSubmitWholly)
                        {
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                        }
                        // Cross-task check is off by default and on only when sub tasks have
                        // uploaded and rejects are not tied to the parent.
                        this.studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                        if (uploadPlugin.IsSubTaskHaveUploaded(taskid, period, this.AreaCode, entityKey, Forms) && !uploadPlugin.RejectWithParent)
                        {
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", true, true);
                        }

                        int jobId = 0;
                        // The returned list is indexed by position: element 1 sets Upload and
                        // element 0 sets Reject, overriding the state-based values above. jobId is
                        // read just below.
                        List<bool> states = uploadPlugin.GetButtonState(taskid, period, this.AreaCode, entityKey, Forms, isSubmitByFrom, out jobId);
                        this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", states[1], states[1]);

                        this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", states[0], states[0]);

                        // Task state is shown in two cases: rejects tied to the parent with a job
                        // id, an entity not yet uploaded or confirmed and input rights; or rejects
                        // not tied to the parent while the current task is the parent task.
                        if ((uploadPlugin.RejectWithParent && jobId != 0
                            && entityState != RolDataState.Uploaded && entityState != RolDataState.Confirmed && dataInputPermission)
                            || (!uploadPlugin.RejectWithParent && taskid == uploadPlugin.ParentTask))
                        {
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", true, true);
                        }
                        else
                        {
                            this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                        }
                    }
                    else
                    {
                        this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                        this.studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                    }
                }

                //考虑到任务时期截止后也允许查看任务有哪些单位在录入等。
                IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // A non-empty area code or a period that cannot be written turns the upload items
                // off and returns before UpdateState is sent, so the status text is not refreshed
                // on this path.
                if ((this.studio as IPluggableFormStudio).Services.DataAreaCode != "" || !controller.IsCurrentPeriodCanWrite(taskid, period))
                {
                    this.studio.ToolBar.UpdateItemState("Comment", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, false);
                    this.studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                    return;
                }
                // Triggers OnUpdateState, registered in PlugIn, which rebuilds the CurrentState
                // text through GetStatusText.
                this.studio.Services.SendMessage(typeof(CaltaFen.ROL.UI.DataInput.MSG.UpdateState).FullName, new CaltaFen.ROL.UI.DataInput.MSG.UpdateState());
            }
            catch (Exception ex)
            {
                this.SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Recompute for the current task, active form, period and entity; used after every upload,
        /// confirm, reject and refresh.
        /// </summary>
        public void SetButtonState()
        {
            this.SetButtonState(this.TaskID, this.FormID, this.Period, this.EntityKey);
        }

        /// <summary>
        /// Upload click. Whole-task submission is gated first by CheckBeforeUploadMethod and by the
        /// CheckBeforeUpload message; it then uploads at once unless the cross-task check reported
        /// errors or the entity is rejected under control. By-form submission only records
        /// OperateType "Upload" and waits for the comment message. The editor reloads at the end
        /// unless a by-form branch returned.
        /// </summary>
        public void OnUpload(string name)
        {
            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();

            // Listeners of "CheckBeforeUpload" fill in this message's error flags; on the by-form
            // path it is never sent, so its flags keep their defaults.
            MSG.CheckBeforeUpload msg = new MSG.CheckBeforeUpload();

            //按任务上报 上报前需要进行审核
            if (IsSubmitWholly)
            {
                string comment = "";

                // Called with null forms and isCheckForm true, so CheckOtherCondition gets a null
                // form list.
                if (!CheckBeforeUploadMethod(null, true, out comment))
                {
                    SendMessage(comment);
                    return;
                }

                // Form id 0 means no form is open; the upload stops and CheckBeforeUpload is
                // recorded as false.
                if (FormID == 0)
                {
                    SendMessage("表单参数错误！");
                    (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                    return;
                }

                this.studio.Services.SendMessage("CheckBeforeUpload", msg);

                // Unexplained check errors stop the upload with no toolbar message from this
                // method; explained errors stop it only when the message says explained errors may
                // not be uploaded.
                if (msg.HasNotExplainedError)
                {
                    (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                    return;
                }
                else if (msg.HasExplainedError && !msg.CanUploadIfExplained)
                {
                    this.studio.ToolBar.SetMessage(StaticNames.StaticName.Upload + "失败，审核未通过，请修改有问题的数据，才能" + StaticNames.StaticName.Upload + "。");
                    (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                    return;
                }
            }
            // Once the checks pass, a stale false CheckBeforeUpload from an earlier attempt is
            // removed.
            if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("CheckBeforeUpload"))
            {
                (this.studio as IPluggableFormStudio).Services.UserData.Remove("CheckBeforeUpload");
            }

            //处理自动上报总任务
            if (uploadPlugin.CanUploadControl && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
            {
                (this.studio as IPluggableFormStudio).Services.UserData["IsSubmitByForm"] = IsSubmitByForm;

                // The upload is skipped when a cross-task check recorded errors; the editor still
                // reloads below.
                if ((!(this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("SubCheckedHasError")
                    || !Convert.ToBoolean((this.studio as IPluggableFormStudio).Services.UserData["SubCheckedHasError"])))//跨任务审核公式存在不通过的
                {
                    if (!IsSubmitByForm)
                    {
                        // A rejected entity is not uploaded here; only HasExplainedError is stored
                        // for later use, and other states upload at once.
                        if (CaltaFen.ROL.DataState.DataUploadManager.Instance.GetEntityState(
                            this.TaskID,
                            this.Period,
                            this.AreaCode,
                            this.EntityKey,
                            null) == RolDataState.Rejected)
                        {
                            (this.studio as IPluggableFormStudio).Services.UserData["HasExplainedError"] = msg.HasExplainedError;
                        }
                        else
                        {
                            this.StartUpload(msg.HasExplainedError, "");
                        }
                    }
                    else
                    {
                        if (IsSubmitByForm)
                        {
                            (this.studio as IPluggableFormStudio).Services.UserData["OperateType"] = "Upload";
                            return;
                        }
                        else
                        {
                            if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("OperateType"))
                            {
                                (this.studio as IPluggableFormStudio).Services.UserData.Remove("OperateType");
                            }
                            this.StartUpload(msg.HasExplainedError, "");
                        }
                    }

                }
            }
            else
            {
                // Without upload control, by-form submission still defers to the comment message
                // and OnSubmitByForm.
                if (IsSubmitByForm)
                {
                    (this.studio as IPluggableFormStudio).Services.UserData["IsSubmitByForm"] = IsSubmitByForm;
                    (this.studio as IPluggableFormStudio).Services.UserData["OperateType"] = "Upload";
                    return;
                }
                else
                {
                    if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("OperateType"))
                    {
                        (this.studio as IPluggableFormStudio).Services.UserData.Remove("OperateType");
                    }
                    this.StartUpload(msg.HasExplainedError, "");
                }
            }
            //上报后退出数据编辑状态
            this.studio.CurFormEditor.LoadData();
        }

        /// <summary>
        /// 提交上报
        /// </summary>
        /// <param name="hasError"></param>
        private void StartUpload(bool hasError, string comment)
        {
            // Cleared first so the flag reflects only this call's outcome.
            _lastUploadFailed = false;
            try
            {
                // The form becomes read-only only after Upload returns without throwing.
                this.Upload(hasError, comment);
                if (this.studio.CurFormEditor != null)
                {
                    this.studio.CurFormEditor.ChangeDataWritable(this, false);
                }

                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();

                // For a child task under control, the parent task is uploaded automatically once
                // every child task is uploaded, unless rejects are tied to the parent; the
                // automatic upload is logged outside the transaction.
                if (uploadPlugin.CanUploadControl && uploadPlugin.ParentTask != this.TaskID && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
                {
                    bool allUploaded = false;
                    uploadPlugin.GetAllUploadedTasks(uploadPlugin.ParentTask, this.Period, this.AreaCode, this.EntityKey, out allUploaded);
                    if (allUploaded && !uploadPlugin.RejectWithParent)
                    {
                        uploadPlugin.UploadEntityParentTask(this.Period, this.AreaCode, this.EntityKey);
                        //自动生效总任务的 写日志
                        CaltaFen.ROL.Definitions.LogInfo logInfo = LogUtils.NewLogInfo(
                                CaltaFen.ROL.Definitions.LogKind.DataManager,
                                "系统自动" + StaticNames.StaticName.Upload,
                                "单位("
                                + this.studio.EntitySelector.EntityTitle
                                + "【" + this.EntityKey + "】)自动上报，时期" + this.Period,
                                Context.GetRolContext(context).UserID,
                                "数据管理",
                                uploadPlugin.ParentTask,
                            this.studio.Services.DataAreaCode);
                        context.LogOutsideTransaction(logInfo);

                        this.SendMessage(StaticNames.StaticName.Upload + "成功！");
                    }
                    else
                    {
                        this.SendMessage(StaticNames.StaticName.Upload + "成功！");
                    }
                    // A successful child upload clears the cross-task check flags, so the next
                    // upload needs a new check.
                    if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("IsSubChecked"))
                    {
                        (this.studio as IPluggableFormStudio).Services.UserData.Remove("IsSubChecked");
                    }

                    if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("SubCheckedHasError"))
                    {
                        (this.studio as IPluggableFormStudio).Services.UserData.Remove("SubCheckedHasError");
                    }

                    // Removes the gather log entries for the whole entity, since null is passed
                    // for the forms.
                    uploadPlugin.RemoveEntityGatherLog(this.TaskID, this.Period, this.AreaCode, this.EntityKey, null);
                }
                else
                {
                    this.SendMessage(StaticNames.StaticName.Upload + "成功！");
                }
            }
            catch (DataUploadAuthorityException auditEx)
            {
                // An authority error sets the failure flag only; the general catch below also
                // turns off automatic upload for this session.
                _lastUploadFailed = true;
                this.SendMessage(auditEx.Message);
            }
            catch (Exception e)
            {
                _lastUploadFailed = true;
                this.SendMessage(e.Message);
                //上报失败，这一次就取消自动上报
                (this.studio as IPluggableFormStudio).Services.UserData["AutoUpload"] = false;
            }

            // Both button recomputes run whether the upload succeeded or failed.
            this.RefreshButtonState();
            this.SetButtonState();
        }

        /// <summary>
        /// 自动上报上一级
        /// </summary>
        private void AutoUploadParent(Object sender, Object msg)
        {
            // Listener for "AutoExcuteUpload": runs the parent task's calculation and check with
            // the scheme id from the message, uploads the parent when the call returns true, and
            // reports the end through an "UploadFinish" message.
            try
            {
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                bool isLeaf = uploadPlugin.AutoCalculateCheckParent(uploadPlugin.ParentTask, this.Period, this.AreaCode, this.studio.EntitySelector.EntityKeys,
                    this.studio.EntitySelector.EntityTitle, ((AutoExcuteUpload)msg).SchemeId);

                // The parent task upload and its log entry happen only when
                // AutoCalculateCheckParent returns true.
                if (isLeaf)
                {
                    uploadPlugin.UploadEntityParentTask(this.Period, this.AreaCode, this.EntityKey);

                    context.LogOutsideTransaction(LogUtils.NewLogInfo(
                        CaltaFen.ROL.Definitions.LogKind.DataManager,
                            "总任务自动" + StaticNames.StaticName.Upload,
                            "单位("
                                  + this.studio.EntitySelector.EntityTitle
                                  + "【" + this.EntityKey + "】)的总任务完成自动上报",
                                  Context.GetRolContext(context).UserID,
                            "数据录入",
                            this.TaskID,
                            this.AreaCode));
                }
                this.RefreshButtonState();
                this.SetButtonState();

                //关闭进度条的提示框
                this.studio.Services.SendMessage("UploadFinish", "完成，感谢耐心的等待！谢谢");
            }
            catch (Exception ex)
            {
                this.studio.Services.SendMessage("UploadFinish", ex.Message);

                context.LogOutsideTransaction(LogUtils.NewLogInfo(
                    CaltaFen.ROL.Definitions.LogKind.DataManager,
                        "总任务自动" + StaticNames.StaticName.Upload,
                        "单位("
                                  + this.studio.EntitySelector.EntityTitle
                                  + "【" + this.EntityKey + "】)的总任务进行自动上报失败，错误：" + ex.Message,
                                  Context.GetRolContext(context).UserID,
                        "数据录入",
                        this.TaskID,
                         this.AreaCode));

                // After sending the error as "UploadFinish" and logging it, the exception is
                // rethrown to the message sender.
                throw;
            }
        }

        /// <summary>
        /// Joins the lines with Environment.NewLine after each one; null or an empty list gives "".
        /// Example: ["a", "b"] gives "a", newline, "b", newline, which the caller trims.
        /// </summary>
        private string GetMobileMessage(IList<string> mobileSendInfor)
        {
            string mobileMessage = string.Empty;
            if (mobileSendInfor != null && mobileSendInfor.Count > 0)
            {
                for (int i = 0; i < mobileSendInfor.Count; i++)
                {
                    mobileMessage += mobileSendInfor[i] + Environment.NewLine;
                }
            }
            return mobileMessage;
        }

        /// <summary>
        /// Listener for MsgUploadWithReject: when TaskList is present, the chosen tasks are sent
        /// back first and the entity is uploaded afterwards. The outer try also catches a message
        /// of the wrong type.
        /// </summary>
        private void OnUploadWithReject(string modelname, object msg)
        {
            try
            {
                MsgUploadWithReject message = (MsgUploadWithReject)msg;
                // A non-null TaskList is what selects reject-then-upload; with null it is a plain
                // upload.
                bool isReject = message.TaskList != null;
                try
                {
                    IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                    IList<string> mobileSendInfor = null;

                    if (isReject)
                    {
                        //1.退回先进行批量退回  再上报
                        mobileSendInfor = BatchRejectTask(uploadPlugin, message.TaskList);
                    }

                    StartUpload(message.HasError, message.Comment);
                    // StartUpload has already shown the failure, so no success text follows.
                    if (_lastUploadFailed)
                    {
                        return;
                    }
                    // Trim drops trailing line breaks, so a list of blank lines counts as empty.
                    String compareStr = GetMobileMessage(mobileSendInfor).Trim();
                    if (isReject)
                    {
                        if (string.IsNullOrEmpty(compareStr))
                        {
                            SendMessage(StaticNames.StaticName.Upload + "成功！"+ Environment.NewLine + "所选任务" + StaticNames.StaticName.Return + "成功！");
                        }
                        else
                        {
                            SendMessage(StaticNames.StaticName.Upload + "成功！" + Environment.NewLine+ "所选任务" + StaticNames.StaticName.Return + "成功：" + compareStr);
                        }
                    }
                    else
                    {
                        SendMessage(StaticNames.StaticName.Upload + "成功！");
                    }
                }
                catch (Exception ex)
                {
                    SendMessage(StaticNames.StaticName.Upload + (isReject ? ("并" + StaticNames.StaticName.Return + "所选任务") : "") + "失败！错误原因：" + ex.Message);
                }
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Key 0 holds child tasks, sent back together with the parent task id; key 1 holds child
        /// entity tasks; any other key is ignored. Each inner value is the comment passed on. The
        /// result is the plugin's MobileMsg list.
        /// </summary>
        private IList<string> BatchRejectTask(IUploadPlugin uploadPlugin, IDictionary<int, IDictionary<int, string>> TaskList)
        {
            foreach (int key in TaskList.Keys)
            {
                if (key == 0)
                {
                    foreach (int taskId in TaskList[0].Keys)
                    {
                        uploadPlugin.SendBackChildTask(taskId, this.Period, this.AreaCode, this.EntityKey, null, uploadPlugin.ParentTask, TaskList[0][taskId], null);
                    }
                }
                if (key == 1)
                {
                    foreach (int entityTaskId in TaskList[1].Keys)
                    {
                        uploadPlugin.SendBackChildEntityTask(entityTaskId, this.Period, this.AreaCode, this.EntityKey, TaskList[1][entityTaskId], null);
                    }
                }
            }
            return uploadPlugin.MobileMsg;
        }

        /// <summary>
        /// Picks the check state from hasError and uploads at form or entity level by flow type;
        /// multi-version tasks then get a data version, and the buttons and entity tree are updated
        /// to Uploaded.
        /// </summary>
        private void Upload(bool hasError, string comment)
        {
            CheckState checkState = hasError ? CheckState.UploadWithError : CheckState.UploadWithoutError;
            if (IsSubmitByForm)
            {
                DataUploadManager.Instance.Upload(context, this.TaskID, this.FormID, this.Period, this.AreaCode, this.EntityKey, checkState, comment);
            }
            else if (IsSubmitWholly)
            {
                DataUploadManager.Instance.Upload(context, this.TaskID, 0, this.Period, this.AreaCode, this.EntityKey, checkState, comment);
            }
            // The two multi-version run options create a data version right after each upload.
            bool autoCreateDataVer = (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.RunWithMultyVersion ||
                (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.RunWithMultyVersionReadOnly;
            if (autoCreateDataVer)
            {
                CaltaFen.ROL.BLL.DataMultiVerFactory.GetDataMultiVerServiceInstance().CreateDataVersionDirectly(
                    this.TaskID, this.AreaCode, (this.studio as IPluggableFormStudio).EntitySelector.EntityKeys, context);
            }
            this.SetButtonState();
            // The tree is set to Uploaded without re-reading the stored state.
            this.SendMessageToClientEntityTree((int)RolDataState.Uploaded);
        }

        /// <summary>
        /// Confirm click: form id 0 does nothing. By form it records OperateType "Confirm" for
        /// OnSubmitByForm; otherwise it clears OperateType, and the confirm itself runs when a
        /// CommentType_Confirm message reaches OnConfirmComment.
        /// </summary>
        public void OnConfirm(string name)
        {
            if (this.FormID == 0)
            {
                return;
            }
            if (IsSubmitByForm)
            {
                (this.studio as IPluggableFormStudio).Services.UserData["OperateType"] = "Confirm";
                return;
            }
            else
            {
                if ((this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("OperateType"))
                {
                    (this.studio as IPluggableFormStudio).Services.UserData.Remove("OperateType");
                }
            }
        }

        /// <summary>
        /// Confirms at form or entity level by flow type, then recomputes buttons, makes the form
        /// read-only and marks the tree Confirmed; errors become toolbar messages.
        /// </summary>
        public void OnConfirmComment(string comment)
        {
            try
            {
                //按单表上报
                if (IsSubmitByForm)
                {
                    DataUploadManager.Instance.Confirm(context, this.TaskID, this.FormID, this.Period, this.AreaCode, this.EntityKey, comment);
                }
                //按任务
                else if (IsSubmitWholly)
                {
                    DataUploadManager.Instance.Confirm(context, this.TaskID, 0, this.Period, this.AreaCode, this.EntityKey, comment);
                }

                this.SetButtonState();
                this.studio.CurFormEditor.ChangeDataWritable(this, false);

                this.SendMessageToClientEntityTree((int)DataState.RolDataState.Confirmed);
                SendMessage(StaticNames.StaticName.Confirm + "成功！");
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }


        /// <summary>
        /// Reject click: by form it records OperateType "Reject". Under upload control it writes 0
        /// into the reject item's data for a child task and 2 for the parent task.
        /// </summary>
        public void OnReject(string name)
        {
            try
            {
                if (FormID == 0)
                {
                    return;
                }
                if (IsSubmitByForm)
                {
                    (this.studio as IPluggableFormStudio).Services.UserData["OperateType"] = "Reject";
                    return;
                }
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();
                if (uploadPlugin.CanUploadControl && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
                {
                    if (TaskID != uploadPlugin.ParentTask)
                    {
                        studio.ToolBar.UpdateItemData("DataInput_Upload_DataReject", 0);
                    }
                    else
                    {
                        studio.ToolBar.UpdateItemData("DataInput_Upload_DataReject", 2);
                    }
                }
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Rejects at form or entity level by flow type, then restores buttons, writability and the
        /// tree through AfterEntityReject.
        /// </summary>
        public void OnRejectComment(string comment)
        {
            try
            {
                //按单表退回
                if (IsSubmitByForm)
                {
                    DataUploadManager.Instance.Reject(context, this.TaskID, this.FormID, this.Period, this.AreaCode, this.EntityKey, comment);
                }
                //按任务退回
                else if (IsSubmitWholly)
                {
                    DataUploadManager.Instance.Reject(context, this.TaskID, 0, this.Period, this.AreaCode, this.EntityKey, comment);
                }
                AfterEntityReject();

                SendMessage(StaticNames.StaticName.Return + "成功！");
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Shows the entity-level comment in a view named "ViewComment_" plus the state; UnUpload
        /// and other unmatched states give a bare "ViewComment_" name that CloseAllCommentViews
        /// does not close. An empty comment arrives as "无" from GetComment.
        /// </summary>
        protected void OnViewComment(string name)
        {
            DataState.RolDataState state;
            string comment = GetComment(out state, true);
            string flag = "";

            switch (state)
            {
                case DataState.RolDataState.Uploaded:
                    flag = "Uploaded";
                    break;
                case DataState.RolDataState.Rejected:
                    flag = "Rejected";
                    break;
                case DataState.RolDataState.Confirmed:
                    flag = "Confirmed";
                    break;
                case DataState.RolDataState.Unknow:
                    break;
            }
            this.studio.InfoViewer.SendInformation(new MSG.Information("ViewComment_" + flag, comment, true));
        }

        /// <summary>
        /// Routes comment messages: by-form submission goes to OnSubmitByForm whatever the type;
        /// otherwise the type picks confirm, upload or reject, and an unknown type shows an error.
        /// </summary>
        protected void OnComment(object sender, MSGComment msg)
        {
            if (IsSubmitByForm)
            {
                OnSubmitByForm(msg);
            }
            else
            {
                if (msg.CommentType == CommentType_Confirm)
                {
                    OnConfirmComment(msg.Comment);
                }
                else if (msg.CommentType == CommentType_Upload)
                {
                    StartUpload(msg.HasError, msg.Comment);
                }
                else if (msg.CommentType == CommentType_Reject)
                {
                    IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                    IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();
                    // MobileMsg is reset so only notices from this reject are shown.
                    uploadPlugin.MobileMsg = new List<string>();
                    if (uploadPlugin.CanUploadControl && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
                    {
                        try
                        {
                            if (msg.TaskList != null)
                            {
                                BatchRejectTask(uploadPlugin, msg.TaskList);
                            }
                            else
                            {
                                uploadPlugin.SendBackChildEntity(this.TaskID, this.Period, this.AreaCode, this.EntityKey, msg.Comment, null);
                            }

                            IList<string> mobileSendInfo = uploadPlugin.MobileMsg;
                            // The success text is sent only when notices were collected;
                            // AfterEntityReject runs either way.
                            if (mobileSendInfo != null && mobileSendInfo.Count > 0)
                            {
                                string mailInfo = string.Empty;
                                for (int i = 0; i < mobileSendInfo.Count; i++)
                                {
                                    // Each notice has ";<br/>" turned into a space, then any
                                    // remaining "<br/>" is removed. Example: "x;<br/>y<br/>"
                                    // becomes "x y".
                                    mailInfo += mobileSendInfo[i].Replace(";<br/>", " ") + Environment.NewLine;
                                }
                                mailInfo = mailInfo.Trim();
                                if (string.IsNullOrEmpty(mailInfo))
                                {
                                    SendMessage(StaticNames.StaticName.Return + "成功！");
                                }
                                else
                                {
                                    SendMessage(StaticNames.StaticName.Return + "成功！"+Environment.NewLine + mailInfo.Replace("<br/>", ""));
                                }
                            }
                            AfterEntityReject();
                        }
                        catch (Exception ex)
                        {
                            SendMessage(StaticNames.StaticName.Return+"失败！" + ex.Message);
                        }
                    }
                    else
                    {
                        // Without upload control the reject goes straight through the upload
                        // manager.
                        this.OnRejectComment(msg.Comment);
                    }
                }
                else
                {
                    SendMessage("确认参数错误！");
                }
            }
        }
        /// <summary>
        /// Every toolbar message also closes the comment views, so a view never outlives the action
        /// that changed the state.
        /// </summary>
        private void SendMessage(string msg)
        {
            this.studio.ToolBar.SetMessage(msg);
            this.CloseAllCommentViews();
        }

        private void SendMessageToClientEntityTree(int state)
        {
            // Updates only the node of the current EntityKey.
            this.studio.EntitySelector.UpdataEntityState(this.EntityKey, state);
        }

        private void CloseAllCommentViews()
        {
            this.studio.InfoViewer.CloseView("ViewComment_" + "Uploaded");
            this.studio.InfoViewer.CloseView("ViewComment_" + "Rejected");
            this.studio.InfoViewer.CloseView("ViewComment_" + "Confirmed");
        }

        /// <summary>
        /// After a reject: recompute the buttons, make the editor writable unless the form is
        /// read-only, and mark the tree Rejected only if the stored entity state really is
        /// Rejected.
        /// </summary>
        private void AfterEntityReject()
        {
            SetButtonState();
            this.studio.CurFormEditor.ChangeDataWritable(this, !this.studio.CurFormEditor.IsFormReadOnly(this.FormID));
            if (DataUploadManager.Instance.GetCurrentState(this.TaskID, this.Period, this.AreaCode, this.EntityKey) == DataState.RolDataState.Rejected)
                this.SendMessageToClientEntityTree((int)DataState.RolDataState.Rejected);
        }

        /// <summary>
        /// state always comes from the entity-level overload; the comment comes from the active
        /// form when isEntityComment is false, else from form 0. An empty comment is returned as
        /// "无".
        /// </summary>
        private string GetComment(out DataState.RolDataState state, bool isEntityComment)
        {
            string comment = string.Empty;
            state = DataUploadManager.Instance.GetCurrentState(this.TaskID, this.Period, this.AreaCode, this.EntityKey);

            if (!isEntityComment)
            {
                DataUploadManager.Instance.GetCurrentState(this.TaskID, this.FormID, this.Period, this.AreaCode, this.EntityKey, out comment);
            }
            else
            {
                DataUploadManager.Instance.GetCurrentState(this.TaskID, 0, this.Period, this.AreaCode, this.EntityKey, out comment);
            }

            if (!string.IsNullOrEmpty(comment))
            {
                return comment;
            }


            return "无";
        }

        //按表上报
        private void OnSubmitByForm(MSGComment msgComment)
        {
            // Completes a by-form action from the ids in UserData["SelectedFormIds"] and the
            // OperateType saved by a button click; the single id "0" means the whole entity.
            // Afterwards the form state, messages, tree, toolbar and editor are refreshed; any
            // exception is shown on the toolbar.
            try
            {
                // Both keys must be set by the earlier click, or an exception is thrown and caught
                // below.
                if (!(this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("SelectedFormIds")
                    || !(this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("OperateType"))
                {
                    throw new Exception("获取选中表单时产生异常！");
                }
                // Split always yields at least one element; an empty string yields [""], which
                // int.Parse rejects, and the outer catch shows the error.
                string[] formIds = (this.studio as IPluggableFormStudio).Services.UserData["SelectedFormIds"].ToString().Split(',');
                string operateType = (this.studio as IPluggableFormStudio).Services.UserData["OperateType"].ToString();
                if (formIds.Length == 0 || string.IsNullOrEmpty(operateType))
                {
                    return;
                }

                RolDataState state = RolDataState.UnUpload;
                bool isRejectForm = false;
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();
                List<int> formArray = new List<int>();
                for (int i = 0; i < formIds.Length; i++)
                {
                    formArray.Add(int.Parse(formIds[i]));
                }
                switch (operateType)
                {
                    case "Upload":
                        string comment = "";
                        // Called with isCheckForm false, so CheckOtherCondition gets [0] whatever
                        // forms were chosen.
                        if (!CheckBeforeUploadMethod(formArray.ToArray(), false, out comment))
                        {
                            SendMessage(comment);
                            return;
                        }

                        MSG.CheckBeforeUpload msg = new MSG.CheckBeforeUpload();

                        // True when the first id is not 0; only then are the form ids put into the
                        // check message.
                        bool isFormSelected = formArray.Count > 0 && formArray[0] != 0;
                        if (isFormSelected)
                        {
                            msg.FormIds = formArray;
                        }

                        (this.studio as IPluggableFormStudio).Services.SendMessage(MSG.CheckBeforeUpload.MsgTypeStr, msg);

                        if (msg.HasNotExplainedError)
                        {
                            return;
                        }
                        else if (msg.HasExplainedError && !msg.CanUploadIfExplained)
                        {
                            SendMessage(StaticNames.StaticName.Upload + "失败，审核未通过，请修改有问题的数据，才能" + StaticNames.StaticName.Upload + "。");
                            return;
                        }
                        state = RolDataState.Uploaded;
                        CheckState checkState = msgComment.HasError ? CheckState.UploadWithError : CheckState.UploadWithoutError;
                        // A lone 0 uploads at entity level and deletes the stored
                        // CheckFailedBeforeUpload information; otherwise the forms are uploaded in
                        // one batch.
                        if (formArray.Count == 1 && formArray[0] == 0)
                        {
                            DataUploadManager.Instance.Upload(context, this.TaskID, formArray[0], this.Period, this.AreaCode, this.EntityKey, checkState, string.Empty);

                            DataUploadManager.ExtendInstance.DeleteDataStateInformation(this.TaskID, this.Period, this.AreaCode, this.EntityKey, UploadStateCategory.SubmitByForm, CheckStateKind.CheckFailedBeforeUpload);
                        }
                        else
                        {
                            DataUploadManager.Instance.UploadBatch(context, this.TaskID, formArray, this.Period, this.AreaCode, this.EntityKey, string.Empty, checkState);
                        }

                        // For a child task under control, the gather log is removed for the chosen
                        // forms, or for the entity when no form was chosen.
                        if (uploadPlugin.CanUploadControl && uploadPlugin.ParentTask != this.TaskID && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
                        {
                            uploadPlugin.RemoveEntityGatherLog(this.TaskID, this.Period, this.AreaCode, this.EntityKey, isFormSelected ? formArray.ToArray() : null);
                        }

                        bool autoCreateDataVer = (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.RunWithMultyVersion ||
                            (this.studio as IPluggableFormStudio).Services.WorkingTask.RunOptions == TaskRunOptions.RunWithMultyVersionReadOnly;
                        if (autoCreateDataVer)
                        {
                            CaltaFen.ROL.BLL.DataMultiVerFactory.GetDataMultiVerServiceInstance().CreateDataVersionDirectly(
                                this.TaskID, this.AreaCode, (this.studio as IPluggableFormStudio).EntitySelector.EntityKeys, context);
                        }
                        break;
                    case "Confirm":
                        state = RolDataState.Confirmed;
                        if (formArray.Count == 1 && formArray[0] == 0)
                        {
                            // A lone 0 confirms the entity; otherwise the listed forms are
                            // confirmed in one batch with the same comment.
                            DataUploadManager.Instance.Confirm(context, this.TaskID, formArray[0], this.Period, this.AreaCode, this.EntityKey, msgComment.Comment);
                        }
                        else
                        {
                            DataUploadManager.Instance.ConfirmBatch(context, this.TaskID, formArray, this.Period, this.AreaCode, this.EntityKey, msgComment.Comment);
                        }

                        break;
                    case "Reject":
                        state = RolDataState.Rejected;
                        // Reset so MobileSendInfo below reports only this reject's notices.
                        uploadPlugin.MobileMsg = new List<string>();
                        if (uploadPlugin.CanUploadControl && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
                        {
                            try
                            {
                                if (msgComment.TaskList != null)
                                {
                                    BatchRejectTask(uploadPlugin, msgComment.TaskList);
                                }
                                else
                                {
                                    uploadPlugin.SendBackChildEntity(this.TaskID, this.Period, this.AreaCode, this.EntityKey, msgComment.Comment, FormIdToInt(formIds));
                                }

                                // Set on success and failure alike, because both paths have
                                // already sent their own message and the generic one below must be
                                // skipped.
                                isRejectForm = true;

                                string mail = uploadPlugin.MobileSendInfo();
                                SendMessage(StaticNames.StaticName.Return + "成功！<br/>" + mail);
                                AfterEntityReject();
                            }
                            catch (Exception ex)
                            {
                                isRejectForm = true;

                                SendMessage(StaticNames.StaticName.Return+"失败！" + ex.Message);
                            }
                        }
                        else
                        {
                            // Without control, rejects go straight to the manager, at entity level
                            // for a lone 0 or as a batch.
                            if (formArray.Count == 1 && formArray[0] == 0)
                            {
                                DataUploadManager.Instance.Reject(context, this.TaskID, formArray[0], this.Period, this.AreaCode, this.EntityKey, msgComment.Comment);
                            }
                            else
                            {
                                DataUploadManager.Instance.RejectBatch(context, this.TaskID, formArray, this.Period, this.AreaCode, this.EntityKey, msgComment.Comment);
                            }
                            // With gather-before-upload, the rejected forms are marked ungathered,
                            // so CheckBeforeUploadMethod demands a new gather before they can be
                            // uploaded again.
                            DataOptions dataOptions = new DataOptions(this.TaskID);
                            if (dataOptions.GatherBeforeUpload)
                            {
                                GatherLog.SetUnGathered(context, TaskID, Period, AreaCode, EntityKey, formArray.ToArray());
                            }
                        }
                        break;
                }
                // Writes the form state and comment to the toolbar and refreshes the status text.
                this.UpdateButtonState(state, msgComment.Comment);
                string title = OperateTitle(operateType);

                if (!isRejectForm)//防止出现了一条提示消息还不够用
                {
                    // For forms, the message counts the ids and only a reject updates the tree.
                    // Example: "12,15" confirmed gives a message with the count 2. A lone "0"
                    // always updates the tree and reports success for the entity.
                    if (formIds[0] != "0")
                    {
                        if (state == RolDataState.Rejected)
                        {
                            this.SendMessageToClientEntityTree((int)state);
                        }
                        this.SendMessage("成功" + title + formIds.Length + "张表单");
                    }
                    else
                    {
                        this.SendMessageToClientEntityTree((int)state);
                        this.SendMessage("单位" + title + "成功");
                    }
                }
                // Firing the refresh event runs SetButtonState; RefreshButtonState then resets the
                // formula buttons and the editor reloads.
                this.studio.ToolBar.OnToolBarRefresh.Invoke(new object[0]);
                RefreshButtonState();
                this.studio.CurFormEditor.LoadData();
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Writes the state text and comment for the four known states; FromDirect and Unknow leave
        /// the items unchanged. The status text is refreshed in every case.
        /// </summary>
        private void UpdateButtonState(RolDataState state, string postilContent)
        {
            switch (state)
            {
                case RolDataState.UnUpload:
                    this.studio.ToolBar.UpdateItemData("CurrentFormState", "未" + StaticNames.StaticName.Upload);
                    this.studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.Rejected:
                    this.studio.ToolBar.UpdateItemData("CurrentFormState", "已" + StaticNames.StaticName.Return);
                    this.studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.Confirmed:
                    this.studio.ToolBar.UpdateItemData("CurrentFormState", "已" + StaticNames.StaticName.Confirm);
                    this.studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.Uploaded:
                    this.studio.ToolBar.UpdateItemData("CurrentFormState", "已" + StaticNames.StaticName.Upload);
                    this.studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.FromDirect:
                    break;
                case RolDataState.Unknow:
                    break;
            }

            string status = GetStatusText();
            this.studio.ToolBar.UpdateItemData("CurrentState", status);
        }

        /// <summary>
        /// Unknown operation types give "".
        /// </summary>
        private string OperateTitle(string operateType)
        {
            string title = string.Empty;
            switch (operateType)
            {
                case "Upload":
                    title = StaticNames.StaticName.Upload;
                    break;
                case "Confirm":
                    title = StaticNames.StaticName.Confirm;
                    break;
                case "Reject":
                    title = StaticNames.StaticName.Return;
                    break;
            }
            return title;
        }

        /// <summary>
        /// Counts forms in Uploaded or Confirmed state and leaves hidden forms out of both sides of
        /// the ratio. Example: 5 forms, 1 hidden, 3 of the others uploaded gives "(3/4)". Form ids
        /// are matched against the hidden list as strings.
        /// </summary>
        private string GetFormUploadStateInfo(int taskId, string period, string areaCode, string entityKey)
        {
            string info = string.Empty;
            Dictionary<int, RolDataState> formUploadStates = DataUploadManager.Instance.GetEachFormState(taskId, period, areaCode, entityKey);
            Dictionary<string, object> hidedForms = CaltaFen.ROL.BLL.DataInputCommon.GetHiddenForms(context,
                (this.studio as IPluggableFormStudio).EntitySelector.EntityKeys, areaCode, taskId);
            int upload = 0;
            int summary = 0;
            foreach (KeyValuePair<int, RolDataState> item in formUploadStates)
            {
                if (hidedForms.ContainsKey(item.Key.ToString()))
                {
                    summary++;
                    continue;
                }

                if ((item.Value == RolDataState.Uploaded || item.Value == RolDataState.Confirmed))
                {
                    upload++;
                }
            }
            info = "(" + upload + "/" + (formUploadStates.Count - summary) + ")";

            return info;
        }

        /// <summary>
        /// Drops empty, "0" and unparsable ids, and returns null instead of an empty array.
        /// Examples: ["0"] gives null; ["12", "x", "15"] gives [12, 15].
        /// </summary>
        private int[] FormIdToInt(string[] formIds)
        {
            if (formIds == null)
            {
                return null;
            }

            List<int> forms = new List<int>();
            foreach (string form in formIds)
            {
                if (string.IsNullOrEmpty(form) || form == "0")
                {
                    continue;
                }
                try
                {
                    forms.Add(int.Parse(form));
                }
                catch (Exception)
                {
                }
            }

            if (forms.Count > 0)
            {
                return forms.ToArray();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 上报前结合了 汇总和跨任务审核的情况
        /// </summary>
        /// <param name="forms">null表示按任务上报,其他表示按表单上报</param>
        /// <param name="isCheckForm">true：上报，false:退回，针对多表上报退回使用</param>
        /// <param name="comment">输出结果信息，验证通过：true输出”“; 验证不通过，输出false 及错误信息</param>
        /// <returns></returns>
        private bool CheckBeforeUploadMethod(int[] forms, bool isCheckForm, out string comment)
        {
            // Gates an upload in order: cross-task check flag, gather state, deadline, then the
            // plugin's other conditions. Every failure stores CheckBeforeUpload false and returns
            // a message in comment; success returns true.
            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            IDictionary<string, string> nonInFlowTask = uploadPlugin.GetNonInFlowTasks();
            bool allUploaded = false;
            bool isGatherBeforeUpload = true;

            //先验证跨任务审核情况
            DataOptions dataOption = new DataOptions(this.TaskID);
            // A child task under control needs a gather for the task (forms null) or for every
            // listed form; then, unless all sub tasks have uploaded, the cross-task check is
            // marked passed.
            if (uploadPlugin.CanUploadControl && this.TaskID != uploadPlugin.ParentTask && !nonInFlowTask.ContainsKey((this.studio as IPluggableFormStudio).Services.WorkingTask.TaskSign))
            {
                //子任务验证跨任务审核
                if (forms == null)
                {
                    DataOptions option = new DataOptions(TaskID);
                    if (option.GatherBeforeUpload)
                    {
                        isGatherBeforeUpload = GatherLog.HasGatheredOfPublishByTask(context, this.TaskID,
                            this.Period, this.AreaCode, this.EntityKey);
                    }
                }
                else
                {
                    DataOptions option = new DataOptions(TaskID);
                    if (option.GatherBeforeUpload)
                    {
                        isGatherBeforeUpload = GatherLog.HasGathered(context, this.TaskID,
                            this.Period, this.AreaCode, this.EntityKey, forms).Count() == forms.Length;
                    }
                }

                // Computed only for whole-task submission. When it is true the flags are left
                // alone, so the result of an earlier OnSubChecked decides.
                allUploaded = this.IsSubmitWholly ? uploadPlugin.IsSubTaskHaveUploaded(this.TaskID, this.Period, this.AreaCode, this.EntityKey, this.Forms) : false;
                if (!allUploaded)
                {
                    (this.studio as IPluggableFormStudio).Services.UserData["IsSubChecked"] = true;
                    (this.studio as IPluggableFormStudio).Services.UserData["SubCheckedHasError"] = false;
                }
            }
            else//总任务验证跨任务审核
            {
                // The parent task, or a task outside control, checks gather state only when
                // gather-before-upload and upload-in-order are both on, and always counts as
                // having passed the cross-task check.
                if (dataOption.GatherBeforeUpload && dataOption.UploadInOrder)
                {
                    if (forms == null)
                    {
                        DataOptions option = new DataOptions(TaskID);
                        if (option.GatherBeforeUpload)
                        {
                            isGatherBeforeUpload = GatherLog.HasGatheredOfPublishByTask(context, this.TaskID,
                                this.Period, this.AreaCode, this.EntityKey);
                        }
                    }
                    else
                    {
                        DataOptions option = new DataOptions(TaskID);
                        if (option.GatherBeforeUpload)
                        {
                            isGatherBeforeUpload = GatherLog.HasGathered(context, this.TaskID,
                                    this.Period, this.AreaCode, this.EntityKey, forms).Count() == forms.Length;
                        }
                    }
                }
                (this.studio as IPluggableFormStudio).Services.UserData["IsSubChecked"] = true;//总任务默认跨任务审核通过
                (this.studio as IPluggableFormStudio).Services.UserData["SubCheckedHasError"] = false;
            }

            // A missing or false check flag blocks only whole-task submission; by-form submission
            // continues.
            if (!(this.studio as IPluggableFormStudio).Services.UserData.ContainsKey("IsSubChecked")
                || !Convert.ToBoolean((this.studio as IPluggableFormStudio).Services.UserData["IsSubChecked"]))
            {
                if (!IsSubmitByForm)
                {
                    comment = "请先进行跨任务审核后再" + StaticNames.StaticName.Upload + "！";
                    (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                    return false;
                }
            }

            if (!isGatherBeforeUpload)
            {
                // Null or empty forms give the entity-level text; otherwise the text says some
                // forms are not gathered.
                comment = ((forms == null || forms.Length == 0) ? ("请先汇总后再" + StaticNames.StaticName.Upload + "！") : "有未汇总表单，请检查！");
                (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                return false;
            }

            //上报截止之后不允许再次上报
            if (!UpLoadDeadlineJudger.Instance.CanUpload(this.TaskID, this.Period)
                && DataUploadManager.Instance.GetCurrentState(this.TaskID, this.FormID, this.Period, this.AreaCode, this.EntityKey) == RolDataState.UnUpload
                )
            {
                comment = StaticNames.StaticName.Upload + "失败，" + StaticNames.StaticName.Upload + "已经截止。";
                (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                return false;
            }

            //验证其他条件
            int[] formIds = isCheckForm ? forms : new int[] { 0 };
            if (!uploadPlugin.CheckOtherCondition(this.TaskID, this.Period, this.AreaCode, this.EntityKey, formIds == null ? null : formIds.ToList(), out comment))
            {
                (this.studio as IPluggableFormStudio).Services.UserData["CheckBeforeUpload"] = false;
                return false;
            }

            return true;
        }

        private void CsOnComment(string modelname, Object msg)
        {
            // Adapts the message listener signature; the model name is passed on as the sender.
            OnComment(modelname, (MSGComment)msg);
        }
        /// <summary>
        /// Runs cross-task checks: for each task that has schemes it prepares a check run, logs it
        /// and executes the formulas with this object receiving each error, then CheckFinished
        /// writes the results and sets the UserData flags.
        /// </summary>
        private void OnSubChecked(string name)
        {
            // Needs an open form editor and a selected entity; otherwise nothing runs.
            if (null == this.studio.CurFormEditor || this.studio.EntitySelector.EntityKeys.Count == 0)
            {
                return;
            }
            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            string logTypeStr = null;
            // formId stays -1 here, so RunFormId is never set and _isAllCheck is true.
            int formId = -1;

            logTypeStr = "跨任务审核";
            string logMessage = this.studio.EntitySelector.EntityKeys + ", 当前任务" + this.TaskID;

            IFormulaRunner formulaRunner = DefaultDataAccessProvider.NewFormulaRunner(context);

            // 不同任务也可以跨任务审核
            IDictionary<int, List<int>> result = uploadPlugin.GetRunFormulaSchemes(this.TaskID, this.Period, this.AreaCode, this.EntityKey);
            // An empty map, task id to scheme ids, ends the check with a message and leaves the
            // check flags as they were.
            if (result.Count == 0)
            {
                SendMessage("未发现跨任务审核公式方案，请确认！");
                return;
            }

            // Counted across all tasks, so MaxErrorCount caps the errors of the whole run.
            _errorCount = 0;
            foreach (int tempTaskID in result.Keys)
            {
                if (null != result[tempTaskID] && result[tempTaskID].Count > 0)
                {
                    FmlCheckParams paramers = new FmlCheckParams(tempTaskID, 0);
                    string formulas = "";
                    foreach (int formulasID in result[tempTaskID])
                    {
                        // Builds the scheme list for the base record. Example: schemes 3 and 8
                        // give "3;8;".
                        formulas += formulasID + ";";
                    }
                    // Each task gets a new check id and data access, so CheckFinished writes the
                    // entity record under the last task's id.
                    PrepareBaseInfor(formulas);
                    paramers.RunSchemeIds = result[tempTaskID];
                    if (formId >= 0)
                    {
                        paramers.RunFormId = formId;
                    }
                    paramers.RunJobKind = CheckJobKind.SubmitCheck;

                    // Passing this makes the runner call LogCheckError for each failing formula
                    // row.
                    formulaRunner.Prepare(this.AreaCode, paramers, this);

                    _isAllCheck = formId < 0;
                    if (formulaRunner.HasFormula)
                    {
                        _checkAccess = new CaltaFen.ROL.FmlCheck.CheckDataAccessImpl(context.Dao);

                        try
                        {
                            // The log text grows with each task, so later entries list every task
                            // checked so far.
                            logMessage += ",审核任务：" + tempTaskID;
                            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DataManager, logTypeStr,
                               logMessage, Context.GetRolContext(context).UserID, "数据管理", this.TaskID,
                               (this.studio as IPluggableFormStudio).Services.DataAreaCode);
                            context.LogOutsideTransaction(logInfo);

                            // TooManyError from LogCheckError ends only this task's run; later
                            // tasks still run, but the count is not reset, so they stop at their
                            // first error.
                            formulaRunner.Execute((this.studio as IPluggableFormStudio).EntitySelector.EntityKeys);
                        }
                        catch (TooManyError) { }
                    }
                }
            }

            // Called even when no task had formulas, so the flags are set and a result message is
            // shown.
            CheckFinished(context);
            return;


        }
        /// <summary>
        /// Creates a fresh data access and check id, turns the work period into its title form, and
        /// writes the base record with the given scheme ids.
        /// </summary>
        private void PrepareBaseInfor(string schemeIds)
        {
            CheckDataAccess = new CheckDataAccessImpl(this.context.Dao);
            _checkId = CheckDataAccess.GetCheckId();

            com.miletra.period.PeriodWrapper wrapper = new com.miletra.period.PeriodWrapper();
            wrapper.parseString((this.studio as IPluggableFormStudio).Services.WorkPeriod);

            CheckBaseInfoImpl info = new CheckBaseInfoImpl(_checkId, System.DateTime.Now, this.studio.Services.WorkingTask.ID, "跨任务审核" + System.DateTime.Now.ToString(), 0, "多公式方案审核", "", Context.GetRolContext(this.context).UserID, this.studio.Services.DataAreaCode, "1/1", "", wrapper.toTitleString(), this.studio.Services.WorkPeriod, "111", schemeIds);
            CheckDataAccess.WriteCheckBaseInfo(info);
        }

        #region ICheckErrorProcessor 成员

        /// <summary>
        /// Called by the formula runner for each failed row. Once MaxErrorCount errors are reached
        /// it throws TooManyError before doing any work; otherwise it records the error for
        /// storage, builds the display data and sends it to the check view.
        /// </summary>
        public void LogCheckError(IContext context, INameValueProvider currentDimValues, CheckExpression expression, String errorData)
        {
            FormulaInfo info = (FormulaInfo)expression.ExtraInfo;
            if (_errorCount >= MaxErrorCount)
                throw new TooManyError();

            // The error text is expanded from the dimension values, then HTML-encoded before it
            // goes into the display data.
            errorData = CheckErrorProcessBase.GetErrorData(context, currentDimValues, expression, errorData);
            errorData = System.Web.HttpUtility.HtmlEncode(errorData);
            MSG.CheckErrorData data = new MSG.CheckErrorData();
            data.Title = info.GetErrorTitle(_errorCount + 1);
            data.Kind = info.CheckKind;
            data.Expression = info.FmlCode + "：" + expression.Expression;
            data.Description = expression.Description;
            data.ContextData = errorData;
            data.GroupId = _dataAssist.GetFormInGroupFromCache(TaskID, info.FormId);
            data.FormId = info.FormId;
            data.RelatedDataLinks = GetDataLinkIDs(expression.ReadFieldUIDs);
            data.DataKeyInfo = currentDimValues;
            
            //不同的检查行有着相同的值会混淆
            data.RowKeyInfo = (currentDimValues["序号"] != null ? currentDimValues["序号"].ToString() : "") + "_" + info.FmlId;

            // Form-wide checks add the form code and title; form id 0 (inter-form formulas) is
            // left as is.
            if (_isAllCheck && data.FormId > 0)
            {
                FormDefine t_form = _formController.QueryFormById(data.FormId);
                data.Title = data.Title + string.Format("[{0}] {1}", t_form.Code, t_form.Title);
            }

            // Error records are kept only when a check run has been prepared.
            if (null != CheckDataAccess)
            {
                ICheckErrorInfo errorInfo = new CheckErrorInfoImpl(Guid.NewGuid(), this._checkId,
                                                            data.DataKeyInfo.ToString(), info.FmlId, data.Expression, 0, data.ContextData, expression.Description, EntityKey, expression.WildcardValue);
                _checkErrorInfors.Add(errorInfo);
            }

            CheckFormulaInfoImpl formulaInfo = new CheckFormulaInfoImpl(_checkId, info.FmlId, info.FormId, ReturnFormTitle(info.FormId), info.CheckKind);
            // The first error of a formula fixes its record; later errors of the same formula
            // reuse it.
            if (!_checkFormulaInfors.ContainsKey(formulaInfo.FormulaId))
            {
                _checkFormulaInfors.Add(formulaInfo.FormulaId, formulaInfo);
            }

            // Flushes when the buffer passes 30, so writes happen in batches of 31 during the run.
            if (this._checkErrorInfors.Count > 30)
            {
                WriteCheckErrors();
            }

            data.ErrorExplain = AppendErrorExplain(context, data.Title, info.FmlId, currentDimValues, expression.WildcardValue, EntityDimension);
            data.ErrorExplain.Add(expression.Expression);

            // Incremented after the title is built, so the first error is numbered 1 by
            // GetErrorTitle(_errorCount + 1).
            _errorCount++;
            string viewName = _isAllCheck ? "TaskCheck" : "FormCheck";

            this.studio.InfoViewer.SendInformation(new MSG.Information(viewName, data, true));
        }

        /// <summary>
        /// Looked up on first use and cached; an empty result is looked up again next time.
        /// </summary>
        private string EntityDimension
        {
            get
            {
                if (string.IsNullOrEmpty(this._entityDimension))
                {
                    this._entityDimension = CaltaFen.ROL.BLL.DataInputCommon.GetEntityFieldKey(this.context, this.TaskID, false);
                }

                return this._entityDimension;
            }
        }

        /// <summary>
        /// Returns four strings: the first stored explanation for this entity, formula and wildcard
        /// (or "" if none), the formula id, the dimension values and the wildcard info.
        /// </summary>
        private List<string> AppendErrorExplain(IContext context, string oldTitle, int fmlId, INameValueProvider entityKeyInfo, string wildcardNumInfo, string entityDimension)
        {
            List<string> explainStrs = new List<string>();
            ICheckDataAccess access = new CheckDataAccessImpl(context.Dao);
            Dictionary<string, CheckErrorExplainInfo> explainInfo = access.GetErrorExplain(entityKeyInfo[entityDimension].ToString(),
                                    fmlId, entityKeyInfo.ToString(), wildcardNumInfo, CheckSysOption.IsShowAllUserErrorExplain);

            CheckErrorExplainUser[] users = new CheckErrorExplainUser[explainInfo.Count];
            int i = 0;
            String userErrorExplain = string.Empty;
            if (explainInfo != null && explainInfo.Count > 0)
            {
                foreach (var item in explainInfo)
                {
                    users[i++] = new CheckErrorExplainUser() { ErrorExplain = item.Value.ErrorDesc, User = item.Key };
                }
                // Only the first explanation in the dictionary's enumeration order is shown.
                userErrorExplain = users[0].ErrorExplain;
            }
            explainStrs.Add(userErrorExplain);
            explainStrs.Add(fmlId.ToString());
            explainStrs.Add(entityKeyInfo.ToString());
            explainStrs.Add(wildcardNumInfo);
            return explainStrs;
        }

        /// <summary>
        /// Form id 0 stands for formulas across forms and gets a fixed label instead of a form
        /// lookup.
        /// </summary>
        private string ReturnFormTitle(int formId)
        {
            if (formId == 0)
            {
                return "表间公式";
            }
            return _formController.QueryFormById(formId).Title;
        }

        /// <summary>
        /// Flattens the data link ids of every field the expression reads; the list starts sized to
        /// the field count but can hold more.
        /// </summary>
        private List<int> GetDataLinkIDs(ICollection<int> readFieldUIDs)
        {
            //获取检查涉及的dataLinkids
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            List<int> dataLinkIDs = new List<int>(readFieldUIDs.Count);

            foreach (int item in readFieldUIDs)
            {
                List<int> tempids = access.GetDataLinkIdsByFieldUID(item);
                dataLinkIDs.AddRange(tempids);
            }
            return dataLinkIDs;
        }

        /// <summary>
        /// Writes the entity summary with the error count, flushes the remaining errors and formula
        /// records, marks the check done and sets SubCheckedHasError from the count; the message
        /// says whether the limit was hit.
        /// </summary>
        public void CheckFinished(IContext context)
        {
            if ((null != CheckDataAccess))
            {
                ICheckEntityInfo entityInfo = new CheckEntityInfoImpl(_checkId, EntityKey, studio.EntitySelector.EntityTitle, "", _errorCount, 0, 0);
                CheckDataAccess.WriteCheckEntityInfo(context, TaskID, Period, AreaCode, new List<ICheckEntityInfo> { entityInfo });
                WriteCheckErrors();

                CheckDataAccess.WriteCheckFormulaInfo(this._checkFormulaInfors.Values.ToList());
                this._checkFormulaInfors.Clear();
            }

            (this.studio as IPluggableFormStudio).Services.UserData["IsSubChecked"] = true;
            // Example: a limit of 100 with 100 errors reports that only the first 100 are shown.
            if (_errorCount >= MaxErrorCount)
                SendMessage(string.Format("审核已完成，审核信息太多，只显示前{0}条", MaxErrorCount));
            else if (_errorCount > 0)
                SendMessage(string.Format("审核已完成，共有审核信息{0}条", _errorCount));
            else
            {
                // With no errors the check view is cleared and closed before the success message.
                string viewName = _isAllCheck ? "TaskCheck" : "FormCheck";

                this.studio.InfoViewer.SendInformation(new MSG.Information(viewName, "", false));
                this.studio.InfoViewer.CloseView(viewName);

                this.SendMessage("审核已完成，全部审核通过！");
                (this.studio as IPluggableFormStudio).Services.UserData["SubCheckedHasError"] = false;
            }

            if (_errorCount > 0)
            {
                (this.studio as IPluggableFormStudio).Services.UserData["SubCheckedHasError"] = true;
            }
        }

        /// <summary>
        /// Clears the buffer after writing so the same errors are not written twice.
        /// </summary>
        private void WriteCheckErrors()
        {
            CheckDataAccess.WriteCheckErrorInfo(_checkErrorInfors);
            _checkErrorInfors.Clear();
        }
        #endregion


    }
}
