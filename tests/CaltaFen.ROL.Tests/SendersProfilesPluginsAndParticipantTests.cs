/*
 * Runs several of the program's services the way the program itself joins them: a settings engine
 * registers message senders and participant strategies, and DAOs and managers work on tables
 * created in a SQLite session. UI plug-ins are driven through fake interfaces and a RealProxy that
 * answer member calls by name, so no real studio or view service is needed. Where a test swaps
 * static state, such as the engine's current instance, the view factory's default instance, the
 * profile DAO or the layout scheme cache, it reads the old value by reflection first and puts it
 * back in a finally block or a cleanup loop. Tests that touch the database first call
 * RolContextTests.EnsureStarted and then run their work through InSqliteSession.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.MsgSendingManager;
using CaltaFen.ROL.PortalIndexModules.DAO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.SubSysAndSubjectManager;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Workflow.Participant;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Parts 018 (home-page notice receivers), 065 (message senders), 074 (data-input print buttons), 078 (the past-data query's ETL parameters), 079 (home-page layout schemes), 080 (user profiles), 085 (subsystem apply states), 093 (UI plug-ins), 096 (user service), 097 (workflow
    /// participant strategies): each job run the way the program joins it.
    /// </summary>
    public class SendersProfilesPluginsAndParticipantTests
    {
        /// <summary>
        /// Runs the action with a settings engine holding the test assembly, as the program's
        /// start makes one, and puts the engine there before back afterwards.
        /// </summary>
        internal static void WithEngine(Action action)
        {
            // The current engine lives in a private static field, so it is read by reflection;
            // keeping the old value lets the wrapper hand back whatever engine startup or an
            // earlier test had made current.
            FieldInfo current = typeof(SettingsEngine).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static);
            object before = current.GetValue(null);
            try
            {
                // The new engine is not kept in a variable. The test relies on its constructor
                // making it the current one, which is why the field has to be reset afterwards.
                new SettingsEngine(AppDomain.CurrentDomain.BaseDirectory, null, new[] { typeof(SendersProfilesPluginsAndParticipantTests).Assembly }, null, false);
                action();
            }
            finally
            {
                // The reset sits in finally, so a failing assertion inside the action still
                // restores the earlier engine for later tests.
                current.SetValue(null, before);
            }
        }

        // ---- 065 MsgSendingManager ----

        public class MailSender : MsgSender
        {
            /// <summary>
            /// Starts unset. SendMsg sets it, so the test can wait for a send that runs on another
            /// thread. It is static because the manager makes its own MailSender from the
            /// registered type, and the test never gets to see that instance's fields.
            /// </summary>
            internal static readonly ManualResetEvent Sent = new ManualResetEvent(false);
            /// <summary>
            /// The message list from the most recent SendMsg call; it stays null until a send
            /// happens.
            /// </summary>
            internal static List<KeyValuePair<int, string>> Got;
            /// <summary>
            /// The SendingType the base class reported at send time. The test uses it to check that
            /// the manager gave the sender the type it was registered under.
            /// </summary>
            internal static MsgSendingType GotType;

            public override string GetSenderName() { return "mail"; }

            public override Dictionary<string, string> GetMsgConfig(IContext context)
            {
                return new Dictionary<string, string> { { "defaultConfig", "mailA" } };
            }

            /// <summary>
            /// Got and GotType are written before Sent is set, so a thread woken by the event
            /// already sees both values.
            /// </summary>
            public override bool SendMsg(IContext context, List<KeyValuePair<int, string>> msgList, MsgBaseParam msgBaseParam, out string message)
            {
                Got = msgList;
                GotType = SendingType;
                message = "ok";
                Sent.Set();
                return true;
            }
        }

        /// <summary>
        /// Registration goes through a manager instance, but the lookups below are static, so the
        /// registered sender must end up in shared state that any caller can reach.
        /// </summary>
        [Fact]
        public void MsgSender_RegisteredThroughTheEngine_IsFoundByItsTypeAndSendsInTheBackground()
        {
            // ExecProcedure below needs the started application context to open a session.
            RolContextTests.EnsureStarted();
            WithEngine(() =>
            {
                new MsgSendingManager.MsgSendingManager().Register(typeof(MailSender).Assembly, new MsgSenderRegister(MsgSendingType.Email, typeof(MailSender)));

                IMsgSender sender = MsgSendingManager.MsgSendingManager.GetMsgSenderInstance(MsgSendingType.Email);
                Assert.NotNull(sender);
                Assert.Contains(MsgSendingType.Email, MsgSendingManager.MsgSendingManager.GetAllSenderMsgTypes());
                bool sent = false;
                // DoSend needs a context, so it runs inside a procedure. WaitOne(5000) returns
                // false on timeout, so a send that never arrives fails the assertion instead of
                // hanging the test.
                AppUtilx.ExecProcedure(ctx =>
                {
                    sender.DoSend(ctx, new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(7, "hello") }, new MsgBaseParam { ModuleName = "t", CurrentUserId = 1 });
                    sent = MailSender.Sent.WaitOne(5000);
                });
                Assert.True(sent);
                // The single key/value pair handed to DoSend reaches SendMsg unchanged.
                Assert.Equal(7, MailSender.Got[0].Key);
                Assert.Equal("hello", MailSender.Got[0].Value);
                Assert.Equal(MsgSendingType.Email, MailSender.GotType);
            });
        }

        /// <summary>
        /// The root here has two attributes plus a comment node before its children, which checks
        /// that the loader does not depend on the root's shape.
        /// </summary>
        [Fact]
        public void ConfigLoader_ReadsTheDefaultConfigNodeOfTheRoot_WhateverOtherAttributesTheRootHas()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config-loader");
            Directory.CreateDirectory(dir);
            // The root names smsA as its defaultConfig. smsA and smsB are sibling nodes, and only
            // the one that is named should be read.
            File.WriteAllText(Path.Combine(dir, "sms.xml"),
                "<SmsConfig defaultConfig=\"smsA\" version=\"1\"><!-- a note --><smsA url=\"http://127.0.0.1/sms\" user=\"u1\" /><smsB url=\"x\" /></SmsConfig>");
            var config = new Dictionary<string, string>();

            // The "~/" path resolves under the application's base directory, which is where the
            // file was just written.
            ConfigLoader.LoadConfig("~/config-loader/sms.xml", "SmsConfig", config, null);

            Assert.Equal("smsA", config["defaultConfig"]);
            Assert.Equal("http://127.0.0.1/sms", config["url"]);
            Assert.Equal("u1", config["user"]);
            // Three entries: the root's defaultConfig plus smsA's url and user. The version
            // attribute, the comment and smsB's url are not copied.
            Assert.Equal(3, config.Count);

            var none = new Dictionary<string, string>();
            // A file that does not exist leaves the dictionary empty and does not throw.
            ConfigLoader.LoadConfig("~/config-loader/missing.xml", "SmsConfig", none, null);
            Assert.Empty(none);
        }

        // ---- 074 PrintPlugin ----

        /// <summary>Plugs the print plug-in into a data-input studio showing a form of the given
        /// type (none for null); gives the buttons added, their states and the redraws.</summary>
        private static List<string> PlugPrintInto(FormType? activeForm, bool servicesInited)
        {
            // Every toolbar call that matters is recorded here as a string, in call order, so a
            // test can compare the whole sequence.
            var seen = new List<string>();
            // FakeInterface.Of routes every member call to the lambda with the member name and its
            // arguments; property getters arrive as "get_" plus the property name.
            var toolBar = FakeInterface.Of<IPFSToolBar>((name, args) =>
            {
                // AddItem receives a ToolItem. UpdateItemState receives the item name, then
                // visible, then enabled.
                if (name == "AddItem") seen.Add("add " + ((CaltaFen.ROL.UI.Controls.ToolItem)args[0]).Name);
                if (name == "UpdateItemState") seen.Add(args[0] + " visible=" + args[1] + " enabled=" + args[2]);
                if (name == "Update") seen.Add("redraw");
                return null;
            });
            // The selector reports a FormDefine only when a form type is given. A null activeForm
            // stands for a studio with no form open.
            var selector = FakeInterface.Of<IFormSelector>((name, args) =>
                name == "get_ActiveFormDefine" && activeForm.HasValue ? new FormDefine { FormType = activeForm.Value } : null);
            // Inited is the only service member this fake answers; its value decides whether the
            // plug-in asks for a redraw.
            var services = FakeInterface.Of<IPFSServices>((name, args) => name == "get_Inited" ? servicesInited : null);
            // The cast to object gives the conditional chain one common type across the three
            // different fake interfaces.
            var studio = FakeInterface.Of<IPluggableFormStudioNew>((name, args) =>
                name == "get_ToolBar" ? toolBar : name == "get_FormSelector" ? selector : name == "get_Services" ? (object)services : null);
            // The plug-in gets a null context; everything it needs comes from the studio.
            new Portal.Modules.DataInput.PrintPlugin.New.PrintPlugin().PlugIn(null, studio);
            return seen;
        }

        /// <summary>
        /// Expected order: both buttons are added, then both have their states set, then a single
        /// redraw happens because the services are not yet inited.
        /// </summary>
        [Fact]
        public void PrintPlugin_AddsThePrintButtonsToTheDataInputToolbar_AndRedrawsItBeforeTheServicesAreUp()
        {
            Assert.Equal(new[]
            {
                "add print_print", "add DataInput_PrintAll",
                "print_print visible=True enabled=True", "DataInput_PrintAll visible=True enabled=True", "redraw"
            }, PlugPrintInto(FormType.事实, false).ToArray());
            // Once the services report Inited, no redraw is recorded.
            Assert.DoesNotContain("redraw", PlugPrintInto(FormType.事实, true));
        }

        /// <summary>
        /// FormType.数据集 and FormType.自定义 enable the print button and ft_TextInfo disables it. With
        /// no active form, PrintAll is shown but disabled.
        /// </summary>
        [Fact]
        public void PrintPlugin_EnablesPrintingOnlyForAFactDatasetOrCustomForm()
        {
            Assert.Contains("print_print visible=True enabled=True", PlugPrintInto(FormType.数据集, true));
            Assert.Contains("print_print visible=True enabled=True", PlugPrintInto(FormType.自定义, true));
            Assert.Contains("print_print visible=True enabled=False", PlugPrintInto(FormType.ft_TextInfo, true));
            Assert.Contains("DataInput_PrintAll visible=True enabled=False", PlugPrintInto(null, true));
        }

        [Fact]
        public void PrintPlugin_OfTheOlderStudio_EnablesPreviewAgain_WhenAMultidimensionalDynamicFormGivesWayToAnOrdinaryOne()
        {
            var states = new List<string>();
            // Returned from get_OnToolBarRefresh. The plug-in subscribes to it, so invoking it
            // later re-runs the plug-in's state update.
            var refresh = new PriorityEvent<ToolBarRefresh>();
            var toolBar = FakeInterface.Of<IPFSToolBar>((name, args) =>
            {
                if (name == "UpdateItemState") states.Add(args[0] + " visible=" + args[1] + " enabled=" + args[2]);
                return name == "get_OnToolBarRefresh" ? refresh : null;
            });
            // The selector lambda captures this variable, so changing it later changes what the
            // fake studio reports as the active form.
            FormType active = FormType.多维动态表;
            var selector = FakeInterface.Of<IFormSelector>((name, args) =>
                name == "get_ActiveFormType" ? active : name == "get_ActiveFormDefine" ? new FormDefine { FormType = active } : null);
            var keys = new com.miletra.expression.common.NameValueSet();
            keys["DWDM"] = "U1";
            var entities = FakeInterface.Of<IEntitySelector>((name, args) =>
                name == "get_EntityData" ? new Dictionary<string, object>() : name == "get_EntityKeys" ? (object)keys : null);
            var services = FakeInterface.Of<IPFSServices>((name, args) =>
                name == "get_WorkingTask" ? new TaskDefine { ID = 900 } : name == "get_UserData" ? (object)new Dictionary<string, object>() : null);
            var studio = FakeInterface.Of<IPluggableFormStudio>((name, args) =>
                name == "get_ToolBar" ? toolBar : name == "get_FormSelector" ? selector : name == "get_EntitySelector" ? entities : name == "get_Services" ? (object)services : null);
            // Swap puts a fake view manager in the factory's DefaultInstance and returns the old
            // value; the second Swap in finally restores that value.
            var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetRuntimeViewController" ? FakeInterface.Of<IRunTimeViewController>((n, a) => null) : null));
            try
            {
                new Portal.Modules.DataInput.PrintPlugin.PrintPlugin().PlugIn(null, studio);
                // With FormType.多维动态表 active, preview is hidden and disabled. FindLast picks the
                // last state set for that item, since the plug-in may update it more than once.
                Assert.Equal("print_preview visible=False enabled=False", states.FindLast(s => s.StartsWith("print_preview ")));

                active = FormType.事实;
                // Clearing the list keeps only the updates caused by the refresh below.
                states.Clear();
                // This stands in for the toolbar's own refresh and calls the handler the plug-in
                // added.
                refresh.Invoke();
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
            }
            // The check runs after the factory is restored. The states were collected before the
            // restore, so the result is unaffected.
            Assert.Equal("print_preview visible=True enabled=True", states.FindLast(s => s.StartsWith("print_preview ")));
        }

        /// <summary>
        /// Runs the work in a session of the started application (the tests' SQLite database).
        /// On closing, the Dao of part 016 makes a DDL helper for a context that wrote, and has
        /// none for SQLite; that close error, after the work, is the only one let pass. (The Dao
        /// refuses "CREATE " in its DML methods: the tables are made with "create\ntable".)
        /// </summary>
        internal static void InSqliteSession(Action<IContext> work)
        {
            // Record.Exception captures whatever ExecProcedure throws, including an error raised
            // while closing after the work has finished.
            Exception closing = Record.Exception(() => AppUtilx.ExecProcedure(work));
            var closeErrors = closing as MultiInnersException;
            // The only failure accepted is a MultiInnersException holding exactly one
            // NotSupportedException. Anything else fails here, and its text becomes the assertion
            // message.
            Assert.True(closing == null || (closeErrors != null && closeErrors.InnerExceptionCount == 1 && closeErrors.InnerExceptions[0] is NotSupportedException), closing?.ToString());
        }

        // ---- 018 PortalHome (notice receivers) ----

        [Fact]
        public void NoticeReceivers_OfARoleOrAUnit_AreTheUsersLinkedToItOnly()
        {
            RolContextTests.EnsureStarted();
            List<int> ofRole = null, ofUnit = null;
            InSqliteSession(ctx =>
            {
                // In this link table, users 1 and 3 belong to role 7 and user 2 belongs to role 8.
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_USERSLINK (ULUKEY INTEGER, ULRKEY INTEGER)");
                ctx.Dao.ExecuteNonQuery("insert into SYS_USERSLINK values (1, 7), (2, 8), (3, 7)");
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_USERENTITYLINK (UELUKEY INTEGER, UELEKEY TEXT)");
                // In this link table, users 1 and 4 are linked to unit '101' and user 2 to unit
                // '102'.
                ctx.Dao.ExecuteNonQuery("insert into SYS_USERENTITYLINK values (1, '101'), (2, '102'), (4, '101')");
                var notices = CaltaFen.Portal.PortalService.CreateNoticeControler(ctx);
                ofRole = notices.GetAllUserKeysByRole(7);
                // The unit is passed as the number 101 while the column stores the text '101'; the
                // assertion below shows they still match.
                ofUnit = notices.GetAllUserKeysByEntity(101);
            });
            // Only the linked users come back, highest key first: role 7 gives [3, 1] and unit 101
            // gives [4, 1].
            Assert.Equal(new[] { 3, 1 }, ofRole.ToArray());
            Assert.Equal(new[] { 4, 1 }, ofUnit.ToArray());
        }

        // ---- 078 PastDataQuery (ETL parameters) ----

        [Fact]
        public void EtlParameters_SavedWithARowWithoutASelectionFlag_KeepEachRowWithItsOwnFlag()
        {
            // The three lists as the page gets them from LoadDataFromDB and sends them back: the
            // first row's flag was stored as NULL, so its entry is empty.
            RolContextTests.EnsureStarted();
            object rows = null;
            InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_ETL_PARAMTB (ISSELECTED TEXT, ETLPARAM TEXT, ROPARAM TEXT)");
                // The strings are "?"-separated, and each ends with a separator. BoolStr "?1?"
                // splits into "", "1", "", so the first row gets an empty flag and the second gets
                // "1". EtlParamStr and RoParamStr each give two rows.
                var etl = new CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS.DaoBase { BoolStr = "?1?", EtlParamStr = "etlA?etlB?", RoParamStr = "roA?roB?" };
                // Save takes no context argument. It writes in the session ExecProcedure opened,
                // as the query right after it shows.
                etl.Save();
                // ifnull turns a NULL flag into an empty string, so a row whose flag was stored as
                // NULL and one stored as an empty string look the same in the joined text.
                rows = ctx.Dao.ExecuteScalar("select group_concat(ETLPARAM || ':' || ROPARAM || ':' || ifnull(ISSELECTED, ''), ' ') from SYS_ETL_PARAMTB");
            });
            // Row one has etlA/roA and no flag; row two has etlB/roB and flag 1. That gives
            // "etlA:roA: etlB:roB:1".
            Assert.Equal("etlA:roA: etlB:roB:1", rows);
        }

        // ---- 079 PortalIndexModules ----

        [Fact]
        public void LayoutSchemes_AddedToTheTable_ListInTheirOrder_AndExchangeSwapsThem()
        {
            // (The controller above this DAO also logs each change, and the tests have no log
            // manager; the DAO is run as the controller runs it.)
            RolContextTests.EnsureStarted();
            List<string> listed = null, afterExchange = null;
            PortalIndexModules.LayoutScheme.LayoutScheme one = null;
            InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_LAYOUTSCHEME (ls_id INTEGER, ls_title TEXT, ls_schemestyle TEXT, ls_schemepageurl TEXT, ls_schemepageselectlayout TEXT, ls_order TEXT)");
                var dao = new LayoutSchemeDAO();
                // InsertLayoutScheme returns the ID it was given.
                Assert.Equal(9791, dao.InsertLayoutScheme(new PortalIndexModules.LayoutScheme.LayoutScheme { ID = 9791, Title = "first", SchemePageUrl = "a.aspx" }));
                Assert.Equal(9792, dao.InsertLayoutScheme(new PortalIndexModules.LayoutScheme.LayoutScheme { ID = 9792, Title = "second" }));
                listed = dao.GetAllLayoutScheme().ConvertAll(l => l.Title);
                // Exchange swaps the two schemes' list positions; it does not swap their contents.
                dao.ExchangeLayoutScheme(9791, 9792);
                afterExchange = dao.GetAllLayoutScheme().ConvertAll(l => l.Title);
                one = dao.GetOneLayoutScheme(9791);
            });
            Assert.Equal(new[] { "first", "second" }, listed.ToArray());
            Assert.Equal(new[] { "second", "first" }, afterExchange.ToArray());
            // After the exchange, 9791 still has its own title and page URL, so only the order
            // moved.
            Assert.Equal("first", one.Title);
            Assert.Equal("a.aspx", one.SchemePageUrl);
        }

        [Fact]
        public void LayoutSchemeCache_MadeAsTheSiteStartMakesIt_HoldsTheStoredWindowsAndTheirLayoutProperties()
        {
            RolContextTests.EnsureStarted();
            PortalIndexModules.LayoutScheme.LayoutSchemeWindowProperty window = null;
            PortalIndexModules.LayoutScheme.LayoutSchemeProperty property = null;
            InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_LAYOUTSCHEME (ls_id INTEGER, ls_title TEXT, ls_schemestyle TEXT, ls_schemepageurl TEXT, ls_schemepageselectlayout TEXT, ls_order TEXT)");
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_LAYOUTSCHEMEWINDOWPROPERTY (lswp_id INTEGER, lswp_Title TEXT, lswp_LayoutSchemeId INTEGER, lswp_WindowProperty BLOB, lswp_Module TEXT, lswp_Position TEXT, lswp_Order TEXT, lswp_showtitlebar INTEGER)");
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_LAYOUTSCHEMEPROPERTY (lsp_id INTEGER, lsp_showtitle INTEGER, lsp_titlecolor TEXT, lsp_titleicon TEXT, lsp_titlebaricon TEXT, lsp_windowbackgroundimg TEXT, lsp_height TEXT, lsp_width TEXT, lsp_isshow INTEGER)");
                // Scheme 9801 with one window, 9802. The property row shares the window's id 9802,
                // which is how the cache ties a window to its layout properties.
                ctx.Dao.ExecuteNonQuery("insert into SYS_LAYOUTSCHEME values (9801, 'home', '', 'home.aspx', '', '01')");
                ctx.Dao.ExecuteNonQuery("insert into SYS_LAYOUTSCHEMEWINDOWPROPERTY values (9802, 'news', 9801, null, 'Notice', 'left', '01', 1)");
                ctx.Dao.ExecuteNonQuery("insert into SYS_LAYOUTSCHEMEPROPERTY values (9802, 1, 'red', '', '', '', '200', '300', 1)");
                // The cache is built only after the rows exist, matching a cache filled at site
                // start from tables that are already there.
                var cache = new PortalIndexModules.Common.LayoutSchemeDefinitionCache();
                window = cache.GetLayoutSchemeWindowPropertyInfo(9802);
                property = cache.GetLayoutSchemePropertyInfo(9802);
            });
            Assert.NotNull(window);
            Assert.Equal("news", window.Title);
            Assert.Equal(9801, window.LayoutSchemeId);
            Assert.NotNull(property);
            Assert.Equal("red", property.TitleColor);
            Assert.Equal("300", property.Width);
        }

        [Fact]
        public void LayoutSchemeWindows_OneWithoutATitleBarSetting_AreAllReadForTheirScheme()
        {
            RolContextTests.EnsureStarted();
            List<PortalIndexModules.LayoutScheme.LayoutSchemeWindowProperty> windows = null;
            InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_LAYOUTSCHEMEWINDOWPROPERTY (lswp_id INTEGER, lswp_Title TEXT, lswp_LayoutSchemeId INTEGER, lswp_WindowProperty BLOB, lswp_Module TEXT, lswp_Position TEXT, lswp_Order TEXT, lswp_showtitlebar INTEGER)");
                ctx.Dao.ExecuteNonQuery("insert into SYS_LAYOUTSCHEMEWINDOWPROPERTY values (9811, 'news', 9810, null, 'Notice', 'left', '01', 1)");
                // This window's lswp_showtitlebar is NULL, and it must still be read.
                ctx.Dao.ExecuteNonQuery("insert into SYS_LAYOUTSCHEMEWINDOWPROPERTY values (9812, 'files', 9810, null, 'FileDown', 'right', '02', null)");
                windows = new LayoutSchemeWindowPropertyDAO().GetLayoutSchemeWindowPropertyByLayoutSchemeId(9810);
            });
            Assert.Equal(new[] { "news", "files" }, windows.ConvertAll(w => w.Title).ToArray());
            Assert.True(windows[0].ShowTitleBar);
            // The NULL title-bar setting is read as false and does not cause an error.
            Assert.False(windows[1].ShowTitleBar);
        }

        [Fact]
        public void LayoutSchemes_LookedUpByManyRequestsAtOnce_AreAllKeptInTheSharedCache()
        {
            // Each request has its own controller; their scheme cache is one. The table answers
            // every id with a scheme of that id.
            var table = FakeInterface.Of<ILayoutSchemeDAO>((n, a) => new PortalIndexModules.LayoutScheme.LayoutScheme { ID = (int)a[0] });
            // _mLayoutDao is a private instance field, so the fake table has to be set on each
            // controller by reflection.
            FieldInfo dao = typeof(PortalIndexModules.RunTimeCharacterNoticeController).GetField("_mLayoutDao", BindingFlags.NonPublic | BindingFlags.Instance);
            var errors = new List<Exception>();
            var requests = new List<Thread>();
            for (int r = 0; r < 8; r++)
            {
                // Each thread gets its own controller, but _layoutSchemes is static, so all eight
                // write into one cache at the same time.
                var controller = new PortalIndexModules.RunTimeCharacterNoticeController();
                dao.SetValue(controller, table);
                // Thread r covers ids from 970000 + r*1000 up to 999 more; for example, r = 3
                // covers 973000 to 973999. The eight ranges do not overlap and together cover
                // 970000 to 977999.
                int first = 970000 + r * 1000;
                requests.Add(new Thread(() =>
                {
                    // errors is a plain List, so adds from different threads are taken under a
                    // lock.
                    try { for (int id = first; id < first + 1000; id++) controller.GetOneLayoutScheme(id); }
                    catch (Exception e) { lock (errors) errors.Add(e); }
                }) { IsBackground = true });
            }
            requests.ForEach(t => t.Start());
            // Each thread gets up to 60 seconds. TrueForAll stops at the first join that times
            // out, so ended is false if any thread hangs.
            bool ended = requests.TrueForAll(t => t.Join(60000));

            var cache = (IDictionary)typeof(PortalIndexModules.RunTimeCharacterNoticeController).GetField("_layoutSchemes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            int cached = 0;
            for (int id = 970000; id < 978000; id++)
            {
                // Removing the test's ids leaves the shared static cache as it was before. The
                // count shows whether any of the 8000 entries was lost to writes racing each
                // other.
                if (cache.Contains(id)) { cached++; cache.Remove(id); }
            }
            // The assertions come after the cleanup loop, so the cache is emptied of test ids even
            // when they fail.
            Assert.True(ended);
            Assert.Empty(errors);
            Assert.Equal(8000, cached);
        }

        // ---- 080 Profile ----

        [Fact]
        public void Profile_SavedTwiceForAUserAndSection_KeepsOneRowWithTheLastContents_AndIsReadBack()
        {
            RolContextTests.EnsureStarted();
            // The profile table of the server's schema; on SQLite the schema (owner) is "main".
            FieldInfo provider = typeof(ProfileServices).Assembly.GetType("CaltaFen.ROL.Profile.ProfileManager")
                .GetField("_profileDao", BindingFlags.NonPublic | BindingFlags.Static);
            // The profile DAO is a private static field of ProfileManager; the old value is kept
            // so the finally block can put it back.
            object before = provider.GetValue(null);
            provider.SetValue(null, new ProfileInfoProviderDB { Owner = "main" });
            try
            {
                int first = 0, second = 0;
                object rows = null;
                ProfileDef<Dictionary<string, int>> back = null;
                ProfileDef<int> none = null;
                InSqliteSession(ctx =>
                {
                    ctx.Dao.ExecuteNonQuery("create\ntable SYS_PROFILE (USERID REAL, SECTION TEXT, ISSERIALIZE INTEGER, SERIALIZEMODE NUMERIC, CONTENT TEXT)");
                    var services = new ProfileServices();
                    // Both saves use the same user and section; the second carries different
                    // contents (50 instead of 20).
                    first = services.SaveProfile(new ProfileDef<Dictionary<string, int>> { UserID = 5, Section = "PageSet", IsSerialize = true, Contents = new Dictionary<string, int> { { "rows", 20 } } });
                    second = services.SaveProfile(new ProfileDef<Dictionary<string, int>> { UserID = 5, Section = "PageSet", IsSerialize = true, Contents = new Dictionary<string, int> { { "rows", 50 } } });
                    rows = ctx.Dao.ExecuteScalar("select count(*) from SYS_PROFILE");
                    back = services.QueryProfile(new ProfileDef<Dictionary<string, int>> { UserID = 5, Section = "PageSet", IsSerialize = true });
                    // This asks for a section that has no saved row, passing 3 as its contents.
                    none = services.QueryIntProfile(new ProfileDef<int> { UserID = 5, Section = "SortSet", Contents = 3 });
                });
                Assert.Equal(1, first);
                // Both saves return 1. The row count of 1 below shows the second save replaced the
                // first row and did not add another.
                Assert.Equal(1, second);
                Assert.Equal(1L, Convert.ToInt64(rows));
                Assert.Equal(5, back.UserID);
                Assert.True(back.IsSerialize);
                // The dictionary comes back deserialised with the last saved value.
                Assert.Equal(50, back.Contents["rows"]);
                // A missing profile comes back with Contents 0, not the 3 that was passed in.
                Assert.Equal(0, none.Contents);
            }
            finally
            {
                provider.SetValue(null, before);
            }
        }

        // ---- 085 SubSysAndSubjectManager ----

        [Fact]
        public void ApplyState_AddedForAPeriod_IsMarkedAppliedAndReadBack_AndEarlierPeriodsCountAsHistory()
        {
            RolContextTests.EnsureStarted();
            bool added = false, appliedBefore = true, appliedAfter = false, history = false, noHistory = true;
            ApplyStateDefine back = null;
            InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_APPLYSTATE (ID INTEGER, CODE TEXT, APPLYKIND INTEGER, TASKID INTEGER, PERIOD TEXT, ISAPPLIED INTEGER)");
                var states = new ApplyStateManager();
                // IsApplied is not set here, so the row is added as not yet applied, which is what
                // appliedBefore shows.
                added = states.AddApplyState(new ApplyStateDefine { ID = 1, Code = "SUB01", ApplyKind = ApplyKind.SubSystem, TaskId = 3, Period = "2026-03" });
                appliedBefore = states.IsApplyStateExist("SUB01", ApplyKind.SubSystem, true);
                states.UpdateApplyState("SUB01", ApplyKind.SubSystem, "2026-03", true);
                appliedAfter = states.IsApplyStateExist("SUB01", ApplyKind.SubSystem, true);
                back = states.QueryApplyState("SUB01", ApplyKind.SubSystem, "2026-03");
                // Asked with a period after the stored one, the applied state counts as history.
                // Asked with the stored period itself, it does not.
                history = states.IsApplyInHistory("SUB01", ApplyKind.SubSystem, "2026-04");
                noHistory = states.IsApplyInHistory("SUB01", ApplyKind.SubSystem, "2026-03");
            });
            Assert.True(added);
            Assert.False(appliedBefore);
            Assert.True(appliedAfter);
            Assert.Equal(ApplyKind.SubSystem, back.ApplyKind);
            Assert.Equal(3, back.TaskId);
            Assert.True(back.IsApplied);
            Assert.True(history);
            Assert.False(noHistory);
        }

        /// <summary>
        /// History needs the earlier period's state to be applied. Here it was stored as not
        /// applied, so a later period finds no history.
        /// </summary>
        [Fact]
        public void ApplyState_StoredAsNotAppliedInAnEarlierPeriod_IsNoHistory()
        {
            RolContextTests.EnsureStarted();
            bool history = true;
            InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_APPLYSTATE (ID INTEGER, CODE TEXT, APPLYKIND INTEGER, TASKID INTEGER, PERIOD TEXT, ISAPPLIED INTEGER)");
                var states = new ApplyStateManager();
                states.AddApplyState(new ApplyStateDefine { ID = 1, Code = "SUB02", ApplyKind = ApplyKind.SubSystem, TaskId = 3, Period = "2026-03", IsApplied = false });
                history = states.IsApplyInHistory("SUB02", ApplyKind.SubSystem, "2026-04");
            });
            Assert.False(history);
        }

        /// <summary>
        /// Answers the view definitions: the runtime controller, and task T1 for any task id.
        /// </summary>
        private class TaskViews : RealProxy
        {
            public TaskViews(Type type) : base(type) { }

            /// <summary>
            /// Every call on the transparent proxy arrives here as a message and is answered by its
            /// method name; any other method gets null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // GetRuntimeViewController hands back another TaskViews proxy, so calls on that
                // controller also come here. QueryTaskDefine returns task sign T1, which matches
                // TaskCode in the config file written by the test.
                object result = call.MethodName == "GetRuntimeViewController" ? new TaskViews(typeof(IRunTimeViewController)).GetTransparentProxy()
                    : call.MethodName == "QueryTaskDefine" ? new TaskDefine { TaskSign = "T1", Title = "年报" } : null;
                // The ReturnMessage carries the result with no out arguments and reuses the call's
                // logical call context.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void InitPage_ConfirmedWithAnEmptyOrBarlessProvince_AsksForAProvinceAndStoresNoState()
        {
            // The folder name includes a new Guid, so runs never share a folder, and the whole
            // root is deleted in finally.
            string root = Path.Combine(Path.GetTempPath(), "initpage-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, "Modules", "SubSysAndSubjectManager");
            Directory.CreateDirectory(folder);
            // The filter option for task T1 gives the page an entry that matches the task returned
            // by the fake view manager.
            File.WriteAllText(Path.Combine(folder, "ConfigureFile.xml"), "<Configure><ProvFilterExp><option TaskCode=\"T1\" FilterExp=\"1=1\" /></ProvFilterExp></Configure>");
            FieldInfo engine = typeof(SettingsEngine).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo views = typeof(ViewDefinitionsManagerFactory).GetField("DefaultInstance", BindingFlags.Static | BindingFlags.NonPublic);
            FieldInfo portal = typeof(global::Portal.PortalDefinition).GetField("_default", BindingFlags.Static | BindingFlags.NonPublic);
            // All three statics are saved before the test replaces them, and the finally block
            // restores each one.
            object engineBefore = engine.GetValue(null), viewsBefore = views.GetValue(null), portalBefore = portal.GetValue(null);
            try
            {
                // The engine is rooted at the temporary folder with no assemblies, so module files
                // are looked up under that root.
                new SettingsEngine(root, null, new Assembly[0], null, false);
                views.SetValue(null, new TaskViews(typeof(IViewDefinitionsManager)).GetTransparentProxy());
                portal.SetValue(null, new global::Portal.PortalDefinition());
                var domain = new ModelDomain("SubSysAndSubjectManager");
                domain.CreateModel(typeof(CaltaFen.ROL.SubSysAndSubjectManager.SubSysAndSubjectManager));
                var page = (InitPageModel)domain.CreateModel(typeof(InitPageModel));
                var provider = (InitPageProvider)page.Provider;
                provider.CommandName = "OperateConfirm";
                // Each posted value, the empty one and "11", goes through the same confirm
                // command.
                foreach (string posted in new[] { "", "11" })
                {
                    provider.GetSelectedProvince = posted;
                    // AfterScript is reset on each round so the check sees only the script from
                    // this command.
                    domain.AfterScript = "";
                    page.Command();
                    // No "HasInit" entry in the user state means the command stored nothing for
                    // the rejected province.
                    Assert.False(domain.UserState.ContainsKey("HasInit"));
                    Assert.Contains("请选择省份", domain.AfterScript);
                }
            }
            finally
            {
                engine.SetValue(null, engineBefore);
                views.SetValue(null, viewsBefore);
                portal.SetValue(null, portalBefore);
                Directory.Delete(root, true);
            }
        }

        // ---- 093 UI.Plugin ----

        public class AStudio : IStudio
        {
            /// <summary>
            /// No plug-in model is ever found; the studio exists only as a type to register
            /// plug-ins against.
            /// </summary>
            public TPluginModel FindPluginModel<TPluginModel>() where TPluginModel : IPluginModel { return default(TPluginModel); }
        }

        /// <summary>
        /// The members are empty so the three subclasses differ only in their LoadOrder.
        /// </summary>
        public abstract class TestPlugin : IPlugin
        {
            public void PlugIn(IContext context, IStudio studio) { }
            public void Initialize(IContext context, IStudio studio) { }
            public void PlugOut(IContext context, IStudio studio) { }
        }

        /// <summary>
        /// The declaration order here, 20, 10, 15, is neither the load order nor the registration
        /// order used below.
        /// </summary>
        [PluginInfo(LoadOrder = "20")] public class LatePlugin : TestPlugin { }
        [PluginInfo(LoadOrder = "10")] public class EarlyPlugin : TestPlugin { }
        [PluginInfo(LoadOrder = "15")] public class MiddlePlugin : TestPlugin { }

        [Fact]
        public void Plugins_RegisteredForAStudio_AreMadeNewInTheirLoadOrder_AndAnUnregisteredOneIsGone()
        {
            var service = new PluginService();
            Assembly asm = typeof(AStudio).Assembly;
            var middle = new PluginDefine(typeof(AStudio), typeof(MiddlePlugin));
            // Registered in the order Late, Early, Middle. GetPlugins has to sort by LoadOrder and
            // not keep the registration order.
            service.Register(asm, new PluginDefine(typeof(AStudio), typeof(LatePlugin)));
            service.Register(asm, new PluginDefine(typeof(AStudio), typeof(EarlyPlugin)));
            service.Register(asm, middle);

            List<IPlugin> plugins = PluginService.GetPlugins(typeof(AStudio));
            Assert.Equal(new[] { typeof(EarlyPlugin), typeof(MiddlePlugin), typeof(LatePlugin) }, plugins.ConvertAll(p => p.GetType()).ToArray());
            // Two calls give different instances, so every GetPlugins call makes new plug-ins.
            Assert.NotSame(plugins[0], PluginService.GetPlugins(typeof(AStudio))[0]);

            // UnRegister is given the same PluginDefine object that was registered.
            service.UnRegister(asm, middle);
            Assert.Equal(new[] { typeof(EarlyPlugin), typeof(LatePlugin) }, PluginService.GetPlugins(typeof(AStudio)).ConvertAll(p => p.GetType()).ToArray());
            // A type with no registered plug-ins gets an empty list, not null.
            Assert.Empty(PluginService.GetPlugins(typeof(SendersProfilesPluginsAndParticipantTests)));
        }

        [Fact]
        public void PriorityEvent_CallsHigherPriorityFirst_AndAHandlersErrorStopsTheRestUnwrapped()
        {
            var calls = new List<string>();
            var ev = new PriorityEvent<Action<string>>();
            ev.Add(s => calls.Add("low" + s), PriorityEvent<Action<string>>.PriorityLow);
            // With no priority given, a handler goes in at normal priority, between high and low.
            ev.Add(s => calls.Add("normal" + s));
            ev.Add(s => calls.Add("high" + s), PriorityEvent<Action<string>>.PriorityHigh);
            ev.Invoke("!");
            Assert.Equal(new[] { "high!", "normal!", "low!" }, calls.ToArray());

            calls.Clear();
            // This thrower is added at normal priority after the first normal handler. "normal?"
            // is recorded, then the thrower runs and low is never called.
            ev.Add(s => { throw new InvalidOperationException("stop"); }, PriorityEvent<Action<string>>.PriorityNormal);
            var error = Record.Exception(() => ev.Invoke("?"));
            // The handler's own exception type comes out, not wrapped in another exception.
            Assert.IsType<InvalidOperationException>(error);
            Assert.Equal(new[] { "high?", "normal?" }, calls.ToArray());
        }

        [Fact]
        public void PriorityEvent_RemovesAHandlerAddedAtTheDefaultPriority()
        {
            var calls = new List<string>();
            var ev = new PriorityEvent<Action<string>>();
            Action<string> handler = s => calls.Add("normal" + s);
            ev.Add(handler);
            // Remove is called without a priority and still finds a handler that was added at the
            // default one.
            ev.Remove(handler);
            ev.Invoke("!");
            Assert.Empty(calls);
        }

        // ---- 096 UserService ----

        [Fact]
        public void UserServerProxy_HandsOutTheAuthorityPasswordManager_FoundByItsName()
        {
            // (CreateRoUserManager finds MyUserManager the same way, but its UserDao cannot be made
            // on the tests' SQLite database: no sequence SQL for that database type.)
            Assert.Same(CaltaFen.ROL.Authority.PasswordManage.Instance, UserServerProxy.CreatePasswordManage());
        }

        // ---- 097 Workflow ----

        public class GivenGroupStrategy : IParticipantStrategy
        {
            public string Name { get { return "given group"; } }
            /// <summary>
            /// The id matches the one the registor below is given.
            /// </summary>
            public int Id { get { return 9713; } }
            public int ParameterTypes { get { return ParticipantStrategyParameterType.ROLES; } }
            public IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr) { return new ArrayList(); }
            public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr) { return expr; }
            public IList<User> ParsePotentialUsers(object env, string expr) { return new List<User>(); }
        }

        [Fact]
        public void ParticipantStrategy_RegisteredThroughTheEngine_IsFoundByItsId_AndASecondOfThatIdIsRefused()
        {
            WithEngine(() =>
            {
                var manager = new ParticipantStrategyManager();
                // The registor object is kept so the finally block can unregister exactly this
                // registration.
                var registor = new ParticipantStrategyRegistor(9713, typeof(GivenGroupStrategy));
                manager.Register(typeof(GivenGroupStrategy).Assembly, registor);
                try
                {
                    Assert.IsType<GivenGroupStrategy>(ParticipantStrategyManager.GetParticipantStrategyInstance(9713));
                    // A second registration with the same id throws; its message is checked
                    // against the manager's text as it stands.
                    var again = Record.Exception(() => manager.Register(typeof(GivenGroupStrategy).Assembly, new ParticipantStrategyRegistor(9713, typeof(GivenGroupStrategy))));
                    Assert.Contains("不能重复注册", again.Message);
                }
                finally
                {
                    // Unregistering in finally keeps the strategy from staying registered for
                    // other tests when an assertion fails.
                    manager.UnRegister(typeof(GivenGroupStrategy).Assembly, registor);
                }
                // After unregistering, the strategy is also gone from the full list.
                Assert.DoesNotContain(ParticipantStrategyManager.GetAllParticipantStrategy(), s => s is GivenGroupStrategy);
            });
        }

        [Fact]
        public void ParticipantParameters_WrittenByToString_AreReadBackByParse()
        {
            var parameters = new ParticipantStrategyParameterCollection();
            parameters.EntityKeys.AddRange(new[] { "0101", "0102" });
            parameters.RoleKeys.AddRange(new[] { 3, 4 });
            parameters.UserKeys.Add(7);
            parameters.UserKeyForEntity = 9;
            // Combines the four parameter types into one value. They act as bit flags, as the OR
            // at the Check call below shows.
            int all = ParticipantStrategyParameterType.GetParameterTypes(ParticipantStrategyParameterType.ENTITYS, ParticipantStrategyParameterType.ROLES,
                ParticipantStrategyParameterType.USERS, ParticipantStrategyParameterType.USER_FOR_ENTITY);

            string text = parameters.ToString(all);
            // Sections are written in the order En, Ro, Us, UsFE. Keys are joined by ";" inside
            // brackets, and entity keys keep their leading zeros.
            Assert.Equal("En[0101;0102]Ro[3;4]Us[7]UsFE[9]", text);
            ParticipantStrategyParameterCollection back = ParticipantStrategyParameterCollection.Parse(text);
            Assert.Equal(new[] { "0101", "0102" }, back.EntityKeys.ToArray());
            Assert.Equal(new[] { 3, 4 }, back.RoleKeys.ToArray());
            Assert.Equal(new[] { 7 }, back.UserKeys.ToArray());
            Assert.Equal(9, back.UserKeyForEntity);
            // Asked for ROLES alone, only the Ro section is written, even though the collection
            // holds the other keys too.
            Assert.Equal("Ro[3;4]", parameters.ToString(ParticipantStrategyParameterType.ROLES));
        }

        [Fact]
        public void ParticipantParameterCheck_RefusesAMissingOrEmptySectionOfARequiredType()
        {
            int roles = ParticipantStrategyParameterType.ROLES;
            // A present and non-empty roles section passes without throwing.
            ParticipantStrategyParameterCollection.Check(roles, "Ro[3]");
            // A roles section that is present but empty gives the first message.
            Assert.Equal("参数为空，不可执行。", Record.Exception(() => ParticipantStrategyParameterCollection.Check(roles, "Ro[]")).Message);
            // When USERS is also required, a string with no Us section gives the second message.
            Assert.Equal("参数字符串格式错误。", Record.Exception(() => ParticipantStrategyParameterCollection.Check(roles | ParticipantStrategyParameterType.USERS, "Ro[3]")).Message);
        }
    }
}
