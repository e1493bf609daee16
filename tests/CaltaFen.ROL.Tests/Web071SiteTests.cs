using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Security;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The web modules of parts 071-078 on the running site: each opens through the control wrapper
    /// X_UserControl.axd with its models, and the jobs of the modules reach their models' commands.
    /// </summary>
    [Collection("Site")]
    public class Web071SiteTests
    {
        /// <summary>The modules that open without a window's parameters and without report data access.</summary>
        private static readonly string[] Opening =
        {
            "Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/UpConfigFile",
            "Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/index",
            "Modules/DataExchange/DataImportExport/DataImportExport/DataImportConfig",
            "Modules/DataExchange/DataImportExport/DataImportExport/DataImportFormatExport",
            "Modules/DataExchange/DataImportExport/DataImportExport/EntryPageConfig",
            "Modules/DataExchange/DataImportExport/DataImportExport/EntryPageFormatExport",
            "Modules/DataExchange/DataImportExport/DataImportExport/EntryPage",
            "Modules/DataExchange/DataImportExport/EntityFileForm",
            "Modules/DataExchange/DataImportExport/ExportImportTest",
            "Modules/DataExchange/DataImportExport/ExportOption",
            "Modules/DataExchange/DataImportExport/ExportPopWindow",
            "Modules/DataExchange/DataImportExport/ExportWizardForm",
            "Modules/DataExchange/DataImportExport/FormRegionForm",
            "Modules/DataExchange/DataImportExport/ImportWizardForm",
            "Modules/DataExchange/DataImportExport/TxtFileImport/EntryPage",
            "Modules/DataExchange/DataImportExport/TxtFileImport/LogInfo",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/OneFormComment",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/FormsSelect",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/LTUploadOption",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/UploadComment",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/UploadStatusQuerySet",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/ViewTaskPostil",
            "Modules/DataInput/DataInput/Plugins/PrintPlugin/PrintSetting",
            "Modules/DataInput/PastDataQuery/BatchEfdc/BatchEfdcWizard",
            "Modules/DataInput/PastDataQuery/CivilPickUp/CivilSelectPeriod",
            "Modules/DataInput/PastDataQuery/CivilPickUp/ImportIniFilesForm",
            "Modules/DataInput/PastDataQuery/CivilPickUp/ImportIniFiles",
            "Modules/DataInput/PastDataQuery/DataCheckManager",
            "Modules/DataInput/PastDataQuery/Etl/EtlExcuteTask",
            "Modules/DataInput/PastDataQuery/FormContainer",
            "Modules/DataInput/PastDataQuery/PickUpFinanceProcess",
            "Modules/DataInput/PastDataQuery/SetTaltalixDownParam",
            "Modules/DataInput/PastDataQuery/SourDesTaskPeriod",
            "Modules/DataInput/PastDataQuery/TaskPeriod",
            "Modules/DataInput/UI.DataInput.Plugin/Export/DataInuptExport",
            "Modules/DataInput/UI.DataInput.Plugin/Filter/DeleteCheck",
            "Modules/DataInput/UI.DataInput.Plugin/Filter/FilterEnumType",
            "Modules/DataInput/UI.DataInput.Plugin/Filter/FilterSelect",
            "Modules/DataInput/UI.DataInput.Plugin/Filter/FilterSetting",
            "Modules/DataInput/UI.DataInput.Plugin/Filter/SetInsertCount",
            "Modules/DataInput/UI.DataInput.Plugin/Import/TabSelect",
            "Modules/Entity/EntityTree/DataInputOneEntityTree",
            "Modules/Entity/EntityTree/EntityTree",
            "Modules/Entity/EntityTree/MyEntityView/DefaultSetting",
            "Modules/Entity/EntityTree/TaskSelect/TaskSelect",
            "Modules/Entity/EntityTree/VersionEntityTree",
            "Modules/MultiStageDeploy/PopUpWindow/GroupToScheme",
            "Modules/MultiStageDeploy/PopUpWindow/InitLocalServer",
            "Modules/MultiStageDeploy/PopUpWindow/ParamSettingWizard",
            "Modules/MultiStageDeploy/PopUpWindow/PeriodSelect",
            "Modules/MultiStageDeploy/PopUpWindow/PlanTask/MSDWizard",
            "Modules/MultiStageDeploy/PopUpWindow/SynchronizationHistory",
            "Modules/MultiStageDeploy/PopUpWindow/TaskSelect",
            "Modules/MultiStageDeploy/PopUpWindow/TargetServer",
            "Modules/MultiStageDeploy/TaskPeriodSelect",
            // With the query parameters their openers pass.
            "Modules/DataExchange/DataImportExport/LogInfoModel/LogInfo?guid=g1&Domains=['DataImport']",
            "Modules/DataInput/DataInput/Plugins/PrintPlugin/PrintTemplate?TaskId=900",
            "Modules/DataInput/PastDataQuery/Etl/EtlProcess?DataAreaCode=&DefaultTaskId=900&EntityKeys=%5B%22U1%22%5D&CurUnit=1&Period=2026Y&IsUpload=0",
            "Modules/DataInput/PastDataQuery/FormChooseCtrl?Domains=BatchEfdcWizard&CallModuleTitle=Efdc&IsGetFormsByOut=1&GetResultType=1",
            "Modules/DataInput/PastDataQuery/BatchEfdc/BatchEfdcPostDataQuery",
            "Modules/DataInput/PastDataQuery/WizardFormulaOption",
            "Modules/MultiStageDeploy/BatchUploadAndSynch/BatchUploadAndSynch?TaskId=900&Period=2026Y0000&DataAreaCode="
        };

        /// <summary>The modules that need report data access as they open, with their openers' parameters: the licence check refuses them.</summary>
        private static readonly string[] Refused =
        {
            "Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/ConfigureDlg?FolderName=f1&extendName=.xls",
            "Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/FileupLoad",
            "Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/PlanTask/ImportExcelParaSetting",
            "Modules/DataExchange/DataImportExport/DataImportExport/DataImport",
            "Modules/DataExchange/DataImportExport/TxtFileImport/FileImport",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/PrintApproval?taskid=900&period=2026Y&entityKey=U1&winname=printapp1",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/WordPreview?taskId=900&entity=U1&period=2026Y",
            "Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/UploadPluginRejectComment?Domains=['DataInput']&TaskId=900",
            "Modules/DataInput/PastDataQuery/Etl/EtlDataExport",
            "Modules/DataInput/PastDataQuery/PopWindow",
            "Modules/Entity/EntityTree/TaskSelect/TaskSelectManager",
            "Modules/MultiStageDeploy/PopUpWindow/ServerTaskConfig",
            "Modules/MultiStageDeploy/TaskPeriod",
            "Modules/Entity/EntityTree/DataInputEntityTree"
        };

        private const string Refusal = "找不到授权信息，实例初始化失败";

        private readonly SiteFixture _site;
        public Web071SiteTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void TheModulesOpenWithTheirModels()
        {
            var cookies = SignIn();
            var failed = new List<string>();
            foreach (string module in Opening)
            {
                using (HttpWebResponse response = Send(Wrapper(module), cookies, null))
                {
                    string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                    if (response.StatusCode != HttpStatusCode.OK)
                        failed.Add(module + " " + (int)response.StatusCode + " " + Reason(text));
                }
            }
            Assert.Empty(failed);
        }

        [Fact]
        public void TheModulesNeedingReportDataAccessAnswerWithTheLicenceRefusal()
        {
            var cookies = SignIn();
            foreach (string module in Refused)
                AssertRefused(Wrapper(module), cookies);
        }

        /// <summary>
        /// The print templates (074 PrintTemplate, as the print plug-in opens it with its task): the tool bar's
        /// 添加方案 adds a group at the root and shows it in the tree; a second group of that title under the
        /// same parent is refused.
        /// </summary>
        [Fact]
        public void PrintTemplate_AddsAGroup_AndRefusesASecondOfTheSameTitle()
        {
            var cookies = SignIn();
            const string page = "Modules/DataInput/DataInput/Plugins/PrintPlugin/PrintTemplate_UserControl.axd?TaskId=900";
            _site.ExecuteSql("DELETE FROM SYS_PRINTGRP WHERE PG_TITLE = '新建方案';\nDELETE FROM DES_SYS_PRINTGRP WHERE PG_TITLE = '新建方案';");
            Page(page, cookies);
            JObject added = Command(cookies, page, "Toolbar", "", null, "{\"ClickedItem\":\"pt_append\"}");
            Assert.Equal("新建方案", (string)added["models"]["pt_tree"]["Append"]["title"]);
            JObject again = Command(cookies, page, "Toolbar", "", null, "{\"ClickedItem\":\"pt_append\"}");
            Assert.Equal("当前分组下已存在标题为【新建方案】的方案！", (string)again["models"]["pt_tree"]["AlertMesseage"]);
        }

        /// <summary>
        /// Importing a text file, and external data: each entry page opens its import window, whose import needs
        /// the report data access and answers with the licence check's refusal.
        /// </summary>
        [Fact]
        public void TextFileImport_EntryOpensTheImportWindow_TheImportIsRefusedByTheLicenceCheck()
        {
            var cookies = SignIn();
            string entry = Page("Modules/DataExchange/DataImportExport/TxtFileImport/EntryPage_UserControl.axd", cookies);
            Assert.Contains("$.ui.window.open({\"Name\":\"FileImportWin\",\"Title\":\"导入文本数据\",\"Url\":\"/Modules/DataExchange/DataImportExport/TxtFileImport/FileImport.ascx", entry);
            AssertRefused("Modules/DataExchange/DataImportExport/TxtFileImport/FileImport_UserControl.axd", cookies);
            entry = Page("Modules/DataExchange/DataImportExport/DataImportExport/EntryPage_UserControl.axd", cookies);
            Assert.Contains("\"Name\":\"DataImportWin\",\"Title\":\"外部数据导入\",\"Url\":\"/Modules/DataExchange/DataImportExport/DataImportExport/DataImport.ascx", entry);
        }

        /// <summary>An Excel import: the import page opens with its model; the upload window is behind the licence check.</summary>
        [Fact]
        public void ExcelImport_TheUploadIsRefusedByTheLicenceCheck()
        {
            var cookies = SignIn();
            Assert.Contains("$.m.define(\"DefaultModel\",{provider:{\"AlertMessage\":null,\"FolderName\":null",
                Page("Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/index_UserControl.axd", cookies));
            AssertRefused("Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/FileupLoad_UserControl.axd", cookies);
        }

        /// <summary>
        /// The entity tree: its tree, data sets and filter list are defined on the page for the selection, under
        /// the names its Page_Load gives their controls (ModelNameBase + "Tree", "DS", "List", and its container's
        /// options "Model"; none given here).
        /// </summary>
        [Fact]
        public void EntityTree_OpensWithItsTreeAndDataSets()
        {
            string html = Page("Modules/Entity/EntityTree/EntityTree_UserControl.axd?Domains=['EntitySelect']", SignIn());
            Assert.Contains("$.m.define(\"Model\",{provider:{\"EntityGroupId\":0", html);
            Assert.Contains("$.m.define(\"Tree\"", html);
            Assert.Contains("$.m.define(\"DS\"", html);
            Assert.Contains("$.m.define(\"List\"", html);
        }

        /// <summary>
        /// A multi-stage server setting: registering the local server with the upper one reaches the
        /// model's command; an address that does not answer fails the test and is refused before registering, and a single
        /// server (066 MSDDataManager, no upper or lower servers configured) refuses to join a network.
        /// </summary>
        [Fact]
        public void MultiStageServerSetting_TheCommandsAnswerWithTheirErrors()
        {
            var cookies = SignIn();
            const string page = "Modules/MultiStageDeploy/PopUpWindow/InitLocalServer_UserControl.axd";
            Page(page, cookies);
            JObject test = Command(cookies, page, "InitLocalServerModel", "TestServerUrl", null, "{\"ServerUrl\":\"http://127.0.0.1:1/\"}");
            Assert.Contains("jAlert('连接失败！'", (string)test["script"]);
            JObject confirm = Command(cookies, page, "InitLocalServerModel", "ConfirmInitServer", null, "{\"ServerUrl\":\"http://127.0.0.1:1/\"}");
            Assert.Contains("jAlert('无法连接到该地址！'", (string)confirm["script"]);
            confirm = Command(cookies, page, "InitLocalServerModel", "ConfirmInitServer", null, "{\"ServerUrl\":\"" + _site.Url + "\"}");
            Assert.Contains("jAlert('本服务器没有配置上下级服务器，不能进行多级部署的操作'", (string)confirm["script"]);
        }

        /// <summary>
        /// A window joins its opener's domain (kept in the session under its id, by default Client): the
        /// synchronization manager's 新建 puts the operation in its domain's UserState and opens the group
        /// window, which then opens in add mode and answers its own commands (代码不可为空！, and the single
        /// server's refusal); 编辑 with no group selected is refused; a window naming another domain finds no
        /// operation and does not open.
        /// </summary>
        [Fact]
        public void SynchronizationGroupWindow_OpensInItsOpenersDomain()
        {
            var cookies = SignIn();
            const string opener = "Modules/MultiStageDeploy/SynchronizationManager_UserControl.axd";
            const string window = "Modules/MultiStageDeploy/PopUpWindow/SynchronizationGroup_UserControl.axd";
            Page(opener, cookies);
            JObject edit = Command(cookies, opener, "SynchronizationGroupToolbarModel", "", null, "{\"ClickedItem\":\"EditSynchronizationGroup\"}");
            Assert.Equal("jAlert('未选择方案分组！', '系统提示', null);", (string)edit["script"]);
            JObject add = Command(cookies, opener, "SynchronizationGroupToolbarModel", "", null, "{\"ClickedItem\":\"AddSynchronizationGroup\"}");
            Assert.Contains("\"Url\":\"/Modules/MultiStageDeploy/PopUpWindow/SynchronizationGroup.ascx\"", (string)add["script"]);

            Assert.Contains("\"SetOperateType\":\"AddSynchronizationGroup\"", Page(window, cookies));
            JObject empty = Command(cookies, window, "SynchronizationGroupModel", "AddSynchronizationGroup", null, "{\"Code\":\"\"}");
            Assert.Equal("jAlert('代码不可为空！', '系统提示', null);", (string)empty["script"]);
            JObject refused = Command(cookies, window, "SynchronizationGroupModel", "AddSynchronizationGroup", null, "{\"Code\":\"G1\",\"Title\":\"g\"}");
            Assert.Contains("本服务器没有配置上下级服务器", (string)refused["script"]);

            using (HttpWebResponse response = Send(window.Replace(".axd", ".axd?Domains=%5B%27Other%27%5D"), cookies, null))
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// A page's models leave their domain when the page goes (rol.model.js posts __CLOSE on pagehide; OnDestroy), and
        /// a domain left without models ends: the group window, closed, opens again with the operation its manager left
        /// (the manager's models keep the domain); once the manager has gone too, it finds none.
        /// </summary>
        [Fact]
        public void ClosedPages_LeaveTheDomain_WhichEndsWithTheLast()
        {
            var cookies = SignIn();
            const string opener = "Modules/MultiStageDeploy/SynchronizationManager_UserControl.axd";
            const string window = "Modules/MultiStageDeploy/PopUpWindow/SynchronizationGroup_UserControl.axd";
            Page(opener, cookies);
            Command(cookies, opener, "SynchronizationGroupToolbarModel", "", null, "{\"ClickedItem\":\"AddSynchronizationGroup\"}");
            Page(window, cookies);
            Close(window, cookies);
            Assert.Contains("\"SetOperateType\":\"AddSynchronizationGroup\"", Page(window, cookies));

            Close(window, cookies);
            Close(opener, cookies);
            using (HttpWebResponse response = Send(window, cookies, null))
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// A model's first load reads what the page gives it: the comment window's WorkItems (the work item and
        /// form pairs its opener passes, which the page writes into its options as a script array) reach the
        /// comment model before it loads (there is no form 1: an empty title); without them the window fails, as
        /// its code-behind reads the parameter unchecked.
        /// </summary>
        [Fact]
        public void CommentWindow_FirstLoadReadsTheWorkItemsThePageGives()
        {
            var cookies = SignIn();
            const string window = "Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/multi_Comment_UserControl.axd";
            Assert.Contains("$.m.define(\"CommentModel\",{provider:{\"OperateName\":\"default\",\"WorkItems\":[{\"WorkItemId\":\"w1\",\"FormId\":1}],\"FormTitles\":[\"\"]",
                Page(window + "?Domain=DataInput&WorkItems=w1,1", cookies));
            using (HttpWebResponse response = Send(window + "?Domain=DataInput", cookies, null))
            {
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains("NullReferenceException", new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd());
            }
        }

        /// <summary>
        /// A model that waits to be asked before it loads (PassiveLoadData): the single-run plan task window's form
        /// loads when its page asks, with the plan task id its getter (onReturnPlanTaskId) reads from the page, and
        /// keeps the plan task's parameters in its domain for the task period window; without an id it answers
        /// 窗口参数错误！.
        /// </summary>
        [Fact]
        public void PlanTaskWindow_LoadsWithThePlanTaskIdThePageGives()
        {
            var cookies = SignIn();
            const string window = "Modules/MultiStageDeploy/PopUpWindow/PlanTask/MSDOnceTaskParameter_UserControl.axd?planTaskId=9301";
            _site.ExecuteSql("DELETE FROM SYS_PLANTASK WHERE PT_PLANTASKID = 9301; INSERT INTO SYS_PLANTASK (PT_PLANTASKID, PT_TASKCODE, PT_TASKTITLE,"
                + " PT_TASKGROUPID, PT_TASKTYPEID, PT_TASKTYPESETINFO, PT_TASKORDER, PT_STARTTIME, PT_STOPTIME, PT_CYCLETYPE, PT_CYCLETYPESETINFO,"
                + " PT_ISUSE, PT_ISRETRY, PT_RETRYCOUNT, PT_RETRYTIME) VALUES (9301, 'P1', 'p', 0, 0, '{\"TaskId\":900,\"PeriodMode\":2,\"SynchemIDS\":[],\"EntityIds\":[\"U1\"]}',"
                + " '1', DATE '2026-01-01', DATE '2027-01-01', '单次运行', '0', 1, 0, 0, 0);");
            try
            {
                string html = Page(window, cookies);
                Assert.Contains("$.m(\"msdPlanTaskForm\").passive=true;", html);
                Assert.DoesNotContain("窗口参数错误", html);

                JObject loaded = Load(cookies, window, "msdPlanTaskForm", "{\"TaskId\":\"9301\"}");
                Assert.Equal("", (string)loaded["models"]["msdPlanTaskForm"]["InitSelectedSchemes"]);
                Assert.False((bool)loaded["models"]["msdPlanTaskForm"]["HasError"]);
                AssertRefused("Modules/MultiStageDeploy/PopUpWindow/MSDTaskPeriod_UserControl.axd", cookies);

                JObject missing = Load(cookies, window, "msdPlanTaskForm", "{\"TaskId\":\"\"}");
                Assert.Equal("jAlert('窗口参数错误！', '错误', null);", (string)missing["script"]);
                Assert.True((bool)missing["models"]["msdPlanTaskForm"]["HasError"]);
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_PLANTASK WHERE PT_PLANTASKID = 9301;");
            }
        }

        /// <summary>The past-data query (batch EFDC): the wizard opens the wizard form window; its data source window is behind the licence check.</summary>
        [Fact]
        public void PastDataQuery_TheWizardOpens_ItsDataIsRefusedByTheLicenceCheck()
        {
            var cookies = SignIn();
            string html = Page("Modules/DataInput/PastDataQuery/BatchEfdc/BatchEfdcWizard_UserControl.axd", cookies);
            Assert.Contains("\"Url\":\"/Modules/Common/Wizard/WizardForm.ascx?Domain=", html);
            Assert.Contains("$.m.define(\"EfdcPopWindow\"", html);
            AssertRefused("Modules/DataInput/PastDataQuery/PopWindow_UserControl.axd", cookies);
        }

        /// <summary>
        /// The web data-entry studio (Global.DataInputStudio) opens with its services, tool bar,
        /// selectors and viewer; its form selector reads the user's form show format from the user's
        /// profile in the database (080 ProfileInfoProviderDB, the implementation the site names for
        /// LateBindingManager), which the studio's services hand to the page. Given a task, period
        /// and unit, it gets past the workflow step to the licence check's refusal.
        /// </summary>
        [Fact]
        public void DataInputStudio_OpensWithItsModels_AndTheUsersFormShowFormatFromTheProfile()
        {
            _site.ExecuteSql("DELETE FROM SYS_PROFILE WHERE USERID = 1 AND SECTION = 'Profile_FormShowFormat';\n"
                + "INSERT INTO SYS_PROFILE VALUES (1, 'Profile_FormShowFormat', 1, 3, '{\"FormFontSize\":\"14px\"}');");
            // The chart window of the studio's plug-in finds the studio's services (IPFSServices) in the
            // studio's domain DataInput, which its address names: only once the studio has opened.
            var studio = SignIn();
            const string chart = "Modules/DataInput/UI.DataInput.Plugin/Chart/DataInuptChart_UserControl.axd?Domains=%5B%27DataInput%27%5D";
            using (HttpWebResponse response = Send(chart, studio, null))
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            string html = Page("Modules/DataInput/DataInput/DataInput_UserControl.axd", studio);
            Page(chart, studio);
            foreach (string model in new[] { "Global", "Toolbar", "EntitySelector", "FormSelector", "InformationViewer", "FormEditor" })
                Assert.Contains("$.m.define(\"" + model + "\"", html);
            Assert.Contains("\"UserData\":{\"OpenCheckFloatFilterData\":false,\"Profile_FormShowFormat\":{\"FormFontSize\":\"14px\"}}", html);

            // With a task, period and unit the entity selector initialises the studio: its workflow
            // controller (097's services) finds no workflow for the task, and the plug-ins then ask
            // for report data access, which the licence check refuses.
            AssertRefused("Modules/DataInput/DataInput/DataInput_UserControl.axd?TaskId=900&Period=2026Y&EntityKey=U1", SignIn());
        }

        /// <summary>
        /// The studio's form selector hides the forms whose active condition the chosen unit fails
        /// (InitFormHidden): it asks the entity selector (by its name, EntitySelector) for the unit and
        /// the studio's services for the task, and the unit's values need report data access, which
        /// the licence check refuses.
        /// </summary>
        [Fact]
        public void DataInputStudio_FormSelectorAsksTheEntitySelectorForTheUnit_TheHiddenFormsAreRefused()
        {
            var cookies = SignIn();
            const string studio = "Modules/DataInput/DataInput/DataInput_UserControl.axd";
            Page(studio, cookies);
            AssertCommandRefused(cookies, studio, "FormSelector", "InitFormHidden", "{}", models:
                "{\"Global\":{\"WorkingTaskId\":900,\"WorkPeriod\":\"2026Y\"},\"EntitySelector\":{\"TaskId\":900,\"EntityKeys\":\"DW=\\\"U1\\\"\"}}");
        }

        /// <summary>
        /// The default unit views of a task's roles (075 DefaultSetting): Save writes each changed role's view
        /// (SYS_ACTORENTITYVIEWLINK) and answers 保存成功！; loading the task's views needs report data access and is refused.
        /// </summary>
        [Fact]
        public void DefaultSetting_SavesTheRolesDefaultViews_TheLoadIsRefused()
        {
            var cookies = SignIn();
            const string page = "Modules/Entity/EntityTree/MyEntityView/DefaultSetting_UserControl.axd";
            _site.ExecuteSql("DELETE FROM SYS_ACTORENTITYVIEWLINK WHERE TASKID = 900;");
            Page(page, cookies);
            JObject saved = Command(cookies, page, "DefaultSettingModel", "Save", null,
                "{\"TaskId\":900,\"Result\":{\"Items\":[{\"Changed\":true,\"RoleKey\":2,\"RoleTitle\":\"系统管理员\",\"View\":{\"Id\":7,\"Title\":\"v\"}},"
                + "{\"Changed\":false,\"RoleKey\":3,\"RoleTitle\":\"用户\",\"View\":{\"Id\":8,\"Title\":\"w\"}}]}}");
            Assert.Equal("保存成功！", (string)saved["models"]["DefaultSettingModel"]["AlertMessage"]);
            Assert.Equal("2\t900\t7\t0", _site.ExecuteSql("SELECT ACTORID, TASKID, EVID, PRIORITY FROM SYS_ACTORENTITYVIEWLINK WHERE TASKID = 900;").Trim());
            AssertCommandRefused(cookies, page, "DefaultSettingModel", "Cancel", "{\"TaskId\":900}");
        }

        /// <summary>
        /// The ETL run window (078 EtlProcess, opened by the data-entry tool item that shows only with the ETL service
        /// address set): cancelling with no run closes it; cancelling a run asks the service, and its failure is shown.
        /// </summary>
        [Fact]
        public void EtlProcess_CancelTask_ClosesOrShowsTheServicesFailure()
        {
            var cookies = SignIn();
            const string page = "Modules/DataInput/PastDataQuery/Etl/EtlProcess_UserControl.axd?DataAreaCode=&DefaultTaskId=900&EntityKeys=%5B%22U1%22%5D&CurUnit=1&Period=2026Y&IsUpload=0";
            _site.ExecuteSql("DELETE FROM SYS_OPTION WHERE S_CODE = 'EtlServiceUrl';\nINSERT INTO SYS_OPTION VALUES ('接口', 'EtlServiceUrl', 'http://127.0.0.1:1/etl');");
            try
            {
                Page(page, cookies);
                Assert.Equal("close", (string)Command(cookies, page, "_EtlProcess", "canceltask", null, "{}")["models"]["_EtlProcess"]["ExcuteMsg"]);
                string failure = (string)Command(cookies, page, "_EtlProcess", "canceltask", null, "{\"GetInstanceGuid\":\"run-1\"}")["models"]["_EtlProcess"]["ExcuteMsg"];
                Assert.NotEqual("close", failure);
                Assert.False(string.IsNullOrEmpty(failure));
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_OPTION WHERE S_CODE = 'EtlServiceUrl';");
            }
        }

        /// <summary>
        /// The multi-stage pickers (077 GroupToScheme, TargetServer) read the selection of their tree model: with no node
        /// chosen they say so; all servers as targets filters out the local one; all groups needs a multi-stage network.
        /// </summary>
        [Fact]
        public void MultiStagePickers_ReadTheirTree()
        {
            var cookies = SignIn();
            const string groups = "Modules/MultiStageDeploy/PopUpWindow/GroupToScheme_UserControl.axd";
            Assert.Contains("$.m.define(\"GroupTreeModel\"", Page(groups, cookies));
            Assert.Contains("jAlert('服务器选择错误！'", (string)Command(cookies, groups, "GroupToSchemeModel", "GroupTreeSelect", null, "{}")["script"]);
            Assert.Contains("jAlert('请先选中某个分组！'", (string)Command(cookies, groups, "GroupToSchemeModel", "SelectGroup", "CurrentItem", "{\"GetSelectedGroups\":\"\"}")["script"]);
            AssertCommandRefused(cookies, groups, "GroupToSchemeModel", "SelectGroup", "{\"GetSelectedGroups\":\"\"}", "All", "本服务器没有配置上下级服务器");

            const string servers = "Modules/MultiStageDeploy/PopUpWindow/TargetServer_UserControl.axd";
            Assert.Contains("$.m.define(\"ServerTreeModel\"", Page(servers, cookies));
            Assert.Contains("jAlert('服务器选择错误！'", (string)Command(cookies, servers, "TargetServerModel", "ServerTreeSelect", null, "{}")["script"]);
            JObject all = Command(cookies, servers, "TargetServerModel", "SelectServer", "All", "{\"GetSelectedServers\":\"\"}");
            Assert.Equal("", (string)all["models"]["TargetServerModel"]["BindServerList"]);
            Assert.Contains("jAlert('本地服务器不能作为目标服务器，已被过滤！'", (string)all["script"]);
        }

        /// <summary>
        /// A tree node chosen in the page reaches the command that reads it in its domain (the page's other models'
        /// values go with the command): the server manager (077 ServerManager) shows the chosen server, the single
        /// server's local one, and says 服务器选择错误！ with none chosen; the target server picker (TargetServer) filters
        /// the chosen local server out and refuses the root node.
        /// </summary>
        [Fact]
        public void MultiStageManagers_AnswerForTheChosenTreeNode()
        {
            var cookies = SignIn();
            const string manager = "Modules/MultiStageDeploy/ServerManager_UserControl.axd";
            Assert.Contains("$.m.define(\"ServerTreeModel\"", Page(manager, cookies));
            // The node as the tree's data set gives it: the local server, its Tag its neighbours (none).
            const string local = "{\"ServerTreeModel\":{\"SelectedItem\":{\"Key\":\"1\",\"Title\":\"本服务器(本地服务器)\",\"Tag\":\"{\\\"PrevID\\\":\\\"\\\",\\\"NextID\\\":\\\"\\\"}\"}}}";
            JObject shown = Command(cookies, manager, "ServerManagerModel", "ServerTreeSelect", null, "{}", local);
            Assert.Equal("1", (string)shown["models"]["ServerManagerModel"]["Id"]);
            Assert.Equal("顶级服务器", (string)shown["models"]["ServerManagerModel"]["Code"]);
            Assert.Equal("本服务器", (string)shown["models"]["ServerManagerModel"]["Title"]);
            Assert.Equal("（无上级服务器）", (string)shown["models"]["ServerManagerModel"]["ParentServerCode"]);
            Assert.Contains("$.m('ServerManagerModel').onSetOpenState('开启');", (string)shown["script"]);
            Assert.Contains("jAlert('服务器选择错误！'", (string)Command(cookies, manager, "ServerManagerModel", "ServerTreeSelect", null, "{}",
                "{\"ServerTreeModel\":{}}")["script"]);

            const string servers = "Modules/MultiStageDeploy/PopUpWindow/TargetServer_UserControl.axd";
            Page(servers, cookies);
            Assert.Contains("jAlert('本地服务器不能作为目标服务器，已被过滤！'",
                (string)Command(cookies, servers, "TargetServerModel", "ServerTreeSelect", null, "{\"GetSelectedServers\":\"\"}", local)["script"]);
            Assert.Contains("jAlert('不允许选择根节点！'", (string)Command(cookies, servers, "TargetServerModel", "SelectServer", "CurrentItem",
                "{\"GetSelectedServers\":\"\"}", "{\"ServerTreeModel\":{\"SelectedItem\":{\"Key\":\"RootServer\",\"Title\":\"全部服务器\"}}}")["script"]);
        }

        /// <summary>
        /// The target server picker (077 TargetServer) adds the direct or all children of the server chosen in its tree:
        /// with no server chosen, or the root, it says so as it does for the chosen server alone.
        /// </summary>
        [Fact]
        public void TargetServer_ChildrenOfNoServerOrTheRoot_AreRefusedWithAnAlert()
        {
            var cookies = SignIn();
            const string servers = "Modules/MultiStageDeploy/PopUpWindow/TargetServer_UserControl.axd";
            Page(servers, cookies);
            const string root = "{\"ServerTreeModel\":{\"SelectedItem\":{\"Key\":\"RootServer\",\"Title\":\"全部服务器\"}}}";
            foreach (string range in new[] { "DirectChildren", "AllChildren" })
            {
                Assert.Contains("jAlert('请先选中某个服务器！'", (string)Command(cookies, servers, "TargetServerModel", "SelectServer", range, "{\"GetSelectedServers\":\"\"}")["script"]);
                Assert.Contains("jAlert('不允许选择根节点！'", (string)Command(cookies, servers, "TargetServerModel", "SelectServer", range, "{\"GetSelectedServers\":\"\"}", root)["script"]);
            }
        }

        /// <summary>
        /// The synchronization history's search (077 SynchronizationHistory) sends the page's time inputs: a range
        /// whose start is not before its end is refused; empty times search without a time condition.
        /// </summary>
        [Fact]
        public void SynchronizationHistory_SearchChecksItsTimeRange()
        {
            var cookies = SignIn();
            const string page = "Modules/MultiStageDeploy/PopUpWindow/SynchronizationHistory_UserControl.axd";
            string html = Page(page, cookies);
            Assert.Contains("name=\"FromTime\"", html);
            Assert.Contains("name=\"ToTime\"", html);
            const string conditions = "\"GetSelectedCondition\":[\"0\",\"0\",\"0\",\"-1\",\"AllServers\"]";
            Assert.Contains("jAlert('查询区段的开始时间必须小于结束时间！'", (string)Command(cookies, page, "wfmSynchronizationHistory", "SearchSynchRecord", null,
                "{\"FromTime\":\"2026-12-14\",\"ToTime\":\"2026-12-01\"," + conditions + "}")["script"]);
            JObject search = Command(cookies, page, "wfmSynchronizationHistory", "SearchSynchRecord", null, "{\"FromTime\":\"\",\"ToTime\":\"\"," + conditions + "}");
            Assert.Equal(JTokenType.Null, search["models"]["SynchRecordDSModel"]["Tag"]["FromTime"].Type);
            Assert.Equal(JTokenType.Null, search["models"]["SynchRecordDSModel"]["Tag"]["State"].Type);
        }

        /// <summary>
        /// The log window (071 LogInfo, as its openers open it with the guid of the log they cached): the guid reaches
        /// its form model, which finds no such log (none cached), says the log has expired and closes; its commands reach it.
        /// </summary>
        [Fact]
        public void LogInfo_TheOpenersGuidReachesItsModel()
        {
            var cookies = SignIn();
            const string page = "Modules/DataExchange/DataImportExport/LogInfoModel/LogInfo_UserControl.axd?guid=0f8fad5b-d9cb-469f-a165-70867728950e&Domains=ImportFromExcel";
            string html = Page(page, cookies);
            Assert.Contains("$.m.define(\"WebLogInfoForm\",{provider:{\"Info\":\"日志缓存过期!\"", html);
            Assert.Contains("\"CacheGuid\":\"0f8fad5b-d9cb-469f-a165-70867728950e\"", html);
            Assert.Contains("\"closeflag\":\"close\"", html);
            Assert.NotNull(Command(cookies, page, "WebLogInfoForm", "Cancel", null, "{\"CacheGuid\":\"0f8fad5b-d9cb-469f-a165-70867728950e\"}")["models"]);
        }

        /// <summary>
        /// The log window's export (071 LogInfo, 导出) of a log no longer cached says that the log has expired.
        /// </summary>
        [Fact]
        public void LogInfo_ExportOfAnExpiredLog_SaysTheLogHasExpired()
        {
            var cookies = SignIn();
            const string page = "Modules/DataExchange/DataImportExport/LogInfoModel/LogInfo_UserControl.axd?guid=7c9e6679-7425-40de-944b-e07fc1f90ae7&Domains=ImportFromExcel";
            Page(page, cookies);
            JObject export = Command(cookies, page, "WebLogInfoForm", "Input_Export", null, "{\"CacheGuid\":\"7c9e6679-7425-40de-944b-e07fc1f90ae7\"}");
            Assert.Equal("日志缓存过期!", (string)export["models"]["WebLogInfoForm"]["Info"]);
        }

        /// <summary>
        /// The middle database's configuration (071 DataImportConfig) shows the stored configuration without its
        /// password, and a save with the password left empty keeps the stored one.
        /// </summary>
        [Fact]
        public void DataImportConfig_ShowsTheConfigurationWithoutItsPassword_AndASaveWithoutOneKeepsIt()
        {
            var cookies = SignIn();
            const string page = "Modules/DataExchange/DataImportExport/DataImportExport/DataImportConfig_UserControl.axd";
            _site.ExecuteSql("DELETE FROM SYS_DATAIMPORTCONFIG;\nINSERT INTO SYS_DATAIMPORTCONFIG (CF_IMPORTMODE, CF_USERNAME, CF_PASSWORD, CF_IP, CF_DATABASE, CF_SCHEMA, CF_MANU, CF_DATAMODE)"
                + " VALUES ('MiddleDB', 'mid', 'secret9', '10.0.0.5', 'middb', 'MIDS', '', 'Cover');");
            string html = Page(page, cookies);
            Assert.Contains("MIDS,mid,,10.0.0.5,middb,Cover", html);
            Assert.DoesNotContain("secret9", html);
            Command(cookies, page, "FormModel", "Insert", "mid2,,10.0.0.6,middb,1521,MIDS,Cover", null);
            Assert.Equal("mid2\tsecret9\t10.0.0.6", _site.ExecuteSql("SELECT CF_USERNAME, CF_PASSWORD, CF_IP FROM SYS_DATAIMPORTCONFIG;").Trim());
        }

        /// <summary>
        /// The version period window (077 PeriodSelect, as ServerManager's 添加根单位 opens it): its SelectPeriod opens
        /// the unit selection over the default view of the unit table DW (seeded, view 901) as of the date entered, given
        /// as DateTime.ToBinary, then closes itself; a date that does not parse stops the command.
        /// </summary>
        [Fact]
        public void PeriodSelect_OpensTheUnitSelectionOverTheUnitTablesDefaultView()
        {
            var cookies = SignIn();
            const string page = "Modules/MultiStageDeploy/PopUpWindow/PeriodSelect_UserControl.axd";
            Page(page, cookies);
            string script = (string)Command(cookies, page, "PeriodSelectModel", "SelectPeriod", null, "{\"VersionPeriod\":\"2026-12-14 10:00\"}")["script"];
            Assert.Contains("$.ui.window.open({\"Name\":", script);
            Assert.Contains("/Modules/Entity/EntityTree/SelectEntitys.ascx?EntityViewId=901", script);
            Assert.Contains("QueryVersionDate=" + DateTime.Parse("2026-12-14 10:00").ToBinary(), script);
            Assert.EndsWith("$('#CloseWindow').trigger('click')", script);
            AssertCommandRefused(cookies, page, "PeriodSelectModel", "SelectPeriod", "{\"VersionPeriod\":\"abc\"}", null, "FormatException");
        }

        /// <summary>
        /// The unit window of a synchronization scheme (077 MSDSelectEntity): it opens with the default view of the unit
        /// table DW and all data versions as the unit tree's no-task result; its SetFinish runs the scheme, which the
        /// single server refuses.
        /// </summary>
        [Fact]
        public void MSDSelectEntity_GivesTheUnitTablesDefaultView_TheSchemeRunIsRefusedOnASingleServer()
        {
            var cookies = SignIn();
            const string page = "Modules/MultiStageDeploy/PopUpWindow/MSDSelectEntity_UserControl.axd?SchemeId=1";
            Assert.Contains("\"NoTaskSelectResult\":[\"901\",\"" + CaltaFen.ROL.Definitions.TableDefine.DateVersionForAll.ToBinary() + "\",null]", Page(page, cookies));
            AssertCommandRefused(cookies, page, "MSDSelectEntityModel", "SetFinish", "{\"SchemeId\":\"1\",\"EntityIds\":[\"U1\"]}", null,
                "本服务器没有配置上下级服务器，不能进行多级部署的操作");
        }

        /// <summary>
        /// The past-data query's log window (078 ResultContainer) shows the log its opener left in the domain it names
        /// (UserState LogInfo): the civil pick-up's import, which opens it so, stops at the licence check before its log;
        /// the past-data pop window leaves its log in its domain as it opens (its task selector then reaches the check), and
        /// the log window opened on that domain shows it; its OnOk gives the log as a file through DownLoad.ashx, an empty
        /// log is refused, and a domain with no log is the code's own error.
        /// </summary>
        [Fact]
        public void ResultContainer_ShowsTheLogItsOpenerLeftInTheDomain_AndGivesItAsAFile()
        {
            var cookies = SignIn();
            AssertCommandRefused(cookies, "Modules/DataInput/PastDataQuery/CivilPickUp/ImportIniFiles_UserControl.axd", "ImportIniFilesID", "Submit",
                "{\"TaskId\":900,\"EnableForm\":false,\"EnableField\":false}");
            AssertRefused("Modules/DataInput/PastDataQuery/PopWindow_UserControl.axd", cookies);
            const string window = "Modules/DataInput/PastDataQuery/ResultContainer_UserControl.axd?Domain=Client";
            Assert.Contains("\"LogInfo\":\"abcdefgh\\nabcdefg\\n", Page(window, cookies));

            JObject ok = Command(cookies, window, "ResultContainer1", "OnOk", null, "{\"ReturnLogInfo\":\"a\\nb\"}");
            var file = System.Text.RegularExpressions.Regex.Match((string)ok["script"], "^window.location='/(Modules/DataInput/PastDataQuery/DownLoad.ashx\\?FileAddress=\\w+\\.txt)';$");
            Assert.True(file.Success, (string)ok["script"]);
            using (HttpWebResponse response = Send(file.Groups[1].Value, cookies, null))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("a\r\nb", new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd());
            }
            Assert.Equal("日志内容为空！", (string)Command(cookies, window, "ResultContainer1", "OnOk", null, "{\"ReturnLogInfo\":\"\"}")["models"]["ResultContainer1"]["AlertMsg"]);

            var studio = SignIn();
            Page("Modules/DataInput/DataInput/DataInput_UserControl.axd", studio);
            AssertFails("Modules/DataInput/PastDataQuery/ResultContainer_UserControl.axd?Domain=DataInput", studio, "没有传入日志信息");
        }

        /// <summary>
        /// The data-entry studio's filter windows (073, opened on the studio's domain DataInput with the column's data link and
        /// region) read the form active in the studio's form selector: the studio activates a form only once its task's form has
        /// loaded, behind the licence check, so each answers the code's own error.
        /// </summary>
        [Fact]
        public void StudioFilterWindows_NeedTheStudiosActiveForm()
        {
            var cookies = SignIn();
            Page("Modules/DataInput/DataInput/DataInput_UserControl.axd", cookies);
            foreach (string window in new[] { "CustomNumFilter", "CustomPlanFilter", "FilterCharType", "FilterNumType" })
                AssertFails("Modules/DataInput/UI.DataInput.Plugin/Filter/" + window + "_UserControl.axd?Domains=%5B%27DataInput%27%5D&dataLinkId=1&curRegionId=1",
                    cookies, "获取当前表单时出错！");
        }

        /// <summary>
        /// The filter selection and filter setting windows (073 FilterSelect, FilterSetting) opened without a Domains value:
        /// the options object their element hands the page script holds an empty array for Domains, so it still parses.
        /// </summary>
        [Fact]
        public void FilterWindowsOpenedWithoutDomains_HaveAnOptionsObjectThatParses()
        {
            var cookies = SignIn();
            foreach (string window in new[] { "FilterSelect", "FilterSetting" })
            {
                string html = Page("Modules/DataInput/UI.DataInput.Plugin/Filter/" + window + "_UserControl.axd", cookies);
                var opt = System.Text.RegularExpressions.Regex.Match(html, "opt=\"([^\"]*ModelName[^\"]*)\"");
                Assert.True(opt.Success, window);
                Assert.Equal("{options:{ Domains:[],ModelName:'" + window + "'}}", System.Net.WebUtility.HtmlDecode(opt.Groups[1].Value));
            }
        }

        /// <summary>
        /// The studio's Excel import window (073 DataInuptImport) opens with the task and form code of its address: its
        /// Page_Load puts them into its form control's options, which its provider's getters read
        /// (DataInputImport_TaskId for DataInputImportTaskId), and its first load looks the form up in the task (task 900
        /// holds no form F1).
        /// </summary>
        [Fact]
        public void StudioImportWindow_OpensWithItsTaskAndFormCode()
        {
            string html = Page("Modules/DataInput/UI.DataInput.Plugin/Import/DataInuptImport_UserControl.axd?Domains=%5B%27DataInput%27%5D&TaskId=900&Period=2026Y&DefaultEntity=U1&CurrentFormCode=F1", SignIn());
            Assert.Contains("$.m.define(\"DataInputImport\",{provider:{\"AlertMessage\":\"未找到表单！\",\"FolderName\":null,\"DataInputImportTaskId\":\"900\"", html);
        }

        /// <summary>
        /// The multi-stage task period's task selector (077 TaskPeriod: 092 TaskSelectModel, which its page's options and the
        /// code call TaskSelectClient): the page's choice (TaskSelected, the selection as onGetAllSelectInfo gives it, its task
        /// id a JSON number) reaches the selector's own Command, which takes the task and shows it in the status bar.
        /// </summary>
        [Fact]
        public void TaskPeriod_TheSelectorsChoiceReachesItsCommand()
        {
            JObject answer = Command(SignIn(), "Modules/MultiStageDeploy/TaskPeriod_UserControl.axd", "TaskSelectClient", "TaskSelected", null,
                "{\"AllSelectInfo\":\"{\\\"TaskID\\\":900,\\\"TaskTitle\\\":\\\"月报\\\",\\\"DataAreaID\\\":\\\"\\\"}\",\"HasPeriodTable\":false}");
            Assert.Equal("900", (string)answer["models"]["TaskSelectClient"]["TaskId"]);
            Assert.Equal("$.ui.status.refresh(null,[\"900&月报&&&\"]);", (string)answer["script"]);
        }

        /// <summary>
        /// The scheme-to-group window (077 SchemeToGroup) opens from the synchronization manager's 管理方案 with the group
        /// chosen in the manager's group tree (the node as the page sends it; a single server makes no group: its 066 group
        /// manager refuses): the manager puts the group in its domain and opens the window, whose first load asks for the
        /// group's schemes and whose tree command asks for all schemes, both refused on a single server; with no group chosen
        /// the manager says so.
        /// </summary>
        [Fact]
        public void SchemeToGroup_OpensWithTheManagersChosenGroup_ItsSchemesAreRefusedOnASingleServer()
        {
            var cookies = SignIn();
            const string manager = "Modules/MultiStageDeploy/SynchronizationManager_UserControl.axd";
            const string window = "Modules/MultiStageDeploy/PopUpWindow/SchemeToGroup_UserControl.axd";
            Page(manager, cookies);
            Assert.Equal("jAlert('未选择方案分组！', '系统提示', null);",
                (string)Command(cookies, manager, "SynchronizationGroupToolbarModel", "", null, "{\"ClickedItem\":\"EditSchemeToGroup\"}")["script"]);
            JObject open = Command(cookies, manager, "SynchronizationGroupToolbarModel", "", null, "{\"ClickedItem\":\"EditSchemeToGroup\"}",
                "{\"SynchronizationGroupTreeModel\":{\"SelectedItem\":{\"Key\":\"5\",\"Title\":\"g\"}}}");
            Assert.Contains("\"Url\":\"/Modules/MultiStageDeploy/PopUpWindow/SchemeToGroup.ascx\"", (string)open["script"]);

            AssertFails(window, cookies, "本服务器没有配置上下级服务器，不能进行多级部署的操作");
            JObject all = Command(cookies, window, "SchemeToGroupModel", "GroupTreeSelect", null, "{}",
                "{\"GroupTreeModel\":{\"SelectedItem\":{\"Key\":\"AllSchemes\",\"Title\":\"全部同步方案\"}}}");
            Assert.Equal("jAlert('本服务器没有配置上下级服务器，不能进行多级部署的操作', '系统提示', null);", (string)all["script"]);
        }

        private void AssertFails(string path, CookieContainer cookies, string error)
        {
            using (HttpWebResponse response = Send(path, cookies, null))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains(error, text);
            }
        }

        private void AssertCommandRefused(CookieContainer cookies, string page, string model, string command, string provider, string args = null, string refusal = Refusal, string models = null)
        {
            string form = "__MODEL=" + Uri.EscapeDataString(model) + "&__COMMAND=" + Uri.EscapeDataString(command)
                + "&__ARGS=" + Uri.EscapeDataString(args ?? "") + "&__PROVIDER=" + Uri.EscapeDataString(provider)
                + (models == null ? "" : "&__MODELS=" + Uri.EscapeDataString(models));
            using (HttpWebResponse response = Send(page, cookies, form))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains(refusal, text);
            }
        }

        /// <summary>The wrapper's address of a module ("path" or "path?query").</summary>
        private static string Wrapper(string module)
        {
            int query = module.IndexOf('?');
            return query < 0 ? module + "_UserControl.axd" : module.Substring(0, query) + "_UserControl.axd" + module.Substring(query);
        }

        private string Page(string path, CookieContainer cookies)
        {
            using (HttpWebResponse response = Send(path, cookies, null))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.True(response.StatusCode == HttpStatusCode.OK, path + " " + response.StatusCode + ": " + Reason(text));
                return text;
            }
        }

        private void AssertRefused(string path, CookieContainer cookies)
        {
            using (HttpWebResponse response = Send(path, cookies, null))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains(Refusal, text);
            }
        }

        private static string Reason(string html)
        {
            int start = html.IndexOf("<title>", StringComparison.Ordinal);
            int end = html.IndexOf("</title>", StringComparison.Ordinal);
            string title = start >= 0 && end > start ? html.Substring(start + 7, end - start - 7) : html.Substring(0, Math.Min(200, html.Length));
            string text = System.Text.RegularExpressions.Regex.Replace(html, "<[^>]+>|\\s+", " ");
            int body = text.IndexOf(title, StringComparison.Ordinal) + title.Length;
            return title + " | " + text.Substring(body, Math.Min(500, text.Length - body));
        }

        private CookieContainer SignIn()
        {
            var cookies = new CookieContainer();
            string hash = FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5");
            using (Send("default.aspx", cookies, null, "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + hash)))) { }
            return cookies;
        }

        private JObject Command(CookieContainer cookies, string page, string model, string command, string args, string provider, string models = null)
        {
            string form = "__MODEL=" + Uri.EscapeDataString(model) + "&__COMMAND=" + Uri.EscapeDataString(command)
                + "&__ARGS=" + Uri.EscapeDataString(args ?? "") + "&__PROVIDER=" + Uri.EscapeDataString(provider ?? "{}")
                + (models == null ? "" : "&__MODELS=" + Uri.EscapeDataString(models));
            using (HttpWebResponse response = Send(page, cookies, form))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.True(response.StatusCode == HttpStatusCode.OK, response.StatusCode + ": " + Reason(text));
                return JObject.Parse(text);
            }
        }

        /// <summary>A passive model's first load as the page script asks for it (__LOAD), with its getters' values.</summary>
        private JObject Load(CookieContainer cookies, string page, string model, string provider)
        {
            using (HttpWebResponse response = Send(page, cookies, "__MODEL=" + Uri.EscapeDataString(model) + "&__LOAD=1&__PROVIDER=" + Uri.EscapeDataString(provider)))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.True(response.StatusCode == HttpStatusCode.OK, response.StatusCode + ": " + Reason(text));
                return JObject.Parse(text);
            }
        }

        /// <summary>The page goes, as rol.model.js tells the server (__CLOSE).</summary>
        private void Close(string page, CookieContainer cookies)
        {
            using (HttpWebResponse response = Send(page, cookies, "__CLOSE=1"))
                Assert.Equal("{}", new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd());
        }

        private HttpWebResponse Send(string path, CookieContainer cookies, string form, string authorization = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(_site.Url + path);
            request.AllowAutoRedirect = false;
            request.CookieContainer = cookies;
            request.Timeout = 120000;
            if (authorization != null)
                request.Headers["Authorization"] = authorization;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }
    }
}
