using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Security;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The portal on the running site: the client's Basic sign-in to default.aspx, the tabs of
    /// SYS_TABS, a tab's module (069 MailServerManager, seeded in Site/schema.sql) loaded with its
    /// [UsingModels] models, the control wrapper X_UserControl.axd, and a command of the module's
    /// 090 WebFormControl posted as the browser's runtime (Site/Scripts/rol.model.js) posts it.
    /// </summary>
    [Collection("Site")]
    public class PortalSiteTests
    {
        private const string Module = "MailServerManagerFormModel";
        private readonly SiteFixture _site;

        public PortalSiteTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void ThePortalShowsTheTabsOfTheDatabase_AndATabLoadsItsModuleWithItsModels()
        {
            using (HttpWebResponse anonymous = Send("Default.aspx", null, null))
            {
                Assert.Equal(HttpStatusCode.Found, anonymous.StatusCode);
                Assert.StartsWith("/Login.aspx", anonymous.Headers["Location"]);
            }

            var cookies = new CookieContainer();
            string start = Read(Send("default.aspx", cookies, null, BasicHeader("rol123456")));
            Assert.Contains("<a tab='mailserver' href='/Default.aspx?TabRef=mailserver'>邮件服务器</a>", start);
            Assert.DoesNotContain("portal-module", start);
            using (HttpWebResponse refused = Send("default.aspx", new CookieContainer(), null, BasicHeader("wrong")))
                Assert.Equal(HttpStatusCode.Found, refused.StatusCode);

            foreach (string page in new[] { "Default.aspx?TabRef=mailserver", "mailserver.tab.aspx" })
            {
                string html = Read(Send(page, cookies, null));
                Assert.Contains("<div id=\"" + Module + "\" class=\"mailserver\" entry=\"CaltaFen.ROL.UI.Controls.IWebFormModel\"", html);
                // The model's OnLoad ran (no mail server stored: Id "0") and its setters reach the page.
                Assert.Contains("$.m.define(\"" + Module + "\",{provider:{\"Id\":\"0\"", html);
                Assert.Contains("\"Info\":function(value){this.onAlert(value);", html);
            }
        }

        [Fact]
        public void TheControlWrapperServesTheControlAlone()
        {
            var cookies = new CookieContainer();
            Read(Send("default.aspx", cookies, null, BasicHeader("rol123456")));

            string html = Read(Send("Modules/Common/MailServerManager/MailServerManager_UserControl.axd?Title=t", cookies, null));

            Assert.Contains("<title>t</title>", html);
            Assert.Contains("entry=\"CaltaFen.ROL.UI.Controls.IWebFormModel\"", html);
            Assert.Contains("$.m.define(\"" + Module + "\"", html);
            Assert.DoesNotContain("portal-tabs", html);
        }

        [Fact]
        public void AModulesCommandReachesItsModel_AndTheAnswerCarriesWhatTheCommandChanged()
        {
            var cookies = new CookieContainer();
            Read(Send("default.aspx", cookies, null, BasicHeader("rol123456")));

            JObject answer = Command(cookies, "submit", "{\"ServerName\":\"smtp.test\",\"ServerPort\":\"\"}");
            JObject values = (JObject)answer["models"][Module];
            Assert.Equal("请确认全部信息填写完整！", (string)values["Info"]);
            Assert.Null(values["ServerName"]);

            answer = Command(cookies, "UpdateTempLate", null);
            Assert.Contains("$.ui.window.open({\"Name\":\"修改模板\"", (string)answer["script"]);
            Assert.Contains("\"Url\":\"/Modules/Common/MailServerManager/MailTempLate.ascx\"", (string)answer["script"]);
        }

        private JObject Command(CookieContainer cookies, string command, string provider)
        {
            string form = "__MODEL=" + Uri.EscapeDataString(Module) + "&__COMMAND=" + Uri.EscapeDataString(command)
                + "&__ARGS=&__PROVIDER=" + Uri.EscapeDataString(provider ?? "{}");
            HttpWebResponse response = Send("Default.aspx?TabRef=mailserver", cookies, form);
            string contentType = response.ContentType;
            JObject answer = JObject.Parse(Read(response));
            Assert.StartsWith("application/json", contentType);
            return answer;
        }

        private static string BasicHeader(string password)
        {
            string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + hash));
        }

        private HttpWebResponse Send(string path, CookieContainer cookies, string form, string authorization = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(_site.Url + path);
            request.AllowAutoRedirect = false;
            request.CookieContainer = cookies;
            request.Timeout = 120000;
            if (authorization != null)
                request.Headers["Authorization"] = authorization;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }

        private static string Read(HttpWebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string text = reader.ReadToEnd();
                Assert.True(response.StatusCode == HttpStatusCode.OK, response.StatusCode + ": " + text);
                return text;
            }
        }
    }
}
