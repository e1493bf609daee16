using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.CS.DataInput.DataCache.DataController;
using CaltaFen.ROL.CS.DataInput.FormEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using com.miletra.expression.common;
using CaltaFen.ROL.Maintain;
using Xunit;

/// <summary>
/// The form-editor helper's model type as the server's definitions name it: the server model
/// 091 CsFormEditorHelper, which answers the client's form-parameter requests.
/// </summary>
public class ModelTFormEditorHelper : CaltaFen.ROL.UI.DataInput.New.FormEditor.CsFormEditorHelper
{
}

/// <summary>
/// In-process stand-in for the TallaVo scheme chooser's server model (the tree has none): two
/// schemes, each with its own task, period and data-area lists; it keeps what it was asked.
/// </summary>
public class ModelTTaltalixTempletSelect : CaltaFen.ROL.UI.Core.Model
{
    public static readonly Guid SchemeA = new Guid("0a000000-0000-0000-0000-00000000000a");
    public static readonly Guid SchemeB = new Guid("0b000000-0000-0000-0000-00000000000b");
    public static readonly List<string> Asked = new List<string>();

    private static CaltaFen.ROL.UI.EntityTree.New.ListItems List(int selected, params string[] items)
    {
        var list = new CaltaFen.ROL.UI.EntityTree.New.ListItems { Items = new List<string>(items), Id = new List<int>(), Code = new List<string>(), KeyData = new List<string>(), EntitySelectInfo = new List<string>(), SelectedIndex = selected };
        for (int i = 0; i < items.Length; i++) { list.Id.Add(i + 1); list.Code.Add("C" + i); list.KeyData.Add("2026Y"); list.EntitySelectInfo.Add(""); }
        return list;
    }

    public override void Action(string name)
    {
        Asked.Add(name + "|" + Provider["CurrentTaltalixTemplet"] + "|" + Provider["TaskId"]);
        if (name == "Init")
        {
            Provider["TaltalixTempletGroup"] = new List<CaltaFen.ROL.CS.TallaVo.TaltalixTempletGroupItem>
            {
                new CaltaFen.ROL.CS.TallaVo.TaltalixTempletGroupItem(SchemeA, "月报方案"),
                new CaltaFen.ROL.CS.TallaVo.TaltalixTempletGroupItem(SchemeB, "年报方案"),
            };
        }
        if (name == "Init" || name == "TaltalixTempletChange")
        {
            bool b = name != "Init" && (Guid)Provider["CurrentTaltalixTemplet"] == SchemeB;
            Provider["TaskItems"] = b ? List(1, "年报任务一", "年报任务二") : List(0, "月报任务");
            Provider["PeriodItems"] = b ? List(0, "2026年") : List(0, "2026年12月");
            Provider["DataAreaItems"] = List(0, "本部");
        }
    }
}

/// <summary>
/// The import form selector's model type as the server's definitions name it: the server model
/// 076 ImportFormSelectorModel.
/// </summary>
public class ModelTImportFormSelector : CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS.ImportFormSelectorModel
{
}

namespace UI.CS.ImportFromSelector
{
    /// <summary>The import form selector's provider define (designer's ProviderType): the bound members.</summary>
    public class Provider
    {
        public int TaskId { get; set; }
        public List<CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS.FormItem> FormGroups { get; set; }
        public string AlertMsg { get; set; }
    }
}

/// <summary>
/// In-process stand-in for the report selector's server model (the tree has only its constants,
/// 058 FormSelectModelConst): two groups (task 8 none); Init lists both forms, GroupChange the
/// chosen group's.
/// </summary>
public class ModelTReportSelector : CaltaFen.ROL.UI.Core.Model
{
    public static readonly List<string> Asked = new List<string>();

