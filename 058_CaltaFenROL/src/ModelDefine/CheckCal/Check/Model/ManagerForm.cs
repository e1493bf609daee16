/*
 * Runs a five-step batch data-check wizard: task and period, entities, formula scheme, forms, then
 * check options. OnLoad sends the result message of each step to OnGetInfo and the check-finished
 * message to OnCheckFinished. It also creates the WizardManagerImpl and, on the first request,
 * fills the provider's start-up arguments. Command dispatches client commands: a normal next step
 * goes through wizardManager.Response or DealEachStep. "onDefaultExec" stores defaultStep, and
 * DefaultResponse then fills every later step with a default and passes the whole StepInfo array
 * to wizardManager.DefaultExec. OnCheckFinished turns the outcome into the close-window string and
 * removes the check markers from Domain.UserState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.FormConfig;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 数据批量审核向导主窗口
    /// </summary>
    [ModelAttribute]
    public class ManagerForm : WebForm<IManagerFormProvider>
    {
        public ManagerForm(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) : base(name, scope)
        {

        }

        /// <summary>
        /// Passed as the module name on every log entry that WriteLog writes from this form.
        /// </summary>
        private static readonly string ModuleName = "数据批量审核";

        /// <summary>
        /// Created in OnLoad only while still null; Command and OnGetInfo dereference it, so OnLoad
        /// must run before them.
        /// </summary>
        private WizardManagerImpl wizardManager;
        /// <summary>
        /// Set only by the "onDefaultExec" command. While it is 0, OnGetInfo answers step messages
        /// through wizardManager.Response; any other value sends them to DefaultResponse.
        /// </summary>
        private int defaultStep;

        public override void OnLoad(HttpContext context)
        {
            //注册消息
            Register<MSGTaskSelect>(OnGetInfo);                 //时间任务选择
            Register<MSGSelectEntitys>(OnGetInfo);              //实体选择
            Register<MsgGetResult>(OnGetInfo);                  //表单选择，方案选择
            Register<MsgOptionResult>(OnGetInfo);               //审核选项
            Register<MsgCheckFinish>(OnCheckFinished);          //数据审核完成后的处理

            // Keeps an existing manager if OnLoad runs again on the same instance, so wizard state
            // is not rebuilt.
            if (wizardManager == null)
            {
                wizardManager = new WizardManagerImpl(5, 1, Domain, "DataCheckManagerForm");
            }

            // Logging, argument set-up and module-parameter checks happen only on the first
            // request, not on postbacks.
            if (!this.IsPostBack)          //第一次加载时的操作，以后页面销毁后将不再加载已有数据
            {
                //写日志，进入二维表数据批量审核向导
                WriteLog(LogKind.Detail, "进入数据批量审核向导", "", GetUserId(Context), ModuleName);
                // Seven entries: the five step titles in wizard order, then the DataCheck module
                // base URL, then the serialized default step result.
                Provider.InitArgument = new string[]
                    {
                        "数据审核--任务时期选择", 
                        "数据审核--实体选择", 
                        "数据审核--公式方案选择", 
                        "数据审核--表单选择", 
                        "数据审核--审核选项",
                        ResolveUrl("~/Modules/Formula/DataCheck/"),
                        StepResult.GetDefaultValueString()
                    };//参数初始化
                //获取参数：公式方案ID
                int fmlId;
                // When the menu configuration supplies a default scheme id, it is stored and
                // looked up through the authority-aware accessor. A null result makes CloseWithMsg
                // carry an error that names the id.
                if (ModuleInitPara.InitParam.TryGetDefaultFmlId(this, out fmlId))
                {
                    Provider.DefaultFmlId = fmlId;
                    IRunTimFormulaWithAuthority rtfWA = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                    FormulaSchemeDefine fsd = rtfWA.QueryFormulaScheme(fmlId);
                    if (fsd == null)
                    {
                        Provider.CloseWithMsg = string.Format("公式方案【{0}】不存在或用户对公式方案没有写权限，请检查菜单配置。",fmlId);
                    }
                }

                int taskId;
                // Only the flag is set here; the configured task id itself is not stored on the
                // provider.
                if (ModuleInitPara.InitParam.TryGetDefaultTaskId(this, out taskId))
                {
                    Provider.IsModuleParamSetTaskId = true;
                }
            }
        }


        //获取当前用户id
        private static int GetUserId(IContext context)
        {
            // Reads the user id from the ROL context that belongs to the given framework context;
            // it is used for every log entry.
            ROLContext rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

        //向日志中插入日志
        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            // The log entry is written through the current context's transaction-aware logger.
            Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }
        public override void Command()
        {

            // Command names not listed below fall through without any effect.
            switch (Provider.CommandName)
            {
                case "onNext":
                    {
                        // An unchanged step that is not the last only resets AfterGetStepInfo to
                        // the default string, through the null-message branch of OnGetInfo. A
                        // changed step, or the last step, is handed to the manager.
                        if (!Provider.IsChanged && Provider.Step != wizardManager.MaxStep)
                        {
                            OnGetInfo(null, null);
                        }
                        else
                        {
                            wizardManager.DealEachStep(Provider.Step, Provider.IsChanged);
                        }

                        break;
                    }                  //当用点击下一步完成时发生
                case "OnInitNext":     //参数OnInitNext用于根据自动执行保存状态信息而展示出的状态页面，其他地方的调用不可以为此参数（否则将不会出现重新执行情况）
                    {
                        // Rebuilds the StepInfo array from the client's serialized AllStepInfo,
                        // where index equals step number, before the manager re-enters the next
                        // step.
                        wizardManager.InitNextStep(Provider.Step, GetStepInfo(Provider.AllStepInfo));
                        break;
                    }
                case "onDefaultExec"://初始化默认情况下的执行
                    {
                        // Must be stored before DefaultExcute, because both DefaultExcute and the
                        // later replies to OnGetInfo branch on defaultStep.
                        defaultStep = Provider.Step;
                        DefaultExcute();
                        break;
                    }
                case "ShowCheckResult": //审核完成，显示审核详细结果
                    {
                        //写日志，审核完毕
                        WriteLog(LogKind.Detail, "审核完毕", "", GetUserId(Context), ModuleName);

                        string url = GetCheckResultUrl();
                        // The result window is full screen and resizable, and CreateType is set to
                        // 0 in UserState just before the open message is sent, as OnPopProcess
                        // also does.
                        var windowDefine = new WebWindowDefine("审核结果查看", ResolveControlUrl(url), true) {FullScreen = true, Resizable = true};
                        ((Dictionary<string, object>)Domain.UserState)["CreateType"] = 0;
                        SendMessage(new MSGWindowOpen(windowDefine));
                        break;
                    }
                case "onCancel"://取消时调用：关闭窗口
                    //写日志，用户取消数据批量审核    
                    WriteLog(LogKind.Detail, "用户取消数据批量审核", "", GetUserId(Context), ModuleName);

                    // The check markers are removed from UserState before the close flag is set.
                    ReleaseResource();
                    Provider.Close = "close";
                    break;

                case "ServerCheck":
                    {
                        Provider.GoOnDefault = "true";
                        break;
                    }
            }
        }

        //获取审核结果的结果
        private string GetCheckResultUrl()
        {
            // The result-page options depend on whether final-accounts business is active. If it
            // is, the options are fixed and the write-back button is always shown. Otherwise the
            // query UI follows the system option and the write-back, delete-check and close style
            // is used.
            IFinalAccounts finalAccounts = FinalAccountsFactory.GetServiceForFinalAccounts();
            bool isFinalAccounts = finalAccounts.IsFinalAccountBusiness();

            if (isFinalAccounts)
            {
                return
                    CheckFactory.GetCheckResultInstance().GetCheckResultUrl(false, false,
                        WriteBackButtonStyle.WriteBackAlwaysShow, true);//一体化的情景下，如果需要弹分页面随机产品效果不预期
            }
            else
            {
                bool isShowCheckQueryUi = CheckSysOption.IsShowCheckQueryUI;
                return CheckFactory.GetCheckResultInstance().GetCheckResultUrl(isShowCheckQueryUi, true,
                        WriteBackButtonStyle.WriteBackAndDeleteCheckAndClose, true);
            }
        }

        //各步骤默认时所需执行过程
        private void DefaultExcute()
        {
            // Step 0 means no default run. Step 1 submits the task selection model stored in
            // Domain. Step 2 answers at once from Provider.SelectEntity. Steps 3 and 4 ask their
            // choose forms for results, and the MsgGetResult replies come back through OnGetInfo
            // into DefaultResponse. Values above 4 do nothing.
            if (defaultStep == 0)
                return;
            switch (defaultStep)
            {
                case 1: //时间任务选择步骤
                    {
                        var taskSelect = (TaskSelectModel)Domain["TaskSelectClient"];
                        taskSelect.Submit(false);
                        break;
                    }
                case 2: //实体选择步骤  
                    {
                        // No message is needed here because case 2 of DefaultResponse reads the
                        // selection from Provider.SelectEntity.
                        DefaultResponse(null);
                        break;
                    }
                case 3:
                    { //公式方案步骤 
                        SendMessage(new MsgGetResultRequest("FmlChooseForm"));
                        break;
                    }
                case 4: //表单选择步骤 
                    {
                        SendMessage(new MsgGetResultRequest("FormChooseForm"));
                        break;
                    }
            }
        }

        //设置之后需修改的参数
        private static StepInfo ChangePeriodType(MSGTaskSelect msg)
        {
            // Packs the task-selection message into the step-1 dictionary. GetDefaultFml and
            // GetDefaultForm later read its "TaskId" key. The "DataAreaId" key holds
            // msg.DataAreaCode.
            var dicTaskInfo = new Dictionary<string, object>();
            dicTaskInfo.Add("HasPeriodTable", msg.HasPeriodTable);
            dicTaskInfo.Add("PeriodEntitySelectInfo", msg.PeriodEntitySelectInfo);
            dicTaskInfo.Add("PeriodKeyData", msg.PeriodKeyData);
            dicTaskInfo.Add("PeriodTableId", msg.PeriodTableId);
            dicTaskInfo.Add("PeriodTitle", msg.PeriodTitle);
            dicTaskInfo.Add("PeriodViewId", msg.PeriodViewId);
            dicTaskInfo.Add("TaskId", msg.TaskId);
            dicTaskInfo.Add("TaskTitle", msg.TaskTitle);
            dicTaskInfo.Add("DataAreaId", msg.DataAreaCode);
            StepInfo stepInfo = new StepInfo(1, dicTaskInfo);
            return stepInfo;
        }

        //默认情况下：执行默认的判断流程
        private void DefaultResponse(object msg)
        {
            var allStepInfo = new StepInfo[6];  //包含步骤id为0的占位置，所以长度为6
            try
            {
                switch (defaultStep)
                {
                    // The task step comes from the message; GetOtherStepInfo copies only slot 0,
                    // and steps 2 to 5 are all defaulted.
                    case 1:
                        {
                            MSGTaskSelect message = msg as MSGTaskSelect;
                            allStepInfo[1] = ChangePeriodType(message);
                            GetOtherStepInfo(defaultStep, ref allStepInfo);

                            allStepInfo[2] = GetDefaultEntity();
                            allStepInfo[3] = GetDefaultFml(message.TaskId);
                            allStepInfo[4] = GetDefaultForm(allStepInfo);
                            allStepInfo[5] = GetDefaultOption();
                            break;
                        }
                    case 2:
                        {
                            // An empty selection stores null info instead of an empty list keyed
                            // by the view id.
                            string[] allKeys = Provider.SelectEntity;
                            //主要是为了让List<string>小于4时进行分割，防止将其传到下面的数据中进行json解析时的错误
                            var lstKeys = new List<string>();
                            foreach (string tmp in allKeys)
                            {
                                lstKeys.Add(tmp);
                            }
                            var dataInfo = new Dictionary<int, List<string>>();
                            dataInfo.Add(Provider.EntityViewId, lstKeys);
                            allStepInfo[2] = new StepInfo(2, null);
                            if (allKeys.Length == 0)
                            {
                                allStepInfo[2]._info = null;
                            }
                            else
                            {
                                allStepInfo[2]._info = dataInfo;
                            }
                            // Copies slots 0 and 1 from the saved state. Step 1 must already be
                            // saved there, because GetDefaultFml reads TaskId from it.
                            GetOtherStepInfo(defaultStep, ref allStepInfo);

                            allStepInfo[3] = GetDefaultFml(allStepInfo);
                            // Null means the task has no formula schemes at all. The method then
                            // returns with a warning, and nothing is logged or executed.
                            if (allStepInfo[3] == null)
                            {
                                //前台并未做相关判断，此判断只为了Com库的完善吧
                                Provider.Warning = "没有任何公式方案！";
                                return;
                            }

                            allStepInfo[4] = GetDefaultForm(allStepInfo);
                            allStepInfo[5] = GetDefaultOption();
                            break;

                        }
                    case 3:
                        {
                            MsgGetResult message = msg as MsgGetResult;
                            // Only the first id the scheme chooser returned is kept as the step-3
                            // selection.
                            var info = new object[] { message.IdArray[0] };
                            if (message != null) allStepInfo[3] = new StepInfo(defaultStep, info);

                            GetOtherStepInfo(defaultStep, ref allStepInfo);
                            allStepInfo[4] = GetDefaultForm(allStepInfo);
                            allStepInfo[5] = GetDefaultOption();
                            break;
                        }
                    case 4:
                        {
                            MsgGetResult message = msg as MsgGetResult;
                            // Every returned form id is copied, in order, into the step-4 array.
                            object[] fIds = new object[message.IdArray.Length];
                            int i = 0;
                            foreach (string id in message.IdArray)
                            {
                                fIds[i++] = id;
                            }
                            if (msg != null) allStepInfo[4] = new StepInfo(defaultStep, fIds);

                            GetOtherStepInfo(defaultStep, ref allStepInfo);
                            allStepInfo[5] = GetDefaultOption();
                            break;
                        }



                }
            }
            catch (Exception ex)   //UI出现异常
            {
                // Any failure while gathering defaults becomes a warning and the check is not
                // started. This covers the exceptions GetDefaultFml throws when no scheme is
                // readable or none is auto-execute.
                Provider.Warning = ex.Message;
                return;
            }

            //将信息写入相应的步骤中
            {
                // The completion log uses Provider.Step, not defaultStep.
                StringBuilder writeStepStr = new StringBuilder("数据批量审核向导在第");
                writeStepStr.Append(Provider.Step).Append("步完成");
                WriteLog(LogKind.Detail, writeStepStr.ToString(), "", GetUserId(Context), ModuleName);
                //写日志，批量审核开始  
                WriteLog(LogKind.Detail, "批量审核开始", "", GetUserId(Context), ModuleName);

                try
                {
                    // A NoFormulaException from the manager closes the wizard with its message;
                    // any other exception is not caught here.
                    wizardManager.DefaultExec(Provider.Step, allStepInfo, this);
                }
                catch (NoFormulaException ex)
                {
                    Provider.CloseWithMsg = ex.Message;
                }
            }
        }

        //其他步骤的信息获取，保存步骤旧的StepInfo到当前状态中
        private void GetOtherStepInfo(int step, ref StepInfo[] allStepInfo)
        {
            // Copies saved steps 0 to step-1. For each copied index from 2 on, step 2's info is
            // rebuilt from the current Provider.SelectEntity. For example, with step 4 this
            // happens at i=2 and again at i=3, giving the same value. An empty selection gives
            // null info.
            StepInfo[] oldStepInfo = GetStepInfo(Provider.AllStepInfo);
            for (int i = 0; i < step; i++)
            {
                allStepInfo[i] = oldStepInfo[i];
                if (i >= 2)
                {
                    string[] allKeys = Provider.SelectEntity;
                    //主要是为了让List<string>小于4时进行分割，防止将其传到下面的数据中进行json解析时的错误
                    var lstKeys = new List<string>();
                    foreach (string tmp in allKeys)
                    {
                        lstKeys.Add(tmp);
                    }
                    var dataInfo = new Dictionary<int, List<string>>();
                    dataInfo.Add(Provider.EntityViewId, lstKeys);
                    if (allKeys.Length == 0)
                    {
                        allStepInfo[2]._info = null;
                    }
                    else
                    {
                        allStepInfo[2]._info = dataInfo;
                    }
                }
            }
        }

        public static IEntityTable GetEntityTable(IContext rolContext, int entityViewId)
        {
            // Builds a query over the given entity view that loads all rows, filtered by the
            // user's authority, with no master keys and no CSS. The caller owns the returned
            // table, and GetDefaultEntity disposes it.
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            query.LoadEntityCss = false;
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();//主实体由应用实体的前台界面预置，此处为空
            query.LoadMode = EntityLoadMode.All;
            query.FilterRowByAuthority = true;
            IDataDefinitionsManager modelController = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewController = modelController.GetEntityViewRuntimeController();
            EntityViewDefine view = entityViewController.QueryEntityView(entityViewId);
            query.EntityView = view;

            return query.ExecuteReader(rolContext);
        }

        //获取默认实体 StepInfo:
        //info放的是实体视图ID与该视图下所有实体主键的对应关系
        private StepInfo GetDefaultEntity()
        {
            int entityViewId = Provider.EntityViewId;
            using (IEntityTable table = GetEntityTable(Context, entityViewId))
            {
                // Every row's EntityKeyData is collected, so the default is every entity the user
                // may see in the view. An empty view gives an empty list here, not null.
                IList<IDataRow> allRows = table.GetAllRows();
                var lst = new List<string>();
                IDataRow row;
                for (int i = 0; i < allRows.Count; i++)
                {
                    row = allRows[i];
                    lst.Add(row.EntityKeyData);
                }

                var entityInfo = new Dictionary<int, List<string>>();
                entityInfo.Add(entityViewId, lst);
                StepInfo stepInfo = new StepInfo(2, entityInfo);
                return stepInfo;
            }
        }

        //获取确定的表单:
        //info放的是当前任务下所有表单的ID数组
        private StepInfo GetDefaultForm(StepInfo[] allStepInfo)
        {
            // Requires step 1's info to be the dictionary built by ChangePeriodType; the task id
            // is converted with Convert.ToInt32 and all of that task's form ids are used.
            Dictionary<string, object> dicTaskInfo = (Dictionary<string, object>)allStepInfo[1]._info;
            int taskId = Convert.ToInt32(dicTaskInfo["TaskId"]);

            object[] ids = DataCheckRunTimeAuthority.GetAllFormDefineIdArray(taskId, Context, Domain.Id);

            StepInfo stepInfo = new StepInfo(4, ids);
            return stepInfo;
        }

        //获取确定的公式方案，具体信息含义详情见GetDefaultForm
        private StepInfo GetDefaultFml(StepInfo[] allStepInfo)
        {
            // Overload that takes the task id from the step-1 dictionary in the array.
            Dictionary<string, object> dicTaskInfo = (Dictionary<string, object>)allStepInfo[1]._info;
            return GetDefaultFml(Convert.ToInt32(dicTaskInfo["TaskId"]));
        }

        /// <summary>
        /// 获取当前任务下的所有公式方案
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private StepInfo GetDefaultFml(int taskId)
        {
            //修改为获取当前任务下的所有的公式方案
            ICollection<FormulaSchemeDefine> formulaSchemes =
                DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllFormulaSchemeDefines(taskId);

            // Returns null only when the task has no schemes. Both failures after this point
            // throw, and DefaultResponse turns them into warnings.
            if (formulaSchemes == null || formulaSchemes.Count == 0)
                return null;

            var lstFormulaSchemes = new List<FormulaSchemeDefine>(formulaSchemes.Count);
            foreach (FormulaSchemeDefine formula in formulaSchemes)
            {
                // Keeps only schemes the user can read, in the collection's own order.
                if (DataAuthority.CanReadScheme(Context, formula.ID))
                    lstFormulaSchemes.Add(formula);
            }

            if (lstFormulaSchemes.Count == 0)
            {
                throw new NullReferenceException("错误，用户对所有公式方案没有权限");
            }

            // Picks the first readable scheme marked AutoExecute. For example, with [A not auto, B
            // auto, C auto], i stops at 1 and B's ID is used. If none is marked, i ends equal to
            // Count and an exception is thrown.
            int i = 0;
            foreach (FormulaSchemeDefine fsd in lstFormulaSchemes)
            {
                if (fsd.AutoExecute)
                    break;
                i++;
            }
            if (i == lstFormulaSchemes.Count)
            {
                throw new NullReferenceException("错误，没有默认的公式方案");
            }
            object[] ids = new object[] { lstFormulaSchemes[i].ID };
            StepInfo stepInfo = new StepInfo(3, ids);
            return stepInfo;
        }

        //获取默认选择的审核选项，具体信息含义详情见GetDefaultForm
        private StepInfo GetDefaultOption()
        {
            // All three check levels are switched on. The run title is DateTime.Now in the current
            // culture's default format, followed by a fixed suffix.
            var dicOption = new Dictionary<string, bool>();
            dicOption.Add("cbErrorCheck", true);
            dicOption.Add("cbWarningCheck", true);
            dicOption.Add("cbInfoCheck", true);

            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString()).Append(" ").Append("逻辑有效性审核");
            MsgOptionResult optionResult = new MsgOptionResult(dicOption, sb.ToString());

            StepInfo stepInfo = new StepInfo(5, optionResult);
            return stepInfo;
        }

        //将已经审核过的返回过来的进度条返回到StepInfo数组中
        private StepInfo[] GetStepInfo(string[] stepInfoString)
        {
            string[] progressArr = stepInfoString;
            // The array is one longer than the input so that the index equals the step number, and
            // slot 0 stays null. For example, ["a","","b"] gives [null, a, null, b]. Empty strings
            // become null; other strings use StepInfo's explicit conversion from string.
            StepInfo[] stepInfo = new StepInfo[progressArr.Length + 1];
            int i = 1;
            foreach (string info in progressArr)
            {
                if (string.IsNullOrEmpty(info)) stepInfo[i++] = null;
                else stepInfo[i++] = (StepInfo)info;
            }
            return stepInfo;
        }

        //根据实体任务选择时的结果来获取实体选择的url
        public static string GetEntityViewUrl(int taskId, string period, string dataArea, string domainName, IContext context)
        {
            //实体选择新帮助类
            SelectEntitysUrl selectHelper = SelectEntitysUrl.CreateInstanceForTask(taskId, context);
            selectHelper.CanChangeView = true;
            // Formats the domain as a one-element quoted array literal; domainName "X" gives
            // "['X']".
            selectHelper.Domains = string.Format("['{0}']", domainName);
            selectHelper.DisplayMode = 1;
            selectHelper.Period = period;
            selectHelper.DataArea = dataArea;

            return selectHelper.GetSelectEntitysUrl();
        }

        protected void OnGetInfo(object sender, object msg)
        {
            // A null message, sent from Command's onNext branch, only resets AfterGetStepInfo to
            // the default string.
            if (msg != null)
            {
                // At the last step the message finishes the wizard and starts the check. A
                // NoFormulaException closes the wizard with its message.
                if (Provider.Step == wizardManager.MaxStep)
                {
                    WriteLog(LogKind.Detail, "数据批量审核向导完成", "", GetUserId(Context), ModuleName);

                    //写日志，批量审核开始
                    WriteLog(LogKind.Detail, "批量审核开始", "", GetUserId(Context), ModuleName);
                    try
                    {
                        wizardManager.OnFinish(msg, this);
                    }
                    catch (NoFormulaException ex)
                    {
                        Provider.CloseWithMsg = ex.Message;
                    }
                }
                else if (defaultStep == 0)
                {
                    // In interactive mode the manager turns the message into a StepInfo, and its
                    // serialized StepResult goes back to the client.
                    StepInfo thisStepInfo = wizardManager.Response(msg);
                    Provider.AfterGetStepInfo = new StepResult(thisStepInfo).ToString();
                    if (Provider.Step == 1)
                    {
                        MSGTaskSelect message = (MSGTaskSelect)msg;
                        int taskId = message.TaskId;
                        //首先获得公式方案defaultFmlId,首先获得公式方案defaultFmlId
                        int fmlSchemeId;
                        // When a default scheme is configured, it must belong to the chosen task.
                        // On a mismatch a warning is set and no entity-selection URL is produced.
                        if (ModuleInitPara.InitParam.TryGetDefaultFmlId(this, out fmlSchemeId))
                        {
                            IRunTimFormulaWithAuthority rtfv = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                            FormulaSchemeDefine curFml = rtfv.QueryFormulaScheme(fmlSchemeId);
                            if (curFml.TaskID != taskId)
                            {
                                this.Provider.Warning = string.Format("公式方案不在指定的任务下！");
                                return;
                            }
                        }
                        
                        //正常设置
                        string period = message.PeriodKeyData;
                        string area = message.DataAreaCode;
                        // The entity-selection URL for step 2 is built from the chosen task,
                        // period key and data-area code.
                        Provider.EntityViewUrl = GetEntityViewUrl(taskId, period, area, base.Domain.Id, base.Context);
                    }
                }
                else
                {
                    // In default mode every step reply goes to DefaultResponse, which fills the
                    // remaining steps and runs the check.
                    DefaultResponse(msg);
                }
            }
            else
            {
                Provider.AfterGetStepInfo = StepResult.GetDefaultValueString();
            }
        }

        protected void OnPopProcess(object sender, object msg)
        {
            // Opens a 400 by 100 progress window on ProcessCtrl.ascx, passing this domain's id in
            // the query string.
            string str = "~/Modules/Formula/DataCheck/ProcessCtrl.ascx?Domain=" + Domain.Id;
            var windowDefine = new WebWindowDefine("数据审核", ResolveControlUrl(str), true) { Width = 400, Height = 100, Buttons = "close", Resizable = true };
            ((Dictionary<string, object>)Domain.UserState)["CreateType"] = 0;
            SendMessage(new MSGWindowOpen(windowDefine));
        }

        //响应审核完成后的消息
        protected void OnCheckFinished(object sender, MsgCheckFinish msg)
        {
            // Starts from FinishInfo. A TooManyError is logged and becomes "TooManyError". Any
            // other exception type that is not a MultiInnersException keeps FinishInfo unchanged
            // and is not logged.
            string closeWinStr = msg.FinishInfo;
            if (msg.Ex != null)
            {
                if (msg.Ex is TooManyError)
                {
                    WriteLog(LogKind.Error, "数据审核错误", "错误过多，审核停止", GetUserId(Context), ModuleName);
                    closeWinStr = "TooManyError";
                }
                else if (msg.Ex is MultiInnersException)
                {
                    bool isFound = false;
                    var sb = new StringBuilder("审核异常，有如下异常：");//这种情况的产生是因为种种原因导致的，其中包括空指针异常等
                    bool isError = false;
                    // Null inner exceptions are skipped. TooManyError entries only set isFound;
                    // the messages of all other entries are joined with ";".
                    foreach (var innerEx in ((MultiInnersException)msg.Ex).InnerExceptions)
                    {
                        if (innerEx == null) continue;
                        if (innerEx is TooManyError)
                        {
                            isFound = true;
                            continue;
                        }
                        isError = true;
                        sb.Append(innerEx.Message).Append(";");

                    }
                    // There are three outcomes. Only other errors gives the joined messages. Only
                    // TooManyError gives "TooManyError". Both kinds, or no usable entries, give
                    // the messages plus the over-limit sentence. For example, inners [E("a"),
                    // TooManyError] give the prefix, then "a;", then that sentence.
                    if (isError && !isFound)
                    {
                        // Drops the trailing separator. isError guarantees at least one message,
                        // and so one ";", was appended.
                        sb.Length -= ";".Length;
                        closeWinStr = sb.ToString();
                    }
                    else if (!isError && isFound)
                    {
                        //这种情况可以按照数据继续往下审核，不用关闭界面
                        closeWinStr = "TooManyError";
                    }
                    else
                    {
                        sb.Append("审核错误个数超过了最大错误个数，请修改已有错误。");
                        closeWinStr = sb.ToString();
                    }
                }
            }
            else if (msg.FinishInfo != "success")
            {
                // Without an exception, any FinishInfo other than "success" is logged as an error
                // with the info as detail.
                WriteLog(LogKind.Error, "数据批量审核错误", msg.FinishInfo, GetUserId(Context), ModuleName);
            }
            else
            {
                //写日志，批量审核完成
                WriteLog(LogKind.Detail, "批量审核完成", "", GetUserId(Context), ModuleName);
            }
            // Markers are released and CloseWindow is set on every path, so the client gets a
            // close string whatever the outcome.
            ReleaseResource();
            Provider.CloseWindow = closeWinStr;
        }

        private void ReleaseResource()
        {
            // Removes the two check markers from Domain.UserState when they are present; UserState
            // must be a Dictionary<string, object>, or the cast throws.
            if (((Dictionary<string, object>)Domain.UserState).ContainsKey("DomainIdInCheck"))
            {
                ((Dictionary<string, object>)Domain.UserState).Remove("DomainIdInCheck");
            }
            if (((Dictionary<string, object>)Domain.UserState).ContainsKey("FormDataSetTaskIdInCheck"))
            {
                ((Dictionary<string, object>)Domain.UserState).Remove("FormDataSetTaskIdInCheck");
            }
        }
    }
}
