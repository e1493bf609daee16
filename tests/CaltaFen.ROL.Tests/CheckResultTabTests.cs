/*
 * Drives a check-result tab model and an entity step description against in-memory fakes. The
 * first two tests add a CheckResultShowTab to a ModelDomain and call OnLoad, once as a first load
 * and once as a postback over a provider the user has already set. The third test replaces the
 * static data-access provider and definitions manager with FakeInterface objects. It then checks
 * the text EntityStepResult builds and restores both statics in finally.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The web tab of the check result page (058) on UI.Controls' WebTab, loaded in its domain, and
    /// the chosen units the check wizard's last step describes.
    /// </summary>
    public class CheckResultTabTests
    {
        [Fact]
        public void CheckResultTabFirstLoadListsThreeViewsAndOpensTheFormulaView()
        {
            var domain = new ModelDomain("CheckResult");
            var tab = new CheckResultShowTab(CheckResultShowTab.ModelName, CaltaFen.ROL.UI.Model.Common.Model.ScopeCode.Page)
            {
                Provider = new WebTabProvider(),
                Domain = domain
            };
            // Adding the tab to the domain is what lets the last assertion find it again through
            // FindModel.
            domain.Add(tab);

            tab.OnLoad(null);

            // A first load fills the provider with three items in this order, so SelectedIndex 2
            // points at ShowFormula.
            Assert.Equal(new[] { "ShowStastic", "ShowEntity", "ShowFormula" },
                System.Array.ConvertAll(tab.Provider.Items, i => i.Name));
            Assert.Equal(2, tab.Provider.SelectedIndex);
            // The domain's AfterScript is set on a first load only; the postback test expects it
            // to stay null.
            Assert.Equal("$.m(\"CheckResultTab\").JudgeHideCtrl();", domain.AfterScript);
            Assert.Same(tab, domain.FindModel<WebTab>());
        }

        [Fact]
        public void CheckResultTabPostBackKeepsTheUsersTab()
        {
            var domain = new ModelDomain("CheckResult");
            // A single item at index 0 stands for a selection the user has already made.
            var provider = new WebTabProvider { Items = new[] { new WebTabItem("ShowEntity", "按单位显示", true) }, SelectedIndex = 0 };
            var tab = new CheckResultShowTab(CheckResultShowTab.ModelName, CaltaFen.ROL.UI.Model.Common.Model.ScopeCode.Page) { Provider = provider, IsPostBack = true, Domain = domain };
            domain.Add(tab);

            tab.OnLoad(null);

            // On postback the provider's items and index come back unchanged.
            Assert.Single(tab.Provider.Items);
            Assert.Equal(0, tab.Provider.SelectedIndex);
            Assert.Null(domain.AfterScript);
        }

        // A chosen unit that the period's rows (filtered by authority) do not hold is listed without a title.
        [Fact]
        public void CheckWizardDescribesAChosenUnitOutsideThePeriodsRowsWithoutATitle()
        {
            // The fake answers only the RowCaption getter, named as its accessor "get_RowCaption";
            // every other member returns null.
            IDataRow found = FakeInterface.Of<IDataRow>((n, a) => n == "get_RowCaption" ? "总部" : null);
            // Only key "U1" finds a row, so "U2" falls through to null and gets no caption.
            IEntityTable table = FakeInterface.Of<IEntityTable>((n, a) => n == "FindByEntityKey" ? ("U1".Equals(a[0]) ? found : null) : null);
            IEntityQuery query = FakeInterface.Of<IEntityQuery>((n, a) =>
                n == "get_MasterKeys" ? new com.miletra.expression.common.NameValueSet() : n == "ExecuteReader" ? table : null);
            IEntityViewRuntimeController views = FakeInterface.Of<IEntityViewRuntimeController>((n, a) => new EntityViewDefine());
            // Swap hands back the previous static value, which finally puts back through the same
            // call.
            var access = AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider",
                FakeInterface.Of<IDataAccessProvider>((n, a) => n == "NewEntityQuery" ? query : null));
            var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IDataDefinitionsManager>((n, a) => n == "GetEntityViewRuntimeController" ? views : null));
            try
            {
                // Only slot 2 of the step array holds data: selector 901 with units U1 and U2,
                // while slots 0 and 1 stay null.
                var steps = new[] { null, null, new StepInfo(2, new Dictionary<int, List<string>> { { 901, new List<string> { "U1", "U2" } } }) };
                var result = new EntityStepResult(steps, FakeInterface.Of<IContext>((n, a) => null), "2026Y");
                // Each unit is written as 【key】 followed by its caption, if any, and joined with
                // "、". Here U1 gives "【U1】总部" and U2 gives "【U2】".
                Assert.Equal("实体：【U1】总部、【U2】", result.ToString());
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", access);
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            }
        }
    }
}
