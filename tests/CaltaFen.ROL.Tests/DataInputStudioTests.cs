using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.WinMain;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using Xunit;

/// <summary>
/// The data-entry tool bar's model type as the server's definitions name it: the server model
/// 091 New.Toolbar.ToolbarBase; it keeps the commands it ran.
/// </summary>
public class ModelTCsToolBarBase : CaltaFen.ROL.UI.DataInput.New.Toolbar.ToolbarBase
{
    public static readonly List<string> Commands = new List<string>();

    public override void Action(string name)
    {
        Commands.Add(Convert.ToString(Provider["CommandName"]));
        base.Action(name);
    }
}

/// <summary>The global services' model type as the server's definitions name it: the server model 091 New.Global.GlobalBase.</summary>
public class ModelTGlobalBase : CaltaFen.ROL.UI.DataInput.New.Global.GlobalBase
{
}

/// <summary>The entity selector's model type as the server's definitions name it: the server model 091 New.EntitySelector.EntitySelectorBase.</summary>
public class ModelTEntitySelectorBase : CaltaFen.ROL.UI.DataInput.New.EntitySelector.EntitySelectorBase
{
}

/// <summary>
/// The form editor's model type as the server's definitions name it: the server model 091
/// New.FormEditor.GridFormEditorBase; it keeps the actions it was asked, with the form.
/// </summary>
public class ModelTFormEditor : CaltaFen.ROL.UI.DataInput.New.FormEditor.GridFormEditorBase
{
    public static readonly List<string> Asked = new List<string>();

    public override void Action(string name)
    {
        Asked.Add(name + "|" + FormId);
        base.Action(name);
    }
}

/// <summary>
/// In-process stand-in for the form selector's server model (the tree's 091 FormSelectorBase reads
/// the chosen form's definition from the database through SyncDao): Select gives the definition of
/// the form the client chose, from the view definitions.
/// </summary>
public class ModelTFormSelectorBase : CaltaFen.ROL.UI.Core.Model
{
    public override void Action(string name)
    {
        if (name == "Select")
        {
            Provider["ActiveFormDefine"] = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                .QueryFormById(Convert.ToInt32(Provider["Code"]));
        }
    }
}

namespace UI.CS.DataInput.GlobalBase
{
    /// <summary>The global services' provider define (ProviderConst.GlobalBaseProviderConst.ProviderType): the bound members.</summary>
    public class Provider
    {
        public int WorkingTaskId { get; set; }
        public string WorkPeriod { get; set; }
        public string DataAreaCode { get; set; }
        public string ModuleTabRef { get; set; }
        public string ModuleRef { get; set; }
        public string OriginalWork { get; set; }
        public CaltaFen.ROL.Workflow.Report.ToDo.WorkItemsInfo CurrentWork { get; set; }
        public bool IsSupportWorkflow { get; set; }
        public bool IsDataAdmin { get; set; }
        public int CurrentDataVerNo { get; set; }
        public bool AllowPeriodSwitch { get; set; }
        public bool AllowEntityManage { get; set; }
        public bool IsReadOnlyMode { get; set; }
        public int OldTaskId { get; set; }
        public bool PluginInited { get; set; }
        public string StatusText { get; set; }
        public Dictionary<string, object> UserData { get; set; }
    }
}

namespace UI.CS.DataInput.EntitySelector
{
    /// <summary>The entity selector's provider define (CsEntitySelectBase's ProviderType): the bound members.</summary>
    public class Provider
    {
        public com.miletra.expression.common.NameValueSet EntityKeys { get; set; }
        public string EntityTableId { get; set; }
        public object NewEntityId { get; set; }
        public string EntityTitle { get; set; }
        public string EntityKeyString { get; set; }
        public int State { get; set; }
        public Dictionary<string, object> EntityData { get; set; }
        public int Task { get; set; }
        public string Period { get; set; }
        public string DataArea { get; set; }
    }
}

namespace UI.CS.DataInput.FormSelector
{
    /// <summary>
    /// The form selector's provider define (CsFormSelector's ProviderType): members the client and
    /// the model exchange, among them two whose client accessor is private (OldCode's setter,
    /// TitlePrefix's getter).
    /// </summary>
    public class Provider
    {
        public int Code { get; set; }
        public int OldCode { get; set; }
        public Dictionary<string, object> TitlePrefix { get; set; }
        public FormDefine ActiveFormDefine { get; set; }
    }
}

