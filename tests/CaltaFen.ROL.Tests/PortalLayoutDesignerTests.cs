using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The portal index layout designer (094): the layout type chosen tells the add-scheme form whether it edits or adds;
    /// the window property form shows a window's hide flag.
    /// </summary>
    public class PortalLayoutDesignerTests
    {
        [Fact]
        public void ChoosingALayoutTypeTellsTheAddSchemeFormWhetherItEditsOrAdds()
        {
            var domain = new ModelDomain("IndexLayoutDesign");
            var form = domain.CreateModel(typeof(AddLayoutSchemeFormModel));
            form.Name = "AddLayoutSchemeForm";
            var types = (LayoutTypeModel)domain.CreateModel(typeof(LayoutTypeModel));
            var provider = domain.GetProvider<AddLayoutSchemeFormProvider>("AddLayoutSchemeForm");

            // Nothing selected: the form is left as it is.
            types.Provider.SelectedItems = new WebListItem[0];
            types.Select();
            Assert.False(provider.IsModify);

            // The flag set before the choice is used once, then dropped.
            types.Provider.SelectedItems = new[] { new WebListItem("1", "1") };
            domain.UserState["TypeIsModify"] = false;
            types.Select();
            Assert.False(provider.IsModify);
            Assert.False(domain.UserState.ContainsKey("TypeIsModify"));

            // Without a flag the choice edits.
            types.Select();
            Assert.True(provider.IsModify);
        }

        [Fact]
        public void TheWindowPropertyFormTicksHideOnlyForAHiddenWindow()
        {
            var domain = new ModelDomain("IndexLayoutDesign");
            var form = (WindowPropertyFormModel)domain.CreateModel(typeof(WindowPropertyFormModel));
            var layout = new LayoutSchemeProperty { IsShow = true };
            domain.UserState["LayoutschemeParam"] = new LayoutSchemeWindowProperty { LayoutProperty = layout };

            form.OnLoad(null);
            Assert.False(form.Provider.ChkIsHide);

            layout.IsShow = false;
            form.OnLoad(null);
            Assert.True(form.Provider.ChkIsHide);
        }
    }
}
