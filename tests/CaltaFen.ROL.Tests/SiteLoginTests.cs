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

        /// <summary>
        /// What the login offers on its answers: the user's profile (070 ModelTUserProfile's Init) and
        /// the password change, refused while the old password is wrong (019 MyUserManager).
        /// </summary>
        [Fact]
        public void TheSeededUsersProfileIsGiven_AndAPasswordChangeWithAWrongOldPasswordIsRefused()
        {
            var login = new LoginWSImpl(_site.Url);

            var profile = login.InitUserProfile("admin");
            Assert.Equal("admin", profile.LoginName);
            Assert.Equal("系统管理员", profile.UserName);
            Assert.True(profile.AllowChangePwd);

            string errStr;
            Assert.False(login.UpdatePwd("admin", "rol12345", "rol654321a", out errStr));
            Assert.Equal("旧密码输入错误", errStr);
        }
    }
}
