/*
 * Runs the program's admin page, multi-choice tree, add-in host, cache synchronisation, session
 * Dao, filter configs and definition batches the way the program calls them, with xUnit facts.
 * Each fact that replaces process-wide state (a private static field, HttpContext.Current, a
 * factory's instance, the cache manager's notifier) saves the earlier value and writes it back in
 * a finally block, so later facts see it unchanged. Interfaces are built by FakeInterface.Of from
 * a delegate that gets each member's name and arguments; the delegates record calls or keep values
 * in local collections, and the asserts read those afterwards. Database facts run inside
 * InSession, and CreateTable adds their tables on the Dao's own transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using CaltaFen.Addin.Gac;
using CaltaFen.CacheSynchronization.CacheSynLib.Impl;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.BasicBizServices.CivilConfig;
using CaltaFen.ROL.BasicBizServices.FieldFilter;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Admin;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.UI.MultiChoiceTree.Operates;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>A plug-in of the add-in host (005): counts its connections in the host's context.</summary>
    public class CountingAddinPlugin : Plugin
    {
        /// <summary>
        /// Context returns null for a key never set, so ?? 0 makes the first connection store 1;
        /// the cast unboxes whatever the context hands back, so the context must return the boxed
        /// int it was given.
        /// </summary>
        public override void OnConnection() { Context["connected"] = (int)(Context["connected"] ?? 0) + 1; }

        /// <summary>
        /// Counts the same way as OnConnection; the add-in fact disposes the runner twice and
        /// expects 1 here, so this counter shows whether the second Dispose disconnected again.
        /// </summary>
        public override void OnDisconnection() { Context["disconnected"] = (int)(Context["disconnected"] ?? 0) + 1; }
    }

    /// <summary>
    /// Jobs of parts 001 (the admin assembly manager page), 002 (the multi-choice tree's commands
    /// and search), 005 (the add-in host's plug-ins), 011 (cache synchronisation's hosts and
    /// callback), 016 (the session's Dao), 020 (filter fields and the period-table filter config)
    /// and 022 (the designer's batch of definition operations), each run the way the program runs it.
    /// </summary>
    public class AdminTreeAddinCacheDaoAndDesignTests
    {
        /// <summary>The values the assembly manager page exchanges with its model.</summary>
        public class AssemblyItems
        {
            /// <summary>
            /// The page's model writes its list under this property name, and the assembly manager
            /// fact reads it back from the provider as provider["Assemblys"].
            /// </summary>
            public List<AssemblyDefine> Assemblys { get; set; }
        }

        // 001: the assembly manager page asks its model for the loaded assemblies (GetAssemblys).
        [Fact]
        public void AssemblyManagerListsTheEnginesAssembliesWithTheOneInUse()
        {
            // Whatever the SettingsEngine constructor below leaves in the private static _current
            // is undone in finally, which writes the saved value back so it does not outlast this
            // fact.
            FieldInfo current = typeof(SettingsEngine).GetField("_current", BindingFlags.Static | BindingFlags.NonPublic);
            object before = current.GetValue(null);
            try
            {
                // The xunit assembly is the only one handed to the engine, so the page must list
                // exactly one entry, carrying that assembly's name and version.
                Assembly xunit = typeof(Assert).Assembly;
                new SettingsEngine(Path.GetTempPath(), Path.GetTempPath(), new[] { xunit }, null, false);
                var provider = new UiModelTests.ValuesProvider();
                var control = new UIControl { DomainName = "Admin" };
                // The model named ModelNAsm has AssemblyManager as its type and AssemblyItems as
                // its provider type, so the action "ModelNAsm.GetAssemblys" below names this model
                // and its GetAssemblys method.
                control.Models.Add(new ModelDefine { Name = "ModelNAsm", ModelType = typeof(AssemblyManager).FullName, ProviderType = typeof(AssemblyItems).FullName, Provider = provider });
                // The action runs inside this UIEngine's using block, and the engine is disposed
                // as soon as the action returns.
                using (new UIEngine(null, false))
                {
                    control.Action("ModelNAsm.GetAssemblys");
                }
                // Assert.Single fails on an empty list as well as on several entries; Apply being
                // true is what marks the listed assembly as the one in use.
                var listed = Assert.Single((List<AssemblyDefine>)provider["Assemblys"]);
                Assert.Equal(xunit.GetName().Name, listed.Name);
                Assert.Equal(xunit.GetName().Version, listed.Version);
                Assert.True(listed.Apply);
            }
            finally
            {
                current.SetValue(null, before);
            }
        }

        /// <summary>A tree 1 (Root) > 11 (A) > 111 (A1), 1 > 12 (B), as a tree's data source gives it.</summary>
        private class Tree : ITreeDBQuery
        {
            /// <summary>
            /// The root has no ParentId, so it stays null; GetDirChilds maps a null or empty parent
            /// key to null and finds only the root. Array order matters: child walks and search go
            /// in this order, so 11 and its subtree come before 12.
            /// </summary>
            private readonly MTreeItem[] _items =
            {
                new MTreeItem("1", "Root", true), new MTreeItem("11", "A", true) { ParentId = "1" },
                new MTreeItem("111", "A1", false) { ParentId = "11" }, new MTreeItem("12", "B", false) { ParentId = "1" },
            };

            /// <summary>
            /// None of Tree's own methods read or write this property.
            /// </summary>
            public HashSet<string> SelectedNodes { get; set; }

            /// <summary>
            /// FirstOrDefault gives null for a key that is not in the tree.
            /// </summary>
            public MTreeItem GetSingleNode(string key) { return _items.FirstOrDefault(i => i.Key == key); }

            public ICollection<MTreeItem> GetDirChilds(string parentKey)
            {
                // Example: GetDirChilds("1") gives 11 then 12 in array order, GetDirChilds("")
                // gives only 1, and a leaf such as 111 gives an empty list.
                return _items.Where(i => i.ParentId == (string.IsNullOrEmpty(parentKey) ? null : parentKey)).ToList();
            }

            public HashSet<string> GetDirChildsKey(string parentKey) { return new HashSet<string>(GetDirChilds(parentKey).Select(i => i.Key)); }

            public ICollection<MTreeItem> GetAllChilds(string parentKey)
            {
                var all = new List<MTreeItem>();
                // Each child is added before its own descendants, so GetAllChilds("1") gives 11,
                // 111, 12 and GetAllChilds("") gives 1, 11, 111, 12; a leaf returns an empty list,
                // which ends the recursion.
                foreach (var child in GetDirChilds(parentKey)) { all.Add(child); all.AddRange(GetAllChilds(child.Key)); }
                return all;
            }

            /// <summary>
            /// The set keeps the keys but not their depth-first order, so it only serves lookups.
            /// </summary>
            public HashSet<string> GetAllChildsKey(string parentKey) { return new HashSet<string>(GetAllChilds(parentKey).Select(i => i.Key)); }

            /// <summary>
            /// Returns the array itself, in the order it was declared.
            /// </summary>
            public ICollection<MTreeItem> GetAllNodes() { return _items; }

            public HashSet<string> GetAllNodesKey() { return new HashSet<string>(_items.Select(i => i.Key)); }

            /// <summary>
            /// selfSeter is dropped, so a search through the tree and a direct
            /// MTreeHelper.GetMatchPath call on it give the same path.
            /// </summary>
            public string GetMatchPath(string matchStr, int searchIndex, object selfSeter) { return MTreeHelper.GetMatchPath(this, matchStr, searchIndex); }
        }

        /// <summary>
        /// NodeId may be null for a command that acts on no node, as invertSelect does in the
        /// replay fact.
        /// </summary>
        private static OperationCmd Cmd(string name, string node) { return new OperationCmd { CmdName = name, NodeId = node }; }

        // 002: the multi-choice tree replays the page's commands over the selection kept in the session.
        [Fact]
        public void MultiChoiceTreeReplaysTheCommandsOverTheSessionsSelection()
        {
            // HttpContext.Current is shared by the whole process; the saved value is written back
            // in finally.
            var previous = HttpContext.Current;
            try
            {
                var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                SessionStateUtility.AddHttpSessionStateToContext(http, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current = http;
                var tree = new Tree();
                // The starting selection {12} is stored under the key "forms", and the same key is
                // passed to each replay so it reads this selection back.
                MTreeHelper.SetInitNodes("forms", new HashSet<string> { "12" });

                // Trace: from {12}, select on 11 adds 11 and its descendant 111, giving {11, 111,
                // 12}; singleClear on 12 removes only that node, leaving {11, 111}.
                var chosen = MTreeHelper.GetNodesByExecCmd(new[] { Cmd("select", "11"), Cmd("singleClear", "12") }, tree, "forms");
                Assert.Equal(new[] { "11", "111" }, chosen.OrderBy(k => k));

                // steps run in order: an invert after a cascading clear of the root selects all
                chosen = MTreeHelper.GetNodesByExecCmd(new[] { Cmd("clear", "1"), Cmd("invertSelect", null), Cmd("clearDirChilds", "1") }, tree, "forms");
                // Whatever the session holds now, clear on 1 cascades over the whole tree and
                // empties it; invertSelect then gives all four nodes, and clearDirChilds on 1
                // removes only its direct children 11 and 12, leaving 1 and 111.
                Assert.Equal(new[] { "1", "111" }, chosen.OrderBy(k => k));
            }
            finally
            {
                // Puts back the context saved before the fact.
                HttpContext.Current = previous;
            }
        }

        // 002: "find next" gives the path of the n-th match, node first, depth first in tree order.
        [Fact]
        public void TreeSearchFindsTheNthMatchAndItsPath()
        {
            var tree = new Tree();
            // The pattern matches A and A1 in depth-first order, so match 0 is node 11 and its
            // path runs from the node up through its ancestors to the root: "11/1"; match 1 is
            // 111, giving "111/11/1".
            Assert.Equal("11/1", MTreeHelper.GetMatchPath(tree, "A", 0));
            Assert.Equal("111/11/1", MTreeHelper.GetMatchPath(tree, "A", 1));
            // No node is named 12, so this match on ^12$ shows the pattern is read as a regular
            // expression and tried against node keys as well as names.
            Assert.Equal("12/1", MTreeHelper.GetMatchPath(tree, "^12$", 0));
            // Two different empty results: a pattern with no match at all gives the text "null",
            // while an index past the last match (A has only two) gives an empty string.
            Assert.Equal("null", MTreeHelper.GetMatchPath(tree, "Z", 0));
            Assert.Equal("", MTreeHelper.GetMatchPath(tree, "A", 2));
        }

        // 005: the add-in host loads the plug-ins its context lists, "Type,AssemblyFile", and disconnects them on Dispose.
        [Fact]
        public void AddinRunnerConnectsTheListedPluginsAndSkipsTheBadEntries()
        {
            // items backs the context's indexer for the plug-ins, and written collects every
            // message the runner sends through Wirte.
            var items = new Dictionary<string, object>();
            var written = new List<string>();
            // Each entry names only the assembly file; get_BasePath below supplies the directory
            // of this assembly, which holds CountingAddinPlugin.
            string file = Path.GetFileName(typeof(CountingAddinPlugin).Assembly.Location);
            IPluginContext context = FakeInterface.Of<IPluginContext>((name, args) =>
            {
                switch (name)
                {
                    case "get_BasePath": return Path.GetDirectoryName(typeof(CountingAddinPlugin).Assembly.Location);
                    // Three entries: a valid "Type,File"; "NoComma", which lacks the separator;
                    // and a type in a file that does not exist. The asserts show that only the
                    // first connects and that only the missing file is reported through Wirte,
                    // once.
                    case "get_Plugins": return new[] { typeof(CountingAddinPlugin).FullName + "," + file, "NoComma", "Any.Type,missing.dll" };
                    // TryGetValue leaves value null for a key never set, which the plug-in's ?? 0
                    // depends on.
                    case "get_Item": object value; items.TryGetValue((string)args[0], out value); return value;
                    case "set_Item": items[(string)args[0]] = args[1]; return null;
                    // "Wirte" is the member name exactly as the context interface spells it.
                    case "Wirte": written.Add((string)args[0]); return null;
                }
                return null;
            });

            // Building the runner connects the listed plug-ins at once; no other call is made
            // before connected is read.
            var runner = new PluginRunner(context);
            Assert.Equal(1, items["connected"]);
            Assert.Contains("missing.dll", Assert.Single(written));

            // The second Dispose must not disconnect again: disconnected stays 1.
            runner.Dispose();
            runner.Dispose();
            Assert.Equal(1, items["disconnected"]);
        }

        /// <summary>The work in one session over the in-memory database, the application started (see InSqliteSession).</summary>
        private static void InSession(Action<IContext> work)
        {
            // The application is started before the SQLite session is opened.
            RolContextTests.EnsureStarted();
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(work);
        }

        /// <summary>A table of the in-memory database, made on the session Dao's own connection (the Dao takes DML only).</summary>
        private static void CreateTable(IDao dao, string sql)
        {
            // The Dao's non-public Transaction property is read by reflection; the command runs on
            // that transaction's connection and joins the transaction, so the new table is there
            // for the Dao's later statements in the same work.
            var transaction = (System.Data.Common.DbTransaction)dao.GetType().GetProperty("Transaction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dao);
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        // 011 over 016: the cache synchronisation registers its host in SysCollect and finds the main host there.
        [Fact]
        public void CacheSyncRegistersHostsAndFindsTheMainOne()
        {
            // none starts as "unset" and unknown as true, so the asserts prove the lambda set them
            // (null and false) rather than leaving their starting values.
            string main = null, none = "unset";
            bool added = false, known = false, unknown = true;
            InSession(ctx =>
            {
                // The columns are the ones the SysCollectionInfo queries read; SelectWcfCollect on
                // the still-empty table must return null.
                CreateTable(ctx.Dao, "create table SysCollect (SysCollectIP varchar(32), SysCollectPort varchar(8), SysCollectIsMain int, SysCollectIsUse int, SysCollectWsAddress varchar(128))");
                var info = new SysCollectionInfo();
                none = info.SelectWcfCollect(ctx.Dao);
                // The single & runs both inserts even when the first returns false; added is true
                // only when both succeed.
                added = info.InsertSysCollect("127.0.0.2", "8002", "http://127.0.0.2/ws", false, ctx.Dao)
                    & info.InsertSysCollect("127.0.0.1", "8001", "http://127.0.0.1/ws", true, ctx.Dao);
                main = info.SelectWcfCollect(ctx.Dao);
                known = info.SelectSysCollectByIp("127.0.0.2", ctx.Dao);
                // An address never inserted, here with a quote inside it, must come back false
                // rather than throw.
                unknown = info.SelectSysCollectByIp("127.0.0.3'", ctx.Dao);
            });
            Assert.Null(none);
            Assert.True(added);
            Assert.Equal("127.0.0.1", main);
            Assert.True(known);
            Assert.False(unknown);
        }

        /// <summary>A cache that another server's change reloads.</summary>
        public class FormCache
        {
            /// <summary>
            /// Each reload is kept as "key@version", so a call of Reload("forms", 3) shows up as
            /// "forms@3".
            /// </summary>
            public readonly List<string> Reloaded = new List<string>();

            public void Reload(string key, int version) { Reloaded.Add(key + "@" + version); }

            /// <summary>
            /// Arguments are kept as received, so the refusal fact can check the type and values
            /// they arrived with.
            /// </summary>
            public readonly List<object> Kept = new List<object>();

            public void Keep(object value) { Kept.Add(value); }
        }

        // 011: a change on another server arrives through the WCF callback (Synchronization) and
        // runs the registered cache's method with the sent arguments; an unregistered cache is not run.
        [Fact]
        public void CacheSyncCallbackRunsTheRegisteredCachesMethod()
        {
            // The manager is shared by the process; its private _notifier and
            // CacheSynPublic.Synchronizer are saved here and written back in finally.
            var manager = CaltaFen.JavaLib.CacheSynchronization.CacheSynchronizationManager.CacheSyncManager;
            FieldInfo notifier = manager.GetType().GetField("_notifier", BindingFlags.Instance | BindingFlags.NonPublic);
            object notifierBefore = notifier.GetValue(manager);
            var synchronizerBefore = CacheSynPublic.Synchronizer;
            try
            {
                var cache = new FormCache();
                string guid = Guid.NewGuid().ToString();
                // The cache is registered under a fresh guid; the id in a SyncMethodInfo names the
                // target, so a request carrying another guid finds no cache.
                manager.Register(cache, guid);
                CacheSynPublic.Synchronizer = new CacheSyncServiceProvider();
                var side = new CacheSynPublic();
                // The non-public SerializeData is called by reflection to build the request body
                // as CacheSynPublic itself encodes it; ParameterData wraps those bytes.
                MethodInfo serialize = typeof(CacheSynPublic).GetMethod("SerializeData", BindingFlags.Instance | BindingFlags.NonPublic);
                // request(id) asks the cache registered under id to run its public Reload with
                // "forms" and 3.
                Func<string, ParameterData> request = id => new ParameterData(serialize.Invoke(side, new object[] { new CaltaFen.JavaLib.CacheSynchronization.WcfParameter(
                    new CaltaFen.JavaLib.CacheSynchronization.SyncMethodInfo(id, "Reload", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod), new object[] { "forms", 3 }) }));

                // The registered guid gives true; an unknown guid gives false and runs nothing, so
                // Reloaded holds exactly one entry.
                Assert.True(side.Synchronization(request(guid)));
                Assert.False(side.Synchronization(request(Guid.NewGuid().ToString())));
                Assert.Equal(new[] { "forms@3" }, cache.Reloaded);
            }
            finally
            {
                CacheSynPublic.Synchronizer = synchronizerBefore;
                notifier.SetValue(manager, notifierBefore);
            }
        }

        // 011: the callback reads a definition sent as the argument; an argument of a type from
        // outside the library (here a Version) is refused and runs nothing.
        [Fact]
        public void CacheSyncCallbackRefusesArgumentsOfOtherTypes()
        {
            var manager = CaltaFen.JavaLib.CacheSynchronization.CacheSynchronizationManager.CacheSyncManager;
            FieldInfo notifier = manager.GetType().GetField("_notifier", BindingFlags.Instance | BindingFlags.NonPublic);
            object notifierBefore = notifier.GetValue(manager);
            var synchronizerBefore = CacheSynPublic.Synchronizer;
            try
            {
                var cache = new FormCache();
                string guid = Guid.NewGuid().ToString();
                manager.Register(cache, guid);
                CacheSynPublic.Synchronizer = new CacheSyncServiceProvider();
                var side = new CacheSynPublic();
                MethodInfo serialize = typeof(CacheSynPublic).GetMethod("SerializeData", BindingFlags.Instance | BindingFlags.NonPublic);
                // request(arg) asks the registered cache to run Keep with the single argument
                // given.
                Func<object, ParameterData> request = arg => new ParameterData(serialize.Invoke(side, new object[] { new CaltaFen.JavaLib.CacheSynchronization.WcfParameter(
                    new CaltaFen.JavaLib.CacheSynchronization.SyncMethodInfo(guid, "Keep", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod), new object[] { arg }) }));

                // A TaskDefine is accepted and kept; the Version is refused with false, so Kept
                // holds only the TaskDefine, whose Title comes back as sent.
                Assert.True(side.Synchronization(request(new TaskDefine { Title = "Budget" })));
                Assert.False(side.Synchronization(request(new Version(1, 2))));
                Assert.Equal("Budget", Assert.IsType<TaskDefine>(Assert.Single(cache.Kept)).Title);
            }
            finally
            {
                CacheSynPublic.Synchronizer = synchronizerBefore;
                notifier.SetValue(manager, notifierBefore);
            }
        }

        // 016: the session's Dao runs commands with parameters and reads them back in the same transaction.
        [Fact]
        public void DaoRunsParameterisedCommandsAndReadsThemBack()
        {
            // updated starts at 0, so its expected value of 1 can only come from the update
            // command.
            var names = new List<string>();
            object count = null;
            int updated = 0;
            InSession(ctx =>
            {
                IDao dao = ctx.Dao;
                CreateTable(dao, "create table T (ID int, NAME varchar(20))");
                foreach (var row in new[] { new object[] { 1, "one" }, new object[] { 2, "two" } })
                {
                    // The SQL writes its placeholders as :ID and :NAME, while the parameters are
                    // created as ID and NAME.
                    dao.ExecuteNonQuery("insert into T (ID, NAME) values (:ID, :NAME)",
                        dao.CreateParameter("ID", DbType.Int32, row[0]), dao.CreateParameter("NAME", DbType.String, row[1]));
                }
                // The command is disposed by its using block once the update has run.
                using (IDaCommand command = dao.CreateCommand("update T set NAME = :NAME where ID = :ID"))
                {
                    command.Parameters.Add(dao.CreateParameter("NAME", DbType.String, "deux"));
                    command.Parameters.Add(dao.CreateParameter("ID", DbType.Int32, 2));
                    // The update matches only the row with ID 2, so one row is reported.
                    updated = dao.ExecuteNonQuery(command);
                }
                // SQLite gives count(*) as a 64-bit integer; Convert.ToInt64 in the assert accepts
                // it whatever numeric type the provider returns.
                count = dao.ExecuteScalar("select count(*) from T where ID > :ID", dao.CreateParameter("ID", DbType.Int32, 0));
                // Ordered by ID, the names come back as "one" then "deux", so the update is seen
                // in the same transaction.
                using (IDataReader reader = dao.ExecuteReader("select NAME from T order by ID"))
                {
                    while (reader.Read()) names.Add((string)reader["NAME"]);
                }
            });
            Assert.Equal(1, updated);
            Assert.Equal(2L, Convert.ToInt64(count));
            Assert.Equal(new[] { "one", "deux" }, names);
        }

        // 016: closing a session's transaction on a database with no DDL helper (SQLite) runs the
        // completion handlers and reports no error.
        [Fact]
        public void DaoClosingOnSqliteRunsTheCompletionHandlers()
        {
            RolContextTests.EnsureStarted();
            var actions = new List<TransactionAction>();
            // ExecProcedure runs the work in a session and then closes its transaction;
            // Record.Exception catches anything thrown while closing instead of failing the fact
            // at once.
            Exception closing = Record.Exception(() => AppUtilx.ExecProcedure(ctx =>
            {
                ctx.Dao.ExecuteScalar("select 1");
                // The handler is attached inside the work, before the transaction closes, so the
                // close reports Commit to it exactly once.
                ctx.Dao.OnTransactionCompleted += (c, e) => actions.Add(e.TransactionAction);
            }));
            Assert.Null(closing);
            Assert.Equal(TransactionAction.Commit, Assert.Single(actions));
        }

        // 016: the catalogue queries (AreaManager, DataMultiVerDAO) take the table owner from the Dao's
        // user: the connection's User Id or Uid, in any case, trimmed, up to the next ';'.
        [Fact]
        public void DaoUserIsTheConnectionsUserId()
        {
            // DaoExtension is not public, so it is looked up by name and built by reflection from
            // a GenericDatabase over the given connection string; GetFactory throws if no provider
            // named Mono.Data.Sqlite is registered.
            Type daoType = typeof(IDao).Assembly.GetType("CaltaFen.Nep.DA.Impl.DaoExtension");
            Func<string, string> user = connection => ((IDao)Activator.CreateInstance(daoType, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { new Microsoft.Practices.EnterpriseLibrary.Data.GenericDatabase(connection, System.Data.Common.DbProviderFactories.GetFactory("Mono.Data.Sqlite")), 1L }, null)).UserId;
            // Trace: "user id= scott " matches without regard to case and is trimmed to "scott";
            // "UID=ROL" is the last part, so the value runs to the end: "ROL"; with no user key
            // the result is "", not null.
            Assert.Equal("scott", user("Data Source=orcl;user id= scott ;Password=p"));
            Assert.Equal("ROL", user("Data Source=orcl;Password=p;UID=ROL"));
            Assert.Equal("", user("Data Source=:memory:"));
        }

        // 020: data entry asks for the task's filter fields of a period and data area (SYS_FILTERFIELD).
        [Fact]
        public void FilterFieldsOfATaskPeriodComeFromTheStoredList()
        {
            // QueryFieldDefine gives a field for any asked id except 99, which counts as no field.
            IDataDefinitionsRuntimeController runtime = FakeInterface.Of<IDataDefinitionsRuntimeController>((name, args) =>
                name == "QueryFieldDefine" && (int)args[0] != 99 ? new FieldDefine { ID = (int)args[0] } : null);
            // Swap sets the factory's static DefaultInstance and returns the earlier value, which
            // finally hands back to it.
            var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IDataDefinitionsManager>((name, args) => name == "GetRuntimeController" ? runtime : null));
            IList<FieldDefine> fields = null, otherPeriod = null;
            try
            {
                InSession(ctx =>
                {
                    CreateTable(ctx.Dao, "create table SYS_FILTERFIELD (FF_TASKID int, FF_PERIOD varchar(20), FF_DATAAREA varchar(20), FF_FIELDS varchar(200))");
                    // Trace of '12,,15,x,99': 12 kept, the empty item skipped, 15 kept, x is not a
                    // number, and 99 has no field, giving 12 and 15.
                    ctx.Dao.ExecuteNonQuery("insert into SYS_FILTERFIELD (FF_TASKID, FF_PERIOD, FF_DATAAREA, FF_FIELDS) values (7, '2026', 'default', '12,,15,x,99')");
                    // A null data area reads the 'default' row; the period 2025 has no row, and
                    // the fact expects an empty list rather than null.
                    fields = new FieldFilterHelper().GetFilterFields(ctx, 7, "2026", null);
                    otherPeriod = new FieldFilterHelper().GetFilterFields(ctx, 7, "2025", null);
                });
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            }
            // the list of the default data area; ids that are empty, not numbers or no field are left out
            Assert.Equal(new[] { 12, 15 }, fields.Select(f => f.ID));
            Assert.Empty(otherPeriod);
        }

        // 020: the past-data import saves the task's period-table filter as a business config (insert,
        // then update), and the pick-up reads it back: one stored config shows the pick-up button.
        [Fact]
        public void PeriodTableFilterIsSavedAsTheTasksConfigAndReadByThePickUp()
        {
            // stored maps "ConfigKey/TaskID" to the text that the serializer delegate passed with
            // each save produces; QueryConfigByKeyInTask rebuilds a BusinessConfig<> from that
            // text through the delegate passed as its third argument.
            var stored = new Dictionary<string, string>();
            int updates = 0;
            IBusinessConfigController controller = FakeInterface.Of<IBusinessConfigController>((name, args) =>
            {
                if (name == "InsertConfig" || name == "Update")
                {
                    object config = args[0];
                    string key = (string)config.GetType().GetProperty("ConfigKey").GetValue(config) + "/" + config.GetType().GetProperty("TaskID").GetValue(config);
                    stored[key] = (string)((Delegate)args[1]).DynamicInvoke(config.GetType().GetProperty("Config").GetValue(config));
                    if (name == "Update") updates++;
                    // InsertConfig answers 1 and Update answers null; updates counts the Update
                    // calls only.
                    return name == "Update" ? null : 1;
                }
                if (name == "QueryConfigByKeyInTask")
                {
                    string text;
                    if (!stored.TryGetValue(args[0] + "/" + args[1], out text)) return null;
                    object config = Activator.CreateInstance(typeof(BusinessConfig<>).MakeGenericType(args[2].GetType().GetGenericArguments()));
                    config.GetType().GetProperty("ConfigKey").SetValue(config, args[0]);
                    config.GetType().GetProperty("TaskID").SetValue(config, args[1]);
                    config.GetType().GetProperty("Config").SetValue(config, ((Delegate)args[2]).DynamicInvoke(text));
                    return config;
                }
                return null;
            });
            var before = AttachmentUploadDownloadTests.Swap(typeof(BusinessConfigManagerFactory), "instance",
                FakeInterface.Of<IBusinessConfigControllerManager>((name, args) => name == "GetController" ? controller : null));
            try
            {
                var helper = new PeriodTableFilterHelper();
                // Nothing is stored for task 7 yet, so the pick-up button is hidden.
                Assert.False(new CivilPickUpHelper(7).IsShowPickUpButton());
                // The first save of task 7 goes through InsertConfig; with false passed, the
                // stored config reports its field filter as not enabled, yet the button now shows.
                helper.UpdateConfig(7, new Dictionary<string, List<string>> { { "2026_2025_set", new List<string> { "t1", "t2" } } }, false);
                Assert.True(helper.HasPeriodTableConfig(7));
                Assert.False(helper.IsTaskFieldFilterEnable(7));
                Assert.True(new CivilPickUpHelper(7).IsShowPickUpButton());

                // A second save of the same task goes through Update, so updates becomes 1, and
                // true passed here reads back as EnablePeriodTableFilter.
                helper.UpdateConfig(7, new Dictionary<string, List<string>> { { "2026_2025_filter", new List<string> { "t3" } } }, true);
                var config = helper.QueryConfig(7);
                Assert.Equal(1, updates);
                Assert.True(config.EnablePeriodTableFilter);
                Assert.Equal(new[] { "t3" }, Assert.Single(config.PeriodTableFilters, f => f.Key == "2026_2025_filter").Value);
                // Task 8 was never saved, so its query gives null.
                Assert.Null(helper.QueryConfig(8));
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(BusinessConfigManagerFactory), "instance", before);
            }
        }

        // 022: the designer's batch of definition operations: an insert replies with the new key, an
        // update has no reply, a form-group link adds the form to the group.
        [Fact]
        public void DefinitionBatchInsertsUpdatesAndLinksThroughTheDesignController()
        {
            // Each controller call is recorded as name(arguments), a TaskDefine shown by its
            // Title.
            var calls = new List<string>();
            IDesignTimeViewController controller = FakeInterface.Of<IDesignTimeViewController>((name, args) =>
            {
                calls.Add(name + "(" + string.Join(",", args.Select(a => a is TaskDefine ? ((TaskDefine)a).Title : Convert.ToString(a))) + ")");
                // InsertTaskDefine answers 42, the new key the insert reply must carry; every
                // other call answers null.
                return name == "InsertTaskDefine" ? 42 : null;
            });
            var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetDesignTimeViewController" ? controller : null));
            try
            {
                var paras = new DefinitionParaList();
                // formId carries the form 5 as serialized int bytes.
                paras.Add(new DefinitionParaObject { Code = "formId", Data = DefinitionTranstor<int>.GetData(5) });
                var batch = new DefinitionOpratorList();
                batch.AddOprator(new DefinitionOprator { Id = 1, OptType = DefinitionOpratorType.OptInsert, Table = DefinitionTableType.dtt_Task, ObjectData = DefinitionTranstor<TaskDefine>.GetData(new TaskDefine { Title = "Budget" }) });
                batch.AddOprator(new DefinitionOprator { Id = 2, OptType = DefinitionOpratorType.OptUpdate, Table = DefinitionTableType.dtt_Task, ObjectData = DefinitionTranstor<TaskDefine>.GetData(new TaskDefine { Title = "Plan" }) });
                // For a form-group link the group comes from ObjectId 9 and the form from formId
                // 5; the controller takes the form first: AddFormToGroup(5,9).
                batch.AddOprator(new DefinitionOprator { Id = 3, OptType = DefinitionOpratorType.OptInsert, Table = DefinitionTableType.dtt_FormGroupLink, ObjectId = 9, ParaData = DefinitionTranstor<DefinitionParaList>.GetData(paras) });

                // The batch is encoded with GetData and handed over as bytes, as the designer
                // sends it.
                var replies = DefinitionOpratorManager.NewInstance().BacthMakeDefintion(DefinitionOpratorManager.GetData(batch));

                // Only the inserts, 1 and 3, have replies; the update 2 has none, and the calls
                // run in batch order.
                Assert.Equal(new[] { 1, 3 }, replies.Select(r => r.Id));
                Assert.Equal(42, replies[0].ObjectId);
                Assert.Null(replies[0].ObjectData);
                Assert.Equal(new[] { "InsertTaskDefine(Budget)", "UpdateTaskDefine(Plan)", "AddFormToGroup(5,9)" }, calls);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
            }
        }

        // 022: a definition's bytes read back as sent; bytes that carry a type from outside the
        // definitions (here a Version in a data link's runtime info) are refused.
        [Fact]
        public void DefinitionTranstorReadsDefinitionsAndRefusesOtherTypes()
        {
            // A DataLinkDefine written with GetData and read with GetObj must come back with the
            // same region and expression.
            var link = DefinitionTranstor<DataLinkDefine>.GetObj(DefinitionTranstor<DataLinkDefine>.GetData(new DataLinkDefine { DataRegionID = 7, LinkExpression = "[A1]+[B1]" }));

            Assert.Equal(7, link.DataRegionID);
            Assert.Equal("[A1]+[B1]", link.LinkExpression);
            // GetData writes the Version in RuntimeInfo without complaint; GetObj refuses those
            // bytes with a SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => DefinitionTranstor<DataLinkDefine>.GetObj(
                DefinitionTranstor<DataLinkDefine>.GetData(new DataLinkDefine { DataRegionID = 7, RuntimeInfo = new Version(1, 2) })));
        }

        // 022: a form-group link names the group by ObjectId and the form by the first parameter;
        // a link query asks for the group's forms with or without their binary data.
        [Fact]
        public void FormGroupLinksPassFormAndGroupInTheControllersOrder()
        {
            var calls = new List<string>();
            IDesignTimeViewController controller = FakeInterface.Of<IDesignTimeViewController>((name, args) =>
            {
                // The arguments are joined as they are, so a bool prints as True or False.
                calls.Add(name + "(" + string.Join(",", args) + ")");
                // Both group queries answer one form with ID 5, which must come back serialized in
                // the reply's ReturnData.
                return name.StartsWith("GetAllForms") ? new List<FormDefine> { new FormDefine { ID = 5 } } : null;
            });
            var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetDesignTimeViewController" ? controller : null));
            try
            {
                // para encodes a single named parameter as a bool or an int, chosen by the value's
                // type; any other type fails the int cast.
                Func<string, object, byte[]> para = (code, value) =>
                {
                    var list = new DefinitionParaList();
                    list.Add(new DefinitionParaObject { Code = code, Data = value is bool ? DefinitionTranstor<bool>.GetData((bool)value) : DefinitionTranstor<int>.GetData((int)value) });
                    return DefinitionTranstor<DefinitionParaList>.GetData(list);
                };
                var manager = DefinitionOpratorManager.NewInstance();
                // A delete of the link removes form 5 from group 9, form first.
                manager.DoOprator(new DefinitionOprator { OptType = DefinitionOpratorType.OptDelete, Table = DefinitionTableType.dtt_FormGroupLink, ObjectId = 9, ParaData = para("formId", 5) });
                // The expected calls show that withoutBinaryData picks the method without binary
                // data, and that its second argument is False here because isRecursion is not
                // sent.
                var reply = manager.DoOprator(new DefinitionOprator { OptType = DefinitionOpratorType.OptQuery, Table = DefinitionTableType.dtt_FormGroupLink, ObjectId = 9, ParaData = para("withoutBinaryData", true) });
                // With isRecursion true and no withoutBinaryData, the full GetAllFormsInGroup is
                // called with True.
                manager.DoOprator(new DefinitionOprator { OptType = DefinitionOpratorType.OptQuery, Table = DefinitionTableType.dtt_FormGroupLink, ObjectId = 9, ParaData = para("isRecursion", true) });

                Assert.Equal(new[] { "RemoveFormFromGroup(5,9)", "GetAllFormsInGroupWithoutBinaryData(9,False)", "GetAllFormsInGroup(9,True)" }, calls);
                // The first query's ReturnData decodes back to a list holding the single form 5.
                Assert.Equal(5, Assert.Single(DefinitionTranstor<List<FormDefine>>.GetObj(reply.ReturnData)).ID);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
            }
        }
    }
}
