/*
 * Builds a CheckResultShowTab inside a ModelDomain, calls OnLoad and checks what the tab leaves in
 * its WebTabProvider and in the domain. On first load the tab fills three items, selects the third
 * (index 2) and sets the domain's AfterScript. On postback it keeps the items and selection it was
 * given and sets no script.
 */
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The web tab of the check result page (058) on UI.Controls' WebTab, loaded in its domain.
    /// </summary>
    public class CheckResultTabTests
    {
        [Fact]
        public void CheckResultTabFirstLoadListsThreeViewsAndOpensTheFormulaView()
        {
            var domain = new ModelDomain("CheckResult");
            // Provider and Domain are set, and the tab is added to the domain, before OnLoad, so
            // FindModel<WebTab> at the end returns this same instance.
            var tab = new CheckResultShowTab(CheckResultShowTab.ModelName, CaltaFen.ROL.UI.Model.Common.Model.ScopeCode.Page)
            {
                Provider = new WebTabProvider(),
                Domain = domain
            };
            domain.Add(tab);

            tab.OnLoad(null);

            Assert.Equal(new[] { "ShowStastic", "ShowEntity", "ShowFormula" },
                System.Array.ConvertAll(tab.Provider.Items, i => i.Name));
            Assert.Equal(2, tab.Provider.SelectedIndex);
            Assert.Equal("$.m(\"CheckResultTab\").JudgeHideCtrl();", domain.AfterScript);
            Assert.Same(tab, domain.FindModel<WebTab>());
        }

        [Fact]
        public void CheckResultTabPostBackKeepsTheUsersTab()
        {
            var domain = new ModelDomain("CheckResult");
            // One item selected at index 0 stands for the user's earlier choice, and with
            // IsPostBack true OnLoad must leave both alone.
            var provider = new WebTabProvider { Items = new[] { new WebTabItem("ShowEntity", "按单位显示", true) }, SelectedIndex = 0 };
            var tab = new CheckResultShowTab(CheckResultShowTab.ModelName, CaltaFen.ROL.UI.Model.Common.Model.ScopeCode.Page) { Provider = provider, IsPostBack = true, Domain = domain };
            domain.Add(tab);

            tab.OnLoad(null);

            Assert.Single(tab.Provider.Items);
            Assert.Equal(0, tab.Provider.SelectedIndex);
            Assert.Null(domain.AfterScript);
        }
    }
}
