using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Client.EvaluateValue;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.CS.Gache.Tree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Jobs of parts 023 (BM business service clients), 024 (shared BM settings), 025 (the
    /// parameter access factory), 026 (the calculation progress log), 028 (the client caches
    /// behind CacheMgr), 032 (the evaluation-unit editor) and 039 (the cache classes).
    /// </summary>
    public class BusinessSettingsAndClientCacheTests
    {
        /// <summary>
        /// 045 FormulaBuilder.CheckFormula: the login URL and web-service mode go into the shared
        /// BM settings (024), the factory (025) hands out the web-service manager, whose enum
        /// controller (023) sends the expression to BMBusinessService and returns its answer.
        /// </summary>
        [Fact]
        public async Task FormulaSyntaxCheckGoesToTheBusinessServiceAtTheLoginUrl()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/rol";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix + "/");
            listener.Start();
            BMVariable info = LocalFactory.GetInfoVariable();
            ParamAccessType typeBefore = info.CurParamType;
            string urlBefore = info.CurUrl;
            try
            {
                Task<List<string>> served = ClientCfsTests.Serve(listener,
                    "<SyntaxCheckResponse xmlns=\"http://tempuri.org/\"><SyntaxCheckResult>未知指标 A9</SyntaxCheckResult></SyntaxCheckResponse>");

                info.CurParamType = ParamAccessType.WebService;
                info.CurUrl = prefix;
                ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.WebService;
                string answer = ParamAccessFactory.NewInstance().GetEnumDataDesignController()
                    .SyntaxCheck(CheckExprType.et_Check, 7, 5, "A9>0", "");

                Assert.Equal("未知指标 A9", answer);
                string request = (await served).Single();
                Assert.StartsWith("/rol/webservice/BMBusinessService.asmx|\"http://tempuri.org/SyntaxCheck\"|", request);
                Assert.Contains("<exprType>et_Check</exprType><taskId>7</taskId><formId>5</formId><mainExpression>A9&gt;0</mainExpression>", request);
            }
            finally
            {
                listener.Stop();
                info.CurParamType = typeBefore;
                info.CurUrl = urlBefore;
            }
        }

        /// <summary>
        /// 025: the manager follows the current access type (metadata or web service) and one
        /// manager is kept while its access type still matches.
        /// </summary>
        [Fact]
        public void ParamAccessFactoryPicksTheManagerOfTheAccessTypeAndKeepsIt()
        {
            BMVariable info = LocalFactory.GetInfoVariable();
            ParamAccessType before = info.CurParamType;
            try
            {
                info.CurParamType = ParamAccessType.METADATABASE;
                IParamAccessManager md = ParamAccessFactory.NewInstance();
                md.Accesstype = ParamAccessType.METADATABASE;
                Assert.IsType<MdParamAccessManager>(md);
                Assert.Same(md, ParamAccessFactory.NewInstance());

                info.CurParamType = ParamAccessType.WebService;
                Assert.IsType<WsParamAccessManager>(ParamAccessFactory.NewInstance());

                // the client caches (028) and the formula builder (045) ask these types for runtime
                // controllers, which only the metadata manager gives
                foreach (var runtime in new[] { ParamAccessType.Runtime, ParamAccessType.Database, ParamAccessType.Local, ParamAccessType.SERVICE, ParamAccessType.WebAccess })
                {
                    info.CurParamType = runtime;
                    ParamAccessFactory.NewInstance().Accesstype = runtime;
                    Assert.IsType<MdParamAccessManager>(ParamAccessFactory.NewInstance());
                }
            }
            finally
            {
                info.CurParamType = before;
            }
        }

        /// <summary>
        /// 028 CacheMgr.RuntimeDataController, the client's data-definition cache (036 query,
        /// 041 data entry): created after logout, it loads the group tree and the tables once,
        /// finds a table by code and a field by code in it from one load of that table's fields;
        /// a table whose group is not loaded is not found.
        /// </summary>
        [Fact]
        public void ClientDataDefinitionCacheLoadsTablesOnceAndFieldsPerTable()
        {
            var calls = new List<string>();
            IDataDefinitionsRuntimeController source = FakeInterface.Of<IDataDefinitionsRuntimeController>((name, args) =>
            {
                calls.Add(name);
                switch (name)
                {
                    case "QueryAllFieldGroups": return new List<FieldGroup> { new FieldGroup { ID = 1, ParentID = 0, Title = "资产" } };
                    case "GetAllTableDefine": return new List<TableDefine>
                    {
                        new TableDefine { ID = 10, Code = "T1", OwnerGroupID = 1 },
                        new TableDefine { ID = 20, Code = "T2", OwnerGroupID = 9 }
                    };
                    case "GetAllFieldsInTable": return (int)args[0] == 10
                        ? new List<FieldDefine> { new FieldDefine { ID = 11, Code = "F1", OwnerTableID = 10 }, new FieldDefine { ID = 12, Code = "F2", OwnerTableID = 10 } }
                        : new List<FieldDefine>();
                }
                return null;
            });
            BMVariable info = LocalFactory.GetInfoVariable();
            ParamAccessType before = info.CurParamType;
            IParamAccessManager manager = FakeInterface.Of<IParamAccessManager>((name, args) =>
                name == "get_Accesstype" ? info.CurParamType : name == "GetDataDefinitionsRunTimeController" ? source : null);
            CacheMgr.ClearCache();
            var managerBefore = AttachmentUploadDownloadTests.Swap(typeof(ParamAccessFactory), "_paraAccess", manager);
            try
            {
                IDataDefinitionsRuntimeController cache = CacheMgr.RuntimeDataController;

                Assert.Equal(10, cache.QueryTableDefineByCode("T1").ID);
                Assert.Equal(12, cache.QueryFieldByCodeInTable("F2", 10).ID);
                Assert.Equal(11, cache.QueryFieldByCodeInTable("F1", 10).ID);
                Assert.Null(cache.QueryTableDefineByCode("T2"));
                Assert.Equal(new[] { "QueryAllFieldGroups", "GetAllTableDefine", "GetAllFieldsInTable" }, calls);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ParamAccessFactory), "_paraAccess", managerBefore);
                info.CurParamType = before;
                CacheMgr.ClearCache();
            }
        }

        /// <summary>Stands for the server model behind 032 UnitEdit (ModelTUpdate, not in the tree).</summary>
        public class ModelTUpdate : CaltaFen.ROL.UI.Core.Model
        {
            public static string Received;

            public override void Action(string name)
            {
                Received = name + "|" + Provider["EuconfigId"] + "|" + Provider["Uniteunit"] + "|" + Provider["Evaluateunit"] + "|" + Provider["Unevaluateunit"];
                Provider["Info"] = "";
            }
        }

        /// <summary>
        /// 032 UnitEdit, the evaluation-unit editor: submit in "Update" mode sends the three chosen
        /// units with the configuration id to its model as ModelNUpdate.Update, takes the
        /// model's answer back and marks itself changed.
        /// </summary>
        [Fact]
        public void UnitEditorSubmitsTheThreeUnitsToItsModel()
        {
            bool changed = false;
            ModelTUpdate.Received = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(null, false))
                using (var edit = new UnitEdit { EuconfigId = "3", SelectAction = "Update", Info = "旧消息" })
                {
                    Set(edit, "textBoxMasterUnit", "01|集团");
                    Set(edit, "textBoxEvaluateUnit", "0101|子公司");
                    Set(edit, "textBoxNotInUnit", "0102|分公司");
                    edit.Controls.OfType<Button>().Single(b => b.Name == "buttonOK").PerformClick();
                    changed = edit.Changed && edit.Info == "";
                }
            });

            Assert.Equal("Update|3|01|集团|0101|子公司|0102|分公司", ModelTUpdate.Received);
            Assert.True(changed);
        }

        private static void Set(Control owner, string box, string text)
        {
            ((TextBox)owner.GetType().GetField(box, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).Text = text;
        }

        /// <summary>Stands for the server's period cache model (ModelTPeriodCache, not in the tree).</summary>
        public class ModelTPeriodCache : CaltaFen.ROL.UI.Core.Model
        {
            public override void Action(string name)
            {
                if (name == "GetAllEntityViewIds") Provider["Periods"] = new[] { new[] { "7", "12", "30" }, new[] { "8", "13", "31" } };
                if (name == "GetPeriodByTask") Provider["Periods"] = new[] { new[] { "task " + Provider["TaskId"], "2026-12" } };
            }
        }

        /// <summary>
        /// 028 CacheMgr.PeriodCache as 032 UnitEdit reads it: the period cache's control asks its
        /// model (ModelNPeriodCache) through UIEngine for the task-to-view table and for a task's
        /// periods, and the answers come back through the control's bindings.
        /// </summary>
        [Fact]
        public void ClientPeriodCacheAsksItsModelThroughTheEngine()
        {
            int entityView = 0;
            string[][] periods = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                try
                {
                    using (new UIEngine(null, false))
                    {
                        CacheMgr.ClearCache();
                        entityView = CacheMgr.PeriodCache.GetEntityViewIdOfEntity(8);
                        periods = CacheMgr.PeriodCache.GetPeriodByTaskId(7);
                    }
                }
                finally { CacheMgr.ClearCache(); }
            });

            Assert.Equal(13, entityView);
            Assert.Equal("task 7", periods.Single()[0]);
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// 026 as 029 CompletedCalc uses it: each calculation message is logged with its kind's
        /// prefix and moves the bar by its step; Clear starts a new run.
        /// </summary>
        [Fact]
        public void ProgressLogPrefixesEachMessageAndAdvancesTheBar()
        {
            using (var bar = new RoCfsProgressBar { ProgressMin = 0, ProgressMax = 100 })
            {
                RichTextBox log = Find<RichTextBox>(bar);
                ProgressBar progress = Find<ProgressBar>(bar);

                bar.AddMsg(MessageType.Message, "开始计算", 10);
                bar.AddMsg(MessageType.Error, "服务连接失败", 30);
                bar.AddMsg(MessageType.None, "完成", 0);

                Assert.Equal(new[] { "【信息】:开始计算", "【错误】:服务连接失败", "完成", "" }, log.Text.Replace("\r", "").Split('\n'));
                Assert.Equal(40, progress.Value);

                bar.Clear();
                Assert.Equal("", log.Text);
                Assert.Equal(0, progress.Value);
            }
        }

        /// <summary>026: the range stays non-empty whichever bound is set past the other.</summary>
        [Fact]
        public void ProgressRangeKeepsMinimumBelowMaximum()
        {
            using (var bar = new RoCfsProgressBar { ProgressMin = 0, ProgressMax = 100 })
            {
                bar.ProgressMin = 150;
                Assert.Equal(99, bar.ProgressMin);
                bar.ProgressMax = 50;
                Assert.Equal(100, bar.ProgressMax);
            }
        }

        /// <summary>
        /// 039 PeriodCacheImpl as 028 CacheMgr.PeriodCache serves 032 UnitEdit: the task's entity
        /// and period views come from one load of the id table, the names from one load of the
        /// name table, the task's periods are asked once, and CacheCenter's clear-all (on logout)
        /// makes the next read ask again.
        /// </summary>
        [Fact]
        public void PeriodCacheLoadsEachTableOnceUntilTheCachesAreCleared()
        {
            var calls = new List<string>();
            var periods = new[] { new[] { "2026", "12" } };
            IPeriodDataProvider provider = FakeInterface.Of<IPeriodDataProvider>((name, args) =>
            {
                calls.Add(name);
                switch (name)
                {
                    case "GetAllEntityViewIds": return new[] { new[] { "7", "12", "30" }, new[] { "8", "13", "31" } };
                    case "GetAllDimensionNames": return new Dictionary<int, string> { { 12, "单位" }, { 30, "期间" }, { 31, "月份" } };
                    case "GetPeriodsByTaskId": return (int)args[0] == 7 ? periods : null;
                }
                return null;
            });
            CacheCenter.UnRegCache("Period");
            try
            {
                var cache = new PeriodCacheImpl();
                cache.SetDataProvider(provider);

                Assert.Equal(12, cache.GetEntityViewIdOfEntity(7));
                Assert.Equal(31, cache.GetEntityViewIdOfPeriod(8));
                Assert.Equal("单位", cache.GetDimensionNameOfEntity(7));
                Assert.Equal("期间", cache.GetDimensionNameOfPeriod(7));
                Assert.Same(periods, cache.GetPeriodByTaskId(7));
                Assert.Same(periods, cache.GetPeriodByTaskId(7));
                Assert.Equal(new[] { "GetAllEntityViewIds", "GetAllDimensionNames", "GetPeriodsByTaskId" }, calls);

                CacheCenter.ClearAllCache();
                Assert.Same(periods, cache.GetPeriodByTaskId(7));
                Assert.Equal(2, calls.Count(c => c == "GetPeriodsByTaskId"));
            }
            finally
            {
                CacheCenter.UnRegCache("Period");
            }
        }

        /// <summary>
        /// 039 EntityCacheDefaultImpl.InserChildItem, as 044 EditEntityTree adds a unit: a key that
        /// the provider does not return yet gets a new item under its parent, on the parent's path.
        /// </summary>
        [Fact]
        public void EntityCacheInsertsAChildThatTheProviderDoesNotReturnYet()
        {
            var root = new CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem("BBLX_0", "R", new string[0], "总部", 0) { RowKeyData = "R|7" };
            IEntityDataProvider provider = FakeInterface.Of<IEntityDataProvider>((name, args) =>
            {
                switch (name)
                {
                    case "GetChildItems": return new List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem> { root };
                    case "QueryEntityByEntityKeys": return new List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem>();
                }
                return null;
            });
            var cache = new EntityCacheDefaultImpl();
            cache.SetDataProvider(provider);
            cache.Reset(7, 1, "", Guid.NewGuid().ToString("N"));
            try
            {
                cache.GetRootItems();
                var added = cache.InserChildItem("R", "分部", "B", "1");

                Assert.Equal("BBLX_1", added.EntityCss);
                Assert.Equal("B|7", added.RowKeyData);
                Assert.Equal(new[] { "R" }, cache.QueryPathByEntityKey("B"));
            }
            finally
            {
                cache.ClearCache();
            }
        }

        /// <summary>
        /// 039 EntityCacheDefaultImpl.ClearCache(view): clearing another view's tree keeps the
        /// current one, whose roots are still read from the cache.
        /// </summary>
        [Fact]
        public void EntityCacheClearingAnotherViewKeepsTheCurrentTree()
        {
            int loads = 0;
            IEntityDataProvider provider = FakeInterface.Of<IEntityDataProvider>((name, args) =>
            {
                if (name == "GetChildItems")
                {
                    loads++;
                    return new List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem> { new CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem("BBLX_0", "R", new string[0], "总部", 0) };
                }
                return null;
            });
            var cache = new EntityCacheDefaultImpl();
            cache.SetDataProvider(provider);
            string area = Guid.NewGuid().ToString("N");
            try
            {
                cache.Reset(7, 1, "", area);
                cache.GetRootItems();
                cache.Reset(8, 1, "", area);
                cache.GetRootItems();
                cache.ClearCache("7");

                Assert.Equal(new[] { "R" }, cache.GetRootItems().Select(i => i.EntityKeyData).ToArray());
                Assert.Equal(2, loads);
            }
            finally
            {
                cache.ClearCache();
            }
        }

        /// <summary>
        /// 039 EntityCacheDefaultImpl.UpdateChildItem, as 044 EditEntityTree moves a unit: a root
        /// given a parent leaves the roots and takes the parent's path.
        /// </summary>
        [Fact]
        public void EntityCacheMovesARootUnderAParent()
        {
            IEntityDataProvider provider = FakeInterface.Of<IEntityDataProvider>((name, args) =>
            {
                if (name == "GetChildItems")
                {
                    return new List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem>
                    {
                        new CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem("BBLX_0", "R", new string[0], "总部", 0),
                        new CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem("BBLX_0", "S", new string[0], "分部", 0)
                    };
                }
                return null;
            });
            var cache = new EntityCacheDefaultImpl();
            cache.SetDataProvider(provider);
            cache.Reset(7, 1, "", Guid.NewGuid().ToString("N"));
            try
            {
                cache.GetRootItems();
                cache.UpdateChildItem("S", "R", "分部", "S", "1");

                Assert.Equal(new[] { "R" }, cache.QueryPathByEntityKey("S"));
                Assert.Equal(new[] { "R" }, cache.GetRootItems().Select(i => i.EntityKeyData).ToArray());
            }
            finally
            {
                cache.ClearCache();
            }
        }

        /// <summary>
        /// 039 CacheTreeItemBase.RemoveItem, as 039 EntityCacheDefaultImpl deletes a unit with its
        /// children: the descendants leave the tree's lookups, and come back with a node moved back in.
        /// </summary>
        [Fact]
        public void CacheTreeRemovingANodeDropsItsDescendantsFromTheLookups()
        {
            var tree = new CacheTree();
            var root = new CacheTreeItemBase(tree) { Key = "R", Value = "总部" };
            tree.AddRootItem(root);
            var unit = root.AddChild("A", "分部");
            unit.AddChild("B", "科室");

            root.RemoveItem(unit);
            Assert.Null(tree.FindSingChildByKey("B"));
            Assert.Empty(tree.FindChildByValue("科室", true));

            root.AddChildItem(unit);
            Assert.Equal("科室", tree.FindSingChildByKey("B").Value);
        }

        /// <summary>
        /// 039 CacheList, under every parameter cache: the first item of a key wins, lookups and
        /// the ordered list agree after a removal.
        /// </summary>
        [Fact]
        public void CacheListKeepsTheFirstItemOfAKeyAndRemovesFromBothViews()
        {
            var list = new CacheList();
            list.AddRange(new[]
            {
                new CacheItemBase { Key = "1", Value = "a" },
                new CacheItemBase { Key = "2", Value = "b" },
                new CacheItemBase { Key = "1", Value = "c" },
                new CacheItemBase { Key = "3", Value = "d" }
            });
            Assert.Equal("a", list.FindCacheItemBy("1").Value);

            list.RemoveByKey("2");
            Assert.Null(list.FindCacheItemBy("2"));
            Assert.Equal(new[] { "a", "d" }, list.GetCacheList().Select(i => i.Value).ToArray());
        }
    }
}
