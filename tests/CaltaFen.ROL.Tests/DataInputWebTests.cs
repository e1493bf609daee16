using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal;
using CaltaFen.ROL.UI.DataInput.CardInput;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Toolbar;
using CaltaFen.ROL.UI.Model;
using com.miletra.expression.executors;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 091's card input page as the browser first opens it: the card toolbar hands the client its
    /// ten buttons (new, delete, cancel, save, refresh, first/previous/next/last card, close),
    /// each visible and clickable.
    /// </summary>
    public class DataInputWebTests
    {
        [Fact]
        public void CardToolbarHandsItsButtonsToTheClientOnTheFirstRequest()
        {
            var domain = new ModelDomain("CardInput");
            var toolbar = (CardInputToolbarModel)domain.CreateModel(typeof(CardInputToolbarModel));
            toolbar.OnLoad(null);

            var provider = toolbar.Provider;
            Assert.Equal(
                new[] { "ItemAppend", "ItemDelete", "ItemCancel", "ItemSave", "ItemRefresh",
                        "ItemMoveToFirst", "ItemMoveToPrev", "ItemMoveToNext", "ItemMoveToLast", "ItemClose" },
                provider.Items.Select(i => i.Name).ToArray());
            Assert.Equal("保存", provider.Items.Single(i => i.Name == "ItemSave").Title);
            Assert.Equal("Icon_Save", provider.Items.Single(i => i.Name == "ItemSave").ImageCssClass);
            Assert.All(provider.Items, i => Assert.Equal(new[] { true, true }, provider.ItemStates[i.Name]));
        }

        /// <summary>
        /// The web data-entry studio's tool bar as the plug-ins use it (IPFSToolBar): a tool item's
        /// click, sent by the client as the tool bar's command, runs the handler the plug-in gave;
        /// a state set as (visible, enable) reaches the client as visible, enabled.
        /// </summary>
        [Fact]
        public void StudioToolItemsRunTheirPluginsHandlerOnTheClientsClick()
        {
            var domain = new ModelDomain("DataInput");
            var toolbar = (ToolbarBase)domain.CreateModel(typeof(ToolbarBase));
            IPFSToolBar studioToolBar = toolbar;
            string clicked = null;
            studioToolBar.AddItem(new ToolItem { Name = "PrintPlugin_Print", Title = "打印", CanClick = true }, name => clicked = name);
            studioToolBar.AddItem(new ToolItem { Name = "FmlPlugin_Audit", Title = "审核", CanClick = true }, name => clicked = "audit");
            studioToolBar.UpdateItemState("FmlPlugin_Audit", true, false);
            studioToolBar.Update();

            var provider = toolbar.Provider;
            Assert.Equal(new[] { true, false }, provider.ItemStates["FmlPlugin_Audit"]);
            provider.ClickedItem = "PrintPlugin_Print";
            toolbar.Command();
            Assert.Equal("PrintPlugin_Print", clicked);
        }

        /// <summary>
        /// The data-entry module's parameters: the default entity group and view, by their
        /// published names, find their definitions (each listing the task's groups or views).
        /// </summary>
        [Fact]
        public void DataInputModuleDefinesTheDefaultEntityGroupAndViewParameters()
        {
            var type = new DataInputParamType();
            Assert.IsType<DefaultEntityGroupParam>(type.FineParaDefine(DataInputParamType.ParamName_DefaultEntityGroup));
            Assert.IsType<DefaultEntityViewParam>(type.FineParaDefine(DataInputParamType.ParamName_DefaultEntityView));
        }

        /// <summary>A task whose one master entity is the unit view 4.</summary>
        private class UnitTask : TaskDefine
        {
            public UnitTask() { _MasterEntitiesID = new[] { 4 }; }
        }

        /// <summary>
        /// A form's embedded analysis (its units: the unit itself) runs on the unit it was prepared
        /// for; asked to run on a range of units, it does not run on its own units instead, but
        /// refuses, as the form does not let the units be chosen.
        /// </summary>
        [Fact]
        public void EmbeddedAnalysisGivenAUnitRangeDoesNotRunOnItsOwnUnits()
        {
            IRunTimeViewController views = FakeInterface.Of<IRunTimeViewController>((name, args) =>
                name == "QueryTaskDefine" ? new UnitTask { ID = 900 }
                : name == "QueryFormById" ? new FormDefine { ID = 12, AnalData = Encoding.Default.GetBytes("UnitFindMode=Self") } : (object)null);
            IEntityViewRuntimeController entityViews = FakeInterface.Of<IEntityViewRuntimeController>((name, args) => new EntityViewDefine { ID = 4 });
            Dictionary<int, IList> ran = null;
            IAnalRunner inner = FakeInterface.Of<IAnalRunner>((name, args) =>
            {
                if (name == "Execute") ran = (Dictionary<int, IList>)args[2];
                return null;
            });
            ISimpleAccess simple = FakeInterface.Of<ISimpleAccess>((name, args) => name == "GetMasterDimensionName" ? "DWDM" : null);
            var viewsBefore = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((n, a) => views));
            var defsBefore = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IDataDefinitionsManager>((n, a) => n == "GetEntityViewRuntimeController" ? entityViews : null));
            var accessBefore = AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider",
                FakeInterface.Of<IDataAccessProvider>((n, a) => n == "NewAnalRunner" ? inner : n == "NewSimpleAccess" ? simple : (object)null));
            try
            {
                var runner = new EmbeddedAnalRunner();
                runner.Prepare(FakeInterface.Of<CaltaFen.Nep.IContext>((n, a) => null), 900, "2026Y", "", "U1", 12);
                runner.Execute("嵌入式分析");
                Assert.Equal(new[] { "U1" }, ran[4]);

                ran = null;
                var refused = Assert.Throws<ExecuteException>(() => runner.Execute("嵌入式分析", new[] { "U2", "U3" }));
                Assert.Equal("分析失败：单位不允许自行指定。", refused.Message);
                Assert.Null(ran);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", viewsBefore);
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defsBefore);
                AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", accessBefore);
            }
        }
    }
}
