/*
 * Runs the formula checks for the entity and forms selected in a data-entry studio, then turns
 * each reported error into a titled entry, grouped by form and by formula order, for the info
 * viewer and the toolbar. FormulaCheck is the entry point: it sets the per-run flags, chooses a
 * single-form or task-wide run, seeds _errorCache, executes a SyncCheck and then hands every
 * formula error of the current entity to LogCheckError. LogCheckError builds the entry, adds the
 * error-explanation markup, files it under _errorCache[formId][order] and updates the counters
 * behind the public explanation and upload properties. IsCheckOnly and IsGettingAllCheckResult
 * must be set before FormulaCheck, and the result properties are read after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using com.miletra.authority.actors;
using static com.miletra.authority.Integration;
using com.miletra.expression.common;
using CaltaFen.Library.Script;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression.Functions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Model;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.DataInput
{
    public sealed class FormulaRunUtil
    {
        /// <summary>
        /// Key of the bucket that holds system-formula errors; InitCheckFormParam seeds an empty
        /// list under it for every form it registers, and LogCheckError files errors of system
        /// formulas there instead of under a formula Order.
        /// </summary>
        private const string systemFormulaTag = "-1";
        /// <summary>
        /// Overwritten on every read of MaxErrorCount, so it only holds the clamped option value
        /// from the last read.
        /// </summary>
        private int _maxErrorCount; //最大错误数
        private bool _runErrorCheck = true;
        private bool _runWarnningCheck = true;
        private bool _runInfoCheck = true;
        private string _entityKey;
        private ISimpleAccess _simpleAccess;
        /// <summary>
        /// Filled by LocateWarningCheckErrorCell; when several errors touch the same data link, the
        /// first warning level recorded for it is kept.
        /// </summary>
        private Dictionary<int, int> _warningCheckDataLinks;//key=指标ID，value=预警级别
        /// <summary>
        /// Set by JudgeIsRunAll. It selects the error processor, how _errorCache is seeded, whether
        /// errors outside the current dimensions are kept, the log text and the info tab name
        /// ("TaskCheck" or "FormCheck").
        /// </summary>
        private bool _isRunAll;
        /// <summary>
        /// Counts errors that received explanation markup in LogCheckError; CheckFinished uses it
        /// for the summary message, and GetCheckErrorData copies its value before the increment
        /// into ErrorIndex.
        /// </summary>
        private int _checkErrorCount; //审核错误总数
        /// <summary>
        /// Form id, then Order key (or systemFormulaTag), then the errors of that formula order; a
        /// form must be seeded by InitCheckFormParam before LogCheckError can file errors under it.
        /// </summary>
        private Dictionary<int, SortedList<string, List<CheckErrorData>>> _errorCache;
        /// <summary>
        /// Per form id, entries of the form "dimValues|formulaId" that FormulaCheck hands to the
        /// current form editor as "CheckErrorRowKey".
        /// </summary>
        private Dictionary<int, IList<string>> _checkErrorRowKeys;
        /// <summary>
        /// Counts errors without any explanation; TooManyError forces it to 9999 so
        /// HasNotExplainedError reports true.
        /// </summary>
        private int _notExplainedErrorCount;
        private bool _hasExplainError; //true表示已经有写错误说明
        /// <summary>
        /// Shared across errors: CanMakeUploadFailedByExplain recomputes it only for formulas that
        /// are not ForceSubmit, so a ForceSubmit error keeps the value set by the previous error.
        /// </summary>
        private bool _canUploadIfExplained;
        private bool _hasSubmitErrorWithExplained;
        /// <summary>
        /// Copied onto each CheckErrorData; it equals _canUploadIfExplained except that it is
        /// forced to false for ForceSubmit formulas.
        /// </summary>
        private bool _canNotUploadJustCausedByNoExplain;

        /// <summary>
        /// Both dependencies are required; a null studio or context raises ArgumentNullException
        /// before anything is stored.
        /// </summary>
        public FormulaRunUtil(IPluggableFormStudio studio, IContext context)
        {
            if (studio == null)
            {
                throw new ArgumentNullException("studio");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            Studio = studio;
            Context = context;
        }

        private IPluggableFormStudio Studio { get; set; }

        private IContext Context { get; set; }

        /// <summary>
        /// Defaults to true together with the other two flags, and only InitCheckTypeParams changes
        /// them; they are passed straight into the SyncCheck.
        /// </summary>
        private bool RunErrorCheck
        {
            set { _runErrorCheck = value; }
            get { return _runErrorCheck; }
        }

        private bool RunWarnningCheck
        {
            set { _runWarnningCheck = value; }
            get { return _runWarnningCheck; }
        }

        private bool RunInfoCheck
        {
            set { _runInfoCheck = value; }
            get { return _runInfoCheck; }
        }

        private bool IsWarningCheck { get; set; }

        private bool IsCheckOnDataLoad { get; set; }

        private bool IsWorkFlow { get; set; }

        private FormulaCheckKind WorkFlowCheckKind { get; set; }

        /// <summary>
        /// 审核公式过多时，最大审核个数。
        /// </summary>
        private int MaxErrorCount
        {
            // The option is clamped first: values below 10 become 100, not 10, and values above
            // 1000 become 1000. Each request time then multiplies the limit by ten, e.g. option 5
            // gives 100, and with 2 request times the result is 100 × 10 × 10 = 10000.
            get
            {
                _maxErrorCount = DataOptions.MaxKeepCheckResultsInMem;
                if (_maxErrorCount < 10)
                {
                    _maxErrorCount = 100;
                }
                if (_maxErrorCount > 1000)
                {
                    _maxErrorCount = 1000;
                }

                int reqTimes = Studio.InfoViewer.GetRequestTimes();
                if (reqTimes > 0)
                {
                    int maxCount = _maxErrorCount;
                    while (reqTimes > 0)
                    {
                        maxCount *= 10;
                        reqTimes--;
                    }
                    return maxCount;
                }
                return _maxErrorCount;
            }
        }

        /// <summary>
        /// Read live from the working task on every access; both InitCheckTypeParams and the ignore
        /// test in LogCheckError depend on it.
        /// </summary>
        private TaskSubmitCheckLevel TaskSubmitCheckLevel
        {
            get { return Studio.Services.WorkingTask.SubmitCheckLevel; }
        }

        private int TaskId
        {
            get { return Studio.Services.WorkingTask.ID; }
        }

        private string TaskTitle
        {
            get { return Studio.Services.WorkingTask.Title; }
        }

        private string Period
        {
            get { return Studio.Services.WorkPeriod; }
        }

        private string DataArea
        {
            get { return Studio.Services.DataAreaCode; }
        }

        /// <summary>
        /// 单位Key
        /// </summary>
        private string EntityKey
        {
            // The key is looked up in the entity selector under the task's entity dimension name
            // and cached. If that dimension has no key, the field stays null and the lookup
            // repeats on the next read; a missing selector or key collection throws
            // ArgumentException.
            get
            {
                if (string.IsNullOrEmpty(_entityKey))
                {
                    string entityDimension = DataInputCommon.GetEntityDimName(Context, Studio.Services.WorkingTask.ID, false);
                    if (Studio.EntitySelector == null || Studio.EntitySelector.EntityKeys == null)
                    {
                        throw new ArgumentException("获取单位出错！");
                    }

                    if (Studio.EntitySelector.EntityKeys[entityDimension] != null)
                    {
                        _entityKey = Studio.EntitySelector.EntityKeys[entityDimension].ToString();
                    }
                }
                return _entityKey;
            }
        }

        private string EntityTitle
        {
            get { return Studio.EntitySelector != null ? Studio.EntitySelector.EntityTitle : null; }
        }

        /// <summary>
        /// Returns null when the studio's model domain is not a ModelDomain; otherwise the provider
        /// registered as "FormSelector", which supplies hidden forms and the multi-dimension
        /// selection.
        /// </summary>
        private IFormSelectorProvider FormSelectorProvider
        {
            get
            {
                ModelDomain modelDomain = Studio.Services.ModelDomain as ModelDomain;
                if (modelDomain == null)
                {
                    return null;
                }
                IFormSelectorProvider provider = modelDomain.GetProvider<IFormSelectorProvider>("FormSelector");
                return provider;
            }
        }

        /// <summary>
        /// A new factory instance is created on each read; callers use the controller only to look
        /// up form definitions by id.
        /// </summary>
        private IRunTimeViewController RunTimeViewCtrl
        {
            get { return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController(); }
        }

        private IFormulaDefinitionsController FormulaDefCtrl
        {
            get
            {
                return FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            }
        }

        /// <summary>
        /// Created on first use and reused for the life of this instance.
        /// </summary>
        private ISimpleAccess SimpleAccess
        {
            get { return _simpleAccess ?? (_simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context)); }
        }

        /// <summary>
        /// 审核返回值
        /// </summary>
        public CheckResultInfo CheckResultInfo { get; private set; }

        /// <summary>
        /// Returns null before any check has seeded _errorCache. Each entry becomes title,
        /// expression, description and context data on separate lines plus a blank line, and the
        /// regex drops markup tags, including an unterminated one at the end, so a title
        /// "A&lt;b&gt;B&lt;/b&gt;" becomes "AB".
        /// </summary>
        public string CheckResultStr
        {
            get
            {
                if (_errorCache == null)
                {
                    return null;
                }

                StringBuilder result = new StringBuilder(_errorCache.Values.Count);
                foreach (int formId in _errorCache.Keys)
                {
                    foreach (string key in _errorCache[formId].Keys)
                    {
                        foreach (CheckErrorData checkErrorData in _errorCache[formId][key])
                        {
                            string title = System.Text.RegularExpressions.Regex.Replace(checkErrorData.Title, "<[^>]*(>|$)", string.Empty);
                            result.Append(string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n\r\n", title, checkErrorData.Expression, checkErrorData.Description, checkErrorData.ContextData));
                        }
                    }
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// 返回审核小计的数据。
        /// </summary>
        public List<CheckErrorData> CheckErrorDatas
        {
            get
            {
                if (_errorCache == null)
                {
                    return null;
                }

                List<CheckErrorData> checkErrorDataList = new List<CheckErrorData>();
                int checkIndex = 0;
                foreach (int formId in _errorCache.Keys)
                {
                    foreach (string key in _errorCache[formId].Keys)
                    {
                        foreach (CheckErrorData checkErrorData in _errorCache[formId][key])
                        {
                            checkIndex++;
                            checkErrorData.Title = "【" + checkIndex + "】" + checkErrorData.Title;
                            checkErrorData.ContextData = HttpUtility.HtmlDecode(checkErrorData.ContextData);
                            checkErrorDataList.Add(checkErrorData);
                        }
                    }
                }
                return checkErrorDataList;
            }
        }

        /// <summary>
        /// 是否有没有写错误说明的审核。
        /// </summary>
        public bool HasNotExplainedError
        {
            // Also true after a TooManyError run, because that path sets the counter to 9999.
            get { return _notExplainedErrorCount > 0; }
        }

        /// <summary>
        /// 是否允许有错误说明的公式错误。
        /// </summary>
        public bool CanUploadIfExplained
        {
            get { return _canUploadIfExplained; }
        }

        /// <summary>
        /// 是否有可允许有错误说明的公式错误。
        /// </summary>
        public bool HasExplainedError
        {
            get { return _hasExplainError; }
        }

        /// <summary>
        /// 是否没有写错误说明，并阻止上报。
        /// </summary>
        public bool HasCanNotUploadWithExplainedError
        {
            // Set by CanMakeUploadFailedByExplain when an explained error belongs to a ForceSubmit
            // formula, which blocks the upload even though it has an explanation.
            get { return _hasSubmitErrorWithExplained; }
        }

        /// <summary>
        /// Created on first access, so callers get an empty dictionary instead of null when no
        /// warning check has run.
        /// </summary>
        public Dictionary<int, int> WarningCheckDataLinks
        {
            get
            {
                if (_warningCheckDataLinks == null)
                {
                    _warningCheckDataLinks = new Dictionary<int, int>();
                }
                return _warningCheckDataLinks;
            }
        }

        /// <summary>
        /// When true, FormulaCheck returns right after the errors are processed and skips the
        /// messages, logging, info-viewer flag and editor reload.
        /// </summary>
        public bool IsCheckOnly { private get; set; }

        /// <summary>
        /// When true, the check runs without the MaxErrorCount limit, so TooManyError is not
        /// expected from the limit.
        /// </summary>
        public bool IsGettingAllCheckResult { private get; set; }

        /// <summary>
        /// 公式审核。
        /// </summary>
        /// <param name="schemeIds">方案Id</param>
        /// <param name="formIds">表单Id</param>
        /// <param name="actionDesc">模块操作说明</param>
        /// <param name="checkJobKind">审核任务类型</param>
        /// <param name="isCheckBeforeUpload">是否上传前审核</param>
        /// <param name="isCheckOnDataLoad">true表示数据录入界面右下角审核；false表示其他等情况审核</param>
        /// <param name="isWarningCheck">是否是预警审核</param>
        /// <param name="isWorkFlow">是否工作流常驻界面的审核,true为初始判定审核,false为上报退回审核</param>
        /// <param name="workFlowCheckKind">工作流常驻界面传来的审核类型</param>
        /// <returns>审核是否成功</returns>
        public bool FormulaCheck(List<int> schemeIds, List<int> formIds, string actionDesc, CheckJobKind checkJobKind, bool isCheckBeforeUpload, bool isCheckOnDataLoad, bool isWarningCheck, bool isWorkFlow, FormulaCheckKind workFlowCheckKind)
        {
            // A null or empty scheme list is rejected before any state changes.
            if (schemeIds == null || schemeIds.Count == 0)
            {
                throw new ArgumentOutOfRangeException("schemeIds");
            }

            // These flags must be stored before InitCheckTypeParams, which reads IsWorkFlow, and
            // before the error handling, which reads IsCheckOnDataLoad and IsWarningCheck.
            IsCheckOnDataLoad = isCheckOnDataLoad;
            IsWarningCheck = isWarningCheck;
            IsWorkFlow = isWorkFlow;
            WorkFlowCheckKind = workFlowCheckKind;
            if (isCheckBeforeUpload)
            {
                //上报前审核，上报时修改配置中的审核项再审核的
                InitCheckTypeParams();
            }

            // Must run before InitCheckFormParam and before the processor is chosen, since both
            // read _isRunAll.
            JudgeIsRunAll(formIds);

            bool hasTooManyError = false;
            // Forms the user may operate on under the active conditions; their count goes into the
            // SyncCheck and, in a task-wide run, they are merged into the form list.
            List<int> canOperateForms = DataInputCommon.GetCanOperFormsByActiveCond(Context, Studio.EntitySelector.EntityKeys, DataArea, TaskId, 0, FormSelectorProvider.FormHidden);
            // InitCheckFormParam adds ids to this list, so a caller-supplied list is modified in
            // place (form 0 or the operable forms are appended).
            if (formIds == null)
            {
                formIds = new List<int>();
            }
            //1,创建审核对象的基本信息
            ICheckForms checkForms = InitCheckFormParam(formIds, canOperateForms, isCheckBeforeUpload);
            // Builds the checked entity from EntityKey, which throws ArgumentException if the
            // entity selector has no keys.
            ICheckEntitys checkEntity = CheckFactory.NewCheckEntity(EntityKey, Studio.EntitySelector.EntityTitle);
            SyncCheck check = CheckFactory.NewSyncCheck(TaskId, Period, DataArea, checkForms, schemeIds, actionDesc, checkJobKind, canOperateForms.Count, RunErrorCheck, RunWarnningCheck, RunInfoCheck);
            //2,进行审核（先将审核结果写到内存中，临时活动表。主要考虑到审核可能会审核出大量的信息）
            CheckErrorProcesser checkErrorProcesser;
            // Task-wide runs use a database-backed processor; single-form runs keep results in
            // state, the intent stated by the comment above.
            if (_isRunAll)
            {
                checkErrorProcesser = CheckFactory.NewCheckErrorProcesserWithDb(check, true);
            }
            else
            {
                checkErrorProcesser = CheckFactory.NewCheckErrorProcessWithState(check, true);
            }
            try
            {
                // The studio is the only argument passed to both task script hooks; the after-hook
                // is not called when no formula ran or an exception ends the check.
                object[] args = { Studio };
                DataInputCommon.InvokeScriptMethod(Context, TaskId, "OnBeforeFmlCheck", args);

                bool isCheckEnd;
                // The limited overload stops collecting at MaxErrorCount and can raise
                // TooManyError; the other one collects every result.
                if (IsGettingAllCheckResult)
                {
                    check.Excute(Context, checkEntity, checkErrorProcesser, out isCheckEnd);
                }
                else
                {
                    check.Excute(Context, checkEntity, checkErrorProcesser, MaxErrorCount, out isCheckEnd);
                }

                // A false isCheckEnd is treated as "no usable formula": the check tab is closed
                // unless the user is locating an error cell or paging, and the message is shown
                // only for checks the user started directly.
                if (!isCheckEnd)
                {
                    // A missing UserData entry counts as false; a present entry is cast to bool.
                    bool locatingCheckError = Studio.Services.UserData.ContainsKey("LocatingCheckErrorCell") && (bool)Studio.Services.UserData["LocatingCheckErrorCell"];
                    bool isPaging = Studio.Services.UserData.ContainsKey("IsPaging") && (bool)Studio.Services.UserData["IsPaging"];
                    if (!locatingCheckError && !isPaging)
                    {
                        string infoViewTab = _isRunAll ? "TaskCheck" : "FormCheck";
                        Studio.InfoViewer.CloseView(infoViewTab);
                    }

                    if (!IsCheckOnDataLoad && !isCheckBeforeUpload)
                    {
                        LogAction(actionDesc);
                        AlertMessage("没有可用审核公式！");
                    }
                    return false;
                }

                DataInputCommon.InvokeScriptMethod(Context, TaskId, "OnAfterFmlCheck", args);
            }
            catch (ScriptFunInvocationException ex)
            {
                AlertMessage(ex.Message);
                return false;
            }
            catch (InvalidDataValueException)
            {
                LogAction(actionDesc);
                AlertMessage("系统中当前正在运算和审核的用户达到最大人数，请稍候重新尝试！");
                return false;
            }
            catch (TooManyError)
            {
                hasTooManyError = true;
                _hasExplainError = true;
                _notExplainedErrorCount = 9999;
                if (Studio.InfoViewer.GetRequestTimes() <= 0)
                {
                    string msg = string.Format("审核已完成，审核信息太多，只显示前{0}条", MaxErrorCount);
                    AlertMessage(msg);
                }
            }

            // Results are read after the try block so that a truncated run still fills _errorCache
            // through DealCheckErroInfo.
            CheckResultInfo = checkErrorProcesser.ReturnResultInfo();
            DealCheckErroInfo();  //错误信息的处理
            if (IsCheckOnly)
            {
                return true;
            }

            // Checks run from the data-load corner neither report a summary nor write a log entry.
            if (!IsCheckOnDataLoad)
            {
                CheckFinished(hasTooManyError, isCheckBeforeUpload);
                LogAction(actionDesc);
            }

            Studio.InfoViewer.SetHasMoreInfo(hasTooManyError);
            Dictionary<string, object> data = new Dictionary<string, object>();
            // The row keys may be null when no error passed the dimension filter in LogCheckError.
            data["CheckErrorRowKey"] = _checkErrorRowKeys;
            if (!IsCheckOnDataLoad)
            {
                Studio.CurFormEditor.LoadData(data);
            }
            return true;
        }

        /// <summary>
        /// 上报前审核，上报时修改配置中的审核项再审核的
        /// </summary>
        private void InitCheckTypeParams()
        {
            // Workflow checks run every kind regardless of the task's submit level. Otherwise the
            // level sets the flags, e.g. ErrorWarning runs error and warning checks but not
            // prompts; a level not listed leaves the flags as they were (true by default).
            if (IsWorkFlow)
            {
                RunErrorCheck = true;
                RunWarnningCheck = true;
                RunInfoCheck = true;
                return;
            }
            switch (TaskSubmitCheckLevel)
            {
                case TaskSubmitCheckLevel.LowerValue:
                    RunErrorCheck = false;
                    RunInfoCheck = false;
                    RunWarnningCheck = false;
                    break;
                case TaskSubmitCheckLevel.ErrorPromptWarning:
                    RunErrorCheck = true;
                    RunInfoCheck = true;
                    RunWarnningCheck = true;
                    break;
                case TaskSubmitCheckLevel.ErrorWarning:
                    RunErrorCheck = true;
                    RunInfoCheck = false;
                    RunWarnningCheck = true;
                    break;
                case TaskSubmitCheckLevel.Error:
                    RunErrorCheck = true;
                    RunInfoCheck = false;
                    RunWarnningCheck = false;
                    break;
            }
        }

        /// <summary>
        /// 是否整个任务级审核。
        /// </summary>
        /// <param name="formIds">表单Id集合</param>
        private void JudgeIsRunAll(List<int> formIds)
        {
            //formIds为空时，为整个任务级审核或者参数有问题？  
            if (formIds != null && formIds.Count == 1 && formIds[0] > 1)
            {
                _isRunAll = false;
            }
            else
            {
                _isRunAll = true;
            }
        }

        /// <summary>
        /// 初始化审核表单的参数
        /// </summary>
        private ICheckForms InitCheckFormParam(List<int> formIds, List<int> canOperateForms, bool isCheckBeforeUpload)
        {
            // Stays true unless an upload check finds an operable form missing from the requested
            // ids; NewCheckForms receives it together with the task-wide flag.
            ICheckForms checkForms;
            bool isAllSameAsCanOperateForms = true;
            if (!_isRunAll)             //只检查当前表单
            {
                // Form 0 is passed to CheckFactory next to the current form id, so task-level
                // formulas are checked as well.
                int curFormId = formIds[0];
                formIds.Add(0);
                checkForms = CheckFactory.NewCheckForms(formIds, false, false);
                if (_errorCache == null)
                {
                    _errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
                }
                // Buckets for form 0 and the current form are seeded so that LogCheckError's
                // _errorCache[formId] lookup finds them for task-level and form-level errors.
                _errorCache.Add(0, new SortedList<string, List<CheckErrorData>>());
                _errorCache[0].Add(systemFormulaTag, new List<CheckErrorData>());
                _errorCache.Add(curFormId, new SortedList<string, List<CheckErrorData>>());
                _errorCache[curFormId].Add(systemFormulaTag, new List<CheckErrorData>());
            }
            else                        //审核所有表单进行校验
            {
                // With an empty formIds list, any operable form makes the flag false.
                if (isCheckBeforeUpload)    //上报前审核
                {
                    foreach (int formId in canOperateForms)
                    {
                        if (!formIds.Contains(formId))
                        {
                            isAllSameAsCanOperateForms = false;
                            break;
                        }
                    }
                }
                // The requested ids and the operable ids are concatenated without removing
                // duplicates before being handed to CheckFactory.
                formIds.AddRange(canOperateForms);
                checkForms = CheckFactory.NewCheckForms(formIds, true, isAllSameAsCanOperateForms);

                if (_errorCache == null)
                {
                    _errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
                }

                // Only operable forms get buckets in a task-wide run, each starting with an empty
                // system-formula list.
                foreach (int formId in canOperateForms)
                {
                    _errorCache.Add(formId, new SortedList<string, List<CheckErrorData>>());
                    _errorCache[formId].Add(systemFormulaTag, new List<CheckErrorData>());
                }
            }
            return checkForms;
        }

        private void LogAction(string actionDesc)
        {
            //日志里面记录当前任务，单位，时期，操作等
            string logDesc = "录入运算信息：" + EntityTitle + "[" + EntityKey + "]" +
                         ", 任务-" + TaskTitle + "[" + TaskId + "],时期－" + Period;
            // A single-form log names the active form by title and code; a task-wide log states
            // that all forms were checked.
            if (!_isRunAll)
            {
                logDesc += ", 表单" + Studio.FormSelector.ActiveFormDefine.Title + "[" + Studio.FormSelector.ActiveFormDefine.Code + "]";
            }
            else
            {
                logDesc += "所有表单";
            }

            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DataInputRun, actionDesc, logDesc, Nep.Context.GetRolContext(Context).UserID,
                                                  "数据管理", TaskId, DataArea);
            // Written outside the current transaction under the DataInputRun log kind.
            Context.LogOutsideTransaction(logInfo);
        }
        /// <summary>
        /// 错误信息的处理
        /// </summary>
        private void DealCheckErroInfo()
        {
            // Only errors of the current EntityKey are processed; a missing level anywhere in the
            // result tree ends the method without error.
            if (CheckResultInfo == null || CheckResultInfo.EntityErrorManager == null)
            {
                return;
            }
            Dictionary<string, IEntityErrorInfo> entityErrorInfoList = CheckResultInfo.EntityErrorManager.EntityErrorInfo;

            IEntityErrorInfo entityErrorInfo;
            if (entityErrorInfoList == null || !entityErrorInfoList.TryGetValue(EntityKey, out entityErrorInfo))
            {
                return;
            }
            if (entityErrorInfo == null || entityErrorInfo.FormErrorInfo == null)
            {
                return;
            }

            Dictionary<int, IFormErrorInfo> formErrorInfoList = entityErrorInfo.FormErrorInfo;
            Dictionary<Guid, IFormulaErrorInfo> formulaErrors;
            //错误信息的处理,对审核中的错误信息进行处理：
            foreach (KeyValuePair<int, IFormErrorInfo> keyValuePair in formErrorInfoList)
            {
                formulaErrors = null;
                if (keyValuePair.Value != null)
                {
                    formulaErrors = keyValuePair.Value.FormulaErrorInfo;
                }

                if (formulaErrors != null)
                {
                    foreach (KeyValuePair<Guid, IFormulaErrorInfo> formulaErrorInfo in formulaErrors)
                    {
                        LogCheckError(CheckResultInfo, keyValuePair.Key, formulaErrorInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// 日志记录
        /// </summary>
        private void LogCheckError(CheckResultInfo checkResultInfo, int formId, IFormulaErrorInfo formulaErrorInfo)
        {
            //判断实际的公式错误数目，及公式错误信息
            string oldErrData = HttpUtility.HtmlEncode(formulaErrorInfo.ErrorData);
            // The raw error data is HTML-encoded here and becomes ContextData; CheckErrorDatas
            // decodes it again when handing entries out.
            CheckEachErrorDetailInfo errorDetail;
            checkResultInfo.TryGetCheckEachErrorInfo(formulaErrorInfo.ErrorId, out errorDetail);
            // Errors without detail information are dropped before any counter changes.
            if (errorDetail == null)
            {
                return;
            }

            // Warning checks color the affected cells even during a data-load check, which then
            // stops before building any error entry.
            if (IsWarningCheck)
            {
                LocateWarningCheckErrorCell(errorDetail);
            }

            if (IsCheckOnDataLoad)
            {
                return;
            }

            //格式化错误数据。
            #region 格式化错误数据
            CheckErrorData checkErrorData = GetCheckErrorData(errorDetail, formulaErrorInfo, formId, oldErrData);
            // In a task-wide run, entries of real forms (id > 0) get the form code and title
            // appended to their title so the user can tell forms apart.
            if (_isRunAll && checkErrorData.FormId > 0)
            {
                FormDefine formDefine = RunTimeViewCtrl.QueryFormById(formId);
                checkErrorData.Title += string.Format("[{0}] {1}", formDefine.Code, formDefine.Title);
            }
            #endregion

            INameValueProvider entityKeyInfo = errorDetail.DimValues;
            // A single-form run drops errors whose dimension values differ from the current
            // multi-dimension selection; a task-wide run keeps them all.
            bool isCurDimError = IsCurDimError(entityKeyInfo);
            if (!isCurDimError && !_isRunAll)
            {
                return;
            }
            // Row keys are recorded before the formula lookup, so an error whose formula cannot be
            // loaded still has its row key stored.
            SetCheckErrorRowKeys(entityKeyInfo, formId, formulaErrorInfo.FmlId);

            // Negative ids denote system formulas, loaded through SimpleAccess; other ids come
            // from the formula definitions controller.
            FormulaDefine formulaDefine = formulaErrorInfo.FmlId < 0
                                               ? SimpleAccess.QuerySystemFormula(formulaErrorInfo.FmlId)
                                               : FormulaDefCtrl.QueryFormulaDefine(formulaErrorInfo.FmlId);

            if (formulaDefine == null)
            {
                throw new ROLDataException(string.Format("获取公式【{0}】出错，请检查公式是否存在！", formulaErrorInfo.FmlId));
            }

            // A user formula needs its Order because that string is the sort key of the error
            // bucket it is filed under.
            if (formulaDefine.ID > 0 && string.IsNullOrEmpty(formulaDefine.Order))
            {
                throw new ROLDataException(string.Format("公式【{0}】的[Order]不能为空，请检查公式！", formulaDefine.Code));
            }

            //错误情况的处理，错误说明的处理
            string dimName = DataInputCommon.GetEntityDimName(Context, TaskId, false);
            // The returned array holds the explanation markup at index 0 and the title extended
            // with the explanation link at index 1.
            string[] oldAndNewTitle = AppendErrorExplain(Context, checkErrorData.Title, formulaErrorInfo.FmlId,
                                                         entityKeyInfo, formulaErrorInfo.WildcardNumInfo, dimName);
            if (oldAndNewTitle != null)
            {
                _checkErrorCount++;
                checkErrorData.Title = oldAndNewTitle[1];
                List<string> errorExplainStr = new List<string> { oldAndNewTitle[0] };
                checkErrorData.ErrorExplain = errorExplainStr;
                // Errors are grouped by formula Order within the form; system formulas share the
                // systemFormulaTag bucket.
                string errorOrder = formulaDefine.Order;
                if (FormulaDefine.IsSystemFormula(formulaErrorInfo.FmlId))
                {
                    errorOrder = systemFormulaTag;
                }
                //以左边为基准，数据错误定义下的公式
                if (_errorCache == null)
                {
                    _errorCache = new SerializableDictionary<int, SortedList<string, List<CheckErrorData>>>();
                }

                List<CheckErrorData> list;
                // The outer indexer requires the form id to have been seeded by
                // InitCheckFormParam; only the inner order bucket is created on demand.
                _errorCache[formId].TryGetValue(errorOrder, out list);
                if (list == null)
                {
                    list = new List<CheckErrorData>();
                    _errorCache[formId].Add(errorOrder, list);
                }
                list.Add(checkErrorData);
            }

            // An ignored kind stays in the cache and keeps its explanation, but it is only flagged
            // and does not touch the upload counters below.
            bool isIgnoreThisErrorKind = IsIgnoreSpecificCheckKind(TaskSubmitCheckLevel, formulaErrorInfo.FmlType);
            checkErrorData.IsIgnoreThisErrorKind = isIgnoreThisErrorKind;//强校验、弱校验、警示提示，但当前情况是忽略强校验、弱校验、警示提示。
            if (isIgnoreThisErrorKind)//忽略该错误。
            {
                return;
            }

            //设置判断是否出错数据
            checkErrorData.IsCanMakeUploadFailed = CanMakeUploadFailedByExplain(formulaErrorInfo, formulaDefine);
            checkErrorData.CanNotUploadJustCausedByNoExplain = _canNotUploadJustCausedByNoExplain;
        }

        /// <summary>
        /// 预警审核定位错误数据单元格
        /// </summary>
        private void LocateWarningCheckErrorCell(CheckEachErrorDetailInfo errorDetail)
        {
            // Created here as well, so coloring works even if WarningCheckDataLinks was never
            // read.
            if (_warningCheckDataLinks == null)
            {
                _warningCheckDataLinks = new Dictionary<int, int>();
            }

            INameValueProvider dimValues = errorDetail.DimValues;
            //得到单位维度Key
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            DimensionSet masterDims = simpleAccess.GetMasterDimensions(TaskId);
            // Each field written by the warning is colored separately; the row key is rebuilt from
            // the same dimension values for every field.
            foreach (int writeFieldUid in errorDetail.WarningInfos.Keys)
            {
                NameValueSet nameValueSet = new NameValueSet();
                for (int j = 0; j < dimValues.Count; j++)
                {
                    bool isContained = masterDims.Contains(dimValues.GetName(j));
                    if (!isContained)
                    {
                        nameValueSet[dimValues.GetName(j)] = dimValues[j];
                    }
                }
                GradeWarningInfo gradeWarningInfo = errorDetail.WarningInfos[writeFieldUid];
                //设置重置颜色的设置
                if (!_warningCheckDataLinks.ContainsKey(writeFieldUid))
                {
                    _warningCheckDataLinks.Add(writeFieldUid, gradeWarningInfo.WarningLevel);
                }
                // The level indexes the color table directly, so it must be a valid position in
                // WarningLevelColors.
                string curWarningColor = GradeWarning.WarningLevelColors[gradeWarningInfo.WarningLevel];

                CellColorAttr cellColor = new CellColorAttr();
                cellColor.BackColor = curWarningColor;
                cellColor.DataLinkId = writeFieldUid;
                cellColor.DelAttrName = "wrn";
                // Without non-master dimensions no row key is set, so the cell is addressed by its
                // data link alone.
                if (nameValueSet.Count != 0)
                {
                    cellColor.RowKey = nameValueSet.ToString();
                }

                Studio.CurFormEditor.ChangeDataLinkColor(cellColor);
            }
        }

        /// <summary>
        /// 获取审核错误数据
        /// </summary>
        /// <param name="errorDetail">错误详细信息</param>
        /// <param name="formulaErrorInfo">单个公式错误信息</param>
        /// <param name="formId">表单Id</param>
        /// <param name="errorData">错误数据</param>
        /// <returns></returns>
        private CheckErrorData GetCheckErrorData(CheckEachErrorDetailInfo errorDetail, IFormulaErrorInfo formulaErrorInfo, int formId, string errorData)
        {
            // The color follows the formula kind: strong check uses the error color, force alert
            // the prompt color, weak check the warning color, and any other kind white.
            CheckErrorData checkErrorData = new CheckErrorData();
            checkErrorData.Title = FormulaInfo.GetErrorTitle(formulaErrorInfo.FmlType);
            checkErrorData.Kind = formulaErrorInfo.FmlType;//审核错误类型

            switch (formulaErrorInfo.FmlType)
            {
                case FormulaCheckKind.StrongCheck:
                    checkErrorData.CheckErrorColor = CheckSysOption.ErrorColor;
                    break;
                case FormulaCheckKind.ForceAlert:
                    checkErrorData.CheckErrorColor = CheckSysOption.PromptColor;
                    break;
                case FormulaCheckKind.WeakCheck:
                    checkErrorData.CheckErrorColor = CheckSysOption.WarningColor;
                    break;
                default:
                    checkErrorData.CheckErrorColor = "#FFFFFF";
                    break;
            }

            string expression = errorDetail.Expression;
            string description = errorDetail.Description;
            // Survey forms replace the expression and description and clear the error data before
            // they are stored.
            this.DealSurveyFormFml(formId, ref expression, ref description, ref errorData);
            checkErrorData.Expression = formulaErrorInfo.FmlCode + "：" + expression;
            checkErrorData.Description = description;
            checkErrorData.ContextData = errorData;
            checkErrorData.GroupId = SimpleAccess.GetFormInGroupFromCache(TaskId, formId);
            checkErrorData.FormId = formId;
            // Read field uids are mapped to the data links that display them, so the editor can
            // highlight the cells that took part in the failed formula.
            checkErrorData.RelatedDataLinks = GetDataLinkIds(errorDetail.ReadFieldUids);
            checkErrorData.DataKeyInfo = errorDetail.DimValues;
            // Holds the number of explained errors before this one, because the counter is only
            // incremented later in LogCheckError.
            checkErrorData.ErrorIndex = _checkErrorCount;
            string rowKeyInfo = GetRowKeyInfo(errorDetail.DimValues, formulaErrorInfo.FmlId);
            checkErrorData.RowKeyInfo = rowKeyInfo;
            return checkErrorData;
        }

        private bool IsCurDimError(INameValueProvider dimValues)
        {
            // Without a provider or a multi-dimension selection every error counts as belonging to
            // the current dimensions.
            if (FormSelectorProvider == null || FormSelectorProvider.MultiDimSet == null)
            {
                return true;
            }
            // Each selected dimension is compared with the error's value under the upper-cased
            // dimension code; a missing value compares as an empty string, and the temporary key
            // value, when present, takes precedence over DimValue. For example, a selection of
            // YEAR 2020 and an error with YEAR 2019 returns false at the first mismatch.
            bool currentDimError = true;
            foreach (MultiDimItem item in FormSelectorProvider.MultiDimSet)
            {
                string dimErrKey = string.Empty;
                if (dimValues[item.DimCode.ToUpper()] != null)
                {
                    dimErrKey = dimValues[item.DimCode.ToUpper()].ToString();
                }
                string curDim = item.TempKeyValue != null ? item.TempKeyValue.Value.Key : item.DimValue;
                if (!dimErrKey.Equals(curDim))
                {
                    currentDimError = false;
                    break;
                }
            }
            return currentDimError;
        }

        /// <summary>
        /// 从审核ErrorData转换为CheckErrorData。
        /// </summary>
        /// <param name="formId">表单Id</param>
        /// <param name="fmlExp">公式表达式</param>
        /// <param name="fmlDesc">公式描述</param>
        /// <param name="errorData">错误数据</param>
        private void DealSurveyFormFml(int formId, ref string fmlExp, ref string fmlDesc, ref string errorData)
        {
            // Form ids of zero or below (task-level checks) are left untouched.
            if (formId <= 0)
            {
                return;
            }
            FormDefine formDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId);
            // For survey forms the expression becomes the hidden title taken from the description,
            // the description becomes the displayed title and the error data is cleared.
            if (formDefine != null && formDefine.FormType == FormType.Survey)
            {
                string title = SurveyFormHelper.GetHiddenTitle(fmlDesc);
                fmlExp = title;
                fmlDesc = SurveyFormHelper.GetShowTitle(fmlDesc);
                errorData = string.Empty;
            }
        }

        private List<int> GetDataLinkIds(ICollection<int> readFieldUIDs)
        {
            // The ids of every field are appended in order; ids shared by several fields appear
            // more than once.
            List<int> dataLinkIds = new List<int>(readFieldUIDs.Count);
            foreach (var fieldUID in readFieldUIDs)
            {
                List<int> dataLinkIdList = SimpleAccess.GetDataLinkIdsByFieldUID(fieldUID);
                dataLinkIds.AddRange(dataLinkIdList);
            }
            return dataLinkIds;
        }

        private string GetRowKeyInfo(INameValueProvider dimValues, int formulaId)
        {
            // The closing brace is cut off and the formula id appended as one more member. For a
            // string like {A:"1"} and formula 12 the result is {A:"1",FmlId:"12"}; for an empty
            // string it starts from "{}", finds no colon and yields {FmlId:"12"}.
            string rowKeyInfo = dimValues.ToString();
            if (rowKeyInfo.Length == 0)
            {
                rowKeyInfo = "{}";
            }
            rowKeyInfo = rowKeyInfo.Substring(0, rowKeyInfo.LastIndexOf("}", StringComparison.Ordinal));
            bool isEmptyRowKey = rowKeyInfo.IndexOf(":", StringComparison.Ordinal) == -1;
            string tag = isEmptyRowKey ? string.Empty : ",";
            rowKeyInfo = rowKeyInfo + tag + "FmlId:\"" + formulaId + "\"}";
            return rowKeyInfo;
        }

        /// <summary>
        /// Each error adds "dimValues|formulaId" under its form; the list for a form is created on
        /// the first error, and duplicates are kept.
        /// </summary>
        private void SetCheckErrorRowKeys(INameValueProvider dimValues, int formId, int formulaId)
        {
            if (_checkErrorRowKeys == null)
            {
                _checkErrorRowKeys = new Dictionary<int, IList<string>>();
            }
            if (!_checkErrorRowKeys.ContainsKey(formId))
            {
                _checkErrorRowKeys.Add(formId, new List<string>());
                _checkErrorRowKeys[formId].Add(dimValues + "|" + formulaId);
            } //有错误数据时，增加EntityKey.
            else
            {
                _checkErrorRowKeys[formId].Add(dimValues + "|" + formulaId);
            }
        }

        /// <summary>
        /// 错误说明的处理。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="oldTitle"></param>
        /// <param name="fmlId"></param>
        /// <param name="entityKeyInfo"></param>
        /// <param name="wildcardNumInfo"></param>
        /// <param name="entityDimension"></param>
        /// <returns></returns>
        private string[] AppendErrorExplain(IContext context, string oldTitle, int fmlId, INameValueProvider entityKeyInfo, string wildcardNumInfo, string entityDimension)
        {
            // Loads stored explanations for this formula, entity key and wildcard numbers and
            // renders them as HTML spans, returning them with the title extended by an explanation
            // link.
            List<string> explainStringList = new List<string>();
            bool isShowAllUserErrorExplain = CheckSysOption.IsShowAllUserErrorExplain;

            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
            // Without dimension values the entity key is an empty string; otherwise it is taken
            // from the entity dimension, which must then be present.
            string curEntityKey = entityKeyInfo.Count == 0 ? "" : entityKeyInfo[entityDimension].ToString();
            Dictionary<string, CheckErrorExplainInfo> userExplain = checkDataAccess.GetErrorExplain(curEntityKey, fmlId, entityKeyInfo.ToString(), wildcardNumInfo, isShowAllUserErrorExplain);
            string finalStr = "";
            bool curUserEx = false;
            string tempStr = "添加";
            // i counts every entry, null ones included, so the current user's explanation is
            // recognised only when it is the first entry; when all-user explanations are hidden,
            // every entry whose user resolves is labeled as the current user.
            int i = 0;
            foreach (CheckErrorExplainInfo explainInfos in userExplain.Values)
            {
                if (explainInfos == null)
                {
                    i++;
                    continue;
                }
                string className = "othererror";
                User user = Default.ActorManager.findUser(1, explainInfos.UserCode);
                string userName = user == null ? "未知用户" : user.Title;
                if (user != null)
                {
                    if ((user.Key == Nep.Context.GetRolContext(context).UserID && i == 0) || (!isShowAllUserErrorExplain))
                    {
                        if (!curUserEx)
                        {
                            // Only the first entry labeled as the current user gets the
                            // "defaulterror" class; later ones keep "othererror".
                            className = "defaulterror";
                        }
                        curUserEx = true;
                        userName = "当前用户";
                        tempStr = "修改";
                    }
                }
                string tempUserEx = "(" + userName + ")出错说明：" + explainInfos.ErrorDesc;
                string tempUserEx1 = string.Empty;
                #region 格式化错误描述格式
                // The text is split into 22-character chunks, each HTML-encoded after a "<br />".
                // A 50-character text gives 3 chunks (22, 22, 6); a 44-character text also runs a
                // third pass that appends an empty chunk.
                int number = Convert.ToInt32(tempUserEx.Length / 22) + 1;
                for (int j = 0; j < number; j++)
                {
                    int starIndex = j * 22;
                    if (starIndex > tempUserEx.Length)
                    {
                        break;
                    }
                    int cutLength = 22;
                    if (cutLength > tempUserEx.Length - starIndex)
                    {
                        cutLength = tempUserEx.Length - starIndex;
                    }
                    string temp = tempUserEx.Substring(starIndex, cutLength);
                    tempUserEx1 = tempUserEx1 + "<br />" + HttpUtility.HtmlEncode(temp);
                }
                #endregion

                // The span carries the encoded user code and the formatted add time as attributes,
                // with the chunked text as its content.
                finalStr += "<br/><span usercode='" + HttpUtility.HtmlEncode(explainInfos.UserCode) + "' addtime='" + explainInfos.AddTime.ToString("yyyy-MM-dd HH:mm:ss") + "' class='" + className + "' >" + tempUserEx1 + "</span>";
                i++;
            }
            // When no entry was labeled as the current user, an empty "defaulterror" span for the
            // login name is put in front, so there is always a slot for the current user's
            // explanation.
            if (!curUserEx)
            {
                finalStr = "<span usercode='" + HttpUtility.HtmlEncode(Nep.Context.GetLoginName(context)) + "' addtime='' class='defaulterror' ></span>"+ finalStr;
            }
            // The link text switches from the add wording to the modify wording once the current
            // user has an explanation, and names a warning or an error explanation depending on
            // IsWarningCheck.
            string addtempStr = tempStr + (IsWarningCheck ? "预警" : "出错") + "说明";
            explainStringList.Add(finalStr);

            // System formulas get the three-space separator but no explanation link.
            StringBuilder tempStringBuilder = new StringBuilder(oldTitle);
            tempStringBuilder.Append("   ");
            //存储过程审核的公式的判断：为使选择区域和公式之间隔开（添加错误说明）在下次重新加载的时候添加.
            if (!FormulaDefine.IsSystemFormula(fmlId))
            {
                tempStringBuilder.Append(string.Format("<span name='PopErrorExplain' style='margin-left:10px;' fmlId='{0}' entityKeyInfo='{1}' wildcardNumInfo='{2}' >", fmlId, entityKeyInfo, wildcardNumInfo))
                .Append("<a href='javascript:void(0);' style='text-decoration:underline; color:Blue;' >")
                .Append(HttpUtility.HtmlEncode(addtempStr)).Append("</a></span>");
            }

            explainStringList.Add(tempStringBuilder.ToString());
            return explainStringList.ToArray();
        }

        /// <summary>
        /// 判断是否忽略该审核种类。
        /// </summary>
        /// <param name="taskSubmitCheckLevel">审核任务审核级别</param>
        /// <param name="formulaCheckKind">公式审核种类</param>
        /// <returns>true为忽略，false为不忽略</returns>
        private static bool IsIgnoreSpecificCheckKind(TaskSubmitCheckLevel taskSubmitCheckLevel, FormulaCheckKind formulaCheckKind)
        {
            // True means that the kind is ignored. LowerValue
            // ignores all three kinds, Error ignores weak checks and prompts, ErrorWarning ignores
            // only prompts, and ErrorPromptWarning ignores none. Other kinds are never ignored.
            bool isIgnored = false;
            switch (formulaCheckKind)//审核错误类型
            {
                case FormulaCheckKind.ForceAlert:
                    isIgnored = taskSubmitCheckLevel == TaskSubmitCheckLevel.ErrorWarning
                                            || taskSubmitCheckLevel == TaskSubmitCheckLevel.Error
                                            || taskSubmitCheckLevel == TaskSubmitCheckLevel.LowerValue;
                    break;
                case FormulaCheckKind.WeakCheck:
                    isIgnored = taskSubmitCheckLevel == TaskSubmitCheckLevel.LowerValue
                                            || taskSubmitCheckLevel == TaskSubmitCheckLevel.Error;
                    break;
                case FormulaCheckKind.StrongCheck:
                    isIgnored = taskSubmitCheckLevel == TaskSubmitCheckLevel.LowerValue;
                    break;
            }
            return isIgnored;
        }

        /// <summary>
        /// 判断出错数据
        /// </summary>
        /// <param name="formulaErrorInfo">审核信息</param>
        /// <param name="formulaDefine">公式定义</param>
        /// <returns>错误数据或正确数据</returns>
        private bool CanMakeUploadFailedByExplain(IFormulaErrorInfo formulaErrorInfo, FormulaDefine formulaDefine)
        {
            // ForceSubmit formulas skip recomputing _canUploadIfExplained; otherwise the workflow
            // kind or the task's data option decides whether an explanation allows upload.
            bool isForceSubmit = formulaDefine.SubmitCheckStrategy == SubmitCheckStrategy.ForceSubmit;
            if (!isForceSubmit)
            {
                _canUploadIfExplained = IsWorkFlow
                    ? CanUploadIfExplainedInWorkflow(formulaDefine.CheckType)
                    : DataOptions.CanUploadIfExplained(formulaDefine.CheckType, TaskId);
            }
            _canNotUploadJustCausedByNoExplain = _canUploadIfExplained;
            if (isForceSubmit)
            {
                _canNotUploadJustCausedByNoExplain = false;
            }

            // Outcomes: no explanation counts as unexplained and blocks; explained ForceSubmit
            // blocks and sets _hasSubmitErrorWithExplained; any other explained error blocks only
            // when explanations do not permit upload.
            Dictionary<string, CheckErrorExplainInfo> explainList = CheckErrorProcessBase.GetErrorExplain(formulaErrorInfo);
            bool canMakeUploadFailed = false;
            if (explainList == null || explainList.Count == 0)
            {
                _notExplainedErrorCount++;
                canMakeUploadFailed = true;
            }
            else
            {
                _hasExplainError = true;
                if (isForceSubmit)
                {
                    _hasSubmitErrorWithExplained = true;
                    canMakeUploadFailed = true;
                }
            }

            if (!canMakeUploadFailed && !_canUploadIfExplained)
            {
                canMakeUploadFailed = true;
            }
            return canMakeUploadFailed;
        }

        private bool CanUploadIfExplainedInWorkflow(FormulaCheckKind fmlCheckType)
        {
            // None admits no kind. Otherwise the kind's flag is tested, e.g. StrongCheck|WeakCheck
            // admits strong and weak checks but not ForceAlert; any other formula kind is
            // admitted.
            if (WorkFlowCheckKind == FormulaCheckKind.None)
            {
                return false;
            }
            bool result;
            switch (fmlCheckType)
            {
                case FormulaCheckKind.StrongCheck:
                    result = (WorkFlowCheckKind & FormulaCheckKind.StrongCheck) == FormulaCheckKind.StrongCheck;
                    break;
                case FormulaCheckKind.WeakCheck:
                    result = (WorkFlowCheckKind & FormulaCheckKind.WeakCheck) == FormulaCheckKind.WeakCheck;
                    break;
                case FormulaCheckKind.ForceAlert:
                    result = (WorkFlowCheckKind & FormulaCheckKind.ForceAlert) == FormulaCheckKind.ForceAlert;
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 审核完成之后给出的信息
        /// </summary>
        /// <param name="hasTooManyError">审核是否有过多错误</param>
        /// <param name="isCheckBeforeUpload">是否是上传前的审核</param>
        private void CheckFinished(bool hasTooManyError, bool isCheckBeforeUpload)
        {
            // Every entry is pushed to the info viewer before any message is chosen.
            string infoViewTab = _isRunAll ? "TaskCheck" : "FormCheck";
            ShowCheckErroToInfoViewBar(infoViewTab);

            string tipMessage = null;
            // An upload check only reports when unexplained errors remain, and only on the first
            // request; the text mentions adding an explanation when explanations permit upload.
            if (isCheckBeforeUpload)
            {
                if (_notExplainedErrorCount > 0 && Studio.InfoViewer.GetRequestTimes() <= 0)
                {
                    tipMessage = string.Format("审核未通过，请修改有问题数据{0}，才能{1}。", _canUploadIfExplained ? "或添加错误说明" : string.Empty, StaticName.Upload);
                    AlertMessage(tipMessage);
                }
                return;
            }
            // Returning here keeps the truncation message from FormulaCheck on the toolbar.
            if (hasTooManyError)//避免冲掉审核信息过多的提示信息
            {
                return;
            }

            // With errors the count is reported only on the first request; with none the check tab
            // is closed and a pass message is shown.
            if (_checkErrorCount > 0)
            {
                //审核通过后，将这个提示的优先级调低，目前来说是单任务审核跳到下一个错误，将工具条的消息带过去。
                if (Studio.InfoViewer.GetRequestTimes() <= 0)
                {
                    tipMessage = string.Format("审核已完成，共有审核信息{0}条", _checkErrorCount);
                }
            }
            else
            {
                //自动审核,将审核面板关掉
                Studio.InfoViewer.CloseView(infoViewTab);
                tipMessage = "审核已完成，全部审核通过！";
            }

            if (!string.IsNullOrEmpty(tipMessage))
            {
                AlertMessage(tipMessage);
            }
        }

        private void ShowCheckErroToInfoViewBar(string infoViewTab)
        {
            // Numbering runs across all forms in dictionary order and across each form's Order
            // keys in sorted order, and the prefix is written into the cached titles.
            int checkIndex = 0;
            foreach (int formId in _errorCache.Keys)
            {
                foreach (string key in _errorCache[formId].Keys)
                {
                    foreach (CheckErrorData data in _errorCache[formId][key])
                    {
                        checkIndex++;
                        data.Title = "【" + checkIndex + "】" + data.Title;

                        Studio.InfoViewer.SendInformation(new Information(infoViewTab, data, true));
                    }
                }
            }
        }

        /// <summary>
        /// Every user-facing message of this class goes to the studio toolbar rather than to a
        /// dialog.
        /// </summary>
        private void AlertMessage(string message)
        {
            Studio.ToolBar.SetMessage(message);
        }
    }
}
