using System.Web.Security;
using CaltaFen.ROL.Client.WinMain;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's login (103 LoginWSImpl) to the running site: commonservice.asmx NewLogin over
    /// 102 AuthorityJudger.Login and 019 MyUserManager, against the seeded user of Site/schema.sql.
    /// </summary>
    [Collection("Site")]
    public class SiteLoginTests
    {
        private readonly SiteFixture _site;

        public SiteLoginTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void TheSeededUserLogsInWithItsPassword_AndAWrongPasswordGetsTheServersRefusal()
        {
            var login = new LoginWSImpl(_site.Url);
            string errStr;

            Assert.True(login.LoginByWebService("admin", FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5"), out errStr), errStr);
            Assert.Equal(string.Empty, errStr);

            Assert.False(login.LoginByWebService("admin", FormsAuthentication.HashPasswordForStoringInConfigFile("rol12345", "MD5"), out errStr));
            Assert.Equal("账号或密码错误！", errStr);
        }
    }
}
