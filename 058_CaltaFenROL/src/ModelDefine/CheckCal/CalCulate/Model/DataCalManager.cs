/*
 * Drives a server-side wizard that collects a task and period, entities, a formula scheme, forms
 * and run options, then starts a batch data calculation. Client messages reach OnGetInfo through
 * handlers registered in OnLoad, and client commands reach Command. The client keeps each step's
 * result as a string in Provider.AllStepInfo, which GetStepInfo turns into a StepInfo array
 * indexed by the Step_ constants, leaving slot 0 empty. In the default-execution path,
 * DefaultResponse fills every later step with defaults. If formula variables still need values, a
 * variable window opens and onSetFormulaVarInput resumes the run afterwards. DataCalOptionProvider
 * holds the run-option flags whose names match the keys built in GetDefaultOption.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Framework;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.FormulaVar;

namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    /// <summary>
    /// 数据批量运算向导的管理器
    /// </summary>
    [ModelAttribute]
    public class DataCalManager : WebForm<IManagerFormProvider>
    {
        /// <summary>
        /// Created in OnLoad only when still null; Command and every message handler call it, so
        /// OnLoad must run before them.
        /// </summary>
        private WizardManagerImpl wizardManager;

        /// <summary>
        /// Slot 0 holds init parameters and never arrives from the client: GetStepInfo leaves it
        /// null and shifts client strings up by one.
        /// </summary>
        private const int Step_InitPara = 0;
        private const int Step_TaskSelect = 1;
        private const int Step_EntitySelect = 2;
        private const int Step_FmlSelect = 3;
        private const int Step_FormSelect = 4;
        private const int Step_CalOption = 5;
        /// <summary>
        /// Used as the length of the StepInfo array in DefaultResponse, so the valid slots are 0 to
        /// 5.
        /// </summary>
        private const int Step_Finish = 6;
        /// <summary>
        /// Zero means the normal step-by-step flow; the "onDefaultExec" command sets it to the
        /// current step, and OnGetInfo then routes messages to DefaultResponse instead of
        /// wizardManager.Response.
        /// </summary>
        private int defaultStep = 0;

        /// <summary>
        /// Module name passed to every log entry this class writes.
        /// </summary>
        private static readonly string ModuleName = "数据批量运算";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">模块实例名</param>
        /// <param name="scope">回滚范围</param>
        public DataCalManager(string name, ScopeCode scope)
          : base(name, scope)
        {
        }

        /// <summary>
        /// 模块加载事件
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
            // The four step-result messages share OnGetInfo, which tells them apart through
            // Provider.Step; finish and variable-input messages have their own handlers.
            Register<MSGTaskSelect>(OnGetInfo);
            Register<MSGSelectEntitys>(OnGetInfo);
            Register<MsgGetResult>(OnGetInfo);
            Register<MsgOptionResult>(OnGetInfo);
            Register<MsgCheckFinish>(onFinish);
            Register<FormulaVarInputMsg>(onSetFormulaVarInput);

            if (wizardManager == null)
            {
                wizardManager = new WizardManagerImpl(5, 1, Domain, "DataCalManagerForm");
            }

            // Only the first load logs entry and sets InitArgument, so postbacks do not re-log or
            // reset the client arguments.
            if (!this.IsPostBack)
            {
                WriteLog(LogKind.MODLUE_DO, "进入数据批量运算向导", "", GetUserId(Context), ModuleName);
                //第一步读的是任务选择客户端的参数,直接用ResolveUrl
                Provider.InitArgument = new string[] { "数据运算--时期任务选择", "数据运算--实体选择", "数据运算--公式方案选择", "数据运算--表单选择", "数据运算--运算选项", ResolveUrl("~/Modules/Formula/DataCheck/"), StepResult.GetDefaultValueString() };

                int fmlId = 0;
                // A default scheme from the menu parameters is checked once here; if
                // QueryFormulaScheme returns null, the form is told to close with a message naming
                // the id.
                if (ModuleInitPara.InitParam.TryGetDefaultFmlId(this, out fmlId))
                {
                    Provider.DefaultFmlId = fmlId;
                    IRunTimFormulaWithAuthority fmlAccess = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                    FormulaSchemeDefine define = fmlAccess.QueryFormulaScheme(fmlId);
                    if (define == null)
                    {
                        Provider.CloseWithMsg = string.Format("公式方案【{0}】不存在或用户对公式方案没有写权限，请检查菜单配置。", fmlId);
                    }
                }

                int taskId = 0;
                // Only records that the menu fixed a task; the task id itself is not used here.
                if (ModuleInitPara.InitParam.TryGetDefaultTaskId(this, out taskId))
                {
                    Provider.IsModuleParamSetTaskId = true;
                }
            }
        }

        /// <summary>
        /// 获取用户的UserId
        /// </summary>
        private int GetUserId(IContext context)
        {
            // Resolves the user id through the ROL context; used only for log entries.
            ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

        /// <summary>
        /// 写运维端日志
        /// </summary>
        /// <param name="logKind"></param>
        /// <param name="desc"></param>
        /// <param name="detail"></param>
        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            // The entry is written through LogInsideTransaction, so it goes through the context's
            // transaction handling.
            Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }

        /// <summary>
        /// 客户端命令
        /// </summary>
        public override void Command()
        {
            // Dispatches on the client's command name; names not listed fall through with no
            // effect.
            switch (Provider.CommandName)
            {
                case "onNext":
                    // When nothing changed and this is not the last step, OnGetInfo(null, null)
                    // just returns the default step-result string; otherwise the wizard manager
                    // processes the step.
                    if (!Provider.IsChanged && Provider.Step != wizardManager.MaxStep)
                    {
                        OnGetInfo(null, null);
                    }
                    else
                    {
                        wizardManager.DealEachStep(Provider.Step, Provider.IsChanged);
                    }
                    break;
                case "OnInitNext":
                    wizardManager.InitNextStep(Provider.Step, GetStepInfo(Provider.AllStepInfo));
                    break;
                case "onDefaultExec":
                    // defaultStep must be set before DefaultExcute, because DefaultExcute and the
                    // message handlers it triggers branch on it.
                    this.defaultStep = Provider.Step;
                    DefaultExcute();
                    break;
                case "onCancel":
                    WriteLog(LogKind.MODLUE_DO, "用户取消数据批量运算", "", GetUserId(Context), ModuleName);
                    Provider.Close = "close";
                    break;
                case "ServerCheck":
                    {
                        // Pre-check before a default run from the entity step; it repeats the
                        // authority and partial-upload checks of OnGetInfo but does not filter by
                        // upload state. Other steps pass at once.
                        if (Provider.Step == Step_EntitySelect)
                        {
                            AuthorityOfDataDic<string, int> dataDic = FilterEntitysByAuthority(Provider.SelectEntity);
                            List<string> havePeriodText = dataDic.GetListDataByAuthority(DataAuthorityCode.CanWrite);
                            // A null list is handled as "no selected entity may be written", and
                            // the check stops with a warning.
                            if (havePeriodText == null)
                            {
                                Provider.Warning = "所有已选择实体都没有权限进行运算，请重新选择";
                                break;
                            }

                            StepInfo[] allStepInfo = GetStepInfo(Provider.AllStepInfo);
                            // The task step's info is a dictionary keyed by MSGTaskSelect property
                            // names, as built by ChangePeriodType.
                            Dictionary<string, object> info = (Dictionary<string, object>)allStepInfo[Step_TaskSelect]._info;
                            int taskId = Convert.ToInt32(info[nameof(MSGTaskSelect.TaskId)]);
                            string periodKeyData = info[nameof(MSGTaskSelect.PeriodKeyData)].ToString();
                            string dataAreaCode = info[nameof(MSGTaskSelect.DataAreaCode)].ToString();
                            string warning;
                            if (CheckCalInfo.HasEntityOnlyUploadPartialForm(Context, havePeriodText, taskId, periodKeyData, dataAreaCode, out warning))
                            {
                                Provider.Warning = warning;
                                break;
                            }
                            // Stores the writable entity keys in the domain's user state under
                            // CheckCalWriteEntitys, replacing any earlier list.
                            Domain.UserState[SystemParamNames.CheckCalWriteEntitys] = havePeriodText.ToArray();
                            //将没有填报数据的单位信息发送给结果描述
                            string errorMsg = CheckCalInfo.GetNoWriteEntityWarning(
                                dataDic.GetListDataByAuthority(DataAuthorityCode.None), GetTaskId(), GetDataAreaCode(), GetPeriod(), Context);
                            // The client gets either "true" or the warning text about entities
                            // without data in the same property, so it must tell the two apart by
                            // value.
                            Provider.GoOnDefault = errorMsg == null ? "true" : errorMsg;
                        }
                        else
                        {
                            Provider.GoOnDefault = "true";
                        }
                    }
                    break;
            }
        }

        private void DefaultExcute()
        {
            // Step 0 has nothing to default, and steps past the form step have no case, so both do
            // nothing.
            if (defaultStep == Step_InitPara)
            {
                return;
            }
            switch (defaultStep)
            {
                case Step_TaskSelect:
                    ((TaskSelectModel)Domain["TaskSelectClient"]).Submit(false);
                    break;
                case Step_EntitySelect:
                    // The entity selection is already on the provider, so DefaultResponse can run
                    // at once without a message.
                    DefaultResponse(null);
                    break;
                case Step_FmlSelect:
                    // Requests the chosen scheme from the chooser form; a MsgGetResult sent back
                    // is registered to OnGetInfo, which passes it on to DefaultResponse because
                    // defaultStep is non-zero.
                    SendMessage(new MsgGetResultRequest("FmlChooseForm"));
                    break;
                case Step_FormSelect:
                    SendMessage(new MsgGetResultRequest("FormChooseForm"));
                    break;
            }
        }

        /// <summary>
        /// Copies the task-select message into a dictionary keyed by nameof of each property, the
        /// shape that GetDefaultForm, GetDefaultFml and NeedPopVariableSetWindow read back with
        /// Convert.ToInt32(info["TaskId"]).
        /// </summary>
        private StepInfo ChangePeriodType(MSGTaskSelect msg)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add(nameof(MSGTaskSelect.HasPeriodTable), msg.HasPeriodTable);
            info.Add(nameof(MSGTaskSelect.PeriodEntitySelectInfo), msg.PeriodEntitySelectInfo);
            info.Add(nameof(MSGTaskSelect.PeriodKeyData), msg.PeriodKeyData);
            info.Add(nameof(MSGTaskSelect.PeriodTableId), msg.PeriodTableId);
            info.Add(nameof(MSGTaskSelect.PeriodTitle), msg.PeriodTitle);
            info.Add(nameof(MSGTaskSelect.PeriodViewId), msg.PeriodViewId);
            info.Add(nameof(MSGTaskSelect.TaskId), msg.TaskId);
            info.Add(nameof(MSGTaskSelect.TaskTitle), msg.TaskTitle);
            return new StepInfo(Step_TaskSelect, info);
        }

        /// <summary>
        /// Builds a complete step array for a default run: slots before defaultStep are copied from
        /// the client, the current slot comes from msg or the provider, and later slots get
        /// defaults. It then either opens the variable window or runs at once.
        /// </summary>
        private void DefaultResponse(object msg)
        {
            // Six slots, indices 0 to 5; slot 0 stays null because no step writes it.
            StepInfo[] allStepInfo = new StepInfo[Step_Finish];
            try
            {
                switch (defaultStep)
                {
                    case Step_TaskSelect:
                        {
                            MSGTaskSelect msgTask = msg as MSGTaskSelect;
                            allStepInfo[Step_TaskSelect] = ChangePeriodType(msgTask);
                            // With step 1 only slot 0 is copied, and GetStepInfo always leaves
                            // that slot null.
                            GetOtherStepInfo(this.defaultStep, ref allStepInfo);
                            // With no entity choice made, every row of the entity view visible to
                            // the user is selected.
                            allStepInfo[Step_EntitySelect] = GetDefaultEntity();
                            allStepInfo[Step_FmlSelect] = GetDefaultFml(msgTask.TaskId);
                            allStepInfo[Step_FormSelect] = GetDefaultForm(allStepInfo);
                            allStepInfo[Step_CalOption] = GetDefaultOption();
                        }

                        break;
                    case Step_EntitySelect:
                        {
                            // The selection is keyed by the entity view id as a string; an empty
                            // selection leaves the slot's info null.
                            string[] strArray = CheckCalInfo.GetEntitySelect(Provider.SelectEntity, Domain);
                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add(Provider.EntityViewId.ToString(), strArray);
                            allStepInfo[Step_EntitySelect] = new StepInfo(Step_EntitySelect, null);
                            if (strArray.Length == 0)
                            {
                                allStepInfo[Step_EntitySelect]._info = null;
                            }
                            else
                            {
                                allStepInfo[Step_EntitySelect]._info = dic;
                            }
                            GetOtherStepInfo(this.defaultStep, ref allStepInfo);
                            // Null means the task has no formula schemes at all; the warning is
                            // set and the remaining defaults are skipped.
                            allStepInfo[Step_FmlSelect] = GetDefaultFml(allStepInfo);
                            if (allStepInfo[Step_FmlSelect] == null)
                            {
                                Provider.Warning = "没有任何公式方案！";
                                break;
                            }
                            allStepInfo[Step_FormSelect] = GetDefaultForm(allStepInfo);
                            allStepInfo[Step_CalOption] = GetDefaultOption();
                        }

                        break;
                    case Step_FmlSelect:
                        {
                            MsgGetResult msgGetResult = msg as MsgGetResult;
                            // Only the first id from the chooser result is used as the scheme.
                            object[] fmlId = new object[] { msgGetResult.IdArray[0] };
                            if (msgGetResult != null)
                            {
                                allStepInfo[Step_FmlSelect] = new StepInfo(this.defaultStep, fmlId);
                            }

                            GetOtherStepInfo(this.defaultStep, ref allStepInfo);
                            allStepInfo[Step_FormSelect] = GetDefaultForm(allStepInfo);
                            allStepInfo[Step_CalOption] = GetDefaultOption();
                        }
                        break;
                    case Step_FormSelect:
                        {
                            MsgGetResult msgGetResult = msg as MsgGetResult;
                            // The string ids are copied into an object array of the same length,
                            // the form expected for the form step's info.
                            object[] defineId = new object[msgGetResult.IdArray.Length];
                            int count = 0;
                            foreach (string x in msgGetResult.IdArray)
                            {
                                defineId[count++] = x;
                            }
                            if (msg != null)
                            {
                                allStepInfo[Step_FormSelect] = new StepInfo(this.defaultStep, defineId);
                            }

                            GetOtherStepInfo(this.defaultStep, ref allStepInfo);
                            allStepInfo[Step_CalOption] = GetDefaultOption();
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // GetDefaultFml throws NullReferenceException when no scheme is readable or none
                // is set to auto-execute; that message reaches the user here and nothing runs.
                Provider.Warning = ex.Message;
                return;
            }

            if (NeedPopVariableSetWindow(allStepInfo))
            {
                // Marks the run as a default run, so onSetFormulaVarInput calls DefaultExec rather
                // than the wizard finish after the variables are entered.
                Provider.IsDefaultExec = 1;
                // Slot 0 is dropped, so step k is stored at index k-1; for example allStepInfo[3]
                // (form step) becomes allStepInfoString[2]. The string cast is the reverse of the
                // one GetStepInfo applies.
                string[] allStepInfoString = new string[allStepInfo.Length - 1];
                int i = -1;

                foreach (var step in allStepInfo)
                {
                    i++;
                    if (i == Step_InitPara)
                    {
                        continue;
                    }

                    allStepInfoString[i - 1] = (string)step;
                }

                Provider.AllStepInfoStr = allStepInfoString;
                return;
            }
            DefaultExec(allStepInfo);
        }

        /// <summary>
        /// Converts the entity slot into Dictionary&lt;int, List&lt;string&gt;&gt; before handing
        /// the array to the wizard manager, then logs the step and the start of the run.
        /// </summary>
        private void DefaultExec(StepInfo[] allStepInfo)
        {
            StringBuilder sbMetaData = new StringBuilder("数据批量运算在第");
            Dictionary<int, List<string>> source = new Dictionary<int, List<string>>();
            StepInfo stepInfo = allStepInfo[Step_EntitySelect];
            // Two input shapes are accepted: a dictionary of int to string[], or the string-keyed
            // one built from the client selection, whose keys are parsed as ints and whose values
            // are enumerated as collections. For example {"12": ["A","B"]} becomes {12:
            // ["A","B"]}.
            Dictionary<int, string[]> dictionary = stepInfo._info as Dictionary<int, string[]>;
            if (dictionary != null)
            {
                foreach (KeyValuePair<int, string[]> keyValuePair in dictionary)
                {
                    List<string> list = new List<string>();
                    foreach (string entity in keyValuePair.Value)
                    {
                        list.Add(entity);
                    }
                    source.Add(keyValuePair.Key, list);
                }
            }
            else
            {
                Dictionary<string, object> dictionary2 = stepInfo._info as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> keyValuePair2 in dictionary2)
                {
                    List<string> list2 = new List<string>();
                    System.Collections.ICollection enumerable = (System.Collections.ICollection)keyValuePair2.Value;
                    foreach (object obj in enumerable)
                    {
                        list2.Add(obj.ToString());
                    }
                    source.Add(Convert.ToInt32(keyValuePair2.Key), list2);
                }
            }
            allStepInfo[Step_EntitySelect] = new StepInfo(Step_EntitySelect, source);

            // The step number in the log text comes from Provider.Step, not from defaultStep.
            sbMetaData.Append(Provider.Step).Append("步完成");
            int userId = GetUserId(Context);
            WriteLog(LogKind.MODULE_INFO, sbMetaData.ToString(), "", userId, ModuleName);
            WriteLog(LogKind.MODULE_INFO, "批量运算开始", "", userId, ModuleName);
            wizardManager.DefaultExec(Provider.Step, allStepInfo, this);
        }

        /// <summary>
        /// Fills slots 0 up to step-1 from the client's stored strings, so steps the user already
        /// finished keep their values.
        /// </summary>
        private void GetOtherStepInfo(int step, ref StepInfo[] allStepInfo)
        {
            StepInfo[] oldStepInfo = GetStepInfo(Provider.AllStepInfo);
            for (int i = 0; i < step; i++)
            {
                allStepInfo[i] = oldStepInfo[i];
                //重新获取的实体显示编号，缓存起来的实体是实体关键字。
                if (i == Step_EntitySelect)
                {
                    // The entity slot is always rebuilt from Provider.SelectEntity, keyed by the
                    // view id, as in DefaultResponse; an empty selection nulls its info.
                    string[] strArray = CheckCalInfo.GetEntitySelect(Provider.SelectEntity, Domain);
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add(Provider.EntityViewId.ToString(), strArray);
                    if (strArray.Length == 0)
                    {
                        allStepInfo[Step_EntitySelect]._info = null;
                    }
                    else
                    {
                        // The slot is created only when the client had no string for it, so an
                        // existing StepInfo is reused and only its info is replaced.
                        if (allStepInfo[Step_EntitySelect] == null)
                        {
                            allStepInfo[Step_EntitySelect] = new StepInfo(Step_EntitySelect, null);
                        }
                        allStepInfo[Step_EntitySelect]._info = dic;
                    }
                }
            }
        }

        /// <summary>
        /// Runs an entity query for one entity view with rows filtered by the user's authority, no
        /// CSS loading and an empty master-key set. The caller owns the returned table and must
        /// dispose it, as GetDefaultEntity does with using.
        /// </summary>
        public static IEntityTable GetEntityTable(IContext rolContext, int entityViewId)
        {
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            entityQuery.LoadEntityCss = false;
            entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.Default;
            entityQuery.FilterRowByAuthority = true;
            //得到定义访问接口
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRuntimeController = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = entityViewRuntimeController.QueryEntityView(entityViewId);
            entityQuery.EntityView = entityViewDefine;

            //得到查询的实体表
            IEntityTable entityTable = entityQuery.ExecuteReader(rolContext);
            return entityTable;
        }

        /// <summary>
        /// Collects EntityKeyData of every row returned for the provider's entity view into a
        /// dictionary with that view id as the only key.
        /// </summary>
        private StepInfo GetDefaultEntity()
        {
            int entityViewId = Provider.EntityViewId;

            using (IEntityTable entityTable = GetEntityTable(Context, entityViewId))
            {
                IList<IDataRow> rows = entityTable.GetAllRows();
                List<string> strArray = new List<string>();
                for (int i = 0; i < rows.Count; i++)
                {
                    IDataRow row = rows[i];
                    strArray.Add(row.EntityKeyData);
                }
                Dictionary<int, List<string>> dictionary = new Dictionary<int, List<string>>();
                dictionary.Add(entityViewId, strArray);
                StepInfo stepInfo = new StepInfo(Step_EntitySelect, dictionary);
                return stepInfo;
            }
        }

        /// <summary>
        /// Builds a task-step StepInfo whose only entry is TaskId set to 1.
        /// </summary>
        private StepInfo GetDefaultPeriod()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic[nameof(MSGTaskSelect.TaskId)] = 1;
            StepInfo stepInfo = new StepInfo(Step_TaskSelect, dic);
            return stepInfo;
        }

        /// <summary>
        /// Reads the task id from the task slot and selects every form define id that
        /// DataCheckRunTimeAuthority returns for that task and this domain.
        /// </summary>
        private StepInfo GetDefaultForm(StepInfo[] allStepInfo)
        {
            Dictionary<string, object> info = (Dictionary<string, object>)allStepInfo[Step_TaskSelect]._info;
            int taskId = Convert.ToInt32(info[nameof(MSGTaskSelect.TaskId)]);
            object[] formIds = DataCheckRunTimeAuthority.GetAllFormDefineIdArray(taskId, Context, Domain.Id);
            StepInfo stepInfo = new StepInfo(Step_FormSelect, formIds);
            return stepInfo;
        }

        /// <summary>
        /// The task slot must already be filled, because the task id is read from it with a cast
        /// and Convert.ToInt32.
        /// </summary>
        private StepInfo GetDefaultFml(StepInfo[] allStepInfo)
        {
            Dictionary<string, object> info = (Dictionary<string, object>)allStepInfo[Step_TaskSelect]._info;
            return GetDefaultFml(Convert.ToInt32(info[nameof(MSGTaskSelect.TaskId)]));
        }

        /// <summary>
        /// Returns null if the task has no schemes. Otherwise it keeps those the user can read and
        /// picks the first with AutoExecute set. For example, readable [A(false), B(true), C(true)]
        /// stops at index 1 and picks B.
        /// </summary>
        private StepInfo GetDefaultFml(int taskId)
        {
            IRunTimeViewCtlWithAuthority runTimeViewController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            ICollection<FormulaSchemeDefine> formulaSchemes = runTimeViewController.GetAllFormulaSchemeDefines(taskId);

            if (formulaSchemes == null || formulaSchemes.Count == 0)
            {
                return null;
            }

            List<FormulaSchemeDefine> newFormulaSchemes = new List<FormulaSchemeDefine>(formulaSchemes.Count);
            foreach (FormulaSchemeDefine define in formulaSchemes)
            {
                if (DataAuthority.CanReadScheme(Context, define.ID))
                {
                    newFormulaSchemes.Add(define);
                }
            }

            if (newFormulaSchemes.Count == 0)
            {
                // Thrown as NullReferenceException so that the catch in DefaultResponse turns the
                // message into a warning.
                throw new NullReferenceException("错误，用户对所有公式方案都没有权限");
            }

            int schemeIndex = 0;
            foreach (FormulaSchemeDefine scheme in newFormulaSchemes)
            {
                if (scheme.AutoExecute)
                {
                    break;
                }
                schemeIndex++;
            }

            // The index reaching Count means the loop never broke, that is, no readable scheme is
            // auto-executing.
            if (schemeIndex == newFormulaSchemes.Count)
            {
                throw new NullReferenceException("错误，没有默认的公式方案");
            }

            object[] fmlId = new object[] { newFormulaSchemes[schemeIndex].ID };
            StepInfo stepInfo = new StepInfo(Step_FmlSelect, fmlId);
            return stepInfo;
        }

        private StepInfo GetDefaultOption()
        {
            // Both option keys match DataCalOptionProvider's property names and are set true.
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            //运行选项选择 
            dic.Add("cbNotAutoMatic", true);
            dic.Add("cbAutoMatic", true);
            StringBuilder msgResult = new StringBuilder();
            // The result text is the current time in the server's default format, followed by the
            // fixed label.
            msgResult.Append(DateTime.Now.ToString()).Append(" ").Append("逻辑有效性运算");
            MsgOptionResult msg = new MsgOptionResult(dic, msgResult.ToString());
            StepInfo stepInfo = new StepInfo(Step_CalOption, msg);
            return stepInfo;
        }

        /// <summary>
        /// 组装服务器上存储的结果字符串数组
        /// </summary>
        /// <returns>step对应的步骤信息字符串。null表示还没有这个步骤信息</returns>
        private StepInfo[] GetStepInfo(string[] stepInfoString)
        {
            // The result is one longer than the input: client string k goes to slot k+1, so
            // indices line up with the Step_ constants. For example 5 strings give 6 slots with
            // slot 0 null. Null or empty strings become null slots.
            string[] stepInfoStrings = stepInfoString;

            //以下代码自动跳过第一项(初始化参数)
            StepInfo[] rt = new StepInfo[stepInfoStrings.Length + 1];
            int i = 1;
            foreach (string item in stepInfoStrings)
            {
                if (string.IsNullOrEmpty(item))
                {
                    rt[i++] = null;
                }
                else
                {
                    rt[i++] = (StepInfo)item;
                }
            }
            return rt;
        }

        /// <summary>
        /// 确定是否需要弹出变量设置界面
        /// </summary>
        /// <param name="stepInfo"></param>
        /// <returns></returns>
        private bool NeedPopVariableSetWindow(StepInfo[] stepInfo)
        {
            // Has a side effect: when the task, the schemes and the selected forms use variables
            // that still need setting, it opens the variable input window before returning true.
            Dictionary<string, object> dic = (Dictionary<string, object>)stepInfo[Step_TaskSelect]._info;
            int taskId = Convert.ToInt32(dic["TaskId"]);
            List<int> fmlSchemeIds = GetFormulaSchemeIds(stepInfo);
            FormStepResult fsr = new FormStepResult(stepInfo, Context);

            IFormulaVarAssist assist = DefaultDataAccessProvider.NewFormulaVarAssist(Context);
            // The forms come from FormStepResult built over the same step array, so the form slot
            // must be filled when this runs.
            HashSet<string> varCodes = assist.GetVarCodesForSetting(Context, taskId, fmlSchemeIds, fsr.Forms);
            if (varCodes.Count > 0)
            {
                IVarInput var = new VariableInput();
                var.OpenWindow(taskId, varCodes, this);
                return true;
            }

            return false;
        }

        private List<int> GetFormulaSchemeIds(StepInfo[] stepInfo)
        {
            List<int> schemeIds = new List<int>(2);
            // A scheme fixed by the menu parameters takes precedence over whatever the user chose
            // in the formula step.
            if (!ModuleInitPara.InitParam.TryGetDefaultFmlId(this, out int fmlId))
            {
                //表示使用用户自己选择公式方案
                FormulaStepResult fsr = new FormulaStepResult(stepInfo, Context);
                schemeIds.AddRange(fsr.FmlSchemeId);
            }
            else
            {
                //表示菜单参数中已经指定公式方案
                schemeIds.Add(fmlId);
            }

            return schemeIds;
        }

        private void onSetFormulaVarInput(object sender, FormulaVarInputMsg msg)
        {
            // Null or empty values close the wizard without running; otherwise the values are
            // saved for the task before the run resumes.
            if (msg.Values != null && msg.Values.Count > 0)
            {
                StepInfo[] stepInfo = GetStepInfo(Provider.AllStepInfo);
                Dictionary<string, object> dic = (Dictionary<string, object>)stepInfo[Step_TaskSelect]._info;
                int taskId = Convert.ToInt32(dic["TaskId"]);
                IFormulaVarAssist assist = DefaultDataAccessProvider.NewFormulaVarAssist(Context);
                assist.SetVariablesValues(Context, taskId, msg.Values);

                // A default run resumes with DefaultExec on the steps the client sent back. A
                // normal run finishes through the wizard manager with a null message, since the
                // option message was kept in SaveStepInfo when the window opened.
                if (Provider.IsDefaultExec == 1)
                {
                    StepInfo[] stepInfo2 = GetStepInfo(Provider.AllStepInfo);
                    this.DefaultExec(stepInfo2);
                }
                else
                {
                    WriteLog(LogKind.MODLUE_DO, "数据批量运算向导完成", "", GetUserId(Context), ModuleName);
                    wizardManager.OnFinish(null, this);
                }
            }
            else
            {
                Provider.Close = "close";
            }
        }

        /// <summary>
        /// 处理客户端发来的信息
        /// </summary>
        protected void OnGetInfo(object sender, object msg)
        {
            // A null message, as sent by the "onNext" command, only returns the default step
            // result. Otherwise the last step may finish the run, while the entity and task steps
            // are validated first. Branches that do not return continue to the shared handling
            // below, which depends on defaultStep.
            if (msg != null)
            {
                if (Provider.Step == wizardManager.MaxStep)
                {
                    StepInfo[] stepInfo = GetStepInfo(Provider.AllStepInfo);
                    //如果需要弹出变量输入界面，就暂不运行数据运算
                    if (NeedPopVariableSetWindow(stepInfo))
                    {
                        // Keeps the option message as a serialized StepInfo so the run can be
                        // finished after the variables are entered.
                        Provider.SaveStepInfo = (string)new StepInfo(Step_CalOption, msg);
                        return;
                    }
                    WriteLog(LogKind.MODLUE_DO, "数据批量运算向导完成", "", GetUserId(Context), ModuleName);
                    wizardManager.OnFinish(msg, this);
                }
                else if (Provider.Step == Step_EntitySelect)
                {
                    //选择实体后，通过选择实体有权限的用户来过滤公式设计有填报权限的实体,确保选择实体后定位到的模型和可以定位到的模型一致
                    AuthorityOfDataDic<string, int> dataDic = FilterEntitysByAuthority(Provider.SelectEntity);
                    // Only entities the user can write are kept; a null result means none of them
                    // are.
                    List<string> havePeriodText = dataDic.GetListDataByAuthority(DataAuthorityCode.CanWrite);
                    if (havePeriodText == null)
                    {
                        Provider.Warning = "所有已选择实体都没有权限进行运算，请重新选择";
                        return;
                    }
                    StepInfo[] allStepInfo = GetStepInfo(Provider.AllStepInfo);
                    Dictionary<string, object> info = (Dictionary<string, object>)allStepInfo[Step_TaskSelect]._info;
                    int taskId = Convert.ToInt32(info[nameof(MSGTaskSelect.TaskId)]);
                    string periodKeyData = info[nameof(MSGTaskSelect.PeriodKeyData)].ToString();
                    string dataAreaCode = info[nameof(MSGTaskSelect.DataAreaCode)].ToString();
                    string warning;
                    if (CheckCalInfo.HasEntityOnlyUploadPartialForm(Context, havePeriodText, taskId, periodKeyData, dataAreaCode, out warning))
                    {
                        Provider.Warning = warning;
                        return;
                    }
                    //将没有填报数据的单位信息发送给结果描述
                    string errorMsg = CheckCalInfo.GetNoWriteEntityWarning(
                        dataDic.GetListDataByAuthority(DataAuthorityCode.None), GetTaskId(), GetDataAreaCode(), GetPeriod(), Context);

                    string message = string.Empty;
                    List<string> unUpLoadEntitys = CheckCalInfo.GetUnUpLoadEntitys(havePeriodText, taskId, periodKeyData, dataAreaCode, Context, out message);
                    // errorMsg may be null; string concatenation treats it as empty.
                    string warn = errorMsg + message;
                    // At least one selected entity must be neither uploaded nor returned, or the
                    // step is refused with the combined warnings.
                    if (unUpLoadEntitys == null || unUpLoadEntitys.Count == 0)
                    {
                        Provider.Warning = warn + "\r\n 请选择未" + StaticName.Upload + "或者" + StaticName.Return + "的单位！";
                        return;
                    }
                    // Passes the warnings to the client with no step info; in normal mode the
                    // Response result assigned below replaces this value.
                    Provider.AfterGetStepInfo = new StepResult(warn, (StepInfo)null).ToString();

                    // Only the entities that are not uploaded are stored for the run, replacing
                    // any list stored by ServerCheck.
                    Domain.UserState[SystemParamNames.CheckCalWriteEntitys] = unUpLoadEntitys.ToArray();
                }
                else if (Provider.Step == Step_TaskSelect)
                {
                    // 检查任务填报功能
                    MSGTaskSelect msgTask = (MSGTaskSelect)msg;
                    // A period whose data entry is closed cannot be calculated, so the step stops
                    // with a warning.
                    bool isPeriodCanWrite = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().IsCurrentPeriodCanWrite(
                        msgTask.TaskId,
                        msgTask.PeriodKeyData);
                    if (!isPeriodCanWrite)
                    {
                        Provider.Warning = "当前任务在此时期下填报功能关闭，不能进行运算";
                        return;
                    }
                }

                if (this.defaultStep == Step_InitPara)
                {
                    // In normal mode the wizard manager turns the message into the step's
                    // StepInfo, which the client stores.
                    StepInfo stepInfo = wizardManager.Response(msg);
                    Provider.AfterGetStepInfo = new StepResult(stepInfo).ToString();

                    if (Provider.Step == Step_TaskSelect)
                    {
                        // 检查公式方案是否属于任务
                        MSGTaskSelect msgTaskSelect = (MSGTaskSelect)msg;
                        int taskId = msgTaskSelect.TaskId;
                        // A scheme fixed by the menu must belong to the chosen task; otherwise the
                        // step stops with a warning.
                        if (ModuleInitPara.InitParam.TryGetDefaultFmlId(this, out int fmlId))
                        {
                            IRunTimFormulaWithAuthority fmlAccess = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                            FormulaSchemeDefine define = fmlAccess.QueryFormulaScheme(fmlId);
                            if (define.TaskID != taskId)
                            {
                                Provider.Warning = string.Format("公式方案不在指定的任务下！");
                                return;
                            }
                        }

                        string periodKeyData = msgTaskSelect.PeriodKeyData;
                        string dataAreaCode = msgTaskSelect.DataAreaCode;

                        // The entity step's tree URL depends on the chosen task, period and data
                        // area, so it is rebuilt whenever the task step is confirmed.
                        Provider.EntityViewUrl =
                            ManagerForm.GetEntityViewUrl(taskId, periodKeyData, dataAreaCode, Domain.Id, Context);
                    }
                }
                else
                {
                    // In default mode the message supplies the current step and every later step
                    // is filled with defaults.
                    DefaultResponse(msg);
                }
            }
            else
            {
                Provider.AfterGetStepInfo = StepResult.GetDefaultValueString();
            }
        }

        #region CheckCalInfo的辅助方法

        private int GetTaskId()
        {
            // Index 0 of the raw client array is the task step's string; GetStepInfo maps that
            // string to slot 1, so this reads the same data without the shift.
            string stepInfoString = Provider.AllStepInfo[Step_InitPara];
            StepInfo info = (StepInfo)stepInfoString;
            Dictionary<string, object> cMetaData = (Dictionary<string, object>)info._info;
            int taskId = Convert.ToInt32(cMetaData[nameof(MSGTaskSelect.TaskId)]);
            return taskId;
        }

        private string GetDataAreaCode()
        {
            string stepInfoString = Provider.AllStepInfo[Step_InitPara];
            StepInfo info = (StepInfo)stepInfoString;
            Dictionary<string, object> cMetaData = (Dictionary<string, object>)info._info;
            // Returns null when the task step stored no data area code.
            if (cMetaData[nameof(MSGTaskSelect.DataAreaCode)] != null)
            {
                return cMetaData[nameof(MSGTaskSelect.DataAreaCode)].ToString();
            }
            return null;
        }

        private string GetPeriod()
        {
            string stepInfoString = Provider.AllStepInfo[Step_InitPara];
            StepInfo info = (StepInfo)stepInfoString;
            Dictionary<string, object> cMetaData = (Dictionary<string, object>)info._info;
            // Returns the period key from the task step, or null when the data area entry is null.
            if (cMetaData[nameof(MSGTaskSelect.DataAreaCode)] != null)
            {
                return cMetaData[nameof(MSGTaskSelect.PeriodKeyData)].ToString();
            }
            return null;
        }

        /// <summary>
        /// 根据状态还有用户组过滤实体
        /// </summary>
        /// <param name="entitys"></param>
        /// <returns></returns>
        private AuthorityOfDataDic<string, int> FilterEntitysByAuthority(string[] entitys)
        {
            // Task, period and data area all come from the client's stored task step, so that step
            // must have been submitted first.
            int taskId = GetTaskId();
            string period = GetPeriod();
            string dataAreaCode = GetDataAreaCode();
            return CheckCalInfo.FilterEntitys(entitys, taskId, period, Context, dataAreaCode);
        }
        #endregion //CheckCalInfo的辅助方法

        protected void OnPopProcess(object sender, object msg)
        {
            // The domain id is passed in the query string so the progress control can find this
            // wizard's domain.
            string url = "~/Modules/Formula/DataCheck/ProcessCtrl.ascx?Domain=" + Domain.Id;
            WebWindowDefine ci = new WebWindowDefine("", ResolveControlUrl(url), true);
            ci.Width = 400;
            ci.Height = 100;
            ci.Resizable = true;
            ci.Buttons = "close";
            // Set before the window opens so the hosted control can read it when it starts.
            Domain.UserState[SystemParamNames.CreateType] = CheckRunType.CALCULATE;   //宿主初始化判断执行方式用到
            SendMessage(new MSGWindowOpen(ci));
        }

        protected void onFinish(object sender, MsgCheckFinish msg)
        {
            // Only the exact string "success" counts as success; any other text is logged as an
            // error with the text as detail.
            if (msg.FinishInfo != "success")
            {
                WriteLog(LogKind.LOGERR, "数据批量运算出错", msg.FinishInfo, GetUserId(Context), ModuleName);
            }
            else
            {
                WriteLog(LogKind.MODULE_INFO, "数据批量运算完成", "", GetUserId(Context), ModuleName);
            }
            // The finish text goes to the client in both cases, success or error.
            Provider.CloseWindow = msg.FinishInfo;
        }
    }

    /// <summary>
    /// 数据批量运算向导的选项界面
    /// </summary>
    public class DataCalOptionProvider : WebFromProvider, IDataCalOptionProvider
    {
        /// <summary>
        /// The two flags carry the same names as the keys that GetDefaultOption puts in the option
        /// dictionary.
        /// </summary>
        public bool cbAutoMatic { get; set; }

        public bool cbNotAutoMatic { get; set; }

        public string txtStatus { get; set; }

        public string showProcess { get; set; }
    }
}
