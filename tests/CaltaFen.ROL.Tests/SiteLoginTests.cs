using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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
        /// The change of name and password (the proxy that 103 ChangeUserInfoClass calls with the user id
        /// its Login.ini keeps): a wrong old password is refused and the name stays; the name alone is
        /// changed (and back); an unknown user is refused.
        /// </summary>
        [Fact]
        public void ChangePwdChangesTheUsersName_AndRefusesAWrongOldPassword()
        {
            var common = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService { Url = _site.Url + "webservice/commonservice.asmx" };

            var refused = common.ChangePwd(1, "系统管理员", "管理员24", "rol12345", "rol654321a");
            Assert.True(refused.HasErr);
            Assert.Equal("旧密码输入错误", refused.ErrMessage);
            Assert.Equal("系统管理员", new LoginWSImpl(_site.Url).InitUserProfile("admin").UserName);

            Assert.False(common.ChangePwd(1, "系统管理员", "管理员24", "", "").HasErr);
            Assert.Equal("管理员24", new LoginWSImpl(_site.Url).InitUserProfile("admin").UserName);
            Assert.False(common.ChangePwd(1, "管理员24", "系统管理员", "", "").HasErr);

            Assert.Equal("用户不存在", common.ChangePwd(24000, "a", "b", "", "").ErrMessage);
        }

        /// <summary>
        /// The client's password retrieval (103 LoginWSImpl.RetrieveUserPwd, which answers true on a
        /// refusal): refused while the login option is off, for an unknown user and for another mail
        /// address; then the retrieval's code is kept and mailed to the user through the mail server
        /// set (an SMTP listener here), and a server that cannot be reached is reported.
        /// </summary>
        [Fact]
        public void RetrieveUserPwd_MailsTheRetrievalsCode_ToTheUsersAddressOnly()
        {
            var login = new LoginWSImpl(_site.Url);
            string message;

            Assert.True(login.RetrieveUserPwd("admin", "admin@example.com", out message));
            Assert.Equal("系统未启用密码取回功能！", message);

            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            int port = ((IPEndPoint)smtp.LocalEndpoint).Port;
            _site.ExecuteSql("INSERT INTO SYS_OPTION VALUES ('登录', 'AllowGetPwd', '1'); UPDATE SYS_USERS SET UEMAIL = 'admin@example.com' WHERE UCODE = 'admin';" +
                "INSERT INTO SYS_MAILSERVERS (ID, SERVERNAME, SERVERPORT, NAME, PASSWORD, MAILTITLE, TEMPLATE) VALUES (1, '127.0.0.1', " + port + ", 'rol@example.com', 'x', '找回密码', '<p>请取回密码</p>');");
            try
            {
                Assert.True(login.RetrieveUserPwd("nobody24", "admin@example.com", out message));
                Assert.Equal("用户不存在！", message);
                Assert.True(login.RetrieveUserPwd("admin", "other@example.com", out message));
                Assert.Equal("电子邮箱与用户的电子邮箱不符！", message);

                Task<string> received = Task.Run(() => ReceiveOneMail(smtp));
                Assert.False(login.RetrieveUserPwd("admin", "admin@example.com", out message), message);
                string mail = received.Result;
                string code = _site.ExecuteSql("SELECT RETRIEVEVALIDCODE FROM SYS_RETRIEVEPWS WHERE RETRIEVEUSERNAME = 1;").Trim();
                Assert.Equal(32, code.Length);
                Assert.Contains("RCPT TO:<admin@example.com>", mail);
                int start = mail.IndexOf("base64") + "base64".Length;
                string body = Encoding.UTF8.GetString(System.Convert.FromBase64String(string.Concat(
                    mail.Substring(start, mail.IndexOf("QUIT") - start).Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))));
                Assert.StartsWith("<p>请取回密码</p>", body);
                Assert.Contains(code, body);

                smtp.Stop();
                Assert.True(login.RetrieveUserPwd("admin", "admin@example.com", out message));
                Assert.Equal("邮件发送失败，请检查邮件服务器设置！", message);
                Assert.Equal(code, _site.ExecuteSql("SELECT RETRIEVEVALIDCODE FROM SYS_RETRIEVEPWS;").Trim());
            }
            finally
            {
                smtp.Stop();
                _site.ExecuteSql("DELETE FROM SYS_OPTION WHERE S_CODE = 'AllowGetPwd'; DELETE FROM SYS_MAILSERVERS; DELETE FROM SYS_RETRIEVEPWS; UPDATE SYS_USERS SET UEMAIL = '' WHERE UCODE = 'admin';");
            }
        }

        /// <summary>One SMTP session's commands and data, answered as a server that takes the mail.</summary>
        internal static string ReceiveOneMail(TcpListener listener)
        {
            var session = new StringBuilder();
            using (TcpClient client = listener.AcceptTcpClient())
            using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    session.AppendLine(line);
                    if (line.StartsWith("DATA"))
                    {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != null && line != ".")
                            session.AppendLine(line);
                        writer.WriteLine("250 taken");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 ok");
                    }
                }
            }
            return session.ToString();
        }
    }
}