    public override void Action(string name)
    {
        Asked.Add(name + "|" + Provider["TaskId"] + "|" + Provider["GroupId"]);
        var forms = new Dictionary<int, CaltaFen.ROL.FmlRun.CS.ListBoxFormItem>();
        if (name == "Init" || (int)Provider["GroupId"] != 2) forms.Add(11, new CaltaFen.ROL.FmlRun.CS.ListBoxFormItem(11, "资产负债表", "F01"));
        forms.Add(12, new CaltaFen.ROL.FmlRun.CS.ListBoxFormItem(12, "利润表", "F02"));
        if (name == "Init" && (int)Provider["TaskId"] != 8) Provider["GroupList"] = new Dictionary<int, string> { { 1, "资产类" }, { 2, "损益类" } };
        Provider["FormList"] = forms;
    }
}

/// <summary>
/// The to-do panel's model type as the server's definitions name it: the server model 092
/// ModleTodoPanel.
/// </summary>
public class ModelTTodoPanel : CaltaFen.ROL.UI.EntityTree.CS.ModleTodoPanel
{
}

namespace UI.CS.TodoPanel
{
    /// <summary>The to-do panel's provider define (designer's ProviderType): the bound members.</summary>
    public class Provider
    {
        public List<CaltaFen.ROL.BLL.ToDo.IToDoItem> TodoItems { get; set; }
        public bool BOffen { get; set; }
    }
}

