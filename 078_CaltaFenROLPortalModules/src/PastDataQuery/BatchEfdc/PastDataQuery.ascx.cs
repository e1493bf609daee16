/*
 * Runs a portal module for batch EFDC financial data extraction. Page_Load reads the task id from
 * the query string and builds HTML option lists for the start and end adjust periods from the
 * siteSettingBatch configuration section. ParaTreeDSModel lists the task's formula schemes that
 * use financial extraction, and TATreeModel preselects the first of them.
 * BatchEfdcPostDataQueryModel ties these together: on first load it passes the task id into the
 * tree data set, on wizard step 2 it answers with an EfdcParam, and on wizard finish it extracts
 * data per entity and then shows the collected log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.CWExtractionInterface.Extraction;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.DataInput.Analysis;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc
{
    [UsingModels(typeof(ParaTreeDSModel), new Type[] { typeof(TATreeModel), typeof(BatchEfdcPostDataQueryModel) })]
    public class BatchEfdcPostDataQuery : global::Portal.API.Module
    {
        protected WebDataSetControl TabTreeDS;
        protected HtmlGenericControl TabTreeDiv;
        protected TreeControl TabTree;

        // StartOptions and EndOptions hold raw "<option>" markup built in Page_Load. They stay
        // empty only if Page_Load has not run.
        protected string TaskId = "";
        protected string StartOptions = "";
        protected string EndOptions = "";

        /// <summary>
        /// 基地址
        /// </summary>
        public string BaseUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 年份
        /// </summary>
        public string StrYear
        {
            get;
            set;
        }

        /// <summary>
        /// 日期查询URL
        /// </summary>
        public string PastDataQueryUrl
        {
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //基础路径
            BaseUrl = ResolveUrl("~/Modules/DataInput/PastDataQuery/BatchEfdc/");

            // A non-empty EFDCYEAR app setting overrides the year. A missing or empty setting
            // falls back to the server's current year.
            string appStrYear = ConfigurationManager.AppSettings["EFDCYEAR"];
            if (!string.IsNullOrEmpty(appStrYear))
            {
                StrYear = appStrYear;
            }
            else
            {
                StrYear = DateTime.Now.Year.ToString();
            }

            //日期查询
            PastDataQueryUrl = ResolveUrl("~/Modules/DataInput/PastDataQuery/DatePicker/");

            // TaskId stays an empty string when the query string has no TaskId.
            if (Request.QueryString["TaskId"] != null)
            {
                TaskId = Request.QueryString["TaskId"].ToString();
            }

            SiteSettingBatch setting = ConfigurationManager.GetSection("siteSettingBatch") as SiteSettingBatch;
            // With no section or no configured periods, both lists get the single placeholder
            // option from BuildOption. The return then skips SetOptions.
            if (setting == null || setting.SiteAdjustPeriods.Count == 0)
            {
                //没有账期
                StartOptions = EndOptions = BuildOption(string.Empty, string.Empty, true);
                return;
            }
            //开始日期
            StartOptions = SetOptions(setting, true).ToString();
            //结束日期
            EndOptions = SetOptions(setting, false).ToString();

        }

        // Emits one option per configured period in configuration order. The start list marks the
        // first period selected, and the end list marks the last. Example: keys 1, 2, 3 give a
        // start list with 1 selected and an end list with 3 selected. With a single period, both
        // lists select it.
        private StringBuilder SetOptions(SiteSettingBatch siteSetting, bool isStart)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            foreach (SiteAdjustPeriodBatch siteAdjustPeriod in siteSetting.SiteAdjustPeriods)
            {
                if (isStart && i == 0)
                {
                    sb.Append(BuildOption(siteAdjustPeriod.Key.ToString(), siteAdjustPeriod.PeriodName, true));
                }
                else if (!isStart && i == siteSetting.SiteAdjustPeriods.Count - 1)
                {
                    sb.Append(BuildOption(siteAdjustPeriod.Key.ToString(), siteAdjustPeriod.PeriodName, true));
                }
                else
                {
                    sb.Append(BuildOption(siteAdjustPeriod.Key.ToString(), siteAdjustPeriod.PeriodName, false));
                }
                i++;
            }
            return sb;
        }


        // Returns the "暂无账期" placeholder with value -1 only when both id and name are empty, and
        // it is selected whatever isSelected says. If just one of them is empty, an ordinary
        // option is built with the empty part left blank.
        private string BuildOption(string adjustPeriodId, string adjustPeriodName, bool isSelected)
        {
            if (string.IsNullOrEmpty(adjustPeriodId) && string.IsNullOrEmpty(adjustPeriodName))
            {
                return " <option selected value='-1' >暂无账期</option>";
            }
            return " <option " + (isSelected ? "selected" : "") + " value='" + adjustPeriodId + "'>" + adjustPeriodName + "</option>";
        }

        // Supplies the scheme tree's items. Provider.Tag carries the task id, set by
        // BatchEfdcPostDataQueryModel.OnLoad on first load.
        [ModelAttribute]
        public class ParaTreeDSModel : WebTreeDataSet, IResultScriptModel
        {
            public ParaTreeDSModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override IEnumerable<ResultData> GetScriptObjects()
            {
                // Without a tag, no tree items are produced and only ON_SUCCESS is yielded.
                if (((IResultScriptModelProvider)this.Provider).Tag != null)
                {
                    RunTimFormulaWithAuthority rtfa = new RunTimFormulaWithAuthority(Context);

                    // The tag's text must be an integer; Convert.ToInt32 throws FormatException
                    // for an empty or non-numeric string.
                    int taskId = Convert.ToInt32(((IResultScriptModelProvider)this.Provider).Tag.ToString());
                    ICollection<FormulaSchemeDefine> schemeDefines = rtfa.GetAllSchemeInTask(taskId);
                    // i counts the schemes yielded, so a task with no financial-extraction schemes
                    // still gets one placeholder item with key -1.
                    int i = 0;
                    foreach (FormulaSchemeDefine schemeDefine in schemeDefines)
                    {
                        if (schemeDefine.UseFinacialExtract)
                        {
                            i++;
                            yield return new TreeItem
                            {
                                Key = schemeDefine.ID.ToString(),
                                HasChildren = false,
                                Title = schemeDefine.Title,
                                ImgClassName = "",
                                ToolTip = "财务公式方案{" + schemeDefine.ID + "," + schemeDefine.Title + "}"
                            };
                        }
                    }
                    if (i == 0)
                    {
                        yield return new TreeItem
                        {
                            Key = "-1",
                            HasChildren = false,
                            Title = "无财务公式方案",
                            ImgClassName = "",
                            ToolTip = "无财务公式方案"
                        };
                    }
                }
                // ON_SUCCESS is yielded last in every case, after any tree items.
                yield return DataItem.ON_SUCCESS;
            }

            public override void OnLoad(HttpContext context)
            {

            }
        }



        // On the first request, selects the first scheme of the task whose UseFinacialExtract is
        // set. This is the same filter ParaTreeDSModel applies when listing.
        [ModelAttribute]
        public class TATreeModel : TreeModel
        {
            public override void OnLoad(HttpContext context)
            {

                if (!IsPostBack)
                {
                    int taskId = 0;
                    // If no provider is registered under "BatchEfdcPostDataQuery", nothing is
                    // preselected.
                    IBatchEfdcPostDataQueryProvider batchProvider = base.Domain.GetProvider<IBatchEfdcPostDataQueryProvider>("BatchEfdcPostDataQuery");
                    if (batchProvider != null)
                    {
                        // A null TaskId converts to 0 here, while non-numeric text throws
                        // FormatException.
                        taskId = Convert.ToInt32(batchProvider.TaskId);
                        RunTimFormulaWithAuthority rtfa = new RunTimFormulaWithAuthority(Context);
                        //取得任务ID下的所有启用财务提数的公式方案ID,树加载增加第一个方案选中
                        ICollection<FormulaSchemeDefine> afste = rtfa.GetAllSchemeInTask(taskId);
                        int i = 0;
                        //取得任务ID下的所有启用财务提数的公式方案ID
                        foreach (FormulaSchemeDefine item in afste)
                        {
                            if (item.UseFinacialExtract)
                            {
                                i++;
                                //设置第一个选中项
                                if (i == 1)
                                {
                                    Provider.SelectedKeys = new Dictionary<string, string[]>()
                                            {
                                                {item.ID.ToString(),new string[]{item.ID.ToString()}}
                                            };
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Stores the form values exposed through IBatchEfdcPostDataQueryProvider. The interface
        // names this type in its ModelProviderAttribute.
        public class BatchEfdcPostDataQueryProvider : WebFromProvider, IBatchEfdcPostDataQueryProvider
        {
            public string TaskId
            {
                get;
                set;
            }

            public string SchemeId
            {
                get;
                set;
            }

            /// <summary>
            /// 选取方式
            /// </summary>
            public bool ContainerDoc
            {
                get;
                set;
            }

            /// <summary>
            /// When this is false, FinanceDataPick ignores PeriodOptinons and passes four empty
            /// period bounds instead.
            /// </summary>
            public bool AdjustPeriod
            {
                get;
                set;
            }
            /// <summary>
            /// 账期控制项
            /// </summary>
            public string[] PeriodOptinons
            {
                get;
                set;
            }

            /// <summary>
            /// 起始科目
            /// </summary>
            public string StartAccount
            {
                get;
                set;
            }
            /// <summary>
            /// 截止科目
            /// </summary>
            public string EndAccount
            {
                get;
                set;
            }
            /// <summary>
            /// 起始日期
            /// </summary>
            public string StartDateTime
            {
                get;
                set;
            }
            /// <summary>
            /// 截止日期
            /// </summary>
            public string EndDateTime
            {
                get;
                set;
            }

            /// <summary>
            /// 录入数据生成前的报表数据是否进行补齐
            /// </summary>
            public bool IsBestrowData
            {
                get;
                set;
            }
        }

        [ModelAttribute]
        public class BatchEfdcPostDataQueryModel : WebForm<IBatchEfdcPostDataQueryProvider>, ICommand
        {
            public BatchEfdcPostDataQueryModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// Handlers are registered on every load. The tree hand-off only happens on the first
            /// request: the task id goes into the "ParamTreeDS" data set's Tag and a Reload script
            /// is attached, so the tree is filled for this task.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                Register<MsgCtrlResultRequest>(OnCtrlResultRequest);
                Register<MsgWizardFinish>(OnWizardFinish);
                if (!IsPostBack)
                {
                    WebTreeDataSet ds = base.Domain.GetModel<WebTreeDataSet>("ParamTreeDS");
                    ((IResultScriptModelProvider)ds.Provider).Tag = base.Provider.TaskId;
                    ((IResultScriptModelProvider)ds.Provider).EvalScript = new WebDataSet.Reload();
                }
            }


            /// <summary>
            /// EachStepInfo is read as an object array: index 1 holds the task selection, index 2
            /// the entity keys and index 4 the form ids. A different layout makes the casts throw.
            /// </summary>
            private void OnWizardFinish(object sender, MsgWizardFinish msg)
            {
                var arrRes = ((object[])msg.EachStepInfo);
                MSGTaskSelect taskSelect = (MSGTaskSelect)arrRes[1];
                string[] formIds = (string[])(arrRes[4]);
                string[] entityKeys = (string[])(arrRes[2]);
                FinanceDataPick(taskSelect.TaskId, taskSelect.PeriodKeyData, taskSelect.DataAreaCode, entityKeys, formIds);

            }
            private void OnCtrlResultRequest(object sender, MsgCtrlResultRequest msg)
            {
                // Only step 2 gets a response; messages for other step numbers are ignored.
                if (msg.StepNum == 2)
                {
                    string hasYesError = string.Empty;
                    // An empty scheme only sets the error text. The scheme is still stored and the
                    // response still sent, carrying that text.
                    if (string.IsNullOrEmpty(base.Provider.SchemeId))
                    {
                        hasYesError = "请选择财务公式方案";
                    }

                    // The scheme id is kept in user state under "Efdc_SchemeId", even when empty.
                    Domain.UserState["Efdc_SchemeId"] = base.Provider.SchemeId;

                    EfdcParam efdcParam = new EfdcParam(base.Provider.SchemeId, Provider.ContainerDoc, Provider.IsBestrowData
, Provider.StartAccount, Provider.EndAccount, Provider.StartDateTime, Provider.EndDateTime);

                    MsgCtrlResultResponse response = new MsgCtrlResultResponse(2, efdcParam, hasYesError);
                    this.SendMessage(response);
                }
            }

            /// <summary>
            /// Parses entityView as an integer view id, queries that view's entities as of now, and
            /// returns the title of the row with entityKey. It returns null if the query or the
            /// reader is null.
            /// </summary>
            private string GetEntityName(string entityKey, string entityView)
            {
                string entityName = null;
                EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(Int32.Parse(entityView));
                var queryEntity = EntityUtil.NewEntityQuery(Context, viewDefine, DateTime.Now);
                if (queryEntity != null)
                {
                    using (var rowEntity = queryEntity.ExecuteReader(Context))
                    {
                        if (rowEntity != null)
                        {
                            IDataRow dataRowEntity = rowEntity.FindByEntityKey(entityKey);
                            entityName = dataRowEntity.Title;
                        }
                    }
                }

                return entityName;
            }
            /// <summary>
            /// 提数
            /// </summary>
            /// <param name="taskId">任务ID</param>
            /// <param name="period">账期</param>
            /// <param name="dataAreaCode">地区代码</param>
            /// <param name="entityKeys">单位关键字</param>
            /// <param name="formIds">表单ID</param>
            private void FinanceDataPick(int taskId, string period, string dataAreaCode, string[] entityKeys, string[] formIds)
            {
                // logLit collects lines for all entities in order. It is passed by ref to every
                // extraction call, so each call appends to the same list.
                List<string> logLit = new List<string>();
                //提数失败的单位数量初始值0
                int failCount = 0;
                DataOptions dataOpt = new DataOptions(taskId);
                //按会计表单提数
                bool IsExtractByFormbyForm = dataOpt.ExtractFormbyForm;
                // For each entity, the view definition, the name, a new extraction helper and the
                // scheme are all looked up again.
                foreach (var entityKey in entityKeys)
                {
                    EntityViewDefine defineView = AnalysisEntityHelper.GetEntityViewDefineExPeriod(taskId, this.Context);
                    string entityName = GetEntityName(entityKey, defineView.ID.ToString());

                    IExtraction cwExtractionApi = ExtractionFactory.CreateExtractionHelper();
                    cwExtractionApi.ExtractionContext = this.Context;
                    cwExtractionApi.TaskId = taskId;
                    cwExtractionApi.Period = period;
                    cwExtractionApi.DataAreaCode = dataAreaCode;
                    cwExtractionApi.Entity = entityKey;
                    cwExtractionApi.EntityTitle = entityName;
                    cwExtractionApi.IpAddress = System.Web.HttpContext.Current.Request.UserHostAddress;
                    cwExtractionApi.ComputerName = System.Web.HttpContext.Current.Request.UserHostName;
                    cwExtractionApi.ExtractFormbyForm = IsExtractByFormbyForm;
                    //根据公式方案找取数方式
                    RunTimFormulaWithAuthority rtfs = new RunTimFormulaWithAuthority(this.Context);
                    // SchemeId must be an integer string; Int32.Parse throws on an empty one. Step
                    // 2 only reports that case as an error text.
                    FormulaSchemeDefine schemeDefine = rtfs.QueryFormulaScheme(Int32.Parse(base.Provider.SchemeId));

                    // Both paths read indices 0 to 3, so any array used here needs at least four
                    // items. The fallback supplies four empty strings.
                    var periodOption = base.Provider.PeriodOptinons;
                    if (periodOption == null || !base.Provider.AdjustPeriod)
                    {
                        periodOption = new string[] { "", "", "", "" };
                    }

                    // Each entity's log section starts with its name between arrow markers.
                    logLit.Add("\r\n<----" + entityName + "---->");
                    // DataOptions.ExtractFormbyForm, read once per task, picks between one
                    // extraction for all forms and one extraction per form.
                    if (!cwExtractionApi.ExtractFormbyForm)
                    {
                        if (!this.ExtractByUnit(formIds, periodOption, schemeDefine, cwExtractionApi, ref logLit))
                        {
                            failCount++;
                        }
                    }
                    else
                    {
                        if (!this.ExtractByForm(formIds, periodOption, schemeDefine, cwExtractionApi, ref logLit))
                        {
                            failCount++;
                        }
                    }

                }
                // Example: 5 entities with 2 failures give a summary of 5 in total, 3 succeeded
                // and 2 failed.
                int succCount = entityKeys.Length - failCount;
                string msgResult = string.Format("共对{0}家单位进行EFDC财务数据提取，其中{1}家单位取数成功，{2}家单位取数失败。", entityKeys.Length, succCount, failCount);
                // The summary comes first, followed by each log line, each one on its own line.
                var logInfo = msgResult + FormatExtractLog(logLit);
                // The full log is stored under "LogInfo" before the log window is opened. It is
                // also written to the log store with kind Finance_Extract.
                Domain.UserState["LogInfo"] = logInfo;
                this.PopDataPickLog("财务数据提取--日志信息");
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Finance_Extract, "EFDC财务数据提取", logInfo, Context.GetRolContext().UserID, "批量Efdc取数"));
            }

            #region 单位提数
            /// <summary>
            /// Form ids are converted to integers up front, so a non-numeric id throws before
            /// extraction starts. A failed extraction returns false at once with no calculation or
            /// save. Otherwise the after-extract calculation runs, then the save, then the
            /// save-after calculation even if the save failed, and the save's result is returned.
            /// </summary>
            private bool ExtractByUnit(string[] formIds, string[] periodOption, FormulaSchemeDefine schemeDefine, IExtraction cwExtractionApi, ref List<string> logLit)
            {
                List<int> FormIdsList = new List<int>();
                foreach (string item in formIds)
                {
                    FormIdsList.Add(Convert.ToInt32(item));
                }
                bool result = cwExtractionApi.Extraction(formIds, schemeDefine, Provider.ContainerDoc, ref logLit, periodOption[0], periodOption[1], periodOption[2], periodOption[3]);
                if (!result)
                {
                    return false;
                }
                cwExtractionApi.CalcBeforeOrAfterExtract(FormIdsList, ref logLit, ExtractCalcType.AfterExtract);

                result = cwExtractionApi.SaveReportData(ref logLit, Provider.IsBestrowData);

                cwExtractionApi.CalcBeforeOrAfterExtract(FormIdsList, ref logLit, ExtractCalcType.SaveAfter);
                if (!result)
                {
                    return false;
                }
                return true;
            }
            #endregion

            #region 表单提数
            /// <summary>
            /// Extracts each form on its own and, when that succeeds, runs the after-extract
            /// calculation for it and saves it; then runs the save-after calculation once. The
            /// result is false when any form fails.
            /// </summary>
            private bool ExtractByForm(string[] formIds, string[] periodOption, FormulaSchemeDefine schemeDefine, IExtraction cwExtractionApi, ref List<string> logLit)
            {
                // result starts true and is ANDed with each form's outcome. A failing form does
                // not stop the remaining forms.
                var result = true;
                List<int> FormIdsList = new List<int>();
                foreach (string item in formIds)
                {
                    FormIdsList.Add(Convert.ToInt32(item));
                }

                foreach (var formId in formIds)
                {
                    // The form's title is looked up only for the log header.
                    FormDefine formDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(Convert.ToInt32(formId));
                    logLit.Add("--------------------------------------------");
                    logLit.Add(string.Format("【表单：{0}】", formDefine.Title));
                    var formResult = cwExtractionApi.Extraction(new string[] { formId }, schemeDefine, Provider.ContainerDoc, ref logLit, periodOption[0], periodOption[1], periodOption[2], periodOption[3]);
                    if (formResult)
                    {
                        cwExtractionApi.CalcBeforeOrAfterExtract(new List<int> { Convert.ToInt32(formId) }, ref logLit, ExtractCalcType.AfterExtract);
                        formResult = cwExtractionApi.SaveReportData(ref logLit, Provider.IsBestrowData);
                    }
                    result = result && formResult;
                }
                // The save-after calculation runs once over all form ids, including forms that
                // failed.
                cwExtractionApi.CalcBeforeOrAfterExtract(FormIdsList, ref logLit, ExtractCalcType.SaveAfter);
                logLit.Add("--------------------------------------------");

                return result;
            }
            #endregion


            /// <summary>
            /// 将日志信息进行格式化
            /// </summary>
            private string FormatExtractLog(IList<string> logData)
            {
                // Puts a CRLF before every entry, so the text starts with a line break after the
                // summary. An empty list yields an empty string.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < logData.Count; i++)
                {
                    sb.Append("\r\n");
                    sb.Append(logData[i]);
                }
                return sb.ToString();
            }
            /// <summary>
            /// 显示日志窗口
            /// </summary>
            private void PopDataPickLog(string title)
            {
                // Builds the ResultContainer URL with Domain and BatchEfdcPastData query values,
                // resolves it against this control, and sends a message to open a resizable 720 by
                // 490 window that has only a close button.
                string domainName = "BatchEfdc";
                string keyShow = "BatchEfdcPastData";
                string formshowUrl = string.Format("~/Modules/DataInput/PastDataQuery/ResultContainer.ascx?Domain={0}&BatchEfdcPastData={1}", domainName, keyShow);
                formshowUrl = this.ResolveControlUrl(formshowUrl);

                var webWindow = new WebWindowDefine(title, formshowUrl, true);
                webWindow.Width = 720;
                webWindow.Height = 490;
                webWindow.Buttons = "close";
                webWindow.Resizable = true;
                this.SendMessage(new MSGWindowOpen(webWindow));
            }
        }

        // AdjustPeriod is the only member here with a setter and without a ModelScriptGetter. Each
        // other value names a script function as its getter.
        [ModelProviderAttribute(typeof(BatchEfdcPostDataQueryProvider))]
        public interface IBatchEfdcPostDataQueryProvider : IWebFormProvider
        {
            [ModelScriptGetter("return this.onGetTaskId();")]
            string TaskId
            {
                get;
            }

            [ModelScriptGetter("return this.onGetSchemeId();")]
            string SchemeId
            {
                get;
            }

            /// <summary>
            /// 选取方式
            /// </summary>
            [ModelScriptGetter("return this.onGetContainerDoc();")]
            bool ContainerDoc
            {
                get;
            }

            bool AdjustPeriod
            {
                get;
                set;
            }
            /// <summary>
            /// 账期控制项
            /// </summary>
            [ModelScriptGetter("return this.GetPeriodOptions();")]
            string[] PeriodOptinons
            {
                get;
            }
            /// <summary>
            /// 录入数据生成前的报表数据是否进行补齐
            /// </summary>
            [ModelScriptGetter("return this.onGetIsBestrowData();")]
            bool IsBestrowData
            {
                get;
            }
            /// <summary>
            /// 起始科目
            /// </summary>
            [ModelScriptGetter("return this.onGetStartAccount();")]
            string StartAccount
            {
                get;
            }
            /// <summary>
            /// 截止科目
            /// </summary>
            [ModelScriptGetter("return this.onGetEndAccount();")]
            string EndAccount
            {
                get;
            }
            /// <summary>
            /// 起始日期
            /// </summary>
            [ModelScriptGetter("return this.onGetStartDateTime();")]
            string StartDateTime
            {
                get;
            }
            /// <summary>
            /// 截止日期
            /// </summary>
            [ModelScriptGetter("return this.onGetEndDateTime();")]
            string EndDateTime
            {
                get;
            }
        }
    }
}
