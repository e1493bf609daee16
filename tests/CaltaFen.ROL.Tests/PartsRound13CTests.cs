using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.Maintain;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Round-13 jobs of parts 042-064 (helper tc).
    /// </summary>
    public class PartsRound13CTests
    {
        private const string LoginOk =
            "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>";

        /// <summary>
        /// The central service settings MaintainProxy reads (written to the test config's
        /// appSettings), and a fresh login state.
        /// </summary>
        private static void CenterService(string url)
        {
            TestConfig.UseClientConfig();
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (var setting in new[] { new[] { "CenterService.Name", "maint" }, new[] { "CenterService.Password", "pw1" }, new[] { "CenterService.Url", url } })
            {
                config.AppSettings.Settings.Remove(setting[0]);
                config.AppSettings.Settings.Add(setting[0], setting[1]);
            }
            config.Save(ConfigurationSaveMode.Full);
            // a fresh client configuration system reads the saved file again
            Type manager = typeof(ConfigurationManager);
            manager.GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null,
                new[] { Activator.CreateInstance(manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true) });
            typeof(MaintainProxy).GetField("logined", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        /// <summary>
        /// 064: the maintenance console asks MaintainProxy for a manager; the proxy first logs in
        /// to the central service with the configured account, then the manager's calls go to
        /// that server's service of the interface's name.
        /// </summary>
        [Fact]
        public async Task MaintainProxyLogsInToTheCentralServiceThenCallsTheManager()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                Task<List<string>> served = ClientCfsTests.Serve(listener, LoginOk,
                    "<CheckLoginResponse xmlns=\"http://tempuri.org/\"><CheckLoginResult>true</CheckLoginResult></CheckLoginResponse>");

                Assert.True(MaintainProxy.CreateMaintainUser().CheckLogin("ops", "secret"));

                List<string> requests = await served;
                Assert.StartsWith("/center/webservice/commonservice.asmx|\"http://tempuri.org/NewLogin\"|", requests[0]);
                Assert.Contains("<userName>maint</userName>", requests[0]);
                Assert.StartsWith("/center/webservice/MaintainUser.asmx|\"http://tempuri.org/CheckLogin\"|", requests[1]);
                Assert.Contains("<code>ops</code>", requests[1]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }

        /// <summary>064: a refused login reaches the caller as the service's reason, and no manager is given.</summary>
        [Fact]
        public void MaintainProxyThrowsTheCentralServicesReasonWhenTheLoginIsRefused()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                ClientCfsTests.Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>true</HasErr><ErrMessage>账号已停用</ErrMessage></NewLoginResult></NewLoginResponse>");

                Exception ex = Assert.Throws<Exception>(() => MaintainProxy.CreateRoTenantManager());
                Assert.Equal("账号已停用", ex.Message);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }
    }
}
