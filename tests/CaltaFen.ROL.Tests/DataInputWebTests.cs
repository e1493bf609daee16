using System.Linq;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.CardInput;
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

            var provider = (IWebToolbarProvider)toolbar.Provider;
            Assert.Equal(
                new[] { "ItemAppend", "ItemDelete", "ItemCancel", "ItemSave", "ItemRefresh",
                        "ItemMoveToFirst", "ItemMoveToPrev", "ItemMoveToNext", "ItemMoveToLast", "ItemClose" },
                provider.Items.Select(i => i.Name).ToArray());
            Assert.Equal("保存", provider.Items.Single(i => i.Name == "ItemSave").Title);
            Assert.Equal("Icon_Save", provider.Items.Single(i => i.Name == "ItemSave").ImageCssClass);
            Assert.All(provider.Items, i => Assert.Equal(new[] { true, true }, provider.ItemStates[i.Name]));
        }
    }
}
