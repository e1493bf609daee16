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

        /// <summary>
        /// The old login (031 CommonCtrlWsImpl.Login) takes the plain password; an unknown user is refused
        /// with the server's reason.
        /// </summary>
        [Fact]
        public void TheOldLoginTakesThePlainPassword()
        {
            var common = new CaltaFen.ROL.Client.DefinitionWSImpl.CommonCtrlWsImpl(_site.Url + "webservice/commonservice.asmx");
            string error;

            Assert.True(common.Login("admin", "rol123456", out error), error);
            Assert.Equal("", error);

            Assert.False(common.Login("nobody24", "rol123456", out error));
            Assert.Equal("账号或密码错误！", error);
        }

        /// <summary>
        /// The client's change of name and password (103 ChangeUserInfoClass, the user id of Login.ini):
        /// a wrong old password is refused and the name stays; the name alone is changed (and back).
        /// </summary>
        [Fact]
        public void ChangePwdChangesTheUsersName_AndRefusesAWrongOldPassword()
        {
            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.SaveUserID("1", "admin");
            var change = new ChangeUserInfoClass(_site.Url);
            string message;

            Assert.False(change.ChangePwd("系统管理员", "管理员24", "rol12345", "rol654321a", out message));
            Assert.Equal("旧密码输入错误", message);
            Assert.Equal("系统管理员", new LoginWSImpl(_site.Url).InitUserProfile("admin").UserName);

            Assert.True(change.ChangePwd("系统管理员", "管理员24", "", "", out message), message);
            Assert.Equal("管理员24", new LoginWSImpl(_site.Url).InitUserProfile("admin").UserName);
            Assert.True(change.ChangePwd("管理员24", "系统管理员", "", "", out message), message);

            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.SaveUserID("24000", "nobody");
            Assert.False(change.ChangePwd("a", "b", "", "", out message));
            Assert.Equal("用户不存在", message);
        }
    }
}
