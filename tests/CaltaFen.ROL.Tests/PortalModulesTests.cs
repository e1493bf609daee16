using com.miletra.authority.impl;
using Portal.API;
using Portal.API.Authority;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 102's portal authority registration (PortalResourceCatagaryRegister) as the authority
    /// integration runs it at start, in the one-administrator mode: the portal tabs and modules
    /// category is registered; the administrator (actor 1) may act on and grant any tab or module,
    /// every other actor may act on the user-profile tab and module without granting them.
    /// </summary>
    public class PortalModulesTests
    {
        [Fact]
        public void PortalCategoryGivesTheAdministratorEverythingAndEveryoneTheUserProfile()
        {
            var integration = new AuthorityIntegration();
            new PortalResourceCatagaryRegister().IntegrateRegist(integration, null);

            var judger = integration.GetJudger(PortalResourceCategory.Code);
            Assert.NotNull(judger);

            Assert.True(judger.canAct(1, "home_TAB", 0));
            Assert.True(judger.canAdmin(1, "report_MOD", 0));

            Assert.True(judger.canAct(7, "userProfile_MOD", 0));
            Assert.True(judger.canAct(7, "userProfile_TAB", 0));
            Assert.False(judger.canAdmin(7, "userProfile_MOD", 0));
        }
    }
}
