using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data;
using CaltaFen.ROL.Client.WinMain;
using CaltaFen.ROL.DataModel.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's windows and caches against the engine's models: what the server's engine finds
    /// for the model types and providers the client names.
    /// </summary>
    public class ClientWindowsServerTests
    {
        /// <summary>The members 030's ParamModelCaller sends (Get) and reads back (Set) through "ParamProvider".</summary>
        public class ParamProviderDefine
        {
            public List<object> ParameterList { get; set; }
            public ControllerDesc ControllerDesc { get; set; }
            public string MethodName { get; set; }
            public bool UseROLContext { get; set; }
            public FactoryDesc FactoryDesc { get; set; }
            public object Result { get; set; }
        }

        /// <summary>
        /// 030: the client's definitions manager asks a table definition through ParamModelCaller;
        /// the engine's ParameterModel takes the manager of the described factory, its runtime
        /// controller, and calls the method with the caller's parameters; the answer comes back
        /// as the client controller's result. A server controller's refusal comes back as the error.
        /// </summary>
        [Fact]
        public void DefinitionCallsRunOnTheFactorysControllerThroughParameterModel()
        {
            var table = new TableDefine();
            var asked = new List<string>();
            IDataDefinitionsRuntimeController runtime = FakeInterface.Of<IDataDefinitionsRuntimeController>((n, a) =>
            {
                asked.Add(n + "|" + string.Join(",", a));
                if (n == "QueryAllTableDefineByTask") throw new InvalidOperationException("无授权许可");
                return n == "QueryTableDefineByCodeInTask" ? table : null;
            });
            var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IDataDefinitionsManager>((n, a) => n == "GetRuntimeController" ? runtime : null));
            try
            {
                TableDefine found = null;
                Exception refused = null;
                ExtractionAndGoToLineDialogTests.RunUi(() =>
                {
                    using (var engine = new UIEngine(null, false))
                    {
                        engine.DefineServer.Register("ParamProvider", engine.DefineServer.GetDefine(typeof(ParamProviderDefine).FullName));
                        IDataDefinitionsRuntimeController client = new DataDefinitionManger().GetRuntimeController();
                        found = client.QueryTableDefineByCodeInTask(7, "F01");
                        refused = Record.Exception(() => client.QueryAllTableDefineByTask(7));
                    }
                });

                Assert.Same(table, found);
                Assert.Equal("QueryTableDefineByCodeInTask|7,F01", asked[0]);
                // the client's engine asks again after an error before it gives up
                Assert.All(asked.GetRange(1, asked.Count - 1), a => Assert.Equal("QueryAllTableDefineByTask|7", a));
                Assert.NotNull(refused);
                Assert.Contains("无授权许可", refused.Message);

                // in one assembly the factory may hand out the client's own caller (030): that
                // comes back to ParameterModel, which refuses it instead of calling itself without end
                // (once the application has started, the nested request's own context refuses first)
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", (IDataDefinitionsManager)new DataDefinitionManger());
                ExtractionAndGoToLineDialogTests.RunUi(() =>
                {
                    using (var engine = new UIEngine(null, false))
                    {
                        engine.DefineServer.Register("ParamProvider", engine.DefineServer.GetDefine(typeof(ParamProviderDefine).FullName));
                        refused = Record.Exception(() => new DataDefinitionManger().GetRuntimeController().QueryTableDefine(5));
                    }
                });
                Assert.NotNull(refused);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            }
        }

        /// <summary>
        /// 030: a table definition asked by its code (the "DW" table that many callers read) comes
        /// from the runtime controller's QueryTableDefineByCode.
        /// </summary>
        [Fact]
        public void TableDefinitionByCodeComesFromTheRuntimeController()
        {
            var table = new TableDefine();
            IDataDefinitionsRuntimeController runtime = FakeInterface.Of<IDataDefinitionsRuntimeController>((n, a) =>
                n == "QueryTableDefineByCode" && (string)a[0] == "DW" ? table : null);
            var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IDataDefinitionsManager>((n, a) => n == "GetRuntimeController" ? runtime : null));
            try
            {
                TableDefine found = null;
                ExtractionAndGoToLineDialogTests.RunUi(() =>
                {
                    using (var engine = new UIEngine(null, false))
                    {
                        engine.DefineServer.Register("ParamProvider", engine.DefineServer.GetDefine(typeof(ParamProviderDefine).FullName));
                        found = new DataDefinitionManger().GetRuntimeController().QueryTableDefineByCode("DW");
                    }
                });

                Assert.Same(table, found);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            }
        }
    

        /// <summary>
        /// 028's system option cache asks ModelTSystemOptionCache for the values of its keys, as
        /// "code|group" or "code|group|task": each comes back in its place, a stored one from
        /// SYS_OPTION, one not stored as null (the client then takes the declared default).
        /// </summary>
        [Fact]
        public void SystemOptionCacheModelGivesEachKeysValueInItsPlace()
        {
            RolContextTests.EnsureStarted();
            object[] values = null;
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_OPTION (S_ID INTEGER, S_GROUP TEXT, S_CODE TEXT, S_VALUE TEXT)");
                ctx.Dao.ExecuteNonQuery("insert into SYS_OPTION (S_ID, S_GROUP, S_CODE, S_VALUE) values (1, 'DataInput', 'PageRows', '50')");
                var model = new CaltaFen.ROL.CS.CacheModels.SystemOptionCacheModel();
                model.Provider["Keys"] = new[] { "PageRows|DataInput", "Unknown|DataInput", "PageRows|DataInput|7" };
                model.Action("GetOptions");
                values = (object[])model.Provider["ResultOptionValues"];
            });
            Assert.Equal(new object[] { "50", null, "50" }, values);
        }
    }

    /// <summary>The client's windows against the running site's engine.</summary>
    [Collection("Site")]
    public class ClientWindowsSiteTests
    {
        private readonly SiteFixture _site;

        public ClientWindowsSiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// 047's Excel import window, opened by the tag the main menu gives the code ImportFromExcel
        /// (MenuMgrClass, WindowRegistory as the main form opens it), reaches its model on the
        /// running site's engine, by the client's config as the login writes it: its first request
        /// finds ModelTFileUpload (076 FileUploadModel) and the provider UI.CS.FileUpload.Provider
        /// by the site's registrations, and the upload of a file that is no Excel or zip file comes
        /// back with the model's answer.
        /// </summary>
        [Fact]
        public void MenuWindowReachesItsModelOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            ModelStateCode state = ModelStateCode.Uninited;
            bool postedBack = false;
            string alert = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                string tag = WindowRegistrationTests.MenuTag("ImportFromExcel");
                using (new UIEngine(config, false))
                {
                    var window = (CaltaFen.ROL.CS.ImportFromExcel.FileUpload)WindowRegistory.NewWindow(tag, null);
                    window.DomainName = Guid.NewGuid().ToString();
                    window.Show();
                    Application.DoEvents();
                    state = window.Models[0].State;
                    postedBack = window.Models[0].IsPostBack;
                    window.FileName = "数据.txt";
                    window.Action("ModelNFileUpload.FileUpload");
                    alert = window.AlertMessage;
                    window.Close();
                }
            });

            Assert.Equal(ModelStateCode.None, state);
            Assert.True(postedBack);
            Assert.Equal("文件格式不正确。", alert);
        }

        /// <summary>
        /// 枚举数据管理 (menu code EnumDataManage, 041 EnumDataManageForm) as the main form opens it, shown:
        /// its unit tree (the default view of the unit table DW) asks the site for the units, which the report
        /// data access reads, so the window's load ends in the licence refusal; the window stands with its
        /// grid, the grid's stand-in inside AxJQGridView, and its 增加1行 writes the new row through AxJQGridView.
        /// </summary>
        [Fact]
        public void EnumWindowShowsItsGridAndItsUnitTreeEndsInTheLicenceRefusal()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            Exception refused = null;
            bool shown = false, hosted = false;
            string row = null;
            bool editable = false;
            System.Threading.ThreadExceptionEventHandler failed = (s, e) => refused = e.Exception;
            Application.ThreadException += failed;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                string tag = WindowRegistrationTests.MenuTag("EnumDataManage");
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    LogIn();
                    var window = (CaltaFen.ROL.CS.DataInput.EnumManage.EnumDataManageForm)WindowRegistory.NewWindow(tag, null);
                    window.DomainName = Guid.NewGuid().ToString();
                    window.Dock = DockStyle.Fill;
                    form.Controls.Add(window);
                    form.Show();
                    Application.DoEvents();
                    shown = form.Visible;
                    var grid = StartTests.AllControls(window).OfType<AxJQGridViewControl.AxJQGridView>().Single();
                    hosted = grid.IsHandleCreated && grid.Controls[0] is JQGridViewControl.JQGridViewStandIn && grid.Controls[0].Visible;
                    // the grid as the window's style sets it: key, number and one field column, title row
                    grid.GridData.Reset(3, 2);
                    StartTests.AllControls(window).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                        .Single(i => i.Text == "增加1行").PerformClick();
                    row = grid.GridData.GetCell(1, 2).CellData;
                    editable = grid.GridData.GetCell(2, 2).CanModify && !grid.GridData.GetCell(1, 2).CanModify;
                }
            });
            Application.ThreadException -= failed;

            Assert.True(shown);
            Assert.True(hosted);
            Assert.NotNull(refused);
            Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
            Assert.Equal("1", row);
            Assert.True(editable);
        }

        /// <summary>
        /// The upload window (menu code DataState, 043 Statistics) as the main form opens it: its tab
        /// of units (DataUploadTab) reaches ModelTDataUploadTab (053 DataUploadTabModel) on the site,
        /// which gives the five state tabs; with no task chosen in the window's entity tree the unit
        /// list comes back empty with the model's notice.
        /// </summary>
        [Fact]
        public void UploadWindowsTabReachesItsModelOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            string[] tabs = null;
            string error = null;
            int rows = -1;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                string tag = WindowRegistrationTests.MenuTag("DataState");
                using (new UIEngine(config, false))
                {
                    var window = (CaltaFen.ROL.CS.DataUpload.Statistics)WindowRegistory.NewWindow(tag, null);
                    window.DomainName = Guid.NewGuid().ToString();
                    var tab = new CaltaFen.ROL.CS.DataUpload.DataUploadTab(window);
                    tab.SetParentWindow(window);
                    tab.Action("ModelNDataUploadTab.Tab");
                    tabs = Array.ConvertAll(tab.Items, i => i.Name + ":" + i.Text);
                    tab.PageIndex = 1;
                    tab.Action("ModelNDataUploadTab.Un");
                    error = tab.ErrorInfo;
                    rows = tab.GridData.Count;
                    window.Dispose();
                }
            });

            Assert.Equal(new[] { "TabItem1:未上报(不包含退回)", "TabItem2:已上报(不包含确认)", "TabItem3:已退回", "TabItem4:已确认", "TabItem5:上报统计" }, tabs);
            Assert.Equal("请先选择任务。", error);
            Assert.Equal(0, rows);
        }

        /// <summary>
        /// The upload window's tool bar (043 DataUploadToolBar in the window the menu code DataState opens) reaches
        /// ModelTDataUploadToolBar (053 DataUploadToolBarModel) on the site: its first request gives the buttons
        /// (the counts, the group of upload, confirm and reject, the operations on all children) and no counts while no task is chosen; a command or the
        /// form choice with no task chosen in the window's entity tree comes back with the model's notice.
        /// </summary>
        [Fact]
        public void UploadWindowsToolBarReachesItsModelOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            string[] items = null;
            string alert = null;
            bool needForms = true;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                string tag = WindowRegistrationTests.MenuTag("DataState");
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    var window = (CaltaFen.ROL.CS.DataUpload.Statistics)WindowRegistory.NewWindow(tag, null);
                    window.DomainName = Guid.NewGuid().ToString();
                    var bar = new CaltaFen.ROL.CS.DataUpload.DataUploadToolBar();
                    bar.SetParentWindow(window);
                    form.Controls.Add(bar);
                    form.Show();
                    Application.DoEvents();
                    var strip = (ToolStrip)bar.Controls.Find("menuStrip", true).Single();
                    items = strip.Items.Cast<ToolStripItem>().Select(i => i.Name + ":" + i.Text).ToArray();
                    bar.CommandName = "Reject";
                    bar.Action("ModelNDataUploadToolBar.Command");
                    alert = bar.AlertMessage;
                    bar.Action("ModelNDataUploadToolBar.NeedSelectForm");
                    needForms = bar.NeedSelectForm;
                    window.Dispose();
                }
            });

            // the count items show their counts only (none while no task is chosen)
            Assert.Equal(new[] { "HideToolStrip:隐藏单位树", "UnUploadCount:", "UploadCount:", "RejectCount:", "ConfirmCount:", "UploadAll:上报",
                "ConfirmAll:确认所有下级", "RejectAll:退回所有下级", "Close:关闭" }, items);
            Assert.Equal("请先选择任务。", alert);
            Assert.False(needForms);
        }

        /// <summary>
        /// 028's period cache, which the windows ask for a task's entity view (CacheMgr.PeriodCache),
        /// reaches ModelTPeriodCache (039 PeriodCacheModel) on the site; its answer needs report data
        /// access, so it comes back with the licence check's refusal.
        /// </summary>
        [Fact]
        public void PeriodCacheReachesItsModelOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            Exception refused = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                {
                    var ctrl = new CaltaFen.ROL.Client.Cache.UI.EntityCache.PeriodCacheCtrl();
                    refused = Record.Exception(() => ctrl.GetAllEntityViewIds());
                }
            });

            Assert.NotNull(refused);
            Assert.Contains("实例初始化失败", refused.ToString());
        }

        /// <summary>
        /// The client's engine logged in on the site as EngineForm logs it in (103 LoginControl, 070
        /// CSLoginModal on the engine's session): the requests of the windows that follow carry the
        /// session and with it the user, and a new session (the old one released) is logged in by the
        /// login control EngineForm adds to each request. 041's amount conversion window (ModelTConversion, 091
        /// MeasureConversionModel) gives the default setting on first open, saves the user's setting
        /// under the user (SYS_PROFILE, user 1), gives it back, and deletes it on cancel.
        /// </summary>
        [Fact]
        public void ConversionWindowKeepsTheLoggedInUsersSetting()
        {
            _site.ExecuteSql("DELETE FROM SYS_PROFILE WHERE SECTION = 'DataInput_MeasureConversion';");
            string config = SiteEngineTests.ClientConfig(_site);
            string first = null, again = null, saved = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (var engine = new UIEngine(config, false))
                {
                    LogIn();
                    var window = new CaltaFen.ROL.CS.DataInput.MeasureConversion.MeasureConversion();
                    using (var form = new UIForm())
                    {
                        form.Controls.Add(window);
                        form.Show();
                        Application.DoEvents();
                        first = window.Condition.Divisor + "|" + window.Condition.UnitTitle;
                        window.Condition.Divisor = 1000;
                        window.Condition.UnitTitle = "千元";
                        window.Action("ModelNConversion.Submit");
                        saved = _site.ExecuteSql("SELECT USERID FROM SYS_PROFILE WHERE SECTION = 'DataInput_MeasureConversion';").Trim();
                        // a session the server no longer holds: the login control that EngineForm adds
                        // to every request (UserHadLogined, with the password's hash the login kept) logs the new session in
                        engine.SessionServer.RelsaseSession(engine.SessionId);
                        engine.AddLoginControl = (ref UIControl added) =>
                        {
                            var login = new LoginControl("admin", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5"), _site.Url) { UserHadLogined = true };
                            login.Models[0].Name = "TestLogin";
                            return added = login;
                        };
                        window.Condition = null;
                        window.Action("ModelNConversion.Init");
                        again = window.Condition.Divisor + "|" + window.Condition.UnitTitle;
                        window.CancelMeasureConversion();
                    }
                }
            });

            Assert.Equal("1|万元", first);
            Assert.Equal("1", saved);
            Assert.Equal("1000|千元", again);
            Assert.Equal("", _site.ExecuteSql("SELECT USERID FROM SYS_PROFILE WHERE SECTION = 'DataInput_MeasureConversion';").Trim());
        }

        /// <summary>
        /// The rejected-forms window that the upload window's tab opens for a unit (043 CheckRejectForms)
        /// reaches ModelTCheckRejectForms (053 CheckRejectFormsModel) on the site: its first tab lists the
        /// unit's rejected forms with their reject counts (SYS_DATASTATERECORD; a form the runtime
        /// definitions do not hold by its id); its second tab,
        /// the forms rejected now, is for tasks uploaded form by form: the seeded task, uploaded as a
        /// whole (053 SystemParameterJudger by its run options), comes back with the manager's refusal.
        /// </summary>
        [Fact]
        public void RejectedFormsWindowCountsTheUnitsRejectsOnTheSite()
        {
            _site.ExecuteSql("DELETE FROM SYS_DATASTATERECORD WHERE DSR_ENTITYKEY = 'U26';"
                + "INSERT INTO SYS_DATASTATERECORD (DSR_TASKID, DSR_PERIOD, DSR_DATAAREA, DSR_ENTITYKEY, DSR_FORMID, DSR_DATASTATE) VALUES (900, '2026Y', '0', 'U26', 9301, 8);"
                + "INSERT INTO SYS_DATASTATERECORD (DSR_TASKID, DSR_PERIOD, DSR_DATAAREA, DSR_ENTITYKEY, DSR_FORMID, DSR_DATASTATE) VALUES (900, '2026Y', '0', 'U26', 9301, 8);"
                + "INSERT INTO SYS_DATASTATERECORD (DSR_TASKID, DSR_PERIOD, DSR_DATAAREA, DSR_ENTITYKEY, DSR_FORMID, DSR_DATASTATE) VALUES (900, '2026Y', '0', 'U26', 9302, 2);");
            string config = SiteEngineTests.ClientConfig(_site);
            string[] rows = null;
            int pages = 0;
            Exception refused = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                using (var window = new CaltaFen.ROL.CS.DataUpload.CheckRejectForms(900, "2026Y", "A1", "U26", "2/1"))
                {
                    window.DomainName = Guid.NewGuid().ToString();
                    window.Action("ModelNCheckRejectForms.CheckRejectForms");
                    rows = window.CheckRejectFormItems.Select(i => i.Index + ":" + i.FormName + ":" + i.RejectTimes).ToArray();
                    pages = window.PageCount;
                    window.SelectedIndex = 1;
                    refused = Record.Exception(() => window.Action("ModelNCheckRejectForms.CheckRejectForms"));
                }
            });

            Assert.Equal(new[] { "1:9301:2" }, rows);
            Assert.Equal(1, pages);
            Assert.NotNull(refused);
            Assert.Contains("此方法暂不支持其他上报类型", refused.Message);
        }

        /// <summary>
        /// The comment window of a confirm or reject (041 ConfirmComment) reaches ModelTDataUploadComment
        /// (072) on the site, which hands the comment on to its domain's upload tool bar.
        /// </summary>
        [Fact]
        public void CommentWindowReachesItsModelOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            ModelStateCode state = ModelStateCode.Uninited;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    var window = new CaltaFen.ROL.CS.DataInput.ConfirmComment("DataUpLoadPlugin_Confirm") { Comment = "同意" };
                    form.Controls.Add(window);
                    form.Show();
                    window.Action("ModelNDataUploadComment.Comment");
                    state = window.Models[0].State;
                }
            });

            Assert.Equal(ModelStateCode.None, state);
        }

        /// <summary>
        /// The printers: the query window's (036 FormPrint, ModelTQueryFormPrint) is 095 CSFormPrinter and the
        /// data-entry and batch print's (041 FormPrint, ModelTFormPrint) 091 FormPrinter, page models that the
        /// site's engine hosts: each request finds its model.
        /// </summary>
        [Fact]
        public void PrintersReachTheirModelsOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            ModelStateCode queryState = ModelStateCode.Uninited, formState = ModelStateCode.Uninited;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    var query = new CaltaFen.ROL.Client.Query.FormPrint();
                    var print = new CaltaFen.ROL.CS.DataInput.Print.FormPrint();
                    form.Controls.Add(query);
                    form.Controls.Add(print);
                    form.Show();
                    query.Action("ModelNQueryFormPrint.Load");
                    print.Action("ModelNFormPrint.Load");
                    queryState = query.Models[0].State;
                    formState = print.Models[0].State;
                }
            });

            Assert.Equal(ModelStateCode.None, queryState);
            Assert.Equal(ModelStateCode.None, formState);
        }

        /// <summary>
        /// The node gather window (menu code NodeGather, 046 NodeGatherCtrl) as the main form opens it: its
        /// helper reaches NodeGatherHelperTModel (061 NodeGatherHelperModel) on the site, which leaves the
        /// consolidation base tables (the forms 027's CFS_CldTableList lists) out of the forms to gather.
        /// </summary>
        [Fact]
        public void NodeGatherLeavesOutTheConsolidationBaseTablesOnTheSite()
        {
            _site.ExecuteSql("DELETE FROM CFS_CldTableList WHERE Fm_Id = 9262; INSERT INTO CFS_CldTableList (Td_Id, Cctl_Tabletype, Fm_Id) VALUES (9262, 0, 9262);");
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            string forms = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                string tag = WindowRegistrationTests.MenuTag("NodeGather");
                using (new UIEngine(config, false))
                using (var window = (CaltaFen.ROL.CS.Gather.NodeGather.NodeGatherCtrl)WindowRegistory.NewWindow(tag, null))
                {
                    // the window's gather model reads the logged-in user
                    LogIn();
                    window.DomainName = Guid.NewGuid().ToString();
                    window.CurTaskId = 900;
                    window.GatherFormIdList = "9261;9262;";
                    window.Action("NodeGatherHelperNModel.GetCFSFormList");
                    forms = window.GatherFormIdList;
                }
            });

            Assert.Equal("9261", forms);
        }

        /// <summary>
        /// The main form's tool button 个人信息管理 (UserProfileFrm by the model) on the site, the engine logged in: the
        /// window shows the user's profile from ModelTUserProfile (070), and a changed mobile and mail are saved to
        /// SYS_USERS with the model's message.
        /// </summary>
        [Fact]
        public void ProfileButtonShowsAndSavesTheUsersProfile()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            string shown = null, message = null;
            DialogResult closed = DialogResult.None;
            try
            {
                ExtractionAndGoToLineDialogTests.RunUi(() =>
                {
                    using (new UIEngine(config, false))
                    using (var main = new MainForm())
                    using (var timer = new Timer { Interval = 100 })
                    {
                        LogIn();
                        timer.Tick += (s, e) =>
                        {
                            var msg = Application.OpenForms.OfType<CaltaFen.CommonControl.CommonMsgDlg>().FirstOrDefault(f => f.Visible);
                            if (msg != null)
                            {
                                message = string.Join("|", StartTests.AllControls(msg).OfType<Label>().Select(l => l.Text));
                                msg.DialogResult = DialogResult.OK;
                                return;
                            }
                            var frm = Application.OpenForms.OfType<CaltaFen.ROL.Client.WinMain.Login.UserProfileFrm>().FirstOrDefault(f => f.Visible);
                            if (frm != null && shown == null)
                            {
                                TextBox[] boxes = frm.Controls.OfType<TextBox>().ToArray();
                                shown = string.Join("|", boxes.Take(4).Select(b => b.Text));
                                boxes[2].Text = "13800000001";
                                boxes[3].Text = "admin@example.org";
                                frm.FormClosed += (f, a) => closed = frm.DialogResult;
                                // clicked after this tick: the timer does not tick again inside its own handler
                                frm.BeginInvoke(new Action(frm.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick));
                            }
                        };
                        timer.Start();
                        ((ToolStripButton)typeof(MainForm).GetField("ChangePwd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main)).PerformClick();
                    }
                });

                Assert.Equal("admin|系统管理员||", shown);
                Assert.Equal("保存成功!", message);
                Assert.Equal(DialogResult.OK, closed);
                Assert.Equal("13800000001\tadmin@example.org", _site.ExecuteSql("SELECT UMOBILPHONE, UEMAIL FROM SYS_USERS WHERE UKEY = 1;").Trim());
            }
            finally
            {
                _site.ExecuteSql("UPDATE SYS_USERS SET UMOBILPHONE = '', UEMAIL = '' WHERE UKEY = 1;");
            }
        }

        /// <summary>
        /// The menu item 个人信息 (module type UserProfile): the main form opens its tag's window, the profile
        /// window by the model, which shows the logged-in user.
        /// </summary>
        [Fact]
        public void ProfileMenuItemOpensTheProfileWindow()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            string shown = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var item = new ToolStripMenuItem("个人信息") { Tag = WindowRegistrationTests.MenuTag("UserProfile") };
                using (new UIEngine(config, false))
                using (var main = new MainForm())
                using (var timer = new Timer { Interval = 100 })
                {
                    LogIn();
                    timer.Tick += (s, e) =>
                    {
                        foreach (Form frm in Application.OpenForms)
                        {
                            if (frm.Visible)
                            {
                                shown = frm.GetType().Name + ":" + string.Join("|", StartTests.AllControls(frm).OfType<TextBox>().Take(2).Select(b => b.Text));
                                frm.Close();
                                return;
                            }
                        }
                    };
                    timer.Start();
                    typeof(MainForm).GetMethod("Onclick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { item, new ParamsEventArgs() });
                }
            });

            Assert.Equal("UserProfileFrm:admin|系统管理员", shown);
        }

        /// <summary>Logs the engine in as the seeded administrator, as EngineForm does after the client's login.</summary>
        private void LogIn()
        {
            using (var form = new UIForm())
            {
                var login = new LoginControl("admin", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5"), _site.Url);
                form.Controls.Add(login);
                form.Show();
                Assert.True(login.LoginServer(), login.Otherinfo);
            }
        }

        /// <summary>
        /// 028's entity cache, which the windows' entity trees ask (CacheMgr.EntityCache), reaches
        /// ModelTEntityCache (039 EntityCacheModel) on the site: the units' data states come from
        /// SYS_DATASTATE (a unit with no state is Original), and a unit's children need the unit view's
        /// table through the report data access, so they come back with the licence check's refusal.
        /// </summary>
        [Fact]
        public void EntityCacheReachesItsModelOnTheSite()
        {
            _site.ExecuteSql("DELETE FROM SYS_DATASTATE WHERE DS_ENTITYKEY IN ('U261', 'U262');"
                + "INSERT INTO SYS_DATASTATE VALUES (900, '2026Y', '0', 'U261', 0, 8);");
            string config = SiteEngineTests.ClientConfig(_site);
            List<int> states = null;
            Exception refused = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                {
                    var cache = new CaltaFen.ROL.Client.Cache.UI.EntityCacheCtrl { TaskId = 900, EntityViewId = 901, PeriodStr = "2026Y", DataAreaCode = "A1" };
                    states = cache.QueryEntityStates(new[] { "U261", "U262" });
                    refused = Record.Exception(() => cache.GetChildItems("U261"));
                }
            });

            Assert.Equal(new[] { 8, 0 }, states);
            Assert.NotNull(refused);
            Assert.Contains("实例初始化失败", refused.ToString());
        }

        /// <summary>
        /// 048's Taltalix scheme chooser reaches ModelTTaltalixTempletSelect (063 TaltalixTempletSelectModel) on
        /// the site, whose first step, the transfer schemes, goes through 063's scheme tables, which
        /// serve Oracle and OpenWay only: on the site's MySQL connection they refuse.
        /// </summary>
        [Fact]
        public void TaltalixSchemeChooserReachesItsModelOnTheSite()
        {
            string config = SiteEngineTests.ClientConfig(_site);
            Exception refused = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                using (var window = new CaltaFen.ROL.CS.TallaVo.TaltalixTempletSelect())
                {
                    window.DomainName = Guid.NewGuid().ToString();
                    window.TaskId = window.PeriodKeyData = window.DataAreaCode = "";
                    refused = Record.Exception(() => window.Action("ModelNTaltalixTempletSelect.Init"));
                }
            });

            Assert.NotNull(refused);
            Assert.Contains("不支持的数据库类型MySql", refused.Message);
        }

        /// <summary>
        /// The query window (menu code simplequery, 036 QueryForm) as the main form opens it: its
        /// template tree reaches ModelTQueryTempletTree (095 QueryTempletTreeModel) on the site, which
        /// reads the query tables (082 QueryTableProvider) and gives the root group of the window's
        /// function type, with no failure notice.
        /// </summary>
        [Fact]
        public void QueryWindowLoadsItsTemplatesFromTheSite()
        {
            _site.ExecuteSql("DELETE FROM SYS_QueryModalGroup WHERE qmg_id = 71;"
                + "INSERT INTO SYS_QueryModalGroup (qmg_id, qmg_title, qmg_ParentID, qmg_funtype) VALUES (71, '月报查询', '0', 0);");
            string config = SiteEngineTests.ClientConfig(_site);
            WindowRegistrationTests.StartClientExtensions();
            string[] nodes = null;
            string notice = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form dlg in Application.OpenForms)
                    {
                        if (dlg is CaltaFen.CommonControl.CommonMsgDlg && dlg.Visible)
                        {
                            notice = string.Join("|", StartTests.AllControls(dlg).OfType<Label>().Select(l => l.Text));
                            dlg.DialogResult = DialogResult.OK;
                            return;
                        }
                    }
                };
                timer.Start();
                string tag = WindowRegistrationTests.MenuTag("simplequery");
                using (new UIEngine(config, false))
                {
                    var window = (CaltaFen.ROL.Client.Query.QueryForm)WindowRegistory.NewWindow(tag, null);
                    window.DomainName = Guid.NewGuid().ToString();
                    window.Show();
                    Application.DoEvents();
                    var tree = StartTests.AllControls(window).OfType<CaltaFen.ROL.Client.Query.TempletTree.QueryTempletTree>().Single();
                    nodes = tree.QueryTreeView.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    window.Close();
                }
                timer.Stop();
            });

            Assert.Null(notice);
            Assert.Equal(new[] { "月报查询" }, nodes);
        }
    }
}