namespace UI
{
    /// <summary>The form editor's provider define (FormEditorCtrlBase's ProviderType): the members the client and the model exchange here.</summary>
    public class GridProvider
    {
        public FormData FormData { get; set; }
        public bool DataWritable { get; set; }
        public bool DataModified { get; set; }
        public string AlertMessage { get; set; }
        public int FormType { get; set; }
    }
}

namespace UI.CS.DataInput.ToolBar
{
    /// <summary>The data-entry tool bar's provider define (ProviderConst.CsPFSToolBarBase.ProviderType): the bound members.</summary>
    public class Provider
    {
        public string AlertMessage { get; set; }
        public Dictionary<string, object> ItemDataSet { get; set; }
        public Dictionary<string, object> ItemDataGet { get; set; }
        public Dictionary<string, bool> EnabledStates { get; set; }
        public Dictionary<string, bool> VisibleStates { get; set; }
        public string CommandName { get; set; }
        public Dictionary<string, object> ItemTitles { get; set; }
        public Dictionary<string, object> ItemIcons { get; set; }
        public ToolItem[] Items { get; set; }
        public ToolItem[] MultiDimItems { get; set; }
    }
}

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry studio (041 CsDataInputGlobalBase) as the main form opens it: the menu code
    /// DataInput gives the tag CsDataInputPlugin (MenuMgrClass), the client's extension start
    /// (SettingsEngine with EngineForm) registers the window and the plug-ins, and the window,
    /// embedded in a form, builds its parts and plugs the plug-ins in.
    /// </summary>
    public class DataInputStudioTests
    {
        /// <summary>
        /// Opens the studio through the menu code, embeds it in a form as the main form does, runs
        /// act on it, and answers every message dialog with its default button, keeping the texts.
        /// </summary>
        private static void WithStudio(Action<CsDataInputGlobalBase, Form, List<string>> act, string config = null, Action login = null)
        {
            WindowRegistrationTests.StartClientExtensions();
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var messages = new List<string>();
                var timer = new Timer { Interval = 10 };
                timer.Tick += (s, e) =>
                {
                    foreach (CommonMsgDlg dlg in Application.OpenForms.OfType<CommonMsgDlg>().Where(d => d.Visible).ToArray())
                    {
                        messages.Add(string.Join("|", All(dlg).OfType<Label>().Select(l => l.Text).Where(t => t.Length > 0)));
                        dlg.DialogResult = ((Button)dlg.AcceptButton).DialogResult;
                    }
                };
                string tag = WindowRegistrationTests.MenuTag("DataInput");
                Assert.Equal("CsDataInputPlugin", tag);
                IWindow window = WindowRegistory.NewWindow(tag, null);
                Assert.Equal(EnumWindowStyle.InnerChild, window.WindowStyle);
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    login?.Invoke();
                    var studio = Assert.IsType<CsDataInputGlobalBase>(window);
                    studio.DomainName = Guid.NewGuid().ToString();
                    studio.SelfTag = "DataInput";
                    studio.Dock = DockStyle.Fill;
                    form.Controls.Add(studio);
                    form.Show();
                    Application.DoEvents();
                    timer.Start();
                    try
                    {
                        act(studio, form, messages);
                    }
                    finally
                    {
                        timer.Stop();
                    }
                }
            });
        }

        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                {
                    yield return d;
                }
            }
        }

        private static void Click(CsDataInputGlobalBase studio, string name)
        {
            ((IPFSToolBarEx)studio.ToolBar).OnToolItemClick.Invoke(name, 0, new CsDataInputEventArgs());
        }

        [Fact]
        public void MenuDataInputOpensTheStudioWithItsPartsAndPlugInsAndItsToolItemsAct()
        {
            WithStudio((studio, form, messages) =>
            {
                // the parts stand in the window, and the plug-ins were plugged in
                var parts = All(studio).ToList();
                Assert.Contains((Control)studio.FormSelector, parts);
                Assert.Contains((Control)studio.EntitySelector, parts);
                Assert.Contains((Control)studio.ToolBar, parts);
                Assert.Contains((Control)studio.CurFormEditor, parts);
                Assert.Same(studio, studio.Services);
                Assert.Same(studio, ((CsFormSelector)studio.FormSelector).Studio);
                Assert.True(studio.Inited);

                // 全屏: CsDataInputPlugin has the services window take the whole screen, and back
                // (its maximized state is not checked: Xvfb has no window manager to maximize it)
                Click(studio, "FullScreen");
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                Click(studio, "FullScreen");
                Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
                Assert.Empty(messages);

                // the tool bar model's items, as its answer sets them, go into the studio's panels
                var toolBar = (CsPFSToolBarBase)studio.ToolBar;
                toolBar.ToolBarProviderSour["Items"] = new[]
                {
                    new ToolItem { Name = "DataInput_Fml_CalcForm", Code = "21", Title = "表内运算", Target = "default", Group = "fml", CanClick = true },
                    new ToolItem { Name = "print_print", Code = "30", Title = "打印", Target = "default", Group = "print", CanClick = true },
                };
                toolBar.ToolBarProviderSour.Setted(null, null);
                var items = All(studio).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).ToDictionary(i => i.Name);

                // 打印 with no form chosen does nothing; for a statement form it opens the print
                // template window in the studio's domain (in-process its Init fails: the client's
                // print-template source gives no runtime controller; the server's does)
                var closer = new Timer { Interval = 10 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible && !(f is CommonMsgDlg)).ToArray())
                    {
                        f.Close();
                    }
                };
                closer.Start();
                items["print_print"].PerformClick();
                Assert.Empty(studio.WindowChilds.OfType<CaltaFen.ROL.CS.DataInput.Print.PrintTempletSelect>());
                ((CsFormSelector)studio.FormSelector).ActiveFormDefine = new FormDefine { ID = 5, FormType = FormType.Statement, Title = "资产负债表" };
                items["print_print"].PerformClick();
                closer.Stop();
                Assert.Single(studio.WindowChilds.OfType<CaltaFen.ROL.CS.DataInput.Print.PrintTempletSelect>());

                // 表内运算: confirmed, it is run by the tool bar model
                ModelTCsToolBarBase.Commands.Clear();
                items["DataInput_Fml_CalcForm"].PerformClick();
                Assert.Equal(new[] { "确认要执行运算吗？" }, messages);
                Assert.Equal(new[] { "DataInput_Fml_CalcForm" }, ModelTCsToolBarBase.Commands);
            });
        }

        private class Task : TaskDefine
        {
            public Task() { _MasterEntitiesID = new int[0]; }
        }

        /// <summary>Task 7 with the attachment form 4 (封面) and the grid form 5 (资产负债表), one region of two links.</summary>
        private static IViewDefinitionsManager Views()
        {
            IRunTimeViewController controller = FakeInterface.Of<IRunTimeViewController>((name, args) =>
            {
                switch (name)
                {
                    case "QueryTaskDefine":
                        return new Task { ID = 7, Title = "月报" };
                    case "QueryFormById":
                        return new FormDefine { ID = (int)args[0], TaskId = 7, FormType = (int)args[0] == 5 ? FormType.Statement : FormType.FORM_TYPE_ATTACHMENT, Title = (int)args[0] == 5 ? "资产负债表" : "封面" };
                    case "GetAllRegionsInForm":
                        return new List<DataRegionDefine> { new DataRegionDefine { ID = 3, Title = "资产负债表", RegionKind = DataRegionKind.drkSimpleTable, RegionLeft = 1, RegionTop = 1, RegionRight = 2, RegionBottom = 1 } };
                    case "GetAllLinksInForm":
                        return new List<DataLinkDefine> { new DataLinkDefine { ID = 11, DataRegionID = 3, PosX = 1, PosY = 1 }, new DataLinkDefine { ID = 12, DataRegionID = 3, PosX = 2, PosY = 1 } };
                    case "GetFieldsDictionaryByLinksInRegion":
                        return new Dictionary<int, FieldDefine>();
                }
                return null;
            });
            return FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetRuntimeViewController" ? controller : null);
        }

        /// <summary>
        /// Runs act on the studio in the application with the view definitions of Views, after the
        /// task, period and data area are chosen (the entity tree's task choice) and the unit.
        /// </summary>
        private static void WithTask(Action<CsDataInputGlobalBase, List<string>> act)
        {
            RolContextTests.EnsureStarted();
            var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", Views());
            var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", FakeInterface.Of<IDataDefinitionsManager>((n, a) => null));
            ModelTFormEditor.Asked.Clear();
            try
            {
                WithStudio((studio, form, messages) =>
                {
                    studio.Init(7, "2026Y", "A1", null);
                    var keys = new NameValueSet();
                    keys["DWDM"] = "1001";
                    studio.EntitySelector.OnAfterEntitySelect.Invoke(keys, 0, "1001", "总部");
                    act(studio, messages);
                });
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            }
        }

        /// <summary>The studio as WithStudio opens it, on the engine of the client's config, after the seeded user's login there.</summary>
        internal static void WithSiteStudio(string config, string url, Action<CsDataInputGlobalBase, List<string>> act)
        {
            WithStudio((studio, form, messages) => act(studio, messages), config, () =>
            {
                using (var form = new UIForm())
                {
                    var login = new LoginControl("admin", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5"), url);
                    form.Controls.Add(login);
                    form.Show();
                    Assert.True(login.LoginServer(), login.Otherinfo);
                }
            });
        }

        /// <summary>The form chosen as the form selector's tab chooses it: Select, then the change.</summary>
        internal static void ChooseForm(CsDataInputGlobalBase studio, int formId)
        {
            var selector = (CsFormSelector)studio.FormSelector;
            int old = selector.Code;
            selector.Code = formId;
            selector.Action("ModelNFormSelectorBase.Select");
            selector.AfterFormChange.Invoke(old, formId, EventArgs.Empty);
        }

        [Fact]
        public void ChoosingTaskUnitAndFormAsksTheEditorModelForTheFormsData()
        {
            WithTask((studio, messages) =>
            {
                // the global model took the task over (its OldTaskId comes back)
                Assert.Equal(7, studio.OldTaskId);
                Assert.Equal("月报", studio.WorkingTask.Title);

                // the form selector model gives the form's definition; the studio puts the grid
                // editor in (its grid shows the grid's stand-in), with the form's parameters
                // (editor-helper model), and asks the editor model for the data
                ChooseForm(studio, 5);
                Assert.Equal("资产负债表", studio.FormSelector.ActiveFormDefine.Title);
                var editor = Assert.IsType<FormGridEditorCtrl>(studio.CurFormEditor);
                var grid = StartTests.AllControls(editor).OfType<AxJQGridViewControl.AxJQGridView>().Single();
                Assert.True(grid.IsHandleCreated);
                Assert.IsType<JQGridViewControl.JQGridViewStandIn>(Assert.Single(grid.Controls.Cast<Control>()));
                Assert.Equal(5, editor.FormDefine.ID);
                // (the engine sends a request that failed again: the asks repeat)
                Assert.Equal(new[] { "LoadData|5" }, ModelTFormEditor.Asked.Distinct());
                // In-process the editor model's data query ends in an error whose logging needs the
                // server's user (no authority integration here): the studio shows it, the editor stays empty.
                Assert.StartsWith("表单加载失败：", Assert.Single(messages));
                Assert.Null(editor.FormData);
            });
        }

        [Fact]
        public void ReloadingTheShownFormAsksTheEditorModelForItsDataAgain()
        {
            WithTask((studio, messages) =>
            {
                // a tool item's reload (refresh, another data version, ...) calls the editor's
                // LoadData: it asks the editor model for the form's data again
                ChooseForm(studio, 5);
                ModelTFormEditor.Asked.Clear();
                // (in-process the data query ends in an error, as above)
                Record.Exception(() => ((FormEditorCtrlBase)studio.CurFormEditor).LoadData());
                Assert.Equal(new[] { "LoadData|5" }, ModelTFormEditor.Asked.Distinct());
            });
        }

        [Fact]
        public void NoFormChosenAsksNothingAndAReadOnlyFormsEditorIsReadOnly()
        {
            WithTask((studio, messages) =>
            {
                // no form: the form selector model gives none, the editor stays, nothing is asked
                var before = studio.CurFormEditor;
                ChooseForm(studio, 0);
                Assert.Same(before, studio.CurFormEditor);
                Assert.Empty(ModelTFormEditor.Asked);
                Assert.Empty(messages);

                // read-only mode (the global model's): the form's editor is read-only, unless the
                // form is among those the mode ignores
                studio.IsReadOnlyMode = true;
                ChooseForm(studio, 5);
                Assert.True(((FormEditorCtrlBase)studio.CurFormEditor).ReadOnly);
                studio.IgnoreFormReadOnly = new List<int> { 5 };
                ChooseForm(studio, 4);
                Assert.True(((FormEditorCtrlBase)studio.CurFormEditor).ReadOnly);
                ChooseForm(studio, 5);
                Assert.False(((FormEditorCtrlBase)studio.CurFormEditor).ReadOnly);
            });
        }
    }

    /// <summary>The data-entry studio against the running site's engine.</summary>
    [Collection("Site")]
    public class DataInputStudioSiteTests
    {
        private readonly SiteFixture _site;

        public DataInputStudioSiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Logged in as the seeded user, the studio opened by the menu code DataInput works on the
        /// site's engine: the task chosen (the server's global model, the seeded task 900 from SYS_Task through
        /// 055's definitions) comes back taken over; choosing a form asks the server's form selector
        /// model, whose workflow check needs the report data access, and that answers with 050's
        /// licence refusal: the form's editor stays as it was and no data is loaded.
        /// </summary>
        [Fact]
        public void TheStudioChoosesTaskAndUnitOnTheSiteAndTheFormEndsInTheLicenceRefusal()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            DataInputStudioTests.WithSiteStudio(config, _site.Url, (studio, messages) =>
            {
                studio.Init(900, "2026Y", "A1", null);
                Assert.Equal(900, studio.OldTaskId);
                Assert.Equal("月报", studio.WorkingTask.Title);

                var keys = new NameValueSet();
                keys["DWDM"] = "1001";
                studio.EntitySelector.OnAfterEntitySelect.Invoke(keys, 0, "1001", "总部");

                var editor = studio.CurFormEditor;
                Exception refused = Record.Exception(() => DataInputStudioTests.ChooseForm(studio, 5));
                Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
                Assert.Null(studio.FormSelector.ActiveFormDefine);
                Assert.Same(editor, studio.CurFormEditor);
                Assert.Empty(messages);
            });
        }

        /// <summary>
        /// The administrator's menu as the main form builds it from the site's tabs (MenuMgrClass) holds
        /// 数据处理 → 数据录入 (module type DataInput, whose web module allows the administrator), tagged
        /// CsDataInputPlugin; clicked, the main form opens the studio in its client area. Its unit selector
        /// asks the server's task list (092 ModelTaskSelect), which needs the report data access: the one
        /// error is 050's licence refusal (the client's exception handler shows it; here the UI thread's
        /// handler takes it).
        /// </summary>
        [Fact]
        public void TheMainFormsMenuItemOpensTheStudio()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var errors = new List<Exception>();
                System.Threading.ThreadExceptionEventHandler taken = (s, e) => errors.Add(e.Exception);
                Application.ThreadException += taken;
                try
                {
                    using (new UIEngine(config, false))
                    using (var form = new UIForm())
                    using (var main = new MainForm())
                    {
                        form.Controls.Add(main);
                        form.Show();
                        using (var loginForm = new UIForm())
                        {
                            var login = new LoginControl("admin", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5"), _site.Url);
                            loginForm.Controls.Add(login);
                            loginForm.Show();
                            Assert.True(login.LoginServer(), login.Otherinfo);
                        }
                        typeof(MainForm).GetMethod("SetCtrWorker_RunWorkerCompleted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { null, null });
                        var menu = (MenuStrip)typeof(MainForm).GetField("MainmenuStrip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
                        var data = (ToolStripMenuItem)menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "数据处理");
                        ToolStripItem item = data.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "数据录入");
                        Assert.Equal("CsDataInputPlugin", item.Tag);

                        data.ShowDropDown();
                        item.PerformClick();
                        var studio = Assert.Single(StartTests.AllControls(main).OfType<CsDataInputGlobalBase>());
                        Assert.True(studio.Inited);
                        Assert.Equal("cs-input", studio.SelfTag);
                        Assert.Contains("找不到授权信息，实例初始化失败", Assert.Single(errors).Message);
                    }
                }
                finally
                {
                    Application.ThreadException -= taken;
                }
            });
        }
    }
}
