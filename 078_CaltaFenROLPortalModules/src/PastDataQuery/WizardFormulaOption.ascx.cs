/*
 * User control for the financial data extraction wizard. On first load it builds the HTML options
 * for the start and end periods from the siteSetting section. Its models list the task's financial
 * formula schemes, preselect the first one and handle the Save command. On first load,
 * WizardFormulaOptionsModel sets the task as the Tag of the dataset named ParamTreeDS and asks it
 * to reload; ParaTreeDSModel reads a task ID from its provider's Tag and yields one tree item per
 * extraction scheme. Save writes the chosen scheme into Domain.UserState["Efdc_SchemeId"] and
 * opens the form container window. A ProcessOpenMsg sends a MsgFinanceOption carrying the scheme
 * and the periods, then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Portal.API;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.FmlRun;
using System.Collections;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [UsingModels(typeof(ParaTreeDSModel), typeof(TATreeModel), typeof(WizardFormulaOptionsModel))]

    public class WizardFormulaOption : ModelUserControl
    {
        protected WebDataSetControl TabTreeDS;
        protected HtmlGenericControl TabTreeDiv;
        protected TreeControl TabTree;

        protected string _Domains = "";
        protected string TaskId = "";
        /// <summary>
        /// These hold raw option markup, not values. They are filled only when the request is not a
        /// postback, so on postbacks they stay empty.
        /// </summary>
        protected string StartOptions = "";
        protected string EndOptions = "";
        protected string DefaultFormid = "";

        public string BaseUrl { get; set; }

        public string StrYear { get; set; }

        protected void Page_Load(Object sender, EventArgs e)
        {

            BaseUrl = base.ResolveUrl("~/Modules/DataInput/PastDataQuery/");
            // The EFDCYEAR app setting overrides the year; when it is missing or empty, StrYear
            // falls back to the current calendar year.
            string year = ConfigurationManager.AppSettings["EFDCYEAR"];
            if (year != null && !string.IsNullOrEmpty(year))
            {
                StrYear = year;
            }
            else
            {
                StrYear = DateTime.Now.Year.ToString();
            }

            // Defaults to "DataInput" for Domain and "0" for TaskId when the query parameters are
            // absent; TaskId stays a string and is not parsed here.
            _Domains = Request.QueryString["Domain"] == null ? "DataInput" : Request.QueryString["Domain"];

            TaskId = Request.QueryString["TaskId"] == null ? "0" : Request.QueryString["TaskId"];

            if (!IsPostBack)
            {
                SiteSetting siteSetting = ConfigurationManager.GetSection("siteSetting") as SiteSetting;
                // The as-cast gives null when the section is missing or has another type. In that
                // case, and when the section has no periods, both lists become a single selected
                // placeholder option with value -1.
                if (siteSetting == null || siteSetting.SiteAdjustPeriods.Count == 0)
                {
                    StartOptions = EndOptions = BuildOption(string.Empty, string.Empty, true);
                }
                else
                {
                    StartOptions = SetOptions(siteSetting, true).ToString();
                    EndOptions = SetOptions(siteSetting, false).ToString();
                }

                if (Request.QueryString["_defaultFormid"] != null)
                {
                    DefaultFormid = Request.QueryString["_defaultFormid"];
                }
            }
        }

        /// <summary>
        /// Emits one option per configured period, in enumeration order. The start list selects the
        /// first entry and the end list selects the last. For keys 1, 2 and 3, start selects 1 and
        /// end selects 3. With a single period, both lists select it, because index 0 is also
        /// Count-1.
        /// </summary>
        private StringBuilder SetOptions(SiteSetting siteSetting, bool isStart)
        {
            StringBuilder strOut = new StringBuilder();
            int index = 0;
            foreach (SiteAdjustPeriod sitePeriod in siteSetting.SiteAdjustPeriods)
            {
                if (isStart && index == 0)
                {
                    strOut.Append(BuildOption(sitePeriod.Key.ToString(), sitePeriod.PeriodName, true));
                }
                else if (!isStart && index == siteSetting.SiteAdjustPeriods.Count - 1)
                {
                    strOut.Append(BuildOption(sitePeriod.Key.ToString(), sitePeriod.PeriodName, true));
                }
                else
                {
                    strOut.Append(BuildOption(sitePeriod.Key.ToString(), sitePeriod.PeriodName, false));
                }
                index++;
            }
            return strOut;
        }

        /// <summary>
        /// Only the case where both arguments are empty gives the placeholder, and it is selected
        /// whatever isSelected says. A configured period always has a non-empty id, because it
        /// comes from int.ToString, so it always renders as a normal option.
        /// </summary>
        private string BuildOption(string adjustPeriodId, string adjustPeriodName, bool isSelected)
        {
            if (string.IsNullOrEmpty(adjustPeriodId) && string.IsNullOrEmpty(adjustPeriodName))
            {
                return " <option selected value='-1' >暂无账期</option>";
            }
            return " <option " + (isSelected ? "selected" : "") + " value='" + adjustPeriodId + "'>" + adjustPeriodName + "</option>";
        }

        #region 树模型
        [ModelAttribute]
        public class ParaTreeDSModel : WebTreeDataSet
        {
            public ParaTreeDSModel(string name, ScopeCode scope) : base(name, scope) { }

            /// <summary>
            /// Iterator method, so nothing runs until the result is enumerated. When Tag is null,
            /// it yields only ON_SUCCESS. Otherwise Tag is read as a task ID, schemes without
            /// UseFinacialExtract are skipped, and ON_SUCCESS is always the last item.
            /// </summary>
            public override IEnumerable<CaltaFen.ROL.UI.Model.ResultData> GetScriptObjects()
            {
                
                    if (Provider.Tag != null)
                    {
                        IRunTimFormulaWithAuthority runtimAut = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                        int sid = Convert.ToInt32(Provider.Tag.ToString());

                        //获取所有可见的财报方案 
                        ICollection<FormulaSchemeDefine> allFormulaSchemes = runtimAut.GetAllSchemeInTask(sid);//任务代入
                        // Counts the yielded schemes, so that a single placeholder item with key
                        // "-1" appears when none qualify.
                        int count = 0;

                        foreach (var formulaSchemeDefine in allFormulaSchemes)
                        {
                            if (!formulaSchemeDefine.UseFinacialExtract)
                                continue;
                            count = count + 1;
                            yield return new TreeItem
                            {
                                Key = formulaSchemeDefine.ID.ToString(),
                                HasChildren = false,
                                Title = formulaSchemeDefine.Title,
                                ImgClassName = "",
                                ToolTip = string.Format("财务公式方案{{{0},{1}}}", formulaSchemeDefine.ID, formulaSchemeDefine.Title)
                            };
                        }

                        if (count == 0)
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
                    yield return ON_SUCCESS;
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
            }
        }
        #endregion

        #region 左侧表单树模型
        [ModelAttribute]
        public class TATreeModel : TreeModel
        {
            /// <summary>
            /// On first load only, selects the first scheme in the task that has UseFinacialExtract
            /// by setting SelectedKeys to {id: [id]}; the break stops the loop after that match. If
            /// no scheme qualifies, SelectedKeys is left untouched. A null Task converts to 0
            /// through Convert.ToInt32.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!IsPostBack)
                {
                    int taskid = 0;
                    IWizardFormulaOptionsProvider model = Domain.GetProvider<IWizardFormulaOptionsProvider>("WizardFormulaOptions");
                    if (model == null)
                        return;

                    taskid = Convert.ToInt32(model.Task);
                    IRunTimFormulaWithAuthority runtimAut = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);
                    ICollection<FormulaSchemeDefine> allFormulaSchemes = runtimAut.GetAllSchemeInTask(taskid);//任务代入
                    int countusefq = 0;
                    foreach (var scheme in allFormulaSchemes)
                    {
                        if (scheme.UseFinacialExtract)
                        {
                            countusefq++;
                            if (countusefq == 1)
                            {
                                Provider.SelectedKeys = new Dictionary<string, string[]>() { { scheme.ID.ToString(), new string[] { scheme.ID.ToString() } } };
                                break;
                            }

                        }
                    }
                }

            }
        }
        #endregion

        #region 左侧表单树
        /// <summary>
        /// Server-side holder for the values exchanged with the client script; the attributes on
        /// the interface below supply the script for each property.
        /// </summary>
        public class WizardFormulaOptionsProvider : WebFromProvider, IWizardFormulaOptionsProvider
        {
            public bool ContainerDoc { get; set; }
            public string GetScheme { get; set; }
            public string Task { get; set; }
            public string CloseWindow { get; set; }
            public string[] SetEfdcFormula { get; set; }
            /// <summary>
            /// 账期有效性
            /// </summary>
            public bool AdjustPeriod { get; set; }

            /// <summary>
            /// 账期集合
            /// </summary>
            public string[] PeriodOptinons { get; set; }
            public bool BestrowData { get; set; }

            public string DefaultFormid { get; set; }
        }

        [ModelProvider(typeof(WizardFormulaOptionsProvider))]
        public interface IWizardFormulaOptionsProvider : IWebFormProvider
        {
            bool ContainerDoc { get; set; }

            [ModelScriptGetter("return this.GetFormula();")]
            string GetScheme { get; }

            [ModelScriptGetter("return this.options['TaskId'];")]
            string Task { get; }

            [ModelScriptSetter("if(value){this.onCloseWindow(value);}")]
            string CloseWindow { set; }

            [ModelScriptSetter("if(value){this.EfdcFormulaScheme(value);}")]
            string[] SetEfdcFormula { set; }

            bool AdjustPeriod { get; set; }

            [ModelScriptGetter("return this.GetPeriodOptions();")]
            string[] PeriodOptinons { get; }

            bool BestrowData { get; set; }

            [ModelScriptGetter("return this.options['DefaultFormid'];")]
            string DefaultFormid { get; }
        }

        [ModelAttribute]
        public class WizardFormulaOptionsModel : WebForm<IWizardFormulaOptionsProvider>
        {
            public WizardFormulaOptionsModel(string name, ScopeCode scope) : base(name, scope) { }

            /// <summary>
            /// The ProcessOpenMsg handler is registered on every load, including postbacks, while
            /// the dataset is wired only on first load.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                Register<ProcessOpenMsg>(OnProcessOpen);

                if (!IsPostBack)
                {
                    WebTreeDataSet dataset = Domain.GetModel<WebTreeDataSet>("ParamTreeDS");
                    (dataset.Provider as IResultScriptModelProvider).Tag = Provider.Task;
                    (dataset.Provider as IResultScriptModelProvider).EvalScript = new WebDataSet.Reload();
                }
            }

            /// <summary>
            /// GetScheme must be an integer string, because Convert.ToInt32 parses it.
            /// PeriodOptinons must hold at least four entries: start account, end account, start
            /// date and end date, passed in that order to MsgFinanceOption. Setting CloseWindow to
            /// "close" triggers the client onCloseWindow script.
            /// </summary>
            protected void OnProcessOpen(object sender, ProcessOpenMsg msg)
            {
                IRunTimFormulaWithAuthority runtimAut =
                    DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(Context);

                FormulaSchemeDefine formulaSchemeDefine = runtimAut.QueryFormulaScheme(Convert.ToInt32(Provider.GetScheme));

                string[] periodOptions = Provider.PeriodOptinons;

                //页面账期时间未启用/账期控件未启用时，默认发送全时间范围
                if (periodOptions == null || !Provider.AdjustPeriod)
                {
                    // Four empty strings fill the four period arguments by index.
                    periodOptions = new string[] { "", "", "", "" };
                }

                SendMessage(new MsgFinanceOption(Provider.ContainerDoc, Provider.BestrowData, formulaSchemeDefine,
                                                 periodOptions[0], periodOptions[1], periodOptions[2], periodOptions[3]));
                Provider.CloseWindow = "close";
            }

            /// <summary>
            /// Only "Save" is handled; any other command name does nothing.
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName.Equals("Save"))
                {
                    PopFormContainerWnd();
                }
            }

            /// <summary>
            /// The chosen scheme is stored as a string under the key that
            /// EfdcFormChooseImpl.SchemeId reads, and this happens before the window opens.
            /// InitFormIds is written only when both IDs parse as integers and the default form has
            /// at least one uncommented formula. For example, scheme "5" with form "12" whose only
            /// formula is "//x" leaves InitFormIds untouched, not cleared.
            /// </summary>
            private void PopFormContainerWnd()
            {
                string url = "~/Modules/DataInput/PastDataQuery/FormContainer.ascx?Domain=['" + Domain.Id +
                             "']&IsGetFormsByOut=1&CallModuleTitle=Efdc&TaskId=" + Provider.Task + "&PickType=F";
                //此处通过后台间接处理重复打开财务数据提取控件（此控件默认从方案中的第一个点开）
                Domain.UserState["Efdc_SchemeId"] = Provider.GetScheme;
                int defaultFormid = 0;
                int schemeid = 0;
                if (Provider.DefaultFormid != null && Provider.GetScheme != null && int.TryParse(Provider.GetScheme, out schemeid) &&
                    (int.TryParse(Provider.DefaultFormid, out defaultFormid)))
                {
                    var controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                    var allFormulas = controller.GetAllFormulasInForm(schemeid, defaultFormid);
                    if (!EfdcFormChooseImpl.AllFormulaCannotUse(allFormulas))
                        Domain.UserState["InitFormIds"] = Provider.DefaultFormid;
                }

                // Opens the resizable 720 by 490 form-selection window at the container URL built
                // above.
                WebWindowDefine webwindow = new WebWindowDefine("", ResolveControlUrl(url), true);
                webwindow.Width = (720);
                webwindow.Title = "财务数据提取--表单选择";
                webwindow.Height = (490);
                webwindow.Resizable = true;
                SendMessage(new MSGWindowOpen(webwindow));
            }

            /// <summary>
            /// Opens a 230 by 200 progress window for PickUpFinanceProcess with a close button.
            /// </summary>
            private void PopProcessWnd()
            {
                string url = string.Format("~/Modules/DataInput/PastDataQuery/PickUpFinanceProcess.ascx?Domain={0}",
                                           Domain.Id);
                WebWindowDefine webWindow = new WebWindowDefine("", ResolveControlUrl(url), true);
                webWindow.Width = (230);
                webWindow.Height = (200);
                webWindow.Title = "数据提取中.......";
                webWindow.Buttons = "close";
                webWindow.Resizable = true;
                SendMessage(new MSGWindowOpen(webWindow));
            }
        }

        #endregion
    }

    #region 消息
    /// <summary>
    /// Carries the extraction options; they cannot be changed after construction. The constructor
    /// takes containerDoc and bestrow first, then the scheme, then start and end account, then
    /// start and end date.
    /// </summary>
    public class MsgFinanceOption
    {
        public bool ContainerDoc { get; private set; }
        public FormulaSchemeDefine FinanceScheme { get; private set; }
        public bool BestrowData { get; private set; }

        public string StartAccount { get; private set; }
        public string EndAccount { get; private set; }

        public string StartDateTime { get; private set; }
        public string EndDateTime { get; private set; }

        public MsgFinanceOption(bool isContains, bool isBestrow, FormulaSchemeDefine formulaSchemeDefine,
                                string startAccount, string endAccount, string startDateTime, string endDateTime)
        {
            ContainerDoc = isContains;
            FinanceScheme = formulaSchemeDefine;
            BestrowData = isBestrow;
            StartAccount = startAccount;
            EndAccount = endAccount;
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
        }
    }
    #endregion
}
