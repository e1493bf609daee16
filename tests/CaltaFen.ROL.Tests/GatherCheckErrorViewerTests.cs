using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.Gather.CS;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 061: the gather's check-error viewer, run the way the program runs it.
    /// </summary>
    public class GatherCheckErrorViewerTests
    {
        /// <summary>An interface whose calls go to the target, but for those the function answers (it gives Pass for the rest).</summary>
        private class Interceptor : RealProxy
        {
            internal static readonly object Pass = new object();
            private readonly object _target;
            private readonly Func<IMethodCallMessage, object> _answer;

            private Interceptor(Type type, object target, Func<IMethodCallMessage, object> answer) : base(type) { _target = target; _answer = answer; }

            public static T Of<T>(T target, Func<IMethodCallMessage, object> answer)
            {
                return (T)new Interceptor(typeof(T), target, answer).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                try
                {
                    object result = _answer(call);
                    if (result == Pass) result = ((MethodInfo)call.MethodBase).Invoke(_target, call.Args);
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
            }
        }

        /// <summary>
        /// The session's context as the gather's DAO uses it, over the one connection of the
        /// in-memory database: whether a table exists is asked on the session's connection (the
        /// data extension opens a new connection, i.e. another, empty in-memory database), and a
        /// step runs in this session (the program's step runs on its own connection).
        /// </summary>
        private static IContext OneConnection(IContext ctx)
        {
            IDao dao = Interceptor.Of(ctx.Dao, call => call.MethodName != "ExistsTable" ? Interceptor.Pass
                : Convert.ToInt64(ctx.Dao.ExecuteScalar("select count(*) from sqlite_master where type = 'table' and name = " + ctx.Dao.DatabaseParameterToken + "name",
                    ctx.Dao.CreateParameter("name", System.Data.DbType.String, call.Args[0]))) > 0);
            IContext oneConnection = null;
            IStepByStepWorker steps = Interceptor.Of<IStepByStepWorker>(null, call =>
                ((Delegate)call.Args[0]).DynamicInvoke(new object[] { oneConnection }.Concat(call.Args.Skip(1)).ToArray()));
            oneConnection = Interceptor.Of(ctx, call => call.MethodName == "get_Dao" ? dao : call.MethodName == "ForStepByStep" ? steps : Interceptor.Pass);
            return oneConnection;
        }

        /// <summary>
        /// 061: a check job's errors are stored through GatherCheckManager.AddCheckErrorItem
        /// (GatherCheckDao over the session's Dao); the error viewer's model (CheckErrorViewModel,
        /// action GetCheckError, asked by 046's CheckErrorViewCtrl with 10 a page) gives 15 errors
        /// as 2 pages, and page 2 holds the 5 errors that page 1 does not show.
        /// </summary>
        [Fact]
        public void CheckErrorViewer_FifteenErrorsAtTenAPage_GiveTwoPages_AndPageTwoHoldsTheFiveNotOnPageOne()
        {
            RolContextTests.EnsureStarted();
            List<CheckErrorItem> stored = Enumerable.Range(1, 15)
                .Select(i => new CheckErrorItem { EntityRowKey = "E" + i.ToString("00"), EntityTitle = "unit " + i, FormId = 3, FormTitle = "form", PeriodString = "2026-11" })
                .ToList();
            var pages = new List<CheckErrorViewModel.PageInfo>();
            var shown = new List<List<CheckErrorItem>>();
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(session =>
            {
                IContext ctx = OneConnection(session);
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_GATHERERROR (gc_TaskId INTEGER, gc_Type INTEGER, gc_Order TEXT, gc_Value TEXT, gc_ExtInfo TEXT)");
                typeof(CheckErrorViewModel).Assembly.GetType("CaltaFen.ROL.Gather.GatherCheckManager")
                    .GetMethod("AddCheckErrorItem").Invoke(null, new object[] { ctx, 4, stored });
                foreach (int page in new[] { 1, 2 })
                {
                    // As the engine does: the model gets the request's context and provider values, then the action.
                    var model = new CheckErrorViewModel();
                    typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Context").SetValue(model, ctx);
                    var pageInfo = new CheckErrorViewModel.PageInfo { PageSize = 10, CurPage = page };
                    model.Provider[CheckErrorViewModel.ProviderConst.GatherTaskId] = "4";
                    model.Provider[CheckErrorViewModel.ProviderConst.PageInfo] = pageInfo;
                    model.Action(CheckErrorViewModel.ModelConst.ActionGetCheckError);
                    pages.Add(pageInfo);
                    shown.Add((List<CheckErrorItem>)model.Provider[CheckErrorViewModel.ProviderConst.CheckErrors]);
                }
            });
            Assert.Equal(2, pages[1].PageCount);
            Assert.Equal(10, shown[0].Count);
            Assert.Equal(5, shown[1].Count);
            Assert.Equal(stored.Select(e => e.EntityRowKey).OrderBy(k => k),
                shown[0].Concat(shown[1]).Select(e => e.EntityRowKey).OrderBy(k => k));
        }

        /// <summary>
        /// 061: the node check's statement on MySQL (CheckSqlGeneraterMysql, read by GatherExecuter
        /// as P_ = the parent's own value, C_ = its children's sum): parent P holds 5 while its
        /// children hold 3 and 4, and parent Q holds no row while its child holds 2; each parent
        /// comes back once, with its own value as P_ and the children's sum as C_.
        /// </summary>
        [Fact]
        public void NodeCheckOnMySql_ParentFiveChildrenSeven_AndParentWithoutRow_ComeBackOnce_OwnValueAsParent()
        {
            RolContextTests.EnsureStarted();
            Assembly gather = typeof(GatherAssistantTable).Assembly;
            object table = Activator.CreateInstance(gather.GetType("CaltaFen.ROL.Gather.GatherTableInfo"), true);
            Action<string, object> set = (name, value) => table.GetType().GetField(name).SetValue(table, value);
            set("BizField", new CaltaFen.ROL.Definitions.FieldDefine { FieldName = "DWDM" });
            set("GatherFields", new List<CaltaFen.ROL.Definitions.FieldDefine> { new CaltaFen.ROL.Definitions.FieldDefine { FieldName = "AMT", GatherType = CaltaFen.ROL.Definitions.FieldGatherType.SumFieldValue } });
            set("SrcTableName", "SRC");
            object generater = Activator.CreateInstance(gather.GetType("CaltaFen.ROL.Gather.CheckSqlGeneraterMysql"), true);
            generater.GetType().GetProperty("MaxsFieldSupport").SetValue(generater, 450);
            var assTable = new GatherAssistantTable { Table = "TMP_GATHER_T", MaxLevel = 1 };
            string sql = ((string[])generater.GetType().GetMethod("BuildFloatClassifySql").Invoke(generater, new[] { table, assTable, null }))[0];
            var rows = new List<string>();
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SRC (DWDM TEXT, AMT INTEGER)");
                ctx.Dao.ExecuteNonQuery("create\ntable TMP_GATHER_T (GT_ID TEXT, GT_PID TEXT, GT_LEVEL INTEGER)");
                ctx.Dao.ExecuteNonQuery("insert into SRC values ('P', 5), ('A', 3), ('B', 4), ('C', 2)");
                ctx.Dao.ExecuteNonQuery("insert into TMP_GATHER_T values ('A', 'P', 1), ('B', 'P', 1), ('C', 'Q', 1)");
                using (var reader = ctx.Dao.ExecuteReader(sql))
                    while (reader.Read())
                        rows.Add(reader["DWDM"] + " " + reader["P_AMT"] + " " + reader["C_AMT"]);
            });
            Assert.Equal(new[] { "P 5 7", "Q 0 2" }, rows.OrderBy(r => r).ToArray());
        }

        /// <summary>
        /// 061: the gather's IN list without the excepted value, on each database's generator: a
        /// list holding nothing else, or nothing at all, gives no list (null).
        /// </summary>
        [Fact]
        public void GatherInListWithoutTheExceptedValue_IsNullWhenNothingElseIsListed()
        {
            var field = new CaltaFen.ROL.Definitions.FieldDefine { Type = CaltaFen.ROL.Definitions.FieldType.Int };
            foreach (string name in new[] { "SqlGeneraterBaseMysql", "SqlGeneraterBase", "SqlGeneraterBaseOld" })
            {
                MethodInfo list = typeof(GatherAssistantTable).Assembly.GetType("CaltaFen.ROL.Gather." + name).GetMethod("GetFieldValueSqlStr",
                    new[] { typeof(CaltaFen.ROL.Definitions.FieldDefine), typeof(IList<string>), typeof(string) });
                Assert.Equal(" 2", list.Invoke(null, new object[] { field, new List<string> { "1", "2" }, "1" }));
                Assert.Null(list.Invoke(null, new object[] { field, new List<string> { "1" }, "1" }));
                Assert.Null(list.Invoke(null, new object[] { field, new List<string>(), "1" }));
            }
        }
    }
}
