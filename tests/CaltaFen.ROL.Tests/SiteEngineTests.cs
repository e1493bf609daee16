using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Web.Security;
using System.Windows.Forms;
using CaltaFen.ROL.Client.WinMain;
using CaltaFen.ROL.Client.WinMain.Scheme;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's engine after the login: the config that the login writes (103 LoginUtil, with
    /// the remoting port that DataService.GetPortByType answers), its channel applied as the
    /// engine's domain applies it (EngineAppDomain), and 006 UIEngine reaching the site's engine
    /// over remoting: the engine session's login (070 CSLoginModal) and the menu tabs from
    /// SYS_TABS/SYS_MODULES (070 CSTabsListModal over 102 PortalMenuMaker).
    /// </summary>
    [Collection("Site")]
    public class SiteEngineTests
    {
        private static readonly object ConfigureLock = new object();
        private static string _configured;
        private readonly SiteFixture _site;

        public SiteEngineTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>The client's App.config as the login writes it, its remoting channel registered once a process.</summary>
        internal static string ClientConfig(SiteFixture site)
        {
            lock (ConfigureLock)
            {
                if (_configured == null)
                {
                    MethodInfo content = typeof(LoginWSImpl).Assembly.GetType("CaltaFen.ROL.Client.WinMain.Login.LoginUtil")
                        .GetMethod("GetConfigContent", BindingFlags.NonPublic | BindingFlags.Static);
                    string file = Path.Combine(Path.GetTempPath(), "rol-client-" + Guid.NewGuid().ToString("N") + ".config");
                    File.WriteAllText(file, (string)content.Invoke(null, new object[] { site.Url }));
                    RemotingConfiguration.Configure(file, false);
                    _configured = file;
                }
                return _configured;
            }
        }

        private static string Md5(string password)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
        }

        [Fact]
        public void TheClientsEngineLogsInOnTheServersEngine_AndGetsTheMenuTabsFromTheDatabase()
        {
            string config = ClientConfig(_site);
            Assert.Contains("http://127.0.0.1:" + _site.RemotingPort + "/EngineServer.rem", File.ReadAllText(config));
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (var engine = new UIEngine(config, false))
                {
                    Assert.True(RemotingServices.IsTransparentProxy(engine.SessionServer));
                    using (var form = new UIForm())
                    {
                        var wrong = new LoginControl("admin", Md5("rol12345"), _site.Url);
                        form.Controls.Add(wrong);
                        form.Show();
                        Assert.False(wrong.LoginServer());
                        Assert.Equal("账号或密码错误！", wrong.Otherinfo);
                    }
                    using (var form = new UIForm())
                    {
                        var login = new LoginControl("admin", Md5("rol123456"), _site.Url);
                        var tabs = new TabMenuControl();
                        form.Controls.Add(login);
                        form.Controls.Add(tabs);
                        form.Show();

                        Assert.True(login.LoginServer(), login.Otherinfo);
                        Assert.Equal(1, login.GetUserID());
                        Assert.Equal("系统管理员", login.Description);

                        tabs.GetPortalMenu();
                        Assert.Equal(new[] { "系统", "查询", "数据处理" }, tabs.Tabs.Select(t => t.Title));
                        Assert.Equal(new[] { "DataState", "NodeGather", "ImportFromExcel", "DataInput" },
                            tabs.Tabs[2].ChildMenuTab.Select(t => t.Code).Reverse());
                        Assert.Equal("cs-simplequery", tabs.Tabs[1].ChildMenuTab.Single().Reskey);
                    }
                }
            });
        }

        /// <summary>
        /// A wrong password leaves the engine's session without the user (070 CSLoginModal's Login): the
        /// user's id asked for next finds no user.
        /// </summary>
        [Fact]
        public void AWrongPasswordLeavesTheSessionSignedOut()
        {
            string config = ClientConfig(_site);
            Exception signedOut = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    var wrong = new LoginControl("admin", Md5("rol12345"), _site.Url);
                    form.Controls.Add(wrong);
                    form.Show();
                    Assert.False(wrong.LoginServer());
                    signedOut = Record.Exception(() => wrong.GetUserID());
                }
            });
            Assert.NotNull(signedOut);
            Assert.Contains("用户不存在", signedOut.Message);
        }

        /// <summary>
        /// The already-logged-in flag that EngineForm's login control carries (070 CSLoginModal's Load) logs a new
        /// session in only with the user's password: with a wrong one the request gets the password's refusal.
        /// </summary>
        [Fact]
        public void TheAlreadyLoggedInFlagWithAWrongPasswordIsRefused()
        {
            string config = ClientConfig(_site);
            Exception refused = null;
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                using (new UIEngine(config, false))
                using (var form = new UIForm())
                {
                    var flagged = new LoginControl("admin", Md5("rol12345"), _site.Url) { UserHadLogined = true };
                    form.Controls.Add(flagged);
                    form.Show();
                    refused = Record.Exception(() => flagged.GetUserID());
                }
            });
            Assert.NotNull(refused);
            Assert.Contains("账号或密码错误！", refused.Message);
        }
    }
}