namespace UI.CS.DataInput.FormEditor
{
    /// <summary>The form-editor helper's provider define (designer's ProviderType): the bound members.</summary>
    public class Provider
    {
        public int FormId { get; set; }
        public ArrayList FloatDatas { get; set; }
        public RegionDataLoadInfo RegionDataLoadInfo { get; set; }
        public FormParaPackage FormPara { get; set; }
        public string AreaCode { get; set; }
        public int TaskId { get; set; }
        public NameValueSet EntityKeys { get; set; }
        public Dictionary<int, string> RowFilter { get; set; }
    }
}

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Jobs of parts 042 (the data-entry client's form-parameter cache), 043 (the main window's
    /// to-do fetch), 046 (the node-gather form selector), 047 (the Excel import's form selector),
    /// 048 (the TallaVo export's scheme chooser) and 064 (MaintainProxy's login to the central
    /// service and its manager calls).
    /// </summary>
    public class ClientSelectorsAndMaintainProxyTests
    {
        private const string LoginOk =
            "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>";

        /// <summary>
        /// The central service settings MaintainProxy reads (written to the test config's
        /// appSettings), and a fresh login state.
        /// </summary>
        internal static void CenterService(string url, string name = "maint", string password = "pw1")
        {
            TestConfig.UseClientConfig();
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (var setting in new[] { new[] { "CenterService.Name", name }, new[] { "CenterService.Password", password }, new[] { "CenterService.Url", url } })
            {
                config.AppSettings.Settings.Remove(setting[0]);
                config.AppSettings.Settings.Add(setting[0], setting[1]);
            }
            config.Save(ConfigurationSaveMode.Full);
            // a fresh client configuration system reads the saved file again
            Type manager = typeof(ConfigurationManager);
            manager.GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null,
                new[] { Activator.CreateInstance(manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true) });
            typeof(MaintainProxy).GetField("logined", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        /// <summary>
        /// 064: the maintenance console asks MaintainProxy for a manager; the proxy first logs in
        /// to the central service with the configured account, then the manager's calls go to
        /// that server's service of the interface's name.
        /// </summary>
        [Fact]
        public async Task MaintainProxyLogsInToTheCentralServiceThenCallsTheManager()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                Task<List<string>> served = ClientCfsTests.Serve(listener, LoginOk,
                    "<CheckLoginResponse xmlns=\"http://tempuri.org/\"><CheckLoginResult>true</CheckLoginResult></CheckLoginResponse>");

                Assert.True(MaintainProxy.CreateMaintainUser().CheckLogin("ops", "secret"));

                List<string> requests = await served;
                Assert.StartsWith("/center/webservice/commonservice.asmx|\"http://tempuri.org/NewLogin\"|", requests[0]);
                Assert.Contains("<userName>maint</userName>", requests[0]);
                Assert.StartsWith("/center/webservice/MaintainUser.asmx|\"http://tempuri.org/CheckLogin\"|", requests[1]);
                Assert.Contains("<code>ops</code>", requests[1]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }

        /// <summary>064: a refused login reaches the caller as the service's reason, and no manager is given.</summary>
        [Fact]
        public void MaintainProxyThrowsTheCentralServicesReasonWhenTheLoginIsRefused()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                ClientCfsTests.Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>true</HasErr><ErrMessage>账号已停用</ErrMessage></NewLoginResult></NewLoginResponse>");

                Exception ex = Assert.Throws<Exception>(() => MaintainProxy.CreateRoTenantManager());
                Assert.Equal("账号已停用", ex.Message);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }

        /// <summary>064: after a refused login, the next manager asked for logs in again and is served.</summary>
        [Fact]
        public async Task MaintainProxyLogsInAgainAfterARefusedLogin()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                Task<List<string>> served = ClientCfsTests.Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>true</HasErr><ErrMessage>账号已停用</ErrMessage></NewLoginResult></NewLoginResponse>",
                    LoginOk,
                    "<CheckLoginResponse xmlns=\"http://tempuri.org/\"><CheckLoginResult>true</CheckLoginResult></CheckLoginResponse>");
                Assert.Throws<Exception>(() => MaintainProxy.CreateMaintainUser());
                TestConfig.UseClientConfig();

                Assert.True(MaintainProxy.CreateMaintainUser().CheckLogin("ops", "secret"));
                Assert.StartsWith("/center/webservice/commonservice.asmx|\"http://tempuri.org/NewLogin\"|", (await served)[1]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }
    
        /// <summary>
        /// Form 7 of the view definitions: one region whose link shows field 21 of table 30. Each
        /// QueryFormById is counted, so a test can tell a server load from a cache hit.
        /// </summary>
        private static IViewDefinitionsManager FormSeven(List<int> asked)
        {
            IRunTimeViewController view = FakeInterface.Of<IRunTimeViewController>((name, args) =>
            {
                switch (name)
                {
                    case "QueryFormById":
                        asked.Add((int)args[0]);
                        return (int)args[0] == 7 ? new FormDefine { ID = 7, TextData = "<form/>" } : null;
                    case "GetAllRegionsInForm":
                        return new List<DataRegionDefine> { new DataRegionDefine { ID = 3 } };
                    case "GetFieldsDictionaryByLinksInRegion":
                        return new Dictionary<int, FieldDefine> { { 11, new FieldDefine { ID = 21, OwnerTableID = 30 } } };
                    case "GetAllLinksInForm":
                        return new List<DataLinkDefine>();
                }
                return null;
            });
            return FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetRuntimeViewController" ? view : null);
        }

        private static IDataDefinitionsManager TableThirty()
        {
            IDataDefinitionsRuntimeController data = FakeInterface.Of<IDataDefinitionsRuntimeController>((name, args) =>
                name == "QueryTableDefine" ? new TableDefine { ID = (int)args[0] } : null);
            return FakeInterface.Of<IDataDefinitionsManager>((name, args) => name == "GetRuntimeController" ? data : null);
        }

        /// <summary>Runs the body on an STA thread inside an in-process engine, with form 7's definitions.</summary>
        private static void WithFormSeven(List<int> asked, Action body)
        {
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", FormSeven(asked));
                var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", TableThirty());
                try
                {
                    using (new UIEngine(null, false))
                    {
                        CsDataInputCacheManager.NewFormParaCache().Clear();
                        body();
                    }
                }
                finally
                {
                    CsDataInputCacheManager.NewFormParaCache().Clear();
                    AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
                    AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
                }
            });
        }

        /// <summary>
        /// 042: the data-entry client's form-parameter cache loads a form's definitions through
        /// FormEditorHelper's action ModelNFormEditorHelper.GetFormParas (the server model packs
        /// form, regions, fields and tables), and a second ask is served from the cache.
        /// </summary>
        [Fact]
        public void FormParaCacheLoadsAFormThroughTheEditorModelOnceThenFromTheCache()
        {
            var asked = new List<int>();
            WithFormSeven(asked, () =>
            {
                FormParaCache cache = CsDataInputCacheManager.NewFormParaCache();
                FormParaPackage para = cache.GetFormParas(7);

                Assert.Equal("<form/>", para.FormDefine.TextData);
                Assert.Equal(30, para.GetFieldDefine(21).OwnerTableID);
                Assert.Equal(30, para.GetTableDefine(30).ID);
                Assert.Same(para, cache.GetFormParas(7));
                Assert.Equal(new[] { 7 }, asked);
            });
        }

        /// <summary>
        /// 042 cache rule: a reload asks the server again and replaces the cached package; a form
        /// the server does not know gives null and is not cached, so the next ask tries again
        /// (also in 028's twin, after a known form).
        /// </summary>
        [Fact]
        public void FormParaCacheReloadReplacesTheFormAndDoesNotKeepAnUnknownOne()
        {
            var asked = new List<int>();
            WithFormSeven(asked, () =>
            {
                FormParaCache cache = CsDataInputCacheManager.NewFormParaCache();
                FormParaPackage first = cache.GetFormParas(7);
                FormParaPackage reloaded = cache.GetFormParas(7, true);

                Assert.NotSame(first, reloaded);
                Assert.Same(reloaded, cache.GetFormParas(7));
                Assert.Null(cache.GetFormParas(8));
                Assert.Null(cache.GetFormParas(8));
                // 028's twin cache (the client's runtime form controller) asks through its own helper
                var clientCache = new CaltaFen.ROL.Client.Cache.UI.ParaCache.FormParaCache();
                Assert.NotNull(clientCache.GetFormParas(7));
                Assert.Null(clientCache.GetFormParas(8));
                Assert.Equal(new[] { 7, 7, 8, 8, 7, 8 }, asked);
            });
        }

        /// <summary>
        /// Task 7's forms as the user may see them: group 1 holds form 11 and subgroup 2, which
        /// holds form 12 and form 11 again.
        /// </summary>
        private static CaltaFen.ROL.DataAccess.IDataAccessProvider TaskSevenForms()
        {
            var view = FakeInterface.Of<CaltaFen.ROL.DataAccess.IRunTimeViewCtlWithAuthority>((name, args) =>
            {
                int id = (int)args[0];
                switch (name)
                {
                    case "GetRootFormGroupsByTask":
                        return id == 7 ? new List<FormGroup> { new FormGroup { ID = 1, Title = "利润表组" } } : new List<FormGroup>();
                    case "GetChildFormGroups":
                        return id == 1 ? new List<FormGroup> { new FormGroup { ID = 2, Title = "明细" } } : new List<FormGroup>();
                    case "GetAllFormsInGroup":
                        var income = new FormDefine { ID = 11, Code = "F01", Title = "利润表" };
                        return id == 1 ? new List<FormDefine> { income } : new List<FormDefine> { new FormDefine { ID = 12, Code = "F02", Title = "明细表" }, income };
                }
                return null;
            });
            return FakeInterface.Of<CaltaFen.ROL.DataAccess.IDataAccessProvider>((name, args) => name == "NewRunTimeViewCtlWithAuthority" ? view : null);
        }

        /// <summary>Runs the body on an STA thread with task 7's form selector loaded in a window.</summary>
        private static void WithTaskSevenSelector(Action<CaltaFen.ROL.CS.ImportFromExcel.ImportFormSelector, TreeNode> body)
        {
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var access = AttachmentUploadDownloadTests.Swap(typeof(CaltaFen.ROL.DataAccess.DefaultDataAccessProvider), "DefaultProvider", TaskSevenForms());
                try
                {
                    using (new UIEngine(null, false))
                    using (var form = new UIForm())
                    {
                        var selector = new CaltaFen.ROL.CS.ImportFromExcel.ImportFormSelector { TaskId = 7 };
                        form.Controls.Add(selector);
                        form.Show();
                        selector.ReloadForms();
                        body(selector, ((TreeView)selector.Controls["treeView"]).Nodes["1"]);
                    }
                }
                finally
                {
                    AttachmentUploadDownloadTests.Swap(typeof(CaltaFen.ROL.DataAccess.DefaultDataAccessProvider), "DefaultProvider", access);
                }
            });
        }

        /// <summary>
        /// 047: the Excel import's form selector asks the server (076 ImportFormSelectorModel,
        /// in-process) for the task's form groups, shows them as a tree with every form checked,
        /// and Submit gives the checked forms' ids, a form under two groups once.
        /// </summary>
        [Fact]
        public void ImportFormSelectorShowsTheTasksFormsCheckedAndSubmitsTheirIds()
        {
            WithTaskSevenSelector((selector, group) =>
            {
                Assert.Equal("利润表组", group.Text);
                Assert.Equal(new[] { "[F01]利润表", "明细" }, group.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "[F02]明细表", "[F01]利润表" }, group.Nodes["2"].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.True(group.Nodes["2"].Nodes["12"].Checked);

                group.Nodes["2"].Nodes["12"].Checked = false;
                selector.Submit();
                Assert.Equal(new[] { 11 }, selector.SelectedForms);
            });
        }

        /// <summary>
        /// 047 check rule: unchecking a form keeps its group while a sibling is checked and clears
        /// it with the last one; checking a form checks its groups up to the root again.
        /// </summary>
        [Fact]
        public void ImportFormSelectorGroupsFollowTheChecksOfTheirForms()
        {
            WithTaskSevenSelector((selector, group) =>
            {
                TreeNode detail = group.Nodes["2"];
                group.Nodes["11"].Checked = false;
                detail.Nodes["12"].Checked = false;
                Assert.True(detail.Checked && group.Checked);

                detail.Nodes["11"].Checked = false;
                Assert.False(detail.Checked);
                Assert.False(group.Checked);

                detail.Nodes["12"].Checked = true;
                Assert.True(detail.Checked && group.Checked);
                Assert.False(detail.Nodes["11"].Checked);
            });
        }

        /// <summary>The report selector's provider define (designer's ProviderType): the bound members.</summary>
        public class ReportSelectorProvider
        {
            public int TaskId { get; set; }
            public int GroupId { get; set; }
            public Dictionary<int, string> GroupList { get; set; }
            public Dictionary<int, CaltaFen.ROL.FmlRun.CS.ListBoxFormItem> FormList { get; set; }
            public bool HasFormFormula { get; set; }
            public bool HasDocument { get; set; }
            public bool HasTextInfoForm { get; set; }
            public bool IsOnlyWrite { get; set; }
            public int AllFormCount { get; set; }
        }

        /// <summary>
        /// 046: the node-gather form selector of a whole-task gather (type 1) loads the task's
        /// groups and forms through its model on load and has every listed form chosen; picking
        /// a group asks the model for that group's forms and lists only them, the choice kept;
        /// OK hands the chosen form ids to the gather.
        /// </summary>
        [Fact]
        public void GatherFormSelectorChoosesAllFormsOfTheTaskAndFiltersByGroup()
        {
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (var engine = new UIEngine(null, false))
                using (var form = new UIForm())
                {
                    engine.DefineServer.Register("CaltaFen.ROL.Client.GuideCommon.ReportSelector.Provider",
                        engine.DefineServer.GetDefine(typeof(ReportSelectorProvider).FullName));
                    ModelTReportSelector.Asked.Clear();
                    var selector = new CaltaFen.ROL.CS.Gather.NodeGather.FormSelector(1) { TaskId = 7 };
                    form.Controls.Add(selector);
                    form.Show();
                    Application.DoEvents();
                    Control Find(string name) => selector.Controls.Find(name, true).Single();
                    var groups = (ComboBox)Find("cmbFormGroup");
                    var list = (ListBox)Find("lstFormList");
                    var chosen = (ListBox)Find("lstResult");

                    Assert.Equal(new[] { "所有表单", "资产类", "损益类" }, groups.Items.Cast<object>().Select(i => i.ToString()));
                    Assert.Equal(2, list.Items.Count);
                    Assert.Equal(new[] { 11, 12 }, selector.FormSelectResult.Keys);

                    groups.SelectedIndex = 2;
                    Assert.Equal("GroupChange|7|2", ModelTReportSelector.Asked.Last());
                    Assert.Equal(new[] { 12 }, list.Items.Cast<CaltaFen.ROL.FmlRun.CS.ListBoxFormItem>().Select(i => i.Id));
                    Assert.Equal(2, chosen.Items.Count);

                    ((Button)Find("btnConfirm")).PerformClick();
                    Assert.Equal(new[] { "11", "12" }, selector.FormIdList);
                }
            });
        }

        /// <summary>
        /// 046 and 035: a task with no form groups still lists its forms on load, the count shown;
        /// a whole-task gather (type 1) has them all chosen.
        /// </summary>
        [Fact]
        public void FormSelectorsListTheFormsOfATaskWithNoFormGroups()
        {
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (var engine = new UIEngine(null, false))
                using (var form = new UIForm())
                using (var form2 = new UIForm())
                {
                    engine.DefineServer.Register("CaltaFen.ROL.Client.GuideCommon.ReportSelector.Provider",
                        engine.DefineServer.GetDefine(typeof(ReportSelectorProvider).FullName));
                    var gather = new CaltaFen.ROL.CS.Gather.NodeGather.FormSelector(1) { TaskId = 8 };
                    var report = new CaltaFen.ROL.Client.GuideCommon.ReportSelector { TaskId = 8 };
                    form.Controls.Add(gather);
                    form2.Controls.Add(report);
                    form.Show();
                    form2.Show();
                    Application.DoEvents();

                    Assert.Equal(new[] { 11, 12 }, gather.FormSelectResult.Keys);
                    foreach (Control selector in new Control[] { gather, report })
                    {
                        Assert.Equal(2, ((ListBox)selector.Controls.Find("lstFormList", true).Single()).Items.Count);
                        Assert.Equal("可选报表：2个", selector.Controls.Find("lblFormSelect", true).Single().Text);
                    }
                }
            });
        }

        /// <summary>A to-do item of a test source: only its text and source matter here.</summary>
        private class Todo : CaltaFen.ROL.BLL.ToDo.IToDoItem
        {
            public object Id { get; set; }
            public string Abbreviation { get { return Information; } }
            public string Information { get; set; }
            public DateTime DeadLine { get { return DateTime.MaxValue; } }
            public string ToDoSourceCode { get; set; }
            public void Resolve(CaltaFen.ROL.UI.Model.ModelDomain domain, CaltaFen.ROL.UI.Model.Common.Model control, CaltaFen.ROL.DataAccess.EnvironmentParameter environmentParameter) { }
        }

        /// <summary>A registered to-do source that hands out the given texts.</summary>
        private class Source : CaltaFen.ROL.BLL.ToDo.ToDoSource
        {
            private readonly string _code;
            private readonly string[] _texts;
            public Source(string code, params string[] texts) { _code = code; _texts = texts; }
            public override string ToDoResourceCode { get { return _code; } }
            public override void GetAllToDoItems(CaltaFen.Nep.IContext context, List<CaltaFen.ROL.BLL.ToDo.IToDoItem> items)
            {
                foreach (string text in _texts) items.Add(new Todo { Id = text, Information = text, ToDoSourceCode = _code });
            }
        }

        /// <summary>
        /// 043: the main window's to-do fetch (ModelTaskTodo.GetTodoItems) asks the to-do panel
        /// model (092 ModleTodoPanel, in-process) for the items of every registered to-do source,
        /// in source order, and hands them back without raising ModelTaskTodoDone, which is for
        /// pushed lists only.
        /// </summary>
        [Fact]
        public void TaskTodoFetchGivesTheItemsOfEveryToDoSourceWithoutRaisingDone()
        {
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var todo = CaltaFen.ROL.BLL.ToDo.ToDoItemIntegration.Default;
                todo.Register(new Source("test-upload", "上报：月报", "上报：季报"));
                todo.Register(new Source("test-audit", "审核：年报"));
                try
                {
                    using (new UIEngine(null, false))
                    {
                        var raised = new List<int>();
                        var fetch = new CaltaFen.ROL.CS.DataUpload.ModelTaskTodo();
                        fetch.ModelTaskTodoDone += list => raised.Add(list.Count);

                        List<CaltaFen.ROL.BLL.ToDo.IToDoItem> items = fetch.GetTodoItems();

                        Assert.Equal(new[] { "上报：月报", "上报：季报", "审核：年报" }, items.Where(i => i.ToDoSourceCode.StartsWith("test-")).Select(i => i.Information));
                        Assert.Empty(raised);
                    }
                }
                finally
                {
                    todo.UnRegister("test-upload");
                    todo.UnRegister("test-audit");
                }
            });
        }

        /// <summary>The scheme chooser's provider define (designer's ProviderType): the bound members.</summary>
        public class TallaVoSelectProvider
        {
            public CaltaFen.ROL.UI.EntityTree.New.ListItems TaskItems { get; set; }
            public CaltaFen.ROL.UI.EntityTree.New.ListItems PeriodItems { get; set; }
            public CaltaFen.ROL.UI.EntityTree.New.ListItems DataAreaItems { get; set; }
            public CaltaFen.ROL.UI.EntityTree.New.ListItems TaskChange { get; set; }
            public string TaskId { get; set; }
            public string PeriodKeyData { get; set; }
            public string DataAreaCode { get; set; }
            public string PeriodEntitySelectInfo { get; set; }
            public string DataAreaTitle { get; set; }
            public string PeriodTitle { get; set; }
            public CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo TaskSelectInfo { get; set; }
            public List<CaltaFen.ROL.CS.TallaVo.TaltalixTempletGroupItem> TaltalixTempletGroup { get; set; }
            public Guid CurrentTaltalixTemplet { get; set; }
            public string AlertMessage { get; set; }
            public bool IsTaltalixUp { get; set; }
        }

        /// <summary>
        /// 048: the TallaVo export's scheme chooser loads the schemes and the first scheme's task,
        /// period and data-area lists through its model on load; picking another scheme sends it
        /// to the model with the selections cleared and shows that scheme's lists.
        /// </summary>
        [Fact]
        public void TallaVoSchemeChooserShowsTheListsOfTheSchemePicked()
        {
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (var engine = new UIEngine(null, false))
                using (var form = new UIForm())
                {
                    engine.DefineServer.Register("CaltaFen.ROL.CS.TallaVo.TaltalixTempletSelect.Provider",
                        engine.DefineServer.GetDefine(typeof(TallaVoSelectProvider).FullName));
                    ModelTTaltalixTempletSelect.Asked.Clear();
                    var chooser = new CaltaFen.ROL.CS.TallaVo.TaltalixTempletSelect();
                    form.Controls.Add(chooser);
                    form.Show();
                    Application.DoEvents();
                    ComboBox Combo(string name) => (ComboBox)chooser.Controls[name];

                    Assert.Equal(new object[] { "月报方案", "年报方案" }, Combo("cmbTaltalixList").Items.Cast<object>().Select(i => i.ToString()));
                    Assert.Equal("月报任务", Combo("cmbTaskList").Text);

                    Combo("cmbTaltalixList").SelectedIndex = 1;

                    Assert.Equal("TaltalixTempletChange|" + ModelTTaltalixTempletSelect.SchemeB + "|", ModelTTaltalixTempletSelect.Asked.Last());
                    Assert.Equal(new[] { "年报任务一", "年报任务二" }, Combo("cmbTaskList").Items.Cast<string>());
                    Assert.Equal("年报任务二", Combo("cmbTaskList").Text);
                    Assert.Equal("2026年", Combo("cmbPeriodList").Text);
                }
            });
        }
    }
}
