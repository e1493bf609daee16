using System.Web.Security;
using CaltaFen.ROL.Client.WinMain;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The user maintenance that passes 066's multi-stage data manager (019 MyUserManager.updateUser
    /// asks MSDDataManager whether multi-stage deployment is on): a wrong password of a user other than
    /// the system operator is counted (019 ModelParam.ErrorLogin), and the client's profile window
    /// (103 LoginWSImpl over commonservice.asmx UserProfileSave) saves the user's mobile and mail.
    /// </summary>
    [Collection("Site")]
    public class SiteMsdTests
    {
        private readonly SiteFixture _site;

        public SiteMsdTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void ASecondUsersWrongPasswordIsCounted_AndItsProfileIsSavedAndReadBack()
        {
            // a second user, with the seeded user's password (rol123456) and roles
            _site.ExecuteSql(@"DELETE FROM SYS_USERS WHERE UKEY = 2001;
INSERT INTO SYS_USERS (UKEY, UCODE, UTITLE, UPASSWORD, UORDER, UACTIVESTARTTIME, UACTIVESTOPTIME, UISLOCKED, ULOGINLOCKED,
    UMEMBERLINK, UBINDCLIENT, ULOCKTIME, ULOGINERRORTIMES, UALLOWCHANGEPWD, UCODE_SMALL, UMOBILPHONE, UEMAIL, UTYPE, SERVERCODE, UPDATETIME)
  SELECT 2001, 'msduser', '多级用户', UPASSWORD, '0000002001', UACTIVESTARTTIME, UACTIVESTOPTIME, 0, 0,
    '', '', ULOCKTIME, 0, 1, 'msduser', '', '', UTYPE, '', CURRENT_TIMESTAMP FROM SYS_USERS WHERE UKEY = 1;
INSERT INTO SYS_USERINFORMATION (UI_KEY, UI_LEADERMOBILEPHONE, UPDATETIME) VALUES (2001, '', CURRENT_TIMESTAMP);
INSERT INTO SYS_PWDHISTORY (PW_USERKEY, PW_VERSON, PW_DATA, PW_DATE) SELECT 2001, 1, PW_DATA, CURRENT_TIMESTAMP FROM SYS_PWDHISTORY WHERE PW_USERKEY = 1;");

            var login = new LoginWSImpl(_site.Url);
            string errStr;
            Assert.False(login.LoginByWebService("msduser", FormsAuthentication.HashPasswordForStoringInConfigFile("rol12345", "MD5"), out errStr));
            Assert.Equal("账号或密码错误！", errStr);
            Assert.Equal("1", _site.ExecuteSql("SELECT ULOGINERRORTIMES FROM SYS_USERS WHERE UKEY = 2001").Trim());

            var profile = login.InitUserProfile("msduser");
            profile.UserMobile = "13800000001";
            profile.UserEmail = "msd@example.com";
            Assert.True(login.SaveUserProfile(profile, out errStr), errStr);
            Assert.Equal("保存成功!", errStr);

            var read = new LoginWSImpl(_site.Url).InitUserProfile("msduser");
            Assert.Equal("13800000001", read.UserMobile);
            Assert.Equal("msd@example.com", read.UserEmail);
        }
    }
}
