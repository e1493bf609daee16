using System.Linq;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.CardInput;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Toolbar;
using CaltaFen.ROL.UI.Model;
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
    }
}
