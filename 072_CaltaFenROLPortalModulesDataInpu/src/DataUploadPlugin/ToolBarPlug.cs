/*
 * Adds the upload, confirm and return workflow to a pluggable form studio as a plugin. It puts
 * state labels and action buttons on the toolbar, and it switches them on or off from the upload
 * state of the current task, period, area and entity and from the user's permissions. It carries
 * out the chosen operation through DataUploadManager and the upload plugin. A toolbar click runs
 * checks and usually opens a comment window, whose MSGComment answer OnComment routes to
 * whole-entity or per-form handling. The cached TaskID, Period and EntityKey properties recompute
 * the upload mode when the selection changes. Flags in the studio's UserData and the domain's
 * UserState carry state between clicks and messages, and as check error processor the class also
 * buffers and writes cross-task check results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Reflection;

using com.miletra.authority;
using com.miletra.authority.actors;
using static com.miletra.authority.Integration;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.period;

using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.DataSynBLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.Type;
using CheckState = CaltaFen.ROL.DataState.CheckState;
using DataUploadManageImpl = CaltaFen.ROL.DataState.DataUploadManageImpl;
using UploadFlowJudger = CaltaFen.ROL.DataState.UploadFlowJudger;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.Gather.Log;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.UserService.BLL;
using CaltaFen.ROL.Workflow;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.BLL.FinalAccountsAudit;

[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.IPluggableFormStudio), typeof(CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.ToolBarPlug))]

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// Serves both as the toolbar plugin and as the ICheckErrorProcessor handed to the formula
    /// runner in OnSubChecked. LogCheckError and CheckFinished are therefore called back into this
    /// same instance and share its error counters and check id.
    /// </summary>
    public class ToolBarPlug : BasicPlugin, ICheckErrorProcessor
    {
        /// <summary>
        /// Buffer of check error rows filled by LogCheckError. It is written and cleared once it
        /// holds more than 30 entries, and again in CheckFinished.
        /// </summary>
        private IList<ICheckErrorInfo> _checkErrorInfors = new List<ICheckErrorInfo>();//审核结果列表

        /// <summary>
        /// Formula summaries keyed by formula id, so each formula that raised errors is written
        /// once per check however many errors it produced.
        /// </summary>
        private IDictionary<int, ICheckFormulaInfo> _checkFormulaInfors = new Dictionary<int, ICheckFormulaInfo>();//公式字典

        /// <summary>
        /// These values go to the comment window in its URL and come back as
        /// MSGComment.CommentType, where OnComment matches them to pick the confirm, return or
        /// upload handler.
        /// </summary>
        private const string CommentType_Confirm = "DataUpLoadPlugin_Confirm";
        private const string CommentType_Reject = "DataUpLoadPlugin_Reject";
        private const string CommentType_Upload = "DataUpLoadPlugin_Upload";
        private IContext context;
        private IPluggableFormStudio studio;

        /// <summary>
        /// Id of the first formula scheme the user may read that has AutoExecute set, or 0 when
        /// there is none. RefreshButtonState enables the calculation buttons only when it is
        /// positive.
        /// </summary>
        private int _defaultSchemeId;
        private int _taskid;

        /// <summary>
        /// True for a whole-task check. LogCheckError then appends the form code and title to error
        /// titles, and results go to the task-check view instead of the form-check view.
        /// </summary>
        private bool _isAllCheck;
        /// <summary>
        /// Errors counted in the current check. OnSubChecked resets it and LogCheckError compares
        /// it with MaxErrorCount to stop the run.
        /// </summary>
        private int _errorCount;
        private int _maxErrorCount;
        private IDataAssist _dataAssist;
        private IRunTimeViewController _formController;
        private ICheckDataAccess _checkAccess;
        /// <summary>
        /// Set by StartUpload when its upload throws, because StartUpload catches the exception
        /// itself; OnUploadWithReject reads it to skip its own success message.
        /// </summary>
        private bool _uploadFailed;

        /// <summary>
        /// Reads the working task id and caches it. On a new id it stores the id first and then
        /// recomputes the entity key field and UploadType, so the nested TaskID read inside
        /// GetUploadType sees no change and does not redo the work. With no studio, services or
        /// task the result is 0.
        /// </summary>
        private int TaskID
        {
            get
            {
                if (studio == null || studio.Services == null || studio.Services.WorkingTask == null)
                {
                    _taskid = 0;
                }
                else
                {
                    if (studio.Services.WorkingTask.ID != _taskid)
                    {
                        _taskid = studio.Services.WorkingTask.ID;
                        _entityKeyFieldName = GetEntityKeyFiledName(_taskid);
                        UploadType = GetUploadType(TaskID, Period, EntityKey);
                    }
                }
                return _taskid;
            }
        }
        /// <summary>
        /// Active form id from the form selector; callers treat 0 as no form open.
        /// </summary>
        private int FormID
        {
            get
            {
                return studio.FormSelector.ActiveFormId;
            }
        }

        private string period;
        /// <summary>
        /// Returns the studio's work period, or an empty string when none is set. When the value
        /// differs from the last one seen, the cached field is updated before UploadType is
        /// recomputed, so the nested Period read inside GetUploadType finds no change.
        /// </summary>
        private string Period
        {
            get
            {
                string selectedPeriod = studio == null || studio.Services == null || string.IsNullOrEmpty(studio.Services.WorkPeriod) ? "" : studio.Services.WorkPeriod;
                if (selectedPeriod != period)
                {
                    period = selectedPeriod;
                    UploadType = GetUploadType(TaskID, Period, EntityKey);
                }
                return period;
            }
        }
        private string AreaCode
        {
            get
            {
                return studio.Services.DataAreaCode;
            }
        }
        /// <summary>
        /// Name of the entity dimension used to pick the entity key out of
        /// EntitySelector.EntityKeys; only TaskID sets it, when it sees a new task id.
        /// </summary>
        private string _entityKeyFieldName;
        private string EntityKeyFiledName
        {
            get
            {
                return _entityKeyFieldName;
            }
        }

        /// <summary>
        /// 获取实体维度字段
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns>若非主实体，返回空</returns>
        private string GetEntityKeyFiledName(int taskid)
        {
            var rv = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var sa = DefaultDataAccessProvider.NewSimpleAccess(context);
            var task = rv.QueryTaskDefine(taskid);
            // Scans the task's master entities in order and takes the dimension name of the first
            // one whose table is not a period entity. If all master entities are period entities,
            // or there are none, the empty string is returned.
            for (int i = 0, len = task.MasterEntitiesID.Length; i < len; i++)
            {
                var entity = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(task.MasterEntitiesID[i]);
                if (!sa.IsPeriodEntity(entity.TableID))
                {
                    return sa.GetMasterDimensionName(task.MasterEntitiesID[i]);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// All entity key values of the current selection, passed whole to permission checks, form
        /// lookups and version HTML.
        /// </summary>
        private NameValueSet DataKeyInfo
        {
            get
            {
                return studio.EntitySelector.EntityKeys;
            }
        }
        private string entityKey;
        /// <summary>
        /// Reads the current entity key by the cached field name. A missing selection, an empty key
        /// set or a null value all give an empty string. Like Period, a changed value is stored
        /// first and only then is UploadType recomputed.
        /// </summary>
        private string EntityKey
        {
            get
            {
                string selectedEntityKey = null;
                if (studio == null || studio.EntitySelector == null || studio.EntitySelector.EntityKeys == null)
                {
                    selectedEntityKey = string.Empty;
                }
                else
                {
                    if (studio.EntitySelector.EntityKeys.Count > 0)
                    {
                        // Concatenating with an empty string turns a null key value into an empty
                        // string.
                        selectedEntityKey = studio.EntitySelector.EntityKeys[EntityKeyFiledName] + "";
                    }
                    else
                    {
                        selectedEntityKey = string.Empty;
                    }
                }
                if (selectedEntityKey != entityKey)
                {
                    entityKey = selectedEntityKey;
                    UploadType = GetUploadType(TaskID, Period, EntityKey);
                }
                return entityKey;
            }
        }

        /// <summary>
        /// Kept in the studio's UserData rather than in a field. AfterEntityChanged sets it, and
        /// CheckBeforeUpload refuses every upload while it is false. A null entry reads as false
        /// through Convert.ToBoolean.
        /// </summary>
        private bool EntityIsInLoaclServer
        {
            get
            {
                return Convert.ToBoolean(studio.Services.UserData["Upload_EntityIsInLocalServer"]);
            }
            set
            {
                studio.Services.UserData["Upload_EntityIsInLocalServer"] = value;
            }
        }
        #region 【逐表上报模块】

        /// <summary>
        /// Uses the cached UploadType, not a fresh query. None and ByForm select form-by-form
        /// handling, while ByEntity, Both and any other value select whole-entity handling.
        /// </summary>
        private bool IsSubmitByForm
        {
            get
            {
                UploadFlowJudger.UploadFlowType _uploadType = UploadType;
                switch (_uploadType)
                {
                    case UploadFlowJudger.UploadFlowType.None:
                    case UploadFlowJudger.UploadFlowType.ByForm:
                        return true;
                    case UploadFlowJudger.UploadFlowType.ByEntity:
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Queries the mode afresh on each read; ByForm, ByEntity and Both count as a user-driven
        /// upload, and None does not.
        /// </summary>
        private bool IsUploadByUser
        {
            get
            {
                var selectedUploadType = DataUploadManager.Instance.JudgeUploadType(TaskID, Period, EntityKey);
                switch (selectedUploadType)
                {
                    case UploadFlowJudger.UploadFlowType.ByForm:
                    case UploadFlowJudger.UploadFlowType.ByEntity:
                    case UploadFlowJudger.UploadFlowType.Both:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private UploadFlowJudger.UploadFlowType uploadType;
        private UploadFlowJudger.UploadFlowType UploadType
        {
            get
            {
                return uploadType;
            }
            set
            {
                uploadType = value;
            }
        }

        private UploadFlowJudger.UploadFlowType GetUploadType(int taskid, string period, string entityKey)
        {
            return DataUploadManager.Instance.JudgeUploadType(TaskID, Period, EntityKey);
        }

        /// <summary>
        /// A one-element array with the active form when uploads go form by form, and null
        /// otherwise; null is the value passed for whole-entity operations to the upload plugin.
        /// </summary>
        private int[] Forms
        {
            get
            {
                int[] selectedForms = null;
                if (IsSubmitByForm)
                {
                    selectedForms = new int[] { FormID };
                }
                return selectedForms;
            }
        }
        #endregion

        #region 【逐单位上报模块】

        /// <summary>
        /// Fresh query: ByEntity and Both mean whole-entity upload. With Both, IsSubmitByForm is
        /// false and this is true, so the whole-entity paths run.
        /// </summary>
        private bool IsSubmitWholly
        {
            get
            {
                //任务层级模式时逐单位上报可以进行逐级上报，逐表上报只能逐表上报，不支持逐级上报
                var selectedUploadType = DataUploadManager.Instance.JudgeUploadType(TaskID, Period, EntityKey);
                switch (selectedUploadType)
                {
                    case UploadFlowJudger.UploadFlowType.ByEntity:
                    case UploadFlowJudger.UploadFlowType.Both:
                        return true;
                    case UploadFlowJudger.UploadFlowType.ByForm:
                    default:
                        return false;
                }
            }
        }
        #endregion


        /// <summary>
        /// The studio's model domain. Its UserState carries values between a toolbar click and the
        /// window that answers it: operation type, selected form ids and hasExplainedError.
        /// </summary>
        private ModelDomain Domain
        {
            get
            {
                return studio.Services.ModelDomain as ModelDomain;
            }
        }

        #region IPlugin 成员

        public string UniqueCode
        {
            get { return "DataUploadPlugin"; }
        }


        public string Caption
        {
            get { return StaticName.Upload; }
        }

        public string Description
        {
            get { return "处理数据" + StaticName.Upload + "流程"; }
        }

        public string LoadOrder
        {
            get { return ""; }
        }

        public string[] RequiredPlugins
        {
            get { return new string[] { }; }
        }
        #endregion

        /// <summary>
        /// Wires the plugin into the studio. With no entity data or no selected entity it returns
        /// before registering anything, so none of these buttons appear. The message handlers are
        /// registered before the working-task check, so they stay registered even when there is no
        /// task and no buttons are added.
        /// </summary>
        public override void PlugIn(IContext context, IStudio studio)
        {
            base.PlugIn(context, studio);
            this.context = context;
            this.studio = (IPluggableFormStudio)studio;

            //单位为空和没有选择单位的情况下不需要初始化
            if (this.studio.EntitySelector.EntityData == null || this.studio.EntitySelector.EntityKeys.Count == 0)
            {
                return;
            }

            // Handlers are registered by message type. OnComment receives MSGComment messages,
            // whose CommentType values match the ones put into the comment window URLs below.
            this.studio.Services.Register<MSGComment>(OnComment);
            this.studio.Services.Register<MSGRefreashState>(OnRefreashState);
            this.studio.Services.Register<AutoExcuteUpload>(AutoUploadParent);
            this.studio.Services.Register<UpdateState>(OnUpdateState);
            this.studio.Services.Register<MsgUploadWithReject>(OnUploadWithReject);
            this.studio.Services.Register<UploadStatusViewMsg>(OnUploadStatusViewMsg);

            TaskDefine workingTask = this.studio.Services.WorkingTask;
            if (workingTask == null)
            {
                return;
            }

            //加载默认方案
            var lOfScheme = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).
                GetAllFormulaSchemeDefines(TaskID);
            _formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            _dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            // The default scheme is the first scheme in list order that the user may read and that
            // has AutoExecute set; later matches are ignored once the id is positive. Example: A
            // (AutoExecute, not readable), B (readable, no AutoExecute) and C (readable,
            // AutoExecute) give C's id, and no match leaves 0.
            _defaultSchemeId = 0;
            foreach (FormulaSchemeDefine scheme in lOfScheme)
            {
                if (DataAuthority.CanReadScheme(context, scheme.ID))
                {
                    if (_defaultSchemeId <= 0 && scheme.AutoExecute)
                    {
                        _defaultSchemeId = scheme.ID;
                    }
                }
            }

            // Non-clickable text items. CurrentState shows the upload state and Comment shows the
            // latest comment; SetButtonState and UpdateButtonState fill their data.
            this.studio.ToolBar.AddItem(new ToolItem
                                        {
                                            Name = "CurrentState",
                                            Title = "状态",
                                            CanClick = false,
                                            Style = "text",
                                            Group = "Group_State",
                                            Order = "18",
                                            Width = 50,
                                            Target = "form"
                                        }
                                        , null);

            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_Upload_DataUpload",
                Title = StaticName.Upload,
                ImageCssClass = "datainput datainput-upload",
                Target = "default",
                Group = "Group_Check",
                Order = "9",
            }, OnUpload);

            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_Upload_DataConfirm",
                Title = StaticName.Confirm,
                ImageCssClass = "datainput datainput-confirm",
                Target = "default",
                Group = "Group_Check",
                Order = "9",
            }, OnConfirm);

            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_Upload_DataReject",
                Title = StaticName.Return,
                ImageCssClass = "datainput datainput-reject",
                Target = "default",
                Group = "Group_Check",
                Order = "9",
            }, OnReject);


            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "Comment",
                Title = "批注",
                CanClick = false,
                Style = "text",
                Group = "Group_Check",
                Order = "9",
                Width = 100,
                Target = "form"
            }
            , null);

            // The caption is fixed from the upload mode at plug-in time; SetButtonState rewrites
            // it when the upload plugin controls uploads.
            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_Upload_ViewTaskUploadState",
                Title = IsSubmitByForm ? "表单状态" : "任务状态",
                ImageCssClass = "datainput datainput-viewtaskuploadstate",
                Target = "default",
                Group = "Group_Check",
                Order = "9",
            }, OnViewTaskUploadState);

            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_ViewComment",
                Title = "查看批注",
                ImageCssClass = "datainput datainput-viewCommint",
                Target = "default",
                Group = "Group_Check",
                Order = "9",
            }, OnViewComment);

            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_Upload_ViewAllComment",
                Title = "说明纵览",
                ImageCssClass = "datainput datainput-viewCommint",
                Target = "default",
                Group = "Group_Check",
                Order = "9",
            }, OnViewAllComment);

            this.studio.ToolBar.AddItem(new ToolItem
            {
                Name = "DataInput_Upload_SubCheck",
                Title = "跨任务审核",
                ImageCssClass = "datainput datainput-checkother",
                Target = "default",
                Group = "Group_Check",
                Order = "8",
            }, OnSubChecked);


            //没有证实初始化完成，用这个方法监听选中表单变化（菜单上选择表单，根据选择表单不同，默认显示表单不同）
            this.studio.FormSelector.AfterFormChange.Add(AfterFormChanged);
            // Entity changes rebuild the button state, toolbar refreshes call SetButtonState, and
            // data loads update the IsUploaded flag. The data-load hook is attached only if a form
            // editor exists at plug-in time.
            this.studio.EntitySelector.OnEntitySelect.Add(AfterEntityChanged);
            this.studio.ToolBar.OnToolBarRefresh.Add(OnToolBarRefresh);
            if (this.studio.CurFormEditor != null)
            {
                this.studio.CurFormEditor.AfterDataLoad.Add(AfterDataLoad);
            }
        }

        /// <summary>
        /// Recomputes the upload buttons on every toolbar refresh, including the refreshes that
        /// OnSubmitByForm and OnComment raise themselves.
        /// </summary>
        private void OnToolBarRefresh()
        {
            SetButtonState();
        }

        /// <summary>
        /// Reacts to an upload state change announced by a message. In whole-entity mode msg.Id is
        /// compared with the task id, and the new state is pushed to the client entity tree. In
        /// form mode msg.Id is compared with the active form, only changes for the current entity
        /// count, and the form's labels, buttons and data are reloaded.
        /// </summary>
        private void OnUploadStatusViewMsg(object sender, UploadStatusViewMsg msg)
        {
            bool toolBarChanged = false;
            bool menusChanged = false;
            if (!IsSubmitByForm)
            {
                if (msg.Id == TaskID)
                {
                    toolBarChanged = true;
                    string jsstr = "";
                    jsstr += "CaltaFen.UI.Runtime.ModelEngine.getDomain('EntityTree').sendMessage('msg_datainput_statechanged', null,{State:";
                    jsstr += (int)msg.State;
                    jsstr += ", EntityKeys:['";
                    jsstr += msg.EntityKey;
                    jsstr += "']});";
                    studio.Services.EvalScript(jsstr);
                }
            }
            else
            {
                // 判断这次状态是否影响到这个表单
                if (msg.EntityKey != EntityKey)
                {
                    // A change for another entity leaves this form untouched.
                    return;
                }
                if (msg.Id == studio.FormSelector.ActiveFormId)
                {
                    toolBarChanged = true;
                    menusChanged = true;

                    UpdateButtonState(msg.State, msg.Comment);
                    RefreshButtonState();
                    studio.CurFormEditor.LoadData();
                }

            }
            // After a toolbar change the buttons are recomputed, and the client's after-load hook
            // runs again so its controls follow the new state.
            if (toolBarChanged)
            {
                SetButtonState();
                studio.Services.EvalScript("CaltaFen.ROL.UI.DataInputClient.Studio.FormEditor.OnAfterDataLoad.invoke();");
            }
            // UpdateButtonState already refreshes the status text, so it is refreshed here only
            // when that path did not run.
            if (!menusChanged)
            {
                studio.Services.RefreshStatus(GetStatuTxt());
            }
        }

        //跨任务审核
        public void OnSubChecked(string name)
        {
            // Runs the cross-task check schemes that the upload plugin returns for each related
            // task, over the whole task, with this instance collecting the errors. It returns
            // quietly with no form editor or no entity, and shows a message when no schemes exist.
            if (studio.CurFormEditor == null || studio.EntitySelector.EntityKeys.Count == 0) return;

            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            string scheme = null;
            // formid stays -1, so RunFormId is never set and _isAllCheck becomes true: every run
            // here is a whole-task check.
            int formid = -1;
            scheme = "跨任务审核";
            var msgTitle = studio.EntitySelector.EntityKeys + ", 当前任务" + TaskID;

            //执行公式
            var fml = DefaultDataAccessProvider.NewFormulaRunner(context);

            var tmpSchemes = uploadPlugin.GetRunFormulaSchemes(TaskID, Period, AreaCode, EntityKey);
            if (tmpSchemes.Count == 0) { SendMessage("未发现跨任务审核公式方案，请确认！"); return; }
            // The error count is reset once for the whole loop, so MaxErrorCount caps errors
            // across all tasks together. When the cap is reached, LogCheckError throws
            // TooManyError; that ends the current task's execution here, and the loop moves on to
            // the next task.
            _errorCount = 0;
            foreach (var tid in tmpSchemes.Keys)
            {
                if (tmpSchemes[tid] == null || tmpSchemes[tid].Count == 0) continue;
                var runcheckParams = new FmlCheckParams(tid, 0);

                // Scheme ids are joined with a trailing semicolon for the check header; ids 4 and
                // 9 give "4;9;".
                var schemeids = "";
                foreach (var id in tmpSchemes[tid])
                {
                    schemeids += id.ToString() + ";";
                }
                // A new check id and header row are written before each task's run, so that task's
                // errors are stored under that id.
                PrepareBaseInfor(schemeids);

                runcheckParams.RunSchemeIds = tmpSchemes[tid];
                if (formid >= 0)
                {
                    runcheckParams.RunFormId = formid;
                }
                runcheckParams.RunJobKind = CheckJobKind.HoleTask;
                fml.Prepare(AreaCode, runcheckParams, this);
                _isAllCheck = formid < 0;
                if (fml.HasFormula)
                {
                    _checkAccess = new CheckDataAccessImpl(context.Dao);
                    try
                    {
                        msgTitle += ",审核任务：" + tid;
                        // The log entry is written before execution, so it stays even if the run
                        // stops on TooManyError.
                        context.LogOutsideTransaction(
                            LogUtils.NewLogInfo(LogKind.EntityInfo, scheme, msgTitle, Context.GetRolContext(context).UserID, "数据管理", TaskID, studio.Services.DataAreaCode));

                        // Execute reports each failed check through LogCheckError. The
                        // TooManyError raised at the cap is swallowed, so the results gathered so
                        // far are still written by CheckFinished.
                        fml.Execute(studio.EntitySelector.EntityKeys);
                    }
                    catch (TooManyError) { }

                }
            }
            //审核结束
            CheckFinished(context);
        }
        /// <summary>
        /// Writer for check results, created in PrepareBaseInfor. While it is null, LogCheckError
        /// keeps no error rows and CheckFinished writes nothing.
        /// </summary>
        private ICheckDataAccess CheckDataAccess { get; set; }

        /// <summary>
        /// Creates a fresh check id and writes the header row of a multi-scheme check for the
        /// current task, period, area and user, recording the scheme id list. The period string is
        /// parsed only to get its display title.
        /// </summary>
        private void PrepareBaseInfor(string schemeIds)
        {
            CheckDataAccess = new CheckDataAccessImpl(context.Dao);
            _checkId = CheckDataAccess.GetCheckId();
            var formulaRT = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            var period = new PeriodWrapper();
            period.parseString(studio.Services.WorkPeriod);
            var info = new CheckBaseInfoImpl(_checkId, DateTime.Now, studio.Services.WorkingTask.ID, "跨任务审核" + DateTime.Now.ToString(),
                0, "多公式方案审核", "", Context.GetRolContext(context).UserID, studio.Services.DataAreaCode, "1/1", "", period.toTitleString(),
                studio.Services.WorkPeriod, "111", schemeIds);
            CheckDataAccess.WriteCheckBaseInfo(info);
        }

        /// <summary>
        /// Ties together the header, error, formula and entity rows of one check; every
        /// PrepareBaseInfor call replaces it.
        /// </summary>
        private Guid _checkId { get; set; }


        public override void Initialize(IContext context, IStudio studio)
        {
        }

        public override void PlugOut(IContext context, IStudio studio)
        {
        }

        /// <summary>
        /// A new form id of 0 means no form is open, so upload, confirm and return are switched
        /// off. Any other id changes nothing here.
        /// </summary>
        public void AfterFormChanged(int oldFormId, int newFormId)
        {
            //逐单位上报不操作按钮可用状态
            if (IsSubmitWholly) return;
            //这里尽量确保单位存在的情况下进行按钮可用状态的设置
            if (newFormId == 0)
            {
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);
            }
        }

        /// <summary>
        /// Resets per-entity state when another entity is selected. Comment views close and the
        /// cross-task check flags are removed, so the new entity must pass a check again before a
        /// whole-entity upload. It also records whether the entity lives on this server, which
        /// decides whether uploads are allowed from here.
        /// </summary>
        public void AfterEntityChanged(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title)
        {
            //改变单位后清空批注视图
            CloseAllCommentViews();

            //清除是否审核过状态
            if (studio.Services.UserData.ContainsKey("IsSubChecked"))
            {
                studio.Services.UserData.Remove("IsSubChecked");
            }
            if (studio.Services.UserData.ContainsKey("SubCheckedHasError"))
            {
                studio.Services.UserData.Remove("SubCheckedHasError");
            }

            // The entity data's Server value decides this: a child server id makes
            // EntityIsInLoaclServer false.
            int serverID = Convert.ToInt32(studio.EntitySelector.EntityData["Server"]);
            EntityIsInLoaclServer = !MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(serverID);
            // In form mode the rest of the button and status update is skipped.
            if (IsSubmitByForm) return;

            if (allEntityKeys == null || allEntityKeys[EntityKeyFiledName] == null)
            {
                return;
            }

            // The key comes from the event arguments; the null case has already returned above.
            var selectedEntityKey = allEntityKeys[EntityKeyFiledName] + "";

            SetButtonState(TaskID, FormID, Period, selectedEntityKey);
            studio.Services.RefreshStatus(GetStatuTxt());
        }

        public void AfterDataLoad(int formId, NameValueSet masterKeys)
        {
            DataLoad(formId);
        }
        /// <summary>
        /// 刷新按钮状态
        /// </summary>
        private void RefreshButtonState()
        {
            // The calculation, pick-up and view-formula buttons depend on a default scheme.
            // enableCalcForm is narrowed further when the data is already uploaded or the period
            // is closed for writing. Later UpdateItemState calls for the same item override
            // earlier ones, so the order of the blocks below sets the final state.
            bool enableAll = this._defaultSchemeId > 0;
            bool enableCalcForm = enableAll; //启用计算和审核按钮的标志

            //获取运行视图控制器
            var controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //根据任务状态，已上报状态的任务自刷新状态不最新，需对任务状态作比较
            if ((studio.Services.UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(studio.Services.UserData["IsUploaded"]))
               || !controller.IsCurrentPeriodCanWrite(studio.Services.WorkingTask.ID,studio.Services.WorkPeriod))
            {
                enableCalcForm = false;
            }

            //hide引用数据按钮
            var peroids = DataInputCommon.GetPeriodsByTask(context, studio.Services.WorkingTask.ID);
            // A task with exactly one period hides the reference-data buttons; a null or
            // multi-period list keeps them.
            bool isSinglePeriod = false;
            if (peroids != null && peroids.Count == 1)
            {
                isSinglePeriod = true;
            }
            studio.ToolBar.UpdateItemState("DataInupt_Etl", !isSinglePeriod, enableCalcForm);
            studio.ToolBar.UpdateItemState("DataInupt_EtlDataExport", !isSinglePeriod, !enableCalcForm);
            studio.ToolBar.UpdateItemState("DataInupt_Pickup", !isSinglePeriod, enableCalcForm);
            studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", enableAll, enableCalcForm);
            studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", enableAll, enableCalcForm);
            studio.ToolBar.UpdateItemState("DataInupt_FinancePickup", true, enableCalcForm);
            studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", enableAll, enableAll);

            // The version compare and version select buttons appear only for the three
            // differential or multi-scheme final run options.
            bool bShow = (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialMultiSchemeFinal
                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.MultiSchemeFinal)
                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialFinal));

            studio.ToolBar.UpdateItemState("DataInput_CompareDataVersion", bShow, bShow);
            studio.ToolBar.UpdateItemState("DataInput_DataVersion", bShow, bShow);
            //工作流情况下按钮显示或隐藏
            if (studio.Services.IsSupportWorkflow)
            {
                WorkItemsInfo workInfo = studio.Services.CurrentWork;//返回当前工作组信息 , null,该工作组不属于当前登陆用户
                WorkItemData workItem = studio.Services.CurrentWorkItem;	//返回当前工作WorkItem信息 , null,该工作组不属于当前登陆用户
                // Data admins keep calculate-all enabled. Other users need a current work group
                // that allows editing, and with none it is disabled. The short-circuit means
                // workInfo is not read when the user is a data admin.
                if (studio.Services.IsDataAdmin || workInfo != null)
                {
                    studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", enableAll,
                        studio.Services.IsDataAdmin || workInfo.CanEdit);
                }
                else
                {
                    studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", enableAll, false);
                }
  
                // Calculate-form tests for a current work item but takes its editable flag from
                // the work group. With a work item and no work group it is disabled unless the
                // user is a data admin.
                if (studio.Services.IsDataAdmin || workItem != null)
                {
                    studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", enableAll,
                        studio.Services.IsDataAdmin || (workInfo != null && workInfo.CanEdit));
                }
                else
                {
                    studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", enableAll, false);
                }
            }

            //由于时期切换改变enable状态会引起再次调用AfterLoaddata，导致循环调用，因此在有任务在设置时期时设置为禁用
            if (studio.Services.DataAreaCode != "")
            {
                studio.ToolBar.UpdateItemState("DataInput_CompareDataVersion", false, false);
                studio.ToolBar.UpdateItemState("DataInput_DataVersion", false, false);
            }

            // When a data version is selected, UpdateStateForDateInputButtonMsg is sent so its
            // handlers can adjust their buttons.
            if (studio.Services.CurrentDataVerNo > 0)
            {
                studio.Services.SendMessage(new UpdateStateForDateInputButtonMsg());
            }

            //调查表控制按钮可用状态
            bool isSurveyTask = SurveyFormHelper.IsSurveyTaskDefine(studio.Services.WorkingTask.ID);
            if ((studio.FormSelector != null && studio.FormSelector.ActiveFormType == FormType.FT_SURVEY) || isSurveyTask)
            {
                studio.ToolBar.UpdateItemState("DataInupt_Etl", false, false);
                studio.ToolBar.UpdateItemState("DataInupt_EtlDataExport", false, false);
                studio.ToolBar.UpdateItemState("DataInupt_BatchEtlDataExport", false, false);
                studio.ToolBar.UpdateItemState("DataInupt_Pickup", false, false);
                studio.ToolBar.UpdateItemState("DataInupt_FinancePickup", false, false);
                studio.ToolBar.UpdateItemState("DataInput_DeleteSurvey", true, enableCalcForm);
                if (studio.FormSelector != null && studio.FormSelector.ActiveFormType == FormType.FT_SURVEY)
                {
                    studio.ToolBar.UpdateItemState("DataInput_ImportSurvey", false, enableCalcForm);
                }
                studio.ToolBar.UpdateItemState("DataInput_deleteAll", false, false);

                studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", enableAll, enableCalcForm);
                studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Fml_CheckAll", false, false);

                // Per-scheme calculate and check buttons are named by suffixing the scheme id, for
                // example DataInput_Fml_Calc7 and DataInput_Fml_Check7 for scheme 7; survey tasks
                // switch all of them off.
                var lOfScheme = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).GetAllFormulaSchemeDefines(studio.Services.WorkingTask.ID);
                foreach (var scheme in lOfScheme)
                {
                    studio.ToolBar.UpdateItemState("DataInput_Fml_Calc" + scheme.ID, false, false);
                    studio.ToolBar.UpdateItemState("DataInput_Fml_Check" + scheme.ID, false, false);
                }
            }

            // This plugin's own OnUpdateState handler answers this message by refreshing the
            // status text.
            studio.Services.SendMessage(new UpdateState());
            //如果不支持导出到国库，则验印和验印入库按钮不可用（在验印和验印入库服务不可用的情况下）
            if (string.IsNullOrEmpty(EfdcSysOption.EtlDataExportServiceUrl))
            {
                studio.ToolBar.UpdateItemState("DataInupt_EtlDataExport", false, false);
                studio.ToolBar.UpdateItemState("DataInupt_BatchEtlDataExport", false, false);
            }
        }

        /// <summary>
        /// Derives editability from the upload state after a form's data loads. Form mode reads the
        /// form's state and whole-entity mode reads the entity state with form 0; if neither mode
        /// applies the state stays Unknown. Unknown and Rejected are editable, while Uploaded,
        /// Confirmed and other states are not. IsUploaded, read by RefreshButtonState, is written
        /// only when a form editor exists.
        /// </summary>
        public void DataLoad(int formId)
        {
            // With no entity selected, the IsUploaded flag keeps its previous value.
            if (string.IsNullOrEmpty(EntityKey))
                return;

            string comment = "";

            RolDataState state = RolDataState.Unknown;

            if (IsSubmitByForm)
            {
                state = DataUploadManager.Instance.GetCurrentState(TaskID, formId, Period, AreaCode, EntityKey, out comment);
            }
            else if (IsSubmitWholly)
            {
                state = DataUploadManager.Instance.GetCurrentState(TaskID, 0, Period, AreaCode, EntityKey, out comment);
            }
            //使表单判断尽量使用同上面一样的判断方式
            bool isEditable = false;
            switch (state)
            {
                case RolDataState.Unknown:
                    isEditable = true;
                    break;
                case RolDataState.Uploaded:
                    isEditable = false;
                    break;
                case RolDataState.Confirmed:
                    isEditable = false;
                    break;
                case RolDataState.Rejected:
                    isEditable = true;
                    break;
                default:
                    break;
            }
            if (studio.CurFormEditor != null)
            {
                studio.Services.UserData["IsUploaded"] = !isEditable;
            }
        }

        /// <summary>
        /// Computes the state label, the comment and the upload, confirm and return buttons for one
        /// task, form, period and entity key. Tasks for which IsRescriptumTask is true, that run
        /// under workflow, or that have RunOptions None get every upload item switched off.
        /// Otherwise state and permissions choose the buttons, and user-driven and upload-plugin
        /// rules then override them. At the end a non-empty data area or a closed period switches
        /// the operation buttons off.
        /// </summary>
        private void SetButtonState(int taskid, int formid, string period, string entityKey)
        {
            // The comment overview button is switched off on every call.
            studio.ToolBar.UpdateItemState("DataInput_Upload_ViewAllComment", false, false);
            //如果绑定了工作流，数据录入的菜单不显示
            if (CaltaFen.ROL.BLL.FinalAccountsAudit.FinalAccountsFactory.GetServiceForFinalAccounts().IsRescriptumTask(taskid)
                || studio.Services.IsSupportWorkflow || studio.Services.WorkingTask.RunOptions == Definitions.TaskRunOptions.None)
            {
                studio.ToolBar.UpdateItemState("CurrentState", false, false);
                studio.ToolBar.UpdateItemState("Comment", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                studio.ToolBar.UpdateItemState("DataInput_ViewComment", false, false);
            }
            else
            {
                // Without an entity key it returns before the area and period checks at the end
                // and without sending UpdateState.
                if (string.IsNullOrEmpty(entityKey))
                {
                    return;
                }

                bool isSubmitByForm = IsSubmitByForm;
                string comment = "";
                RolDataState state = RolDataState.Unknown;
                // taskState is the whole-entity state (form 0). It is kept for the parent-task
                // rule further down even in form mode, where state is the form's own.
                RolDataState taskState = DataUploadManager.Instance.GetCurrentState(taskid, 0, period, AreaCode, entityKey, out comment);
                if (isSubmitByForm)
                {
                    state = DataUploadManager.Instance.GetCurrentState(taskid, formid, period, AreaCode, entityKey, out comment);
                }
                else
                {
                    state = taskState;
                }

                // This sets IsUploaded early; the switch below overwrites it for each of the four
                // known states.
                if (state == RolDataState.Uploaded || state == RolDataState.Confirmed)
                {
                    studio.Services.UserData["IsUploaded"] = true;
                }

                if (IsSubmitByForm)
                {
                    studio.ToolBar.UpdateItemState("CurrentState", true, true);
                    studio.ToolBar.UpdateItemState("Comment", true, true);

                    studio.ToolBar.UpdateItemData("Comment", comment);
                }
                else
                {
                    studio.ToolBar.UpdateItemState("CurrentState", false, false);
                    studio.ToolBar.UpdateItemState("Comment", false, false);
                }

                //依赖
                bool canUnitUpload = DataAuthority.CanOperateEntitys(context, AreaCode, DataKeyInfo, (int)OperType.Entity_Commit, taskid);
                // Entity permissions for commit and reject are taken from the selected keys, and
                // confirm is checked the same way below. Form permissions apply only in form mode
                // and count as granted otherwise.
                bool canUnitReject = DataAuthority.CanOperateEntitys(context, AreaCode, DataKeyInfo, (int)OperType.Entity_Reject, taskid);

                //表单权限
                bool formUpload = isSubmitByForm ? DataAuthority.CanOperateForm(context, FormID, (int)OperType.Form_Commit) : true;//如果按单位操作，默认是有权限的，然后在加依赖前面的单位权限
                bool formReject = isSubmitByForm ? DataAuthority.CanOperateForm(context, FormID, (int)OperType.Form_Reject) : true;//如果按单位操作，默认是有权限的，然后在加依赖前面的单位权限

                // With FormAuthDepend on, a granted form permission is replaced by the entity
                // permission, so both must hold; a refused form permission stays refused.
                if (formUpload && DataUploadManageImpl.DataUploadManageUtil.FormAuthDepend)
                {
                    formUpload = canUnitUpload;
                }
                if (formReject && DataUploadManageImpl.DataUploadManageUtil.FormAuthDepend)
                {
                    formReject = canUnitReject;
                }

                //如果按表上报的情况下，如果有表的权限就可以有上报权限，如果有依赖，需要受前面单位权限控制

                bool canUpload = IsSubmitByForm ? formUpload ? true : canUnitUpload : canUnitUpload;
                // In form mode a form permission is enough and the entity permission is the
                // fallback; otherwise only the entity permission counts. Example: form mode with
                // formUpload false and canUnitUpload true gives canUpload true; whole mode with
                // canUnitUpload false gives false.
                bool canReject = IsSubmitByForm ? formReject ? true : canUnitReject : canUnitReject;

                bool canConfirm = DataAuthority.CanOperateEntitys(context, AreaCode, DataKeyInfo, (int)OperType.Entity_Confirm, taskid);

                // Each state sets the label, the comment caption and the buttons. Unknown and
                // Rejected allow upload, Uploaded allows confirm and return, and Confirmed allows
                // only return.
                switch (state)
                {
                    case RolDataState.Unknown:
                        studio.ToolBar.UpdateItemData("CurrentState", "未" + StaticName.Upload);
                        studio.ToolBar.UpdateItemTitle("Comment", "批注");
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", canUpload, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);
                        studio.Services.UserData["IsUploaded"] = false;
                        break;
                    case RolDataState.Uploaded:
                        studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Upload);
                        studio.ToolBar.UpdateItemTitle("Comment", "批注");
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", canConfirm, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", canReject, true);
                        studio.Services.UserData["IsUploaded"] = true;
                        break;
                    case RolDataState.Confirmed:
                        studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Confirm);
                        studio.ToolBar.UpdateItemTitle("Comment", StaticName.Confirm + "说明");
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", canReject, true);
                        studio.Services.UserData["IsUploaded"] = true;
                        break;
                    case RolDataState.Rejected:
                        studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Return);
                        studio.ToolBar.UpdateItemTitle("Comment", StaticName.Return + "说明");
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", canUpload, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, true);
                        studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, true);
                        studio.Services.UserData["IsUploaded"] = false;
                        break;
                    default:
                        break;
                }
                //包含下级上报、逐表上报、逐级层级模式下按钮权限相关设置
                if (IsUploadByUser)
                {
                    // In form mode with a user-driven upload type, the entity state (form 0)
                    // enables buttons regardless of the permission results above. Upload is
                    // enabled for Unknown or Rejected, confirm and return for Uploaded, and return
                    // for Confirmed; nothing is disabled here.
                    if (isSubmitByForm)
                    {
                        string entityComment = null;
                        var state_t = DataUploadManager.Instance.GetCurrentState(taskid, 0, period, AreaCode, entityKey, out entityComment);

                        switch (state_t)
                        {
                            case RolDataState.Unknown:
                            case RolDataState.Rejected:
                                studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", true, true);
                                break;
                            case RolDataState.Uploaded:
                                studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", true, true);
                                studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", true, true);
                                break;
                            case RolDataState.Confirmed:
                                studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", true, true);
                                break;
                            default:
                                break;
                        }
                    }
                }

                //如果有选中任务树下的表单节点，并且在流程节点下，显示控制
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
                if (uploadPlugin.CanUploadControl && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
                {
                    studio.ToolBar.UpdateItemTitle("DataInput_Upload_ViewTaskUploadState", IsSubmitByForm ? "表单状态" : "任务状态");
                    if (IsSubmitWholly)
                    {
                        studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                    }
                    studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                    // The cross-task check is offered only when sub-tasks have uploaded and
                    // returns do not go with the parent.
                    if (uploadPlugin.IsSubTaskHaveUploaded(TaskID, Period, AreaCode, entityKey, Forms) && !uploadPlugin.RejectWithParent)
                    {
                        studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", true, true);
                    }
                    int parentTaskId = 0;
                    // The returned array is read by index: [1] sets upload and [0] sets return.
                    // parentTaskId is filled for the status-button rule below.
                    var sButtonState = uploadPlugin.GetButtonState(taskid, period, AreaCode, entityKey, Forms, IsSubmitByForm,
                        out parentTaskId);
                    studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", sButtonState[1], sButtonState[1]);
                    studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", sButtonState[0], sButtonState[0]);

                    // The task status button shows in two cases. In the first, returns go with the
                    // parent, a parent task exists, the entity state is neither Uploaded nor
                    // Confirmed, and the user may commit the entity. In the second, returns do not
                    // go with the parent and this task is the parent task.
                    if (((uploadPlugin.RejectWithParent && parentTaskId != 0 && taskState != RolDataState.Uploaded && taskState != RolDataState.Confirmed) && canUnitUpload != false)
                        || (!uploadPlugin.RejectWithParent && TaskID == uploadPlugin.ParentTask))
                    {
                        studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", true, true);
                    }
                    else
                    {
                        studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                    }
                }
                else
                {
                    // Without plugin control, the comment, task status and cross-task check
                    // buttons stay off.
                    studio.ToolBar.UpdateItemState("DataInput_ViewComment", false, false);
                    studio.ToolBar.UpdateItemState("DataInput_Upload_ViewTaskUploadState", false, false);
                    studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                }
            }

            var controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // A non-empty data area code hides the state and comment labels. That condition, or a
            // closed period, also disables every operation button and returns before UpdateState
            // is sent.
            if (studio.Services.DataAreaCode != "")
            {
                studio.ToolBar.UpdateItemState("CurrentState", false, false);
                studio.ToolBar.UpdateItemState("Comment", false, false);
            }
            if (studio.Services.DataAreaCode != "" || !controller.IsCurrentPeriodCanWrite(TaskID, Period))
            {
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataUpload", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataConfirm", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_DataReject", false, false);
                studio.ToolBar.UpdateItemState("DataInput_Upload_SubCheck", false, false);
                return;
            }
            //主调客户端相关操作按钮
            studio.Services.SendMessage(new UpdateState());
        }

        /// <summary>
        /// Shortcut that uses the current property values; reading them may first recompute the
        /// upload mode.
        /// </summary>
        private void SetButtonState()
        {
            SetButtonState(TaskID, FormID, Period, EntityKey);
        }

        /// <summary>
        /// Rereads the state when a refresh message arrives and updates the state label and
        /// IsUploaded. Form mode uses the active form, or 0 without a form selector; otherwise the
        /// overload without a form id is used. The state is then pushed to the client tree and the
        /// status bar.
        /// </summary>
        public void OnRefreashState(object sender, MSGRefreashState msg)
        {
            string comment = string.Empty;
            RolDataState state;
            if (IsSubmitByForm)
            {
                int formId = 0;
                if (studio.FormSelector != null)
                {
                    formId = studio.FormSelector.ActiveFormId;
                }
                state = DataUploadManager.Instance.GetCurrentState(TaskID, formId, Period, AreaCode, EntityKey, out comment);
            }
            else
            {
                state = DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey, out comment);
            }
            switch (state)
            {
                case RolDataState.Unknown:
                    studio.ToolBar.UpdateItemData("CurrentState", "未" + StaticName.Upload);
                    studio.Services.UserData["IsUploaded"] = false;
                    break;
                case RolDataState.Uploaded:
                    studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Upload);
                    studio.Services.UserData["IsUploaded"] = true;
                    // For the three final run options, an upload also rebuilds the data version
                    // list with no version preselected.
                    bool isTransfer = (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialMultiSchemeFinal
                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.MultiSchemeFinal)
                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialFinal));
                    if (isTransfer)
                    {
                        UpdateDataVerHtml(0);
                    }
                    break;
                case RolDataState.Confirmed:
                    studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Confirm);
                    studio.Services.UserData["IsUploaded"] = true;
                    break;
                case RolDataState.Rejected:
                    studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Return);
                    studio.Services.UserData["IsUploaded"] = false;
                    break;
                default:
                    break;
            }
            SendMessageToClientEntityTree((int)state);
            studio.Services.RefreshStatus(GetStatuTxt());
        }

        private void OnUpdateState(object sender, UpdateState msg)
        {
            studio.Services.RefreshStatus(GetStatuTxt());
        }

        /// <summary>
        /// Runs the upload preconditions in a fixed order and stops at the first failure, returning
        /// false with the reason in comment. The order is local server, gathering, cross-task
        /// check, gathered state, deadline, and then the upload plugin's other conditions, which
        /// set comment for their own result. A null forms array takes the whole-task gather test.
        /// </summary>
        private bool CheckBeforeUpload(int[] forms, bool isCheckForm, out string comment)
        {
            if (!EntityIsInLoaclServer)
            {
                comment = "当前单位不属于本服务，不能进行" + StaticName.Upload + "操作。";
                return false;
            }

            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
            bool isSubTaskHaveUploaded = false;
            bool hasGathered = true;
            //添加汇总相关验证  
            DataOptions dataOptions = new DataOptions(TaskID);
            // Under plugin control, for a task that is not the parent task and not outside the
            // flow, gathering is required whenever GatherBeforeUpload is set. The cross-task check
            // flag is granted automatically unless sub-tasks have already uploaded in whole-entity
            // mode; in that case the flag that CheckFinished sets must already be present.
            if (uploadPlugin.CanUploadControl && TaskID != uploadPlugin.ParentTask &&
                !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
            {
                if (dataOptions.GatherBeforeUpload)
                {
                    if (forms == null)
                    {
                        hasGathered = GatherLog.HasGatheredOfPublishByTask(this.context, TaskID, Period, AreaCode,
                            EntityKey);
                    }
                    else
                    {
                        // Every requested form must be gathered. For forms [3, 5] with only form 3
                        // in the gather log the count is 1 of 2, so hasGathered is false.
                        hasGathered = GatherLog.HasGathered(this.context, TaskID, Period, AreaCode,
                                                          EntityKey, forms).Count() == forms.Length;
                    }
                    isSubTaskHaveUploaded = IsSubmitWholly ? uploadPlugin.IsSubTaskHaveUploaded(TaskID, Period, AreaCode, EntityKey, Forms) : false;
                }
                if (!isSubTaskHaveUploaded)
                {
                    studio.Services.UserData["IsSubChecked"] = true;
                    studio.Services.UserData["SubCheckedHasError"] = false;
                }
            }
            else
            {
                // Outside plugin control, gathering is required only when both GatherBeforeUpload
                // and UploadInOrder are set, and the cross-task check flag is always granted.
                if (dataOptions.GatherBeforeUpload && dataOptions.UploadInOrder)
                {
                    if (forms == null)
                    {
                        hasGathered = GatherLog.HasGatheredOfPublishByTask(this.context, TaskID, Period, AreaCode,
                            EntityKey);
                    }
                    else
                    {
                        hasGathered = GatherLog.HasGathered(this.context, TaskID, Period, AreaCode,
                                                          EntityKey, forms).Count() == forms.Length;
                    }
                }
                //逐单位上报并且是最上层任务的情况下点击上报按钮默认没跨任务审核
                studio.Services.UserData["IsSubChecked"] = true;
                studio.Services.UserData["SubCheckedHasError"] = false;
            }
            // A missing or false IsSubChecked blocks only whole-entity uploads.
            if (!studio.Services.UserData.ContainsKey("IsSubChecked") || !Convert.ToBoolean(studio.Services.UserData["IsSubChecked"]))
            {
                //逐表上报情况下不提示该消息，直接由输入界面直接提示
                if (!IsSubmitByForm)
                {
                    comment = "请先进行跨任务审核后再" + StaticName.Upload + "！";
                    return false;
                }

            }

            if (!hasGathered)
            {
                // A null or empty form list gets the gather-first message; a non-empty list gets
                // the message about ungathered forms.
                if (forms == null || forms != null && forms.Length == 0)
                {
                    comment = "请先汇总后再" + StaticName.Upload + "！";
                }
                else
                {
                    comment = "有未汇总表单，请检查！";
                }
                return false;
            }

            // After the deadline, only an upload whose state is still Unknown is refused; a
            // Rejected or other recorded state passes this test.
            if (!UpLoadDeadlineJudger.Instance.CanUpload(TaskID, Period))
            {
                if (DataUploadManager.Instance.GetCurrentState(TaskID, FormID, Period, AreaCode, EntityKey) ==
                    RolDataState.Unknown)
                {
                    comment = StaticName.Upload + "失败，" + StaticName.Upload + "已经截止。";
                    return false;
                }
            }
            //是否需要验证CheckForm更改时，添加验证功能
            int[] validFormQueryCondtion = isCheckForm ? forms : new[] { 0 };
            var result =
                uploadPlugin.CheckOtherCondition(TaskID, Period, AreaCode, EntityKey,
                    validFormQueryCondtion == null ? null : validFormQueryCondtion.ToList(), out comment);
            if (!result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up the studio registered under "Global" in the model domain; the as cast gives
        /// null when it is missing or of another type.
        /// </summary>
        public IPluggableFormStudio Global
        {
            get
            {
                return Domain["Global"] as IPluggableFormStudio;
            }
        }

        /// <summary>
        /// Upload button. Check validates the upload and reports whether explained check errors
        /// exist, and the task's condition script may veto it. The flag is stored in
        /// Domain.UserState because UploadOrg, possibly reached later from the comment window,
        /// reads it from there. Form mode goes straight to UploadOrg; whole-entity mode asks for a
        /// comment first when DataReportExplain is set.
        /// </summary>
        public void OnUpload(string name)
        {
            //预验证，目的是判断单位是否录入了信息
            bool hasExplainedError;
            if (!Check(out hasExplainedError)) return;
            //判断录入批注条件公式
            BoolResult boolCondRes = ConditionFormulaCheck();
            if (!boolCondRes)
            {
                studio.ToolBar.SetMessage(boolCondRes.Message);
                return;
            }
            Domain.UserState["hasExplainedError"] = hasExplainedError.ToString();
            if (IsSubmitByForm)
            {
                UploadOrg("");//逐表上报
                return;
            }

            if (IsSubmitWholly) //逐单位上报
            {
                //如果要求审核必须录入说明的话，则调用提交原因框
                if (DataOptions.DataReportExplain)
                {
                    // The -1 keeps HasError out of the window URL. The comment returns with type
                    // DataUpLoadPlugin_Uploadorg, and OnComment passes it to UploadOrg.
                    PopCommentWindow("DataUpLoadPlugin_Uploadorg", -1);
                }
                else
                {
                    UploadOrg("");
                }
            }
        }

        /// <summary>
        /// 条件公式检测
        /// </summary>
        /// <returns></returns>
        private BoolResult ConditionFormulaCheck()
        {
            // Looks for a JudegeStateForEntity script object for the task and calls its
            // parameterless method of the same name. A missing object or method passes, and so
            // does a null or empty result; a non-empty result is the refusal message. Any
            // exception, including one thrown inside the script, is logged and turned into a
            // refusal.
            try
            {
                //获取任务下的表间公式运行环境变量脚本
                var scriptManager = (IScriptManager)Context.GetRolContext(context).Instance.ScriptCache;
                var obj = scriptManager.GetScriptInstance(context, TaskID, "JudegeStateForEntity");
                if (obj == null)
                {
                    return true;
                }

                var method = (obj.GetType()).GetMethod("JudegeStateForEntity");
                if (method == null)
                {
                    return true;
                }

                var parmArr = new object[] { };
                // The cast expects the script method to return a string; any other return type
                // throws and is handled below.
                var msg = (string)method.Invoke(obj, parmArr);
                return string.IsNullOrEmpty(msg) ? true : new BoolResult(false, msg);
            }
            catch (Exception e)
            {
                //表间公式执行出错时，写错误日志
                var ex = e.InnerException ?? e;
                // Reflection wraps script errors in TargetInvocationException, so the inner
                // exception supplies the message and stack for the log, while the refusal text
                // uses the outer message.
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.ScriptCall, "脚本函数调用异常", @"错误信息：" + ex.Message + "\r\n"
                                                               + @"错误堆栈：" + ex.StackTrace, Context.GetRolContext(context).UserID, "脚本调用", TaskID, AreaCode));
                return new BoolResult(false, "条件公式错误：" + e.Message);
            }
        }
        /// <summary>
        /// Builds the comment history HTML for the active form and shows it in an info view named
        /// after recordsType. State -1 merges all three histories, 16 uses the history of the
        /// active form's current state, and any other value uses that state's history. Nothing is
        /// shown when no form is active.
        /// </summary>
        private void ShowExplain(RolDataState state, string recordsType)
        {
            if (studio.FormSelector.ActiveFormDefine != null)
            {
                int formId = studio.FormSelector.ActiveFormId;
                string comments = "";
                if (state == (RolDataState)(-1))
                {
                    //查看全部说明
                    var upRecords = DataUploadManager.Instance.GetOperateHistory(TaskID, Period, AreaCode, EntityKey, RolDataState.Rejected);
                    var rejRecords = DataUploadManager.Instance.GetOperateHistory(TaskID, Period, AreaCode, EntityKey, RolDataState.Uploaded);
                    var conRecords = DataUploadManager.Instance.GetOperateHistory(TaskID, Period, AreaCode, EntityKey, RolDataState.Confirmed);
                    comments = GetComments(rejRecords, upRecords, conRecords, formId);
                }
                else if ((int)state == 16)
                {
                    var curState = DataUploadManager.Instance.GetCurrentState(TaskID, FormID, Period, AreaCode, entityKey);
                    var upRecords = DataUploadManager.Instance.GetOperateHistory(TaskID, Period, AreaCode, EntityKey, curState);
                    comments = GetComments(upRecords, formId, recordsType);
                }
                else
                {
                    var records = DataUploadManager.Instance.GetOperateHistory(TaskID, Period, AreaCode, EntityKey, state);
                    comments = GetComments(records, formId, recordsType);
                }

                var showModel = GetShowMode(state);
                studio.InfoViewer.SendInformation(new Information(recordsType + "_Explain", comments + showModel, true));
            }
        }

        /// <summary>
        /// Appends a checkbox for switching to all comments; it is pre-checked when the view
        /// already shows all comments (state -1).
        /// </summary>
        private string GetShowMode(RolDataState state)
        {
            if ((int)state == -1)
            {
                return "<div class='ToggleModeDiv'><input id='ToggleModeCheckbox' checked type='checkbox' /><label for='ToggleModeCheckbox'>查看全部说明</label></div>";
            }
            return "<div class='ToggleModeDiv'><input id='ToggleModeCheckbox' type='checkbox' /><label for='ToggleModeCheckbox'>查看全部说明</label></div>";
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="hasExplainedError"></param>
        /// <returns></returns>
        private bool Check(out bool hasExplainedError)
        {
            // BeforeDataUpload listeners get the first veto through the shared args object; a
            // false Result shows its ErrMsg and stops the upload.
            hasExplainedError = false;

            CsDataInputEventArgs args = new CsDataInputEventArgs() { Result = true };
            if (studio.ToolBar.BeforeDataUpload != null)
            {
                studio.ToolBar.BeforeDataUpload.Invoke(new object[] { TaskID, Period, AreaCode, EntityKey, FormID, args });
            }

            if (args.Result == false)
            {
                studio.ToolBar.SetMessage(args.ErrMsg);
                return false;
            }

            //逐单位上报验证
            if (IsSubmitWholly)
            {
                string comment;
                //逐单位上报的情况下需要检查是否可以逐单位上报
                if (!CheckBeforeUpload(null, true, out comment))
                {
                    SendMessage(comment);
                    return false;
                }

                if (FormID == 0)
                {
                    SendMessage("表单参数错误！");
                    return false;
                }

                // Handlers of this message fill its flags during SendMessage, so the results are
                // read right after the call.
                CheckBeforeUpload msg = new CheckBeforeUpload();

                studio.Services.SendMessage(msg);
                hasExplainedError = msg.HasExplainedError;

                // Unexplained errors stop the upload without a message here. Explained errors stop
                // it when the message forbids uploading with them, either directly or through
                // CanUploadIfExplained.
                if (msg.HasNotExplainedError)
                {
                    return false;
                }
                else if (msg.HasCanNotUploadWithExplainedError)
                {
                    studio.ToolBar.SetMessage(StaticName.Upload + "失败，审核未通过，请修改有问题的数据，才能" + StaticName.Upload + "。");
                    return false;
                }
                else if (msg.HasExplainedError && !msg.CanUploadIfExplained)
                {
                    studio.ToolBar.SetMessage(StaticName.Upload + "失败，审核未通过，请修改有问题的数据，才能" + StaticName.Upload + "。");
                    return false;
                }
            }
            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
            //下级审核不通过的逐单位上报
            if (uploadPlugin.CanUploadControl && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign) && studio.Services.UserData.ContainsKey("SubCheckedHasError")
                && Convert.ToBoolean(studio.Services.UserData["SubCheckedHasError"]))
            {
                // When the last cross-task check found errors, the upload options window opens
                // instead and the check fails, so OnUpload goes no further.
                PopUploadOption();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs or starts the upload once the checks have passed. Under upload-plugin control,
        /// a failed cross-task check opens the options window, and a whole-entity upload of a
        /// rejected entity asks for a comment first. Form mode opens the per-form window through
        /// SubmitByForm and returns. The remaining cases call StartUpload directly.
        /// </summary>
        private void UploadOrg(string _Comment)
        {
            // Reads the flag that OnUpload or OnSubmitByForm stored; Boolean.Parse throws if it
            // was never stored, so those paths must set it first.
            bool hasError = Boolean.Parse(Domain.UserState["hasExplainedError"].ToString());
            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
            if (uploadPlugin.CanUploadControl && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
            {
                if (studio.Services.UserData.ContainsKey("SubCheckedHasError") && Convert.ToBoolean(studio.Services.UserData["SubCheckedHasError"]))
                {
                    PopUploadOption();
                }
                else if (!IsSubmitByForm)
                {
                    if (DataUploadManager.Instance.GetEntityState(TaskID, Period, AreaCode, EntityKey, null) == RolDataState.Rejected)
                    {
                        // Convert.ToInt32 turns the flag into 1 or 0 for the window's HasError
                        // parameter.
                        PopCommentWindow(CommentType_Upload, Convert.ToInt32(hasError));
                    }
                    else
                    {
                        StartUpload(hasError, _Comment);
                    }
                }
                else //逐表上报要走提醒上报操作流程
                {
                    if (IsSubmitByForm)
                    {
                        Domain.UserState["OperateType"] = "Upload";
                        SubmitByForm();
                        return;
                    }
                    else
                    {
                        StartUpload(hasError, _Comment);
                    }
                }
            }
            else
            {
                if (IsSubmitByForm)
                {
                    Domain.UserState["OperateType"] = "Upload";
                    SubmitByForm();
                    return;
                }
                else
                {
                    StartUpload(hasError, _Comment);
                }
            }
            // After any path that does not return early, the entity state is read. AfterDataUpload
            // listeners run only when it is Uploaded. The finally keeps that test even if the read
            // throws; the state then stays Unknown and the exception propagates.
            RolDataState state = RolDataState.Unknown;
            try
            {
                state = DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey);
            }
            finally
            {
                //改成状态为上报成功的时候才创建，状态不对，创建是失败的,并判断触发对象是否为null          
                if (state == RolDataState.Uploaded && studio.ToolBar != null && studio.ToolBar.AfterDataUpload != null)
                {
                    studio.ToolBar.AfterDataUpload.Invoke(new object[] { TaskID, Period, AreaCode, EntityKey });
                }
            }

            // The form data reloads so the editor reflects the new state.
            studio.CurFormEditor.LoadData();
        }


        /// <summary>
        /// Turns one history list into HTML rows. It walks from the last record to the first, so
        /// the last record is shown first, and it skips records with no comment for this form.
        /// recordsType picks the row label; PartialRejected shares the return label, and an unknown
        /// type gives an empty label, which GetARow renders as nothing.
        /// </summary>
        private string GetComments(List<OperateHistoryRecord> OperateRecords, int currentFormId, string recordsType)
        {
            string recordsName = "";
            switch (recordsType)
            {
                case "Upload":
                    recordsName = StaticName.Upload;
                    break;
                case "PartialRejected":
                case "Reject":
                    recordsName = StaticName.Return;
                    break;
                case "Confirm":
                    recordsName = StaticName.Confirm;
                    break;
                default:
                    break;
            }

            StringBuilder allcomments = new StringBuilder();
            int i = OperateRecords.Count;
            bool commentExist;
            string comment = "";

            while (i > 0)
            {
                comment = GetAComment(OperateRecords[i - 1], currentFormId, out commentExist);
                if (commentExist)
                {
                    allcomments.Append(GetARow(OperateRecords[i - 1].UserName, recordsName, OperateRecords[i - 1].OperateTime, comment));
                }
                i--;
            }
            return allcomments.ToString();
        }
        /// <summary>
        /// Merges three histories into one list ordered by OperateTime, latest first, walking each
        /// list from its end. recordsTime holds at most one pending time per kind. The first pass
        /// loads all three heads; after that, only the kind consumed in the previous pass, marked
        /// in hasPriorRecorded, loads its next record.
        /// </summary>
        private string GetComments(List<OperateHistoryRecord> uploadedOperateRecords, List<OperateHistoryRecord> rejectedOperateRecords, List<OperateHistoryRecord> confirmedOperateRecords, int currentFormId)
        {
            string _Upload = StaticName.Upload;
            string _Reject = StaticName.Return;
            string _Confirm = StaticName.Confirm;
            bool commentExist;
            StringBuilder allcomments = new StringBuilder();

            int i_up = uploadedOperateRecords.Count;
            int i_r = rejectedOperateRecords.Count;
            int i_cf = confirmedOperateRecords.Count;
            string comment = "";

            Dictionary<string, DateTime> recordsTime = new Dictionary<string, DateTime>(3);

            Dictionary<string, bool> hasPriorRecorded = new Dictionary<string, bool>(3);
            hasPriorRecorded.Add(_Upload, false);
            hasPriorRecorded.Add(_Reject, false);
            hasPriorRecorded.Add(_Confirm, false);
            bool isFirstTime = true;

            // Example with upload times [t1, t4] and return times [t3], where t1 < t3 < t4. Pass
            // one loads t4 and t3 and emits t4. Pass two reloads upload t1 and emits return t3.
            // Pass three finds returns exhausted and emits upload t1, after which every count is
            // 0.
            while (i_up > 0 || i_r > 0 || i_cf > 0)
            {
                if (!isFirstTime)
                {
                    // Only one kind reloads per pass. A kind whose list is exhausted keeps its
                    // flag but is skipped by the count test.
                    if (hasPriorRecorded[_Upload] && i_up > 0)
                    {
                        recordsTime.Add(_Upload, uploadedOperateRecords[i_up - 1].OperateTime);
                        hasPriorRecorded[_Upload] = false;
                    }
                    else if (hasPriorRecorded[_Reject] && i_r > 0)
                    {
                        recordsTime.Add(_Reject, rejectedOperateRecords[i_r - 1].OperateTime);
                        hasPriorRecorded[_Reject] = false;
                    }
                    else if (hasPriorRecorded[_Confirm] && i_cf > 0)
                    {
                        recordsTime.Add(_Confirm, confirmedOperateRecords[i_cf - 1].OperateTime);
                        hasPriorRecorded[_Confirm] = false;
                    }
                }
                else
                {
                    if (i_up > 0)
                    {
                        recordsTime.Add(_Upload, uploadedOperateRecords[i_up - 1].OperateTime);
                    }

                    if (i_r > 0)
                    {
                        recordsTime.Add(_Reject, rejectedOperateRecords[i_r - 1].OperateTime);
                    }

                    if (i_cf > 0)
                    {
                        recordsTime.Add(_Confirm, confirmedOperateRecords[i_cf - 1].OperateTime);
                    }
                    isFirstTime = false;
                }

                // The chosen kind's time is removed, so it cannot be picked again until its next
                // record is loaded.
                string theLatest = FindALatest(recordsTime);
                if (theLatest.Equals(_Upload))
                {
                    comment = GetAComment(uploadedOperateRecords[i_up - 1], currentFormId, out commentExist);
                    if (commentExist)
                    {
                        allcomments.Append(GetARow(uploadedOperateRecords[i_up - 1].UserName, _Upload, uploadedOperateRecords[i_up - 1].OperateTime, comment));
                    }
                    recordsTime.Remove(_Upload);
                    hasPriorRecorded[_Upload] = true;
                    i_up--;
                }
                else if (theLatest.Equals(_Reject))
                {
                    comment = GetAComment(rejectedOperateRecords[i_r - 1], currentFormId, out commentExist);
                    if (commentExist)
                    {
                        allcomments.Append(GetARow(rejectedOperateRecords[i_r - 1].UserName, _Reject, rejectedOperateRecords[i_r - 1].OperateTime, comment));
                    }
                    recordsTime.Remove(_Reject);
                    hasPriorRecorded[_Reject] = true;
                    i_r--;
                }
                else if (theLatest.Equals(_Confirm))
                {
                    comment = GetAComment(confirmedOperateRecords[i_cf - 1], currentFormId, out commentExist);
                    if (commentExist)
                    {
                        allcomments.Append(GetARow(confirmedOperateRecords[i_cf - 1].UserName, _Confirm, confirmedOperateRecords[i_cf - 1].OperateTime, comment));
                    }
                    recordsTime.Remove(_Confirm);
                    hasPriorRecorded[_Confirm] = true;
                    i_cf--;
                }
            }
            return allcomments.ToString();
        }

        /// <summary>
        /// Returns the key with the latest time. On equal times the first one enumerated stays, and
        /// an empty dictionary gives an empty string.
        /// </summary>
        private string FindALatest(Dictionary<string, DateTime> recordsTime)
        {
            string result = "";
            foreach (KeyValuePair<string, DateTime> item in recordsTime)
            {
                if (!string.IsNullOrEmpty(result) && DateTime.Compare(item.Value, recordsTime[result]) > 0)
                {
                    result = item.Key;
                }
                else if (string.IsNullOrEmpty(result))
                {
                    result = item.Key;
                }
            }
            return result;
        }

        /// <summary>
        /// Whole-entity records always count and use their single comment; other records count only
        /// if they hold a comment for the current form. The text is HTML-encoded, then newlines
        /// become line breaks and spaces become non-breaking spaces. An empty comment becomes a
        /// placeholder word so the row is not blank.
        /// </summary>
        private string GetAComment(OperateHistoryRecord operateRecord, int currentFormId, out bool commentExist)
        {
            string result = "";
            if (operateRecord.UploadType == UploadFlowJudger.UploadFlowType.ByEntity)
            {
                result = operateRecord.WhollyComment;
                commentExist = true;
            }
            else if (operateRecord.FormAndComment.TryGetValue(currentFormId, out result))
            {
                commentExist = true;
            }
            else
            {
                commentExist = false;
                return string.Empty;
            }
            result = HttpUtility.HtmlEncode(result);
            result = result.Replace("\n", "<br/>");
            result = result.Replace(" ", "&nbsp");
            return !string.IsNullOrEmpty(result) ? result : "无";
        }

        /// <summary>
        /// Renders one history row; the format slots are {0} title, {1} time, {2} comment and {3}
        /// operator. Uploads are left-aligned, while returns and confirms are right-aligned with
        /// their own colour and CSS class. A title that matches none of them gives an empty string.
        /// The operator is encoded here, but the comment must already be encoded by the caller.
        /// </summary>
        private static string GetARow(string Operator, string title, DateTime updateTime, string comment)
        {
            StringBuilder commentINhtml = new StringBuilder();
            Operator = HttpUtility.HtmlEncode(Operator);
            if (title.Equals(StaticName.Upload))
            {
                commentINhtml.Append(
                        "<div style='width:100%;'><table style='table-layout:fixed;width:60%;'><tr><td style='text-align:left;font-weight:bold;'>").AppendFormat("<font color=#F73809 size=3>{3}于{1}进行了{0}</font></td></tr><tr><td style='padding:5px;word-wrap : break-word;word-break: break-all;'><div class='UploadExplain'><em>◆</em><span>◆</span><font color=#FFFFFF>{2}</font></div></td></tr></table></div>",
                        title, updateTime, comment, Operator);
            }
            else if (title.Equals(StaticName.Return))
            {
                commentINhtml.Append(
                  "<div style='width:100%;' align='right'><table style='table-layout:fixed;width:60%;'><tr><td style='text-align:right;font-weight:bold;'>").AppendFormat("<font color=#136EC2 size=3>{3}于{1}进行了{0}</font></td></tr><tr><td style='padding:5px;word-wrap : break-word;word-break: break-all;'><div class='RejectExplain'><em>◆</em><span>◆</span><font color=#FFFFFF>{2}</font></div></td></tr></table></div>",
                        title, updateTime, comment, Operator);
            }
            else if (title.Equals(StaticName.Confirm))
            {
                commentINhtml.Append(
                     "<div style='width:100%;' align='right'><table style='table-layout:fixed;width:60%;'><tr><td style='text-align:right;font-weight:bold;'>").AppendFormat("<font color=#168301 size=3>{3}于{1}进行了{0}</font></td></tr><tr><td style='padding:5px;word-wrap : break-word;word-break: break-all;'><div class='ConfirmExplain'><em>◆</em><span>◆</span><font color=#FFFFFF>{2}</font></div></td></tr></table></div>",
                        title, updateTime, comment, Operator);
            }

            return commentINhtml.ToString();
        }

        /// <summary>
        /// Runs the upload and its follow-up, reporting success or the exception message on the
        /// toolbar instead of throwing; _uploadFailed records which happened. The button state is
        /// refreshed afterwards in both cases.
        /// </summary>
        private void StartUpload(bool hasError, string comment)
        {
            _uploadFailed = false;
            try
            {
                Upload(hasError, comment);
                if (studio.CurFormEditor != null)
                {
                    // The editor becomes read-only right after a successful upload.
                    studio.CurFormEditor.ChangeDataWritable(this, false);
                }
                //父任务不是本任务时，上报处理方法

                bool hasUploaded = false;
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
                // For a child task under plugin control, the entity is also uploaded in the parent
                // task and logged when the parent already holds uploaded data and returns do not
                // go with the parent. In both cases the cross-task check flags are then cleared,
                // so the next upload needs a new check, and the entity's gather log is removed.
                if (uploadPlugin.CanUploadControl && uploadPlugin.ParentTask != TaskID && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
                {
                    uploadPlugin.GetAllUploadedTasks(uploadPlugin.ParentTask, Period, AreaCode, EntityKey, out hasUploaded);
                    if (hasUploaded && !uploadPlugin.RejectWithParent)//上级已经上报，并且上级任务是可以上报自动上报上级单位的
                    {
                        uploadPlugin.UploadEntityParentTask(Period, AreaCode, EntityKey);
                        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.EntityInfo, "系统自动" + StaticName.Upload
                            , "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)自动" + StaticName.Upload + "，时期" + Period, Context.GetRolContext(context).UserID, "数据管理", uploadPlugin.ParentTask, studio.Services.DataAreaCode);
                        context.LogOutsideTransaction(logInfo);
                        SendMessage(StaticName.Upload + "成功！");
                    }
                    else//不是的话
                    {
                        SendMessage(StaticName.Upload + "成功！");
                    }

                    //上报之后把是否审核通过的标记清除
                    if (studio.Services.UserData.ContainsKey("IsSubChecked"))
                    {
                        studio.Services.UserData.Remove("IsSubChecked");
                    }
                    if (studio.Services.UserData.ContainsKey("SubCheckedHasError"))
                    {
                        studio.Services.UserData.Remove("SubCheckedHasError");
                    }
                    uploadPlugin.RemoveEntityGatherLog(TaskID, Period, AreaCode, EntityKey, null);
                }
                else
                {
                    SendMessage(StaticName.Upload + "成功！");
                }
            }
            catch (Exception e)
            {
                _uploadFailed = true;
                SendMessage(e.Message);
            }

            RefreshButtonState();
        }

        /// <summary>
        /// 上次审核通过、多级审核上报方案自动上报上级。
        /// </summary>
        private void AutoUploadParent(object sender, AutoExcuteUpload msg)
        {
            // If the upload plugin's calculate-and-check for the parent task with the message's
            // scheme succeeds, the entity is uploaded in the parent task and logged. Either way
            // the buttons refresh and UploadFinish is sent. Failures are logged and rethrown to
            // the sender.
            try
            {
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                bool res = uploadPlugin.AutoCalculateCheckParent(uploadPlugin.ParentTask, Period, AreaCode, studio.EntitySelector.EntityKeys, studio.EntitySelector.EntityTitle, msg.SchemeId);
                if (res)
                {
                    uploadPlugin.UploadEntityParentTask(Period, AreaCode, EntityKey);
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, "总任务自动" + StaticName.Upload
                        , "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)的总任务完成自动" + StaticName.Upload, Context.GetRolContext(context).UserID, "数据录入", TaskID, AreaCode));
                }
                RefreshButtonState();
                studio.Services.SendMessage(new UploadFinish());
            }
            catch (Exception e)
            {
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, "总任务自动" + StaticName.Upload
                        , "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)的总任务进行自动" + StaticName.Upload + "失败，错误：" + e.Message, Context.GetRolContext(context).UserID, "数据录入", TaskID, AreaCode));
                throw;
            }

        }

        private VirtualAuthJudgeResult UploadParam(object param)
        {
            return VirtualAuthJudgeResult.Impossible;
        }

        /// <summary>
        /// 得到上级任务的默认方案
        /// </summary>
        /// <returns></returns>
        private int GetParentTaskDefaultScheme(int taskID)
        {
            // Picks the first AutoExecute scheme of the given task as PlugIn does, but without the
            // read-permission test; 0 when there is none.
            var schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).
                GetAllFormulaSchemeDefines(taskID);
            int defaultSchemeId = 0;
            foreach (var scheme in schemes)
            {
                if (defaultSchemeId <= 0 && scheme.AutoExecute)
                {
                    defaultSchemeId = scheme.ID;
                }
            }
            return defaultSchemeId;
        }

        /// <summary>
        /// Records the upload for the active form in form mode, or for the whole entity (form 0) in
        /// whole-entity mode, marking it HaveError when explained errors were accepted. For the
        /// final run options a data version is created at once. The annual-check sync then runs
        /// with mode 1, and only when it succeeds or is not needed are the buttons and client tree
        /// updated.
        /// </summary>
        private void Upload(bool hasError, string comment)
        {
            CheckState checkState = hasError ? CheckState.HaveError : CheckState.Valid;
            if (IsSubmitByForm)
            {
                DataUploadManager.Instance.Upload(context, TaskID, FormID, Period, AreaCode, EntityKey, checkState, comment);
            }
            else if (IsSubmitWholly)
            {
                DataUploadManager.Instance.Upload(context, TaskID, 0, Period, AreaCode, EntityKey, checkState, comment);
            }

            bool isTransfer = (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialMultiSchemeFinal
                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.MultiSchemeFinal)
                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialFinal));
            if (isTransfer)
            {
                var dataMultiVerService = DataMultiVerFactory.GetDataMultiVerServiceInstance();
                dataMultiVerService.CreateDataVersionDirectly(TaskID, AreaCode, studio.EntitySelector.EntityKeys, this.context);
                UpdateDataVerHtml(0);
            }
            if (SynUploadData(new List<string>() { this.EntityKey }, 1))
            {
                SetButtonState();
                if (DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey) == RolDataState.Uploaded)
                {
                    SendMessageToClientEntityTree((int)RolDataState.Uploaded);
                }
            }
        }


        /// <summary>
        /// Confirm button; nothing happens without an active form. Form mode stores the operation
        /// and opens the per-form window. Whole-entity mode opens a confirm comment window, whose
        /// answer reaches OnConfirmComment.
        /// </summary>
        public void OnConfirm(string name)
        {
            if (FormID == 0)
            {
                return;
            }
            if (IsSubmitByForm)
            {
                Domain.UserState["OperateType"] = "Confirm";
                SubmitByForm();
            }
            else
            {
                PopCommentWindow(CommentType_Confirm, -1);
            }
        }

        /// <summary>
        /// The window title uses the confirm label for confirm comments and the upload label for
        /// all others. A hasError of 0 or more is appended, for example 1 gives "&amp;HasError=1",
        /// while a negative value leaves it out.
        /// </summary>
        private void PopCommentWindow(string commentType, int hasError)//第二个参数是传给上报窗口用来判断是没有错误直接上报还是有错误上报的参数
        {
            string operation = commentType.Equals(CommentType_Confirm) ? StaticName.Confirm : StaticName.Upload;
            WebWindowDefine window = new WebWindowDefine(operation + "说明", "~/Modules/DataState/ConfirmComment.ascx?Domains=['DataInput']&CommentType=" + commentType + (hasError >= 0 ? ("&HasError=" + hasError) : ""), true);
            window.Width = 400;
            window.Height = 260;
            studio.Services.OpenWindow(window);
        }
        #region 处理确认操作
        /// <summary>
        /// Confirms the form or the whole entity with the comment, logs it, and runs the
        /// annual-check sync; exceptions become a toolbar message.
        /// </summary>
        public void OnConfirmComment(string comment)
        {
            try
            {

                // The log text names the form in form mode and the entity otherwise.
                var unitTitle = "单位";
                if (IsSubmitByForm)
                {
                    unitTitle = "表单【" + this.studio.FormSelector.ActiveFormDefine.Title + "】";
                    DataUploadManager.Instance.Confirm(context, TaskID, FormID, Period, AreaCode, EntityKey, comment);
                }
                else if (IsSubmitWholly)
                {
                    DataUploadManager.Instance.Confirm(context, TaskID, 0, Period, AreaCode, EntityKey, comment);
                }

                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, StaticName.Confirm + StaticName.Upload,
                    "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)" + StaticName.Confirm
                    + unitTitle + StaticName.Upload + "，时期：" + Period, Context.GetRolContext(context).UserID, "数据录入", TaskID, studio.Services.DataAreaCode));
                List<string> entityKeys = new List<string>(1);
                entityKeys.Add(EntityKey);
                // Mode 0 is the confirm step of the annual-check sync. When it fails the buttons
                // and client tree are left as they are, and the sync failure message stands.
                if (SynUploadData(entityKeys, 0))
                {
                    SetButtonState();
                    studio.Services.EvalScript("CaltaFen.ROL.UI.DataInputClient.Studio.FormEditor.OnAfterDataLoad.invoke();");
                    studio.CurFormEditor.ChangeDataWritable(this, false);
                    if (DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey) == RolDataState.Confirmed)
                    {
                        SendMessageToClientEntityTree((int)RolDataState.Confirmed);
                    }
                }
                else
                {
                    return;
                }
                studio.Services.RefreshStatus(GetStatuTxt());
                SendMessage(StaticName.Confirm + "成功！");
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Syncs the entity's data to the annual-check system only when CheckIsWstzTask accepts the
        /// task and mode equals the service's DataSynAction; otherwise it returns true at once.
        /// Result 1 is logged as success. Results 0, 2 and any other value are each logged with
        /// their own text, pass an exception to context.MarkException, and return false after a
        /// toolbar message.
        /// </summary>
        private bool SynUploadData(List<string> entityKeys, int mode)
        {
            //是否需要和年检系统交互
            var unionCheckService = new UploadSynData();
            if (unionCheckService.CheckIsWstzTask(TaskID) && mode == unionCheckService.DataSynAction)
            {
                // The key length of the first entity is passed along; an empty list uses 16.
                int leng = entityKeys.Count == 0 ? 16 : entityKeys[0].Length;
                int stateActionValue = unionCheckService.SynUploadData(context, this.TaskID, Period, this.AreaCode, entityKeys, leng);
                //同步成功
                if (stateActionValue == 1)
                {
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, "联合年检数据同步成功", "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)的" + StaticName.Upload + "数据成功同步到联合年检系统"
                        , Context.GetRolContext(context).UserID, "数据录入", TaskID, studio.Services.DataAreaCode));
                }
                //同步失败或者拒绝同步
                else if (stateActionValue == 0)
                {
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, "联合年检数据同步失败", "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)的" + StaticName.Upload + "数据未能同步到联合年检系统"
                        , Context.GetRolContext(context).UserID, "数据录入", TaskID, studio.Services.DataAreaCode));
                    context.MarkException(new Exception());
                    SendMessage("确认" + StaticName.Upload + "失败，原因：与年检系统同步数据失败！");
                    return false;
                }
                else if (stateActionValue == 2)
                {
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, "联合年检数据同步失败", "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)的" + StaticName.Upload + "数据未能同步到联合年检系统,原因：年检系统拒绝同步数据！理由为无需同步！"
                        , Context.GetRolContext(context).UserID, "数据录入", TaskID, studio.Services.DataAreaCode));
                    context.MarkException(new Exception());
                    SendMessage("确认" + StaticName.Upload + "失败，原因：与年检系统同步数据失败！");
                    return false;
                }
                else
                {
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EntityInfo, "联合年检数据同步失败", "单位(" + studio.EntitySelector.EntityTitle + "【" + EntityKey + "】)的" + StaticName.Upload + "数据未能同步到联合年检系统,原因不明！"
                       , Context.GetRolContext(context).UserID, "数据录入", TaskID, studio.Services.DataAreaCode));
                    context.MarkException(new Exception());
                    SendMessage("确认" + StaticName.Upload + "失败，原因：与年检系统同步数据失败！");
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 处理退回操作
        /// <summary>
        /// Return button. With UploadInOrder, an entity whose parent entity is Uploaded or
        /// Confirmed cannot be returned, and the user is asked to have the parent returned first.
        /// Without an active form it stops. Form mode opens the per-form window; otherwise the
        /// return comment window opens with flag 0.
        /// </summary>
        public void OnReject(string name)
        {
            DataOptions dataOptions = new DataOptions(TaskID);
            if (dataOptions.UploadInOrder)
            {
                //逐级上报时，上级单位已上报或已确认不能退回
                IDataRow entityRow = DataInputCommon.GetEntityRow(TaskID, Period, AreaCode, EntityKey, context);
                if (entityRow != null && entityRow.ParentEntityKey != null)
                {
                    string parentEntityKey = entityRow.ParentEntityKey.ToString();
                    RolDataState parentState = DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, parentEntityKey);
                    if (parentState == RolDataState.Uploaded || parentState == RolDataState.Confirmed)
                    {
                        SendMessage("请确认上级单位已经" + StaticName.Return + "！");
                        return;
                    }
                }
            }
            if (FormID == 0)
            {
                return;
            }
            if (IsSubmitByForm)
            {
                Domain.UserState["OperateType"] = "Reject";
                SubmitByForm();
                return;
            }
            int flag = 0;
            IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
            uploadPlugin.GetNonInFlowTasks();
            PopRejectForm(flag);
        }

        /// <summary>
        /// Flag 0 opens the plain return comment window, and 1 adds Flag=1 to its URL. Values above
        /// 1 open a larger window with another page, which receives the task, entity, period and,
        /// when set, the area code.
        /// </summary>
        private void PopRejectForm(int flag)
        {
            string url = "~/Modules/DataState/ConfirmComment.ascx?Domains=['DataInput']&CommentType=" + CommentType_Reject + (flag == 0 ? "" : "&Flag=" + flag);
            int width = 400;
            int height = 260;
            if (flag > 1)
            {
                width = 600;
                height = 460;
                url = "~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/UploadPluginRejectComment.ascx?Domains=['DataInput']&TaskId=" + TaskID
                    + "&EntityKey=" + EntityKey + "&Period=" + Period + (string.IsNullOrEmpty(AreaCode) ? "" : "&AreaCode=" + AreaCode);
            }
            WebWindowDefine window = new WebWindowDefine(StaticName.Return + "说明", url, true);
            window.Width = width;
            window.Height = height;
            studio.Services.OpenWindow(window);
        }

        /// <summary>
        /// Returns the active form or the whole entity. When GatherBeforeUpload is set, it also
        /// marks that form or the whole entity as ungathered, so CheckBeforeUpload asks for
        /// gathering again before the next upload. After the data reloads, AfterDataReject
        /// listeners run only if the entity state reads Rejected; the finally keeps that test even
        /// when the read throws.
        /// </summary>
        public void OnRejectComment(string comment)
        {
            try
            {
                DataOptions dataOptions = new DataOptions(TaskID);
                if (IsSubmitByForm)
                {
                    DataUploadManager.Instance.Reject(context, TaskID, FormID, Period, AreaCode, EntityKey, comment);
                    if (dataOptions.GatherBeforeUpload)
                    {
                        GatherLog.SetUnGathered(context, TaskID, Period, AreaCode, EntityKey, new int[] { FormID });
                    }
                }
                else if (IsSubmitWholly)
                {
                    DataUploadManager.Instance.Reject(context, TaskID, 0, Period, AreaCode, EntityKey, comment);
                    if (dataOptions.GatherBeforeUpload)
                    {
                        GatherLog.SetUnGathered(context, TaskID, Period, AreaCode, EntityKey);
                    }
                }
                studio.CurFormEditor.LoadData();
                RolDataState state = RolDataState.Unknown;
                try
                {
                    state = DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey);
                }
                finally
                {
                    if (state == RolDataState.Rejected && studio.ToolBar != null && studio.ToolBar.AfterDataReject != null)
                    {
                        studio.ToolBar.AfterDataReject.Invoke(new object[] { TaskID, Period, AreaCode, EntityKey });
                    }
                }
                SendMessage(StaticName.Return + "成功！");
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Reads MaxKeepCheckResultsInMem and clamps it: values below 10 become 100 and values
        /// above 1000 become 1000. Example: 5 gives 100, 50 stays 50, and 5000 gives 1000.
        /// </summary>
        protected int MaxErrorCount
        {
            get
            {
                this._maxErrorCount = DataOptions.MaxKeepCheckResultsInMem;
                if (_maxErrorCount < 10)
                {
                    _maxErrorCount = 100;
                }
                if (_maxErrorCount > 1000)
                {
                    _maxErrorCount = 1000;
                }
                return _maxErrorCount;
            }
        }

        /// <summary>
        /// Collects the data link ids of every field the expression reads, in field order;
        /// duplicates are kept.
        /// </summary>
        private List<int> GetDataLinkIDs(ICollection<int> readFieldUIDs)
        {
            var simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            List<int> dataLinkIds = new List<int>(readFieldUIDs.Count);
            foreach (int fieldUID in readFieldUIDs)
            {
                List<int> linkIds = simpleAccess.GetDataLinkIdsByFieldUID(fieldUID);
                dataLinkIds.AddRange(linkIds);
            }
            return dataLinkIds;
        }

        /// <summary>
        /// Form id 0 marks inter-form formulas and gets a fixed title; other ids are looked up
        /// through the controller set in PlugIn.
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
        /// Writes the buffered error rows and empties the buffer so they are not written twice.
        /// </summary>
        private void WhriteCheckErrors()
        {
            CheckDataAccess.WriteCheckErrorInfo(_checkErrorInfors);
            _checkErrorInfors.Clear();
        }

        /// <summary>
        /// Called by the formula runner for each failed check. It throws TooManyError once
        /// MaxErrorCount errors are counted. Otherwise it builds the error record, buffers a stored
        /// row when a check writer exists, and records the formula once. It then sends the error
        /// with its explanation link to the task or form check view.
        /// </summary>
        public void LogCheckError(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            FormulaInfo formulaInfo = (FormulaInfo)((Expression)expression).ExtraInfo;
            // The cap test runs before anything is built, so with a cap of 100, errors 1 to 100
            // are shown and the 101st throws.
            if (_errorCount >= MaxErrorCount)
            {
                throw new TooManyError();
            }
            errorData = CheckErrorProcessBase.GetErrorData(context, currentDimValues, expression, errorData);
            errorData = HttpUtility.HtmlEncode(errorData);
            CheckErrorData errorInfo = new CheckErrorData();
            // Titles are numbered from 1, using the count from before this error.
            errorInfo.Title = formulaInfo.GetErrorTitle(_errorCount + 1);
            errorInfo.Kind = formulaInfo.CheckKind;
            errorInfo.Expression = formulaInfo.FmlCode + "：" + expression.Expression;
            errorInfo.Description = expression.Description;
            errorInfo.ContextData = errorData;
            errorInfo.GroupId = _dataAssist.GetFormInGroupFromCache(TaskID, formulaInfo.FormId);
            errorInfo.FormId = formulaInfo.FormId;
            errorInfo.RelatedDataLinks = GetDataLinkIDs(((Expression)expression).ReadFieldUIDs);
            errorInfo.DataKeyInfo = currentDimValues;
            // The row key joins the 序号 dimension value and the formula id with an underscore: 序号 3
            // and formula 42 give "3_42", and a missing 序号 gives "_42".
            errorInfo.RowKeyInfo = (currentDimValues["序号"] != null ? currentDimValues["序号"].ToString() : "") + "_" + formulaInfo.FmlId;
            if (_isAllCheck && errorInfo.FormId > 0)
            {
                FormDefine form = _formController.QueryFormById(errorInfo.FormId);
                errorInfo.Title = errorInfo.Title + string.Format("[{0}] {1}", form.Code, form.Title);
            }
            if (CheckDataAccess != null)
            {
                DataInputCommon.GetEntityFieldKey(context, TaskID, false);
                var checkErrorInfo = new CheckErrorInfoImpl(Guid.NewGuid(), _checkId, errorInfo.DataKeyInfo.ToString(), formulaInfo.FmlId, errorInfo.Expression, 0,
                    errorInfo.ContextData, expression.Description, EntityKey, expression.WildcardValue);
                _checkErrorInfors.Add(checkErrorInfo);
            }
            var checkFormulaInfo = new CheckFormulaInfoImpl(_checkId, formulaInfo.FmlId, formulaInfo.FormId, ReturnFormTitle(formulaInfo.FormId), formulaInfo.CheckKind);
            if (!_checkFormulaInfors.ContainsKey(checkFormulaInfo.FormulaId))
            {
                _checkFormulaInfors.Add(checkFormulaInfo.FormulaId, checkFormulaInfo);
            }
            // More than 30 buffered rows triggers a write, so rows reach storage in batches of 31.
            if (_checkErrorInfors.Count > 30)
            {
                WhriteCheckErrors();
            }
            string[] errorExplain = null;
            errorExplain = AppendErrorExplain(context, errorInfo.Title, formulaInfo.FmlId, currentDimValues, expression.WildcardValue);
            // AppendErrorExplain always returns two entries: [0] is the explanation HTML and [1]
            // is the title with the explain link. The error is therefore counted and shown here.
            if (errorExplain != null)
            {
                _errorCount++;
                errorInfo.Title = errorExplain[1];
                List<string> explains = new List<string>();
                explains.Add(errorExplain[0]);
                errorInfo.ErrorExplain = explains;
                string kind = _isAllCheck ? "TaskCheck" : "FormCheck";
                studio.InfoViewer.SendInformation(new Information(kind, errorInfo, true));
            }
        }

        /// <summary>
        /// Builds the saved error explanations for one formula, entity and wildcard value as HTML
        /// spans. It also builds a title with a PopErrorExplain link span that carries the formula
        /// id, the entity key text and the wildcard value.
        /// </summary>
        private string[] AppendErrorExplain(IContext context, string oldTitle, int fmlId, INameValueProvider entityKeyInfo, string wildcardNumInfo)
        {
            List<string> result = new List<string>();
            bool showAllUserExplain = CheckSysOption.IsShowAllUserErrorExplain;
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
            string entityFieldKey = DataInputCommon.GetEntityFieldKey(context, TaskID, false);
            Dictionary<string, CheckErrorExplainInfo> explains = checkDataAccess.GetErrorExplain(entityKeyInfo[entityFieldKey].ToString(), fmlId, entityKeyInfo.ToString(), wildcardNumInfo, showAllUserExplain);
            string explainHtml = "";
            bool hasCurrentUserExplain = false;
            string operation = "添加";
            int index = 0;
            foreach (CheckErrorExplainInfo explain in explains.Values)
            {
                if (explain != null)
                {
                    string cssClass = "othererror";
                    var user = Default.ActorManager.findUser(1, explain.UserCode);
                    string userTitle = user == null ? "未知用户" : user.Title;
                    if (user != null)
                    {
                        // Because && binds tighter than ||, an explanation counts as the current
                        // user's when it is the first one and by this user, or whenever other
                        // users' explanations are not shown. The first such explanation gets the
                        // defaulterror class, and the link switches from the add wording to the
                        // modify wording.
                        if (user.Key == Context.GetRolContext(context).UserID && index == 0 || !showAllUserExplain)
                        {
                            if (!hasCurrentUserExplain)
                            {
                                cssClass = "defaulterror";
                            }
                            hasCurrentUserExplain = true;
                            userTitle = "当前用户";
                            operation = "修改";
                        }
                    }
                    explainHtml = explainHtml + "<br/><span usercode='" + HttpUtility.HtmlEncode(explain.UserCode) + "' addtime='" + explain.AddTime.ToString("yyyy-MM-dd HH:mm:ss") + "' class='" + cssClass + "' >(" + HttpUtility.HtmlEncode(userTitle) + ")出错说明：" + HttpUtility.HtmlEncode(explain.ErrorDesc) + "</span>";
                }
                index++;
            }
            // With no explanation from the current user, an empty defaulterror span tagged with
            // the user name goes first.
            if (!hasCurrentUserExplain)
            {
                explainHtml = "<span usercode='" + HttpUtility.HtmlEncode(Context.GetRolContext(context).UserName) + "' addtime='' class='defaulterror' ></span>" + explainHtml;
            }
            string linkText = operation + "出错说明";
            result.Add(explainHtml);
            StringBuilder title = new StringBuilder(oldTitle);
            title.Append("   ");
            title.Append(string.Format("<span name='PopErrorExplain' style='margin-left:10px;' fmlId='{0}' entityKeyInfo='{1}' wildcardNumInfo='{2}' >", fmlId, entityKeyInfo.ToString(), wildcardNumInfo))
                .Append("<a href='javascript:void(0);' style='text-decoration:underline; color:Blue;' >").Append(HttpUtility.HtmlEncode(linkText)).Append("</a></span>");
            result.Add(title.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// Ends a check. It writes the entity summary, the remaining error rows and the formula
        /// summaries, then sets IsSubChecked so that CheckBeforeUpload accepts the check. The
        /// toolbar reports a capped, counted or clean result. SubCheckedHasError becomes true when
        /// any error was counted and false when none was; true sends the next upload to the options
        /// window.
        /// </summary>
        public void CheckFinished(IContext context)
        {
            //写检查统计数据
            if (CheckDataAccess != null)
            {
                var entityInfo = new CheckEntityInfoImpl(_checkId, EntityKey,
                    studio.EntitySelector.EntityTitle, "", _errorCount, 0, 0);
                CheckDataAccess.WriteCheckEntityInfo(context, TaskID, Period,
                    AreaCode, new List<ICheckEntityInfo> { entityInfo });
                WhriteCheckErrors();
                CheckDataAccess.WriteCheckFormulaInfo(_checkFormulaInfors.Values.ToList());
                _checkFormulaInfors.Clear();
            }

            studio.Services.UserData["IsSubChecked"] = true;
            if (_errorCount >= MaxErrorCount)
            {
                SendMessage(String.Format("审核已完成，审核信息太多，只显示前{0}条", MaxErrorCount));
            }
            else if (_errorCount > 0)
            {
                SendMessage(String.Format("审核已完成，共有审核信息{0}条", _errorCount));
            }
            else
            {
                //没有审核出任何问题
                var kind = _isAllCheck ? "TaskCheck" : "FormCheck";
                // With no errors the check view is emptied and closed, so older results do not
                // remain.
                studio.InfoViewer.SendInformation(new Information(kind, "", false));
                studio.InfoViewer.CloseView(kind);
                SendMessage("审核已完成，全部审核通过！");
                studio.Services.UserData["SubCheckedHasError"] = false;
            }
            if (_errorCount > 0)
            {
                studio.Services.UserData["SubCheckedHasError"] = true;
            }
        }

        /// <summary>
        /// Opens the upload options window for the current task, period, area and entity. HasError
        /// is always True, since both callers reach it only when SubCheckedHasError is set.
        /// </summary>
        private void PopUploadOption()
        {
            var openurl = String.Format("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/LTUploadOption.ascx?Domains={0}&TaskId={1}&Period={2}&AreaCode={3}&EntityKey={4}&HasError={5}",
                "['DataInput']", TaskID, Period, AreaCode, EntityKey, true);
            WebWindowDefine window = new WebWindowDefine(StaticName.Upload + "选项", openurl, true);
            window.Width = 500;
            window.Height = 350;
            studio.Services.OpenWindow(window);
        }

        /// <summary>
        /// Handles MsgUploadWithReject. When a task list is given, the chosen tasks are returned
        /// first, then the upload runs. Because StartUpload reports its own failure, _uploadFailed
        /// is checked to skip the combined success message.
        /// </summary>
        private void OnUploadWithReject(object sender, MsgUploadWithReject msg)
        {
            bool hasMutilTask = msg.TaskList != null;
            try
            {
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IList<string> strList = null;
                if (hasMutilTask)
                {
                    strList = BatchRejectTask(uploadPlugin, msg.TaskList);
                }
                StartUpload(msg.HasError, msg.Comment);
                if (_uploadFailed)
                {
                    return;
                }
                string mobileMsg = GetMobileMessage(strList);
                SendMessage(StaticName.Upload + "成功！" + (hasMutilTask && !string.IsNullOrEmpty(mobileMsg) ? ("<br/>所选任务" + StaticName.Return + "成功：<br/>" + mobileMsg) : ""));
            }
            catch (Exception ex)
            {
                SendMessage(StaticName.Upload + (hasMutilTask ? "并" + StaticName.Return + "所选任务" : "") + "失败！错误：" + ex.Message);
            }
        }

        #region 逐表上报
        /// <summary>
        /// Stores the task, period, area, entity and active form in Domain.UserState and opens the
        /// per-form operation window for the stored OperateType. The window title and URL take the
        /// operation label and the numeric UploadType. Callers must set OperateType first, or this
        /// throws.
        /// </summary>
        private void SubmitByForm()
        {
            Domain.UserState["TaskId"] = TaskID;
            Domain.UserState["Period"] = Period;
            Domain.UserState["AreaCode"] = AreaCode;
            Domain.UserState["EntityKey"] = EntityKey;
            Domain.UserState["PresentForm"] = FormID;
            //显示逐表上报界面
            if (!Domain.UserState.ContainsKey("OperateType"))
            {
                throw new Exception("获取操作类型时产生异常！");
            }

            string operatorTitle = OperateTitle(Domain.UserState["OperateType"].ToString());
            int state = Convert.ToInt32(UploadType);
            var window = new WebWindowDefine(string.Format("分表{0}", operatorTitle), string.Format("~/Modules/DataState/OperateUpload.ascx?OperateType={0}&UploadType={1}", Domain.UserState["OperateType"], state), true);
            window.Name = "OperateUploadForm";
            window.Width = 280;
            window.Height = 150;
            window.Buttons = "close";
            studio.Services.OpenWindow(window);
        }

        /// <summary>
        /// Maps Upload, Confirm and Reject to their labels; any other value gives an empty string.
        /// </summary>
        private string OperateTitle(string operateType)
        {
            string operatorTitle = string.Empty;
            switch (operateType)
            {
                case "Upload":
                    operatorTitle = StaticName.Upload;
                    break;
                case "Confirm":
                    operatorTitle = StaticName.Confirm;
                    break;
                case "Reject":
                    operatorTitle = StaticName.Return;
                    break;
            }
            return operatorTitle;
        }

        /// <summary>
        /// Parses form ids, dropping empty entries and "0"; null input, or nothing left, gives
        /// null. Example: ["12", "", "0", "7"] gives [12, 7], and ["0"] gives null. A non-numeric
        /// id throws FormatException.
        /// </summary>
        private int[] FormIdToInt(string[] formIds)
        {
            if (formIds == null)
            {
                return null;
            }
            List<int> res = new List<int>();
            foreach (string formId in formIds)
            {
                if (!string.IsNullOrEmpty(formId) && formId != "0")
                {
                    res.Add(int.Parse(formId));
                }
            }
            if (res.Count <= 0)
            {
                return null;
            }
            return res.ToArray();
        }

        //字符串表示的表单 是否可以操作共享表单
        private bool CanOperateSharedForms(string operateType)
        {
            // Upload is checked as task operation 2, and Confirm or Reject as 3; other operation
            // types are allowed without a check.
            int tmpOperType;
            switch (operateType)
            {
                case "Upload":
                    tmpOperType = 2;
                    break;
                case "Confirm":
                case "Reject":
                    tmpOperType = 3;
                    break;
                default:
                    return true;
            }
            return DataAuthority.GetAuthAssist(context).CanOperateTask(TaskID, tmpOperType);
        }

        /// <summary>
        /// Carries out the per-form operation chosen in the window. It reads the selected form ids
        /// and the operation from Domain.UserState, and refuses shared forms (task id 0) the user
        /// may not operate. It then uploads, confirms or returns. A selection consisting of the
        /// single id 0 means the whole entity; otherwise batch calls take the list.
        /// </summary>
        private void OnSubmitByForm(MSGComment msgComment)
        {
            try
            {
                if (!Domain.UserState.ContainsKey("SelectedFormIds") || !Domain.UserState.ContainsKey("OperateType"))
                {
                    throw new Exception("获取选中表单时产生异常！");
                }

                // int.Parse throws on a non-numeric id, and the catch below turns that into a
                // toolbar message.
                string[] formIds = Domain.UserState["SelectedFormIds"].ToString().Split(',');
                string operateType = Domain.UserState["OperateType"].ToString();
                if (formIds.Length == 0 || string.IsNullOrEmpty(operateType))
                {
                    return;
                }
                RolDataState currentState = RolDataState.Unknown;
                bool isRejectOptioanl = false;
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
                //判断一下上报的时候是否有共享表单，判断没有权限不允许
                List<int> lstFormIds = new List<int>();
                foreach (string formIdStr in formIds)
                {
                    var fm = _formController.QueryFormById(int.Parse(formIdStr));
                    if (fm != null && fm.TaskId == 0 && !CanOperateSharedForms(operateType))
                    {
                        string strOpTip = OperateTitle(operateType);
                        SendMessage("对不起您没有权限对共享表单进行" + ((!string.IsNullOrEmpty(strOpTip)) ? strOpTip : "此") + "操作！");
                        return;
                    }
                    lstFormIds.Add(int.Parse(formIdStr));
                }

                switch (operateType)
                {
                    case "Upload":
                        {
                            string comment;
                            // The preconditions use the parsed list, where id 0 is dropped, so a
                            // whole-entity selection is passed as null.
                            if (!CheckBeforeUpload(FormIdToInt(formIds), false, out comment))
                            {
                                SendMessage(comment);
                                return;
                            }
                            List<int> selectedFormIds = new List<int>();
                            foreach (string selectedFormId in formIds)
                            {
                                selectedFormIds.Add(int.Parse(selectedFormId));
                            }
                            bool hasSelectedForms = selectedFormIds.Count > 0 && selectedFormIds[0] != 0;
                            // The selected forms travel in the message so handlers check only
                            // those forms; the explained-error flag is stored for the upload
                            // below.
                            CheckBeforeUpload checkMsg = new CheckBeforeUpload();
                            checkMsg.FormIds = selectedFormIds;
                            studio.Services.SendMessage(checkMsg);
                            Domain.UserState["hasExplainedError"] = checkMsg.HasExplainedError.ToString();
                            if (checkMsg.HasNotExplainedError)
                            {
                                return;
                            }
                            if (checkMsg.HasExplainedError && !checkMsg.CanUploadIfExplained)
                            {
                                studio.ToolBar.SetMessage("上报失败，审核未通过，请修改有问题的数据，才能上报。");
                                return;
                            }
                            // currentState is the state the operation aims for. It drives the
                            // labels and the client tree, and is not read back from storage.
                            currentState = RolDataState.Uploaded;
                            CheckState checkState = msgComment.HasError ? CheckState.HaveError : CheckState.Valid;
                            if (lstFormIds.Count == 1 && lstFormIds[0] == 0)
                            {
                                DataUploadManager.Instance.Upload(context, TaskID, lstFormIds[0], Period, AreaCode, EntityKey, checkState, msgComment.Comment);
                                DataUploadManager.ExtendInstance.DeleteDataStateInformation(TaskID, Period, AreaCode, EntityKey, 0, 1);
                            }
                            else
                            {
                                DataUploadManager.Instance.UploadBatch(context, TaskID, lstFormIds, Period, AreaCode, EntityKey, msgComment.Comment, checkState);
                            }
                            // For a child task under plugin control, the gather log is removed for
                            // the selected forms, or for the whole entity when the selection is
                            // just 0.
                            if (uploadPlugin.CanUploadControl && uploadPlugin.ParentTask != TaskID && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
                            {
                                uploadPlugin.RemoveEntityGatherLog(TaskID, Period, AreaCode, EntityKey, hasSelectedForms ? selectedFormIds.ToArray() : null);
                            }
                            bool isTransfer = (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialMultiSchemeFinal
                                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.MultiSchemeFinal)
                                || (studio.Services.WorkingTask.RunOptions == TaskRunOptions.DifferentialFinal));
                            if (isTransfer)
                            {
                                DataMultiVerFactory.GetDataMultiVerServiceInstance().CreateDataVersionDirectly(TaskID, AreaCode, studio.EntitySelector.EntityKeys, context);
                                UpdateDataVerHtml(0);
                            }
                        }
                        break;
                    case "Confirm":
                        {
                            currentState = RolDataState.Confirmed;
                            if (lstFormIds.Count == 1 && lstFormIds[0] == 0)
                            {
                                DataUploadManager.Instance.Confirm(context, TaskID, lstFormIds[0], Period, AreaCode, EntityKey, msgComment.Comment);
                            }
                            else
                            {
                                DataUploadManager.Instance.ConfirmBatch(context, TaskID, lstFormIds, Period, AreaCode, EntityKey, msgComment.Comment);
                            }
                        }
                        break;
                    case "Reject":
                        {
                            currentState = RolDataState.Rejected;
                            // MobileMsg gets a new empty list before the return starts.
                            uploadPlugin.MobileMsg = new List<string>();
                            if (uploadPlugin.CanUploadControl && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
                            {
                                try
                                {

                                    if (msgComment.TaskList != null)
                                    {
                                        BatchRejectTask(uploadPlugin, msgComment.TaskList);
                                    }
                                    else
                                    {
                                        uploadPlugin.SendBackChildEntity(TaskID, Period, AreaCode, EntityKey, msgComment.Comment, FormIdToInt(formIds));
                                    }
                                    // isRejectOptioanl is set on both success and failure, because
                                    // both paths report their own message and the generic messages
                                    // below must not add another.
                                    isRejectOptioanl = true;
                                    string message = uploadPlugin.MobileSendInfo();
                                    SendMessage(StaticName.Return + "成功！<br/>" + message);
                                    AfterEntityReject();
                                }
                                catch (Exception ex)
                                {
                                    isRejectOptioanl = true;
                                    SendMessage(StaticName.Return + "失败！" + ex.Message);
                                }
                            }
                            else
                            {
                                // Without plugin control, the return goes through
                                // DataUploadManager, and with GatherBeforeUpload the returned
                                // forms are marked ungathered.
                                if (lstFormIds.Count == 1 && lstFormIds[0] == 0)
                                {
                                    DataUploadManager.Instance.Reject(context, TaskID, lstFormIds[0], Period, AreaCode, EntityKey, msgComment.Comment);
                                }
                                else
                                {
                                    DataUploadManager.Instance.RejectBatch(context, TaskID, lstFormIds, Period, AreaCode, EntityKey, msgComment.Comment);
                                }

                                DataOptions dataOptions = new DataOptions(TaskID);
                                if (dataOptions.GatherBeforeUpload)
                                {
                                    GatherLog.SetUnGathered(context, TaskID, Period,
                                                          AreaCode, EntityKey, lstFormIds.ToArray());
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                UpdateButtonState(currentState, msgComment.Comment);
                string postOpEntityKeyText = OperateTitle(operateType);
                if (!isRejectOptioanl)
                {
                    // A real form selection reports the number of forms and pushes only a Rejected
                    // state to the client tree; a whole-entity selection always pushes the new
                    // state.
                    if (formIds[0] != "0")
                    {
                        if (currentState == RolDataState.Rejected)
                        {
                            SendMessageToClientEntityTree((int)currentState);
                        }
                        SendMessage("成功" + postOpEntityKeyText + formIds.Length + " 张表单");
                    }
                    else
                    {
                        SendMessageToClientEntityTree((int)currentState);
                        SendMessage("单位" + postOpEntityKeyText + "成功");
                    }
                }
            }
            catch (Exception ex)
            {
                SendMessage(ex.Message);
            }
            // This refresh runs after normal completion or a caught exception, but the early
            // returns inside the try skip it.
            studio.ToolBar.OnToolBarRefresh.Invoke(new object[0]);
            RefreshButtonState();
            studio.CurFormEditor.LoadData();
        }

        /// <summary>
        /// Applies the form read-only rules, then writes the state label and comment for the four
        /// known states; other states change neither. The status text is refreshed last.
        /// </summary>
        private void UpdateButtonState(RolDataState state, string postilContent)
        {
            base.DealFormReadOnly();
            switch (state)
            {
                case RolDataState.Unknown:
                    studio.ToolBar.UpdateItemData("CurrentState", "未" + StaticName.Upload);
                    studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.Uploaded:
                    studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Upload);
                    studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.Confirmed:
                    studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Confirm);
                    studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                case RolDataState.Rejected:
                    studio.ToolBar.UpdateItemData("CurrentState", "已" + StaticName.Return);
                    studio.ToolBar.UpdateItemData("Comment", postilContent);
                    break;
                default:
                    break;
            }

            //这里因为数据回填的时候自动载入会导致状态不对，要重设一下状态为当前选择状态
            studio.Services.RefreshStatus(GetStatuTxt());
        }

        /// <summary>
        /// Counts forms by state and builds a clickable status link whose stateInfoDetail attribute
        /// holds all four counts. With UploadType None, all forms uploaded, or all forms confirmed,
        /// shortens the visible text to one label. Otherwise the text lists each non-zero count and
        /// then the total. Example: 2 not uploaded and 3 uploaded of 5 show two count segments and
        /// a total of 5. No forms gives an empty string.
        /// </summary>
        private string GetFormUploadStateInfo()
        {
            var returnForms = GetShowFormUploadStateList();
            if (returnForms == null || returnForms.Count == 0)
            {
                return string.Empty;
            }

            int statusNotUploadCount = 0;
            int statusUploadedCount = 0;
            int statusConfirmedCount = 0;
            int statusRejectdCount = 0;

            foreach (var stateItem in returnForms)
            {
                switch (stateItem)
                {
                    case RolDataState.Unknown:
                        statusNotUploadCount++;
                        break;
                    case RolDataState.Uploaded:
                        statusUploadedCount++;
                        break;
                    case RolDataState.Confirmed:
                        statusConfirmedCount++;
                        break;
                    case RolDataState.Rejected:
                        statusRejectdCount++;
                        break;
                    default:break;
                }
            }

            string stateInfoDetail = "未" + StaticName.Upload + "表单：" + statusNotUploadCount + "，已" + StaticName.Upload + "表单：" + statusUploadedCount + "，已" + StaticName.Confirm + "表单：" + statusConfirmedCount + "，被" + StaticName.Return + "表单：" + statusRejectdCount + "。";

            string clickEvent = "<a id=\"dataInputDataState\" onclick=\"window.showDataStateDiv();\" style=\"color:#f9fb6e;text-decoration: underline;cursor: pointer;\"";
            if (UploadType == UploadFlowJudger.UploadFlowType.None)
            {
                if (returnForms.Count == statusUploadedCount)
                {
                    return string.Format("{0} stateInfoDetail=\"{1}\">已" + StaticName.Upload + "</a>", clickEvent, stateInfoDetail);
                }

                if (returnForms.Count == statusConfirmedCount)
                {
                    return string.Format("{0} stateInfoDetail=\"{1}\">已" + StaticName.Confirm + "</a>", clickEvent, stateInfoDetail);
                }
            }
            string stateValue = "";
            if (statusNotUploadCount > 0)
            {
                stateValue += "未" + StaticName.Upload + System.Convert.ToString(statusNotUploadCount) + " ";
            }
            if (statusUploadedCount > 0)
            {
                stateValue += "已" + StaticName.Upload + System.Convert.ToString(statusUploadedCount) + " ";
            }
            if (statusConfirmedCount > 0)
            {
                stateValue += "已" + StaticName.Confirm + System.Convert.ToString(statusConfirmedCount) + " ";
            }
            if (statusRejectdCount > 0)
            {
                stateValue += "被" + StaticName.Return + System.Convert.ToString(statusRejectdCount) + " ";
            }
            stateValue += "总共" + returnForms.Count;
            return string.Format("{0} stateInfoDetail=\"{1}\">{2}</a>", clickEvent, stateInfoDetail, stateValue);
        }

        /// <summary>
        /// Takes the forms this user may operate under the active conditions and drops ids of 0 or
        /// less, walking backwards so RemoveAt does not skip items. It then returns their states.
        /// </summary>
        private List<RolDataState> GetShowFormUploadStateList()
        {
            List<int> forms = DataInputCommon.GetCanOperFormsByActiveCond(context, DataKeyInfo, AreaCode, TaskID, 0, base.FormSelectorProvider.FormHidden);

            for (int i = forms.Count - 1; i >= 0; i--)
            {
                if (forms[i] <= 0) forms.RemoveAt(i);
            }
            int[] convertedForms = forms.ToArray();
            List<RolDataState> allStates = DataUploadManager.Instance.GetFormsState(TaskID, Period, AreaCode, EntityKey, convertedForms);
            return allStates;
        }

        #endregion 逐表上报

        #region 多选重报
        /// <summary>
        /// Joins the messages with a line break after each one; null or empty input gives an empty
        /// string.
        /// </summary>
        private string GetMobileMessage(IList<string> mobileSendInfor)
        {
            string infor = string.Empty;
            if (mobileSendInfor != null && mobileSendInfor.Count > 0)
            {
                for (int i = 0; i < mobileSendInfor.Count; i++)
                {
                    infor = infor + mobileSendInfor[i] + "<br/>";
                }
            }
            return infor;
        }

        /// <summary>
        /// Key 0 of TaskList lists tasks returned through SendBackChildTask, and key 1 lists tasks
        /// returned through SendBackChildEntityTask. Each inner entry maps a task id to the string
        /// passed along with it, and other keys are ignored. The plugin's collected messages are
        /// returned.
        /// </summary>
        private IList<string> BatchRejectTask(IUploadPlugin uploadPlugin, IDictionary<int, IDictionary<int, string>> TaskList)
        {
            foreach (int objKey in TaskList.Keys)
            {
                if (objKey == 0)
                {
                    foreach (int key in TaskList[0].Keys)
                    {
                        uploadPlugin.SendBackChildTask(key, Period, AreaCode, EntityKey, null, uploadPlugin.ParentTask, TaskList[objKey][key], Forms);
                    }
                }
                if (objKey == 1)
                {
                    foreach (int key in TaskList[1].Keys)
                    {

                        uploadPlugin.SendBackChildEntityTask(key, Period, AreaCode, EntityKey, TaskList[objKey][key], Forms);
                    }
                }
            }
            return uploadPlugin.MobileMsg;
        }
        #endregion 多选重报

        /// <summary>
        /// Recomputes the buttons and restores editability unless the form is read-only by its own
        /// rules. It pushes Rejected to the client tree when the entity state reads so.
        /// </summary>
        private void AfterEntityReject()
        {
            SetButtonState();
            studio.CurFormEditor.ChangeDataWritable(this, !base.FormSelectorProvider.IsCurFormReadOnly);
            if (DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey) == RolDataState.Rejected)
            {
                SendMessageToClientEntityTree((int)RolDataState.Rejected);
            }
        }

        /// <summary>
        /// Every toolbar message also refreshes the status text and closes the comment views, so
        /// open comments are not left showing an older state.
        /// </summary>
        private void SendMessage(string msg)
        {
            studio.ToolBar.SetMessage(msg);
            studio.Services.RefreshStatus(GetStatuTxt());
            CloseAllCommentViews();
        }

        /// <summary>
        /// Pushes a state to the client's DataInput domain as a script message together with the
        /// current entity key; the value 16 is sent as 8 and all others unchanged.
        /// </summary>
        private void SendMessageToClientEntityTree(int state)
        {
            if (state == 16)
            {
                state = 8;
            }
            string jsstr = string.Empty;
            jsstr += "CaltaFen.UI.Runtime.ModelEngine.getDomain('DataInput').sendMessage('msg_datainput_statechanged', null,{State:";
            jsstr += state;
            jsstr += ", EntityKeys:['";
            jsstr += EntityKey;
            jsstr += "']});";
            studio.Services.EvalScript(jsstr);
        }

        private void CloseAllCommentViews()
        {
            studio.InfoViewer.CloseView("ViewComment_Uploaded");
            studio.InfoViewer.CloseView("ViewComment_Rejected");
            studio.InfoViewer.CloseView("ViewComment_Confirmed");
            studio.InfoViewer.CloseView("Upload_Explain");
            studio.InfoViewer.CloseView("Reject_Explain");
            studio.InfoViewer.CloseView("Confirm_Explain");
        }

        /// <summary>
        /// Builds the status bar text from the entity title, the last sync time for child-server
        /// entities, and the data state. It also has side effects: it sets the comment button for
        /// the state and pushes any known entity state to the client tree.
        /// </summary>
        private string GetStatuTxt()
        {
            RolDataState state;
            RolDataState entityState = RolDataState.Unknown;
            if (!string.IsNullOrEmpty(EntityKey))
            {
                entityState = DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey);
            }
            string stateText = string.Empty;
            bool canViewComment = true;
            bool isRescriptumTask = FinalAccountsFactory.GetServiceForFinalAccounts().IsRescriptumTask(TaskID);
            // Comment viewing is off for workflow tasks, tasks for which IsRescriptumTask is true,
            // and survey tasks.
            if (studio.Services.IsSupportWorkflow || isRescriptumTask || SurveyFormHelper.IsSurveyTaskDefine(studio.Services.WorkingTask.ID))
            {
                canViewComment = false;
            }
            UploadFlowJudger.UploadFlowType currentUploadType = GetUploadType(TaskID, Period, EntityKey);
            // Any mode except ByEntity reads the active form's state; ByEntity uses the entity
            // state.
            if (currentUploadType != UploadFlowJudger.UploadFlowType.ByEntity)
            {
                state = DataUploadManager.Instance.GetCurrentState(TaskID, FormID, Period, AreaCode, EntityKey);
            }
            else
            {
                state = entityState;
            }
            switch (state)
            {
                case RolDataState.Unknown:
                    stateText = "未" + StaticName.Upload;
                    studio.ToolBar.UpdateItemState("DataInput_ViewComment", false, false);
                    break;
                case RolDataState.Uploaded:
                    stateText = "已" + StaticName.Upload;
                    // Upload comments can be viewed only when DataReportExplain is set.
                    canViewComment = canViewComment && DataOptions.DataReportExplain;
                    studio.ToolBar.UpdateItemState("DataInput_ViewComment", canViewComment, canViewComment);
                    studio.ToolBar.UpdateItemTitle("DataInput_ViewComment", StaticName.Upload + "说明");
                    break;
                case RolDataState.Confirmed:
                    stateText = "已" + StaticName.Confirm;
                    studio.ToolBar.UpdateItemState("DataInput_ViewComment", canViewComment, canViewComment);
                    studio.ToolBar.UpdateItemTitle("DataInput_ViewComment", StaticName.Confirm + "说明");
                    break;
                case RolDataState.Rejected:
                case RolDataState.PartialRejected:
                    stateText = "已" + StaticName.Return;
                    studio.ToolBar.UpdateItemState("DataInput_ViewComment", canViewComment, canViewComment);
                    studio.ToolBar.UpdateItemTitle("DataInput_ViewComment", StaticName.Return + "说明");
                    break;
                default:
                    break;
            }
            if (entityState != RolDataState.Unknown)
            {
                SendMessageToClientEntityTree((int)entityState);
            }
            // Form mode replaces the state text with the per-form summary link, and RunOptions
            // None clears it.
            if (IsSubmitByForm)
            {
                stateText = GetFormUploadStateInfo();
            }
            if (studio.Services.WorkingTask.RunOptions == TaskRunOptions.None)
            {
                stateText = string.Empty;
            }
            bool allowMultiStageDeploy = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy;
            string synTimeText = string.Empty;
            int serverId = (int)studio.EntitySelector.EntityData["Server"];
            object rootEntity = null;
            studio.EntitySelector.EntityData.TryGetValue("RootEntity", out rootEntity);
            // The last upward sync time is shown only with multi-stage deployment, a child server,
            // a task and a period; a MinValue time means none is recorded.
            if (allowMultiStageDeploy && MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(serverId) && TaskID > 0 && !string.IsNullOrEmpty(Period))
            {
                DateTime lastSynTime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(TaskID, Period, SynDirection.Up, SynchType.TaskData, rootEntity == null ? null : rootEntity.ToString());
                if (lastSynTime != DateTime.MinValue)
                {
                    synTimeText = string.Format("最近同步时间：{0}", lastSynTime.ToString());
                }
            }
            string entityTitle = studio.EntitySelector.EntityTitle;
            // In ByForm mode the entity's own state is appended to its title.
            if (UploadType == UploadFlowJudger.UploadFlowType.ByForm && !string.IsNullOrEmpty(entityTitle))
            {
                switch (entityState)
                {
                    case RolDataState.Unknown:
                        entityTitle = entityTitle + "  未" + StaticName.Upload;
                        break;
                    case RolDataState.Uploaded:
                        entityTitle = entityTitle + "  已" + StaticName.Upload;
                        break;
                    case RolDataState.Confirmed:
                        entityTitle = entityTitle + "  已" + StaticName.Confirm;
                        break;
                    case RolDataState.Rejected:
                        entityTitle = entityTitle + "  已" + StaticName.Return;
                        break;
                    default:
                        break;
                }
            }
            // The title part always appears; the sync time and state parts are left out, with
            // their leading space, when empty.
            return string.Format("{0}{1}{2}", " 单位名称：" + entityTitle, string.IsNullOrEmpty(synTimeText) ? string.Empty : " " + synTimeText,
                string.IsNullOrEmpty(stateText) ? string.Empty : " 数据状态：" + stateText);
        }

        /// <summary>
        /// Sets state to the entity state and returns the stored comment of the active form or of
        /// the whole entity (form 0), with a placeholder word when it is empty.
        /// </summary>
        private string GetComment(out RolDataState state, bool isEntityComment)
        {
            string comment = string.Empty;
            state = DataUploadManager.Instance.GetCurrentState(TaskID, Period, AreaCode, EntityKey);
            if (!isEntityComment)
            {
                DataUploadManager.Instance.GetCurrentState(TaskID, FormID, Period, AreaCode, EntityKey, out comment);
            }
            else
            {
                DataUploadManager.Instance.GetCurrentState(TaskID, 0, Period, AreaCode, EntityKey, out comment);
            }
            return !string.IsNullOrEmpty(comment) ? comment : "无";
        }

        protected void OnViewComment(string name)
        {
            ViewComments(false);
        }

        private void OnViewAllComment(string name)
        {
            ViewComments(true);
        }

        /// <summary>
        /// Closes the explain views and maps the active form's state to an explain type: Upload,
        /// Reject, Confirm or Unknown. It then shows either that state's comments or all comments.
        /// </summary>
        public void ViewComments(bool ViewAllComments)
        {
            studio.InfoViewer.CloseView("Upload_Explain");
            studio.InfoViewer.CloseView("Reject_Explain");
            studio.InfoViewer.CloseView("Confirm_Explain");

            var curState = DataUploadManager.Instance.GetCurrentState(TaskID, FormID, Period, AreaCode, EntityKey);
            string type = "";
            switch (curState)
            {
                case RolDataState.Uploaded:
                    type = "Upload";
                    break;
                case RolDataState.Rejected:
                    type = "Reject";
                    break;
                case RolDataState.Confirmed:
                    type = "Confirm";
                    break;
                default:
                    type = "Unknown";
                    break;
            }
            //启用全部说明查看，把Curstate传为-1
            ShowExplain(ViewAllComments ? (RolDataState)(-1) : curState, type);
        }

        /// <summary>
        /// 弹出查看任务上报状态弹出框
        /// </summary>
        /// <param name="name"></param>
        public void OnViewTaskUploadState(string name)
        {
            // Opens the status window with the task, period, area, entity and domain id in its
            // URL; the title says form or task depending on the upload mode.
            string url = string.Format("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/ViewTaskUploadState.ascx?TaskId={0}&Period={1}&DataAreaCode={2}&EntityKey={3}&Domains={4}",
                this.TaskID, this.Period, this.AreaCode, this.EntityKey, this.Domain.Id);
            WebWindowDefine window = new WebWindowDefine("查看" + (IsSubmitByForm ? "表单" : "任务") + StaticName.Upload + "状态", url, true);
            window.Width = 800;
            window.Height = 450;
            window.Buttons = "close";

            studio.Services.OpenWindow(window);
        }

        /// <summary>
        /// Entry point for answers from the comment windows. In form mode every answer goes to
        /// OnSubmitByForm whatever its type. Otherwise the type selects confirm, upload with the
        /// given error flag, the UploadOrg path, or a return; an unknown type shows a parameter
        /// error.
        /// </summary>
        protected void OnComment(object sender, MSGComment msg)
        {
            if (IsSubmitByForm)
            {
                OnSubmitByForm(msg);
            }
            else if (msg.CommentType == CommentType_Confirm)
            {
                OnConfirmComment(msg.Comment);
            }
            else if (msg.CommentType == CommentType_Upload)
            {
                StartUpload(msg.HasError, msg.Comment);
            }
            else if (msg.CommentType == "DataUpLoadPlugin_Uploadorg")
            {
                UploadOrg(msg.Comment);
            }
            else if (msg.CommentType == CommentType_Reject)
            {
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(context);
                IDictionary<string, string> tasks = uploadPlugin.GetNonInFlowTasks();
                uploadPlugin.MobileMsg = new List<string>();
                // Under plugin control, the return goes through the upload plugin, either for the
                // chosen tasks or for the child entity. A failure is reported and stops before the
                // button refresh. Without plugin control, OnRejectComment does the return.
                if (uploadPlugin.CanUploadControl && !tasks.ContainsKey(studio.Services.WorkingTask.TaskSign))
                {
                    try
                    {

                        if (msg.TaskList != null)
                        {
                            BatchRejectTask(uploadPlugin, msg.TaskList);
                        }
                        else
                        {
                            uploadPlugin.SendBackChildEntity(TaskID, Period, AreaCode, EntityKey, msg.Comment, Forms);
                        }

                    }
                    catch (Exception ex)
                    {
                        SendMessage(StaticName.Return + "失败！" + ex.Message);
                        return;
                    }
                    string message = uploadPlugin.MobileSendInfo();
                    SendMessage(StaticName.Return + "成功！<br/>" + message);
                }
                else
                {
                    this.OnRejectComment(msg.Comment);
                }
                // The buttons, editability and client tree are updated, and the toolbar refresh is
                // raised after either kind of return.
                AfterEntityReject();
                studio.ToolBar.OnToolBarRefresh.Invoke(new object[0]);
            }
            else
            {
                SendMessage("确认参数错误！");
            }
        }

        /// <summary>
        /// Rebuilds the data version selector HTML with the given version preselected (every call
        /// here passes 0); nothing happens when no entity keys are available.
        /// </summary>
        private void UpdateDataVerHtml(int defaultDataVerId)
        {
            if (this.DataKeyInfo == null) return;

            var html = DataMultiVerUtil.GetDataVerOptionHtml(TaskID, AreaCode, DataKeyInfo, defaultDataVerId);
            studio.ToolBar.UpdateItemData("DataInput_DataVersion", html);
        }
    }
}
