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

        /// <summary>
        /// ParaManage reads a report type's parameters from its properties marked [Para]: each gives
        /// its name and title, and the data type named like the property's type.
        /// </summary>
        [Fact]
        public void ParaManageListsTheMarkedPropertiesOfAReportType()
        {
            var paras = new ParaManage(typeof(ParaReport).Assembly.GetName().Name).GetParaDefine("ParaReport", "CaltaFen.ROL.Tests");

            Assert.Equal(new[] { "TaskId:任务", "Title:标题" }, paras.ConvertAll(p => p.ParamName + ":" + p.ParamTitle).ToArray());
            Assert.Equal(new[] { CaltaFen.ROL.Authority.ParaDataType.Int, CaltaFen.ROL.Authority.ParaDataType.String }, paras.ConvertAll(p => p.ParamType).ToArray());
        }
    }

    /// <summary>A report type whose parameters ParaManage reads.</summary>
    public class ParaReport
    {
        [Para("TaskId", "任务", "1")]
        public int TaskId { get; set; }

        [Para("Title", "标题", "2")]
        public string Title { get; set; }

        public string Other { get; set; }
    }
}
