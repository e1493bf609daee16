/*
 * Drives the running site over HTTP, and in one test through a headless browser. Send builds each
 * request with redirects turned off, an optional cookie container and Authorization header, and an
 * optional form body, and it returns error responses instead of throwing. Read drains and closes a
 * response and fails unless the status is 200. A test signs in once with BasicHeader, and later
 * requests carry only the cookie container that sign-in filled. Command posts a module command as
 * form fields and parses the JSON answer. Chromium starts a browser, finds its page's DevTools
 * socket, and sends one command at a time, matching each answer by id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Web.Security;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The portal on the running site: the client's Basic sign-in to default.aspx, the tabs of
    /// SYS_TABS, a tab's module (069 MailServerManager, seeded in Site/schema.sql) loaded with its
    /// [UsingModels] models, the control wrapper X_UserControl.axd, and a command of the module's
    /// 090 WebFormControl posted as the browser's runtime (Site/Scripts/rol.model.js) posts it, and
    /// the same command sent by the runtime itself in headless chromium.
    /// </summary>
    [Collection("Site")]
    public class PortalSiteTests
    {
        /// <summary>
        /// The portal uses this model name as the module div's id, as the name in $.m.define, as
        /// the key in the answer's models object, and as the __MODEL field.
        /// </summary>
        private const string Module = "MailServerManagerFormModel";
        /// <summary>
        /// Shared by the tests of the Site collection; only its Url is used here.
        /// </summary>
        private readonly SiteFixture _site;

        public PortalSiteTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void ThePortalShowsTheTabsOfTheDatabase_AndATabLoadsItsModuleWithItsModels()
        {
            // Without credentials or cookies the page answers with a redirect. The test sees it
            // only because Send turns off automatic redirects.
            using (HttpWebResponse anonymous = Send("Default.aspx", null, null))
            {
                Assert.Equal(HttpStatusCode.Found, anonymous.StatusCode);
                Assert.StartsWith("/Login.aspx", anonymous.Headers["Location"]);
            }

            var cookies = new CookieContainer();
            // The Basic header is sent once; the cookie this answer sets in the container signs in
            // the requests that follow.
            string start = Read(Send("default.aspx", cookies, null, BasicHeader("rol123456")));
            Assert.Contains("<a tab='mailserver' href='/Default.aspx?TabRef=mailserver'>邮件服务器</a>", start);
            // The start page lists the tabs but holds no module until a tab is chosen.
            Assert.DoesNotContain("portal-module", start);
            // A fresh container keeps the wrong password from riding on the session just opened.
            using (HttpWebResponse refused = Send("default.aspx", new CookieContainer(), null, BasicHeader("wrong")))
                Assert.Equal(HttpStatusCode.Found, refused.StatusCode);

            // The TabRef query and the short .tab.aspx address must both render the same module.
            foreach (string page in new[] { "Default.aspx?TabRef=mailserver", "mailserver.tab.aspx" })
            {
                string html = Read(Send(page, cookies, null));
                Assert.Contains("<div id=\"" + Module + "\" class=\"mailserver\" entry=\"CaltaFen.ROL.UI.Controls.IWebFormModel\"", html);
                // The model's OnLoad ran (no mail server stored: Id "0") and its setters reach the page.
                Assert.Contains("$.m.define(\"" + Module + "\",{provider:{\"Id\":\"0\"", html);
                Assert.Contains("\"Info\":function(value){this.onAlert(value);", html);
            }
            // A client's tab (数据上报): its module names a client window, no web control, and stays out of the page.
            Assert.DoesNotContain("portal-module", Read(Send("Default.aspx?TabRef=cs-upload", cookies, null)));
        }

        /// <summary>
        /// Every tab of the administrator's portal menu (Site/schema.sql's rows) loads: the page, or, where
        /// the module's first load asks the report data access (the web EnumDataManage, TaskSelectManager),
        /// the licence check's refusal. 数据录入 shows the web studio, which takes the task, period and unit
        /// of the page's address and is initialised with them (its plug-ins then ask the report data access).
        /// </summary>
        [Fact]
        public void EveryTabOfTheMenuLoads_AndTheDataEntryTabTakesTheTaskOfItsAddress()
        {
            // A fresh sign-in, so this test does not depend on the cookies of another test.
            var cookies = new CookieContainer();
            string start = Read(Send("default.aspx", cookies, null, BasicHeader("rol123456")));
            var refused = new System.Collections.Generic.List<string>();
            int count = 0;
            // Each tab link on the start page is visited by its key. A non-200 answer is accepted
            // only when its body holds the licence refusal text, and that key is recorded in menu
            // order.
            foreach (System.Text.RegularExpressions.Match tab in System.Text.RegularExpressions.Regex.Matches(start, "<a tab='([^']+)'"))
            {
                count++;
                using (HttpWebResponse response = Send("Default.aspx?TabRef=" + tab.Groups[1].Value, cookies, null))
                {
                    // The body is read here and not through Read, which would fail on the non-200
                    // answers this loop allows.
                    string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Assert.True(text.Contains("找不到授权信息，实例初始化失败"), tab.Groups[1].Value + ": " + response.StatusCode);
                        refused.Add(tab.Groups[1].Value);
                    }
                }
            }
            // 35 is the number of tab links the seeded menu gives. The refused list must be
            // exactly these two keys, in menu order.
            Assert.Equal(35, count);
            Assert.Equal(new[] { "cs-enum", "taskselect" }, refused);

            // Without task, period and unit in its address, the data entry tab still defines its
            // Global model and answers 200.
            Assert.Contains("$.m.define(\"Global\"", Read(Send("cs-input.tab.aspx", cookies, null)));
            // With TaskId, Period and EntityKey, the page holds both GlobalBase.Init and the
            // refusal text. The stream is read directly, so no status is required.
            using (HttpWebResponse response = Send("cs-input.tab.aspx?TaskId=900&Period=2026Y&EntityKey=U1", cookies, null))
            {
                string text = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                Assert.Contains("GlobalBase.Init", text);
                Assert.Contains("找不到授权信息，实例初始化失败", text);
            }
        }

        [Fact]
        public void TheControlWrapperServesTheControlAlone()
        {
            var cookies = new CookieContainer();
            Read(Send("default.aspx", cookies, null, BasicHeader("rol123456")));

            // The .axd wrapper takes its page title from the Title query value and renders the
            // module without the portal's tabs.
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

            // ServerPort is empty, so the model's submit answers with its Info message. ServerName
            // is absent from the answer because the answer's models carry only the values the
            // command changed.
            JObject answer = Command(cookies, "submit", "{\"ServerName\":\"smtp.test\",\"ServerPort\":\"\"}");
            JObject values = (JObject)answer["models"][Module];
            Assert.Equal("请确认全部信息填写完整！", (string)values["Info"]);
            Assert.Null(values["ServerName"]);

            // No provider is given, so an empty JSON object is sent. This command answers with a
            // script that opens the template window instead of model values.
            answer = Command(cookies, "UpdateTempLate", null);
            Assert.Contains("$.ui.window.open({\"Name\":\"修改模板\"", (string)answer["script"]);
            Assert.Contains("\"Url\":\"/Modules/Common/MailServerManager/MailTempLate.ascx\"", (string)answer["script"]);
        }

        [Fact]
        public void InTheBrowserAButtonOfTheModulesFormSendsItsCommand_AndThePageShowsTheModelsAnswer()
        {
            // Each test gets a new browser with its own profile. Dispose kills the process and
            // deletes the profile.
            using (var browser = new Chromium())
            {
                browser.Navigate(_site.Url + "Default.aspx?TabRef=mailserver");
                // Asking for the tab without a session leads to the login form; waiting for its
                // password field shows the redirect has landed.
                browser.WaitFor("document.querySelector('input[name=password]') ? 'login' : ''");
                // The trailing '' makes the expression's value an empty string, so Evaluate does
                // not have to read the value of the submit.
                browser.Evaluate("document.querySelector('input[name=account]').value = 'admin';"
                    + "document.querySelector('input[name=password]').value = 'rol123456'; document.forms[0].submit(); ''");
                // Loaded: the title stands before the module's script, and the models join their elements only then.
                Assert.Equal("邮件服务器设置", browser.WaitFor("window.jQuery && $.m && document.readyState === 'complete' ? $('.portal-module-title').text() : ''"));

                // Only ServerName is filled, so the submit is refused and the page's alert shows
                // the model's Info message.
                browser.Evaluate("$('input[name=ServerName]').val('smtp.test'); $('input[command=submit]').click(); ''");

                Assert.Equal("请确认全部信息填写完整！", browser.WaitFor("$('.ui-alert-message').text()"));
            }
        }

        /// <summary>
        /// Debian's chromium, headless, driven over its DevTools protocol (one page); stopped by its
        /// process id.
        /// </summary>
        internal sealed class Chromium : IDisposable
        {
            /// <summary>
            /// A profile directory unique to each instance, so browsers do not share state and
            /// Dispose can delete it whole.
            /// </summary>
            private readonly string _profile = Path.Combine(Path.GetTempPath(), "rol-chromium-" + Guid.NewGuid().ToString("N"));
            private readonly Process _process;
            private readonly ClientWebSocket _socket = new ClientWebSocket();
            private int _id;

            public Chromium()
            {
                // Port 0 lets the browser pick a free debugging port, which it writes to
                // DevToolsActivePort in the profile.
                _process = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu"
                    + " --disable-background-networking --remote-debugging-port=0 --user-data-dir=\"" + _profile + "\" about:blank")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                // Output and error are redirected and read asynchronously with empty handlers, so
                // the browser never blocks on full pipes.
                _process.OutputDataReceived += (s, e) => { };
                _process.ErrorDataReceived += (s, e) => { };
                _process.BeginOutputReadLine();
                _process.BeginErrorReadLine();
                string portFile = Path.Combine(_profile, "DevToolsActivePort");
                // The port file's first line is the port. Until the file has two lines and
                // /json/list names a page target, the lambda returns null and Until tries again.
                string page = Until(() =>
                {
                    if (!File.Exists(portFile)) return null;
                    string[] lines = File.ReadAllLines(portFile);
                    if (lines.Length < 2) return null;
                    foreach (JToken target in JArray.Parse(new WebClient().DownloadString("http://127.0.0.1:" + lines[0] + "/json/list")))
                        if ((string)target["type"] == "page") return (string)target["webSocketDebuggerUrl"];
                    return null;
                });
                // Every later command goes over this one socket to the first page target found.
                _socket.ConnectAsync(new Uri(page), CancellationToken.None).Wait();
            }

            public void Navigate(string url)
            {
                Send("Page.navigate", new JObject { ["url"] = url });
            }

            /// <summary>The value of a script expression in the page (null while the page is not there).</summary>
            public string Evaluate(string expression)
            {
                JObject result = Send("Runtime.evaluate", new JObject { ["expression"] = expression, ["returnByValue"] = true });
                // returnByValue makes the page send the value itself. An evaluation that throws in
                // the page, or an answer without a result, gives null.
                return result == null || result["exceptionDetails"] != null ? null : (string)result["result"]["value"];
            }

            /// <summary>The first non-empty value of the expression within 60 s.</summary>
            public string WaitFor(string expression)
            {
                return Until(() =>
                {
                    string value = Evaluate(expression);
                    // An empty string counts as not there yet, which is why the watched
                    // expressions answer '' while their condition fails.
                    return string.IsNullOrEmpty(value) ? null : value;
                });
            }

            private static string Until(Func<string> value)
            {
                DateTime until = DateTime.UtcNow.AddSeconds(60);
                // The value is tried once before any wait. After 60 s without a non-null result, a
                // TimeoutException ends the wait; this is checked only after a failed try.
                for (string result = value(); ; result = value())
                {
                    if (result != null) return result;
                    if (DateTime.UtcNow > until) throw new TimeoutException("the page did not get there");
                    Thread.Sleep(200);
                }
            }

            private JObject Send(string method, JObject parameters)
            {
                // Ids count up from 1, one per command. Send waits for its own answer before
                // returning, so only one command is open at a time.
                int id = ++_id;
                byte[] message = Encoding.UTF8.GetBytes(new JObject { ["id"] = id, ["method"] = method, ["params"] = parameters }.ToString());
                _socket.SendAsync(new ArraySegment<byte>(message), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                // The buffer holds 64 KiB per frame. Longer messages arrive in several frames and
                // are joined in the stream until EndOfMessage.
                var buffer = new byte[1 << 16];
                while (true)
                {
                    var text = new MemoryStream();
                    WebSocketReceiveResult received;
                    do
                    {
                        received = _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                        text.Write(buffer, 0, received.Count);
                    } while (!received.EndOfMessage);
                    JObject answer = JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
                    // Messages with another id or none, such as events the browser sends by
                    // itself, are skipped. The loop ends only when the answer to this command
                    // arrives.
                    if ((int?)answer["id"] == id) return answer["result"] as JObject;
                }
            }

            public void Dispose()
            {
                // The socket closes first. The process is then killed if it is still running and
                // waited on for up to 30 s, and the profile is removed; a directory that cannot be
                // deleted is left behind.
                _socket.Dispose();
                if (!_process.HasExited)
                {
                    _process.Kill();
                    _process.WaitForExit(30000);
                }
                _process.Dispose();
                try
                {
                    Directory.Delete(_profile, true);
                }
                catch (IOException)
                {
                }
            }
        }

        private JObject Command(CookieContainer cookies, string command, string provider)
        {
            // The same fields the browser runtime posts: model name, command, empty arguments, and
            // the provider JSON of the form's values, each URL-escaped.
            string form = "__MODEL=" + Uri.EscapeDataString(Module) + "&__COMMAND=" + Uri.EscapeDataString(command)
                + "&__ARGS=&__PROVIDER=" + Uri.EscapeDataString(provider ?? "{}");
            HttpWebResponse response = Send("Default.aspx?TabRef=mailserver", cookies, form);
            // The content type is taken before Read disposes the response.
            string contentType = response.ContentType;
            JObject answer = JObject.Parse(Read(response));
            Assert.StartsWith("application/json", contentType);
            return answer;
        }

        private static string BasicHeader(string password)
        {
            // The header carries admin and the MD5 hash of the password from FormsAuthentication,
            // not the password itself.
            string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + hash));
        }

        private HttpWebResponse Send(string path, CookieContainer cookies, string form, string authorization = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(_site.Url + path);
            // Redirects are not followed, so tests can see the Found status and its Location
            // header.
            request.AllowAutoRedirect = false;
            request.CookieContainer = cookies;
            // Two minutes per request.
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
            // Error statuses raise WebException; its response is returned so tests can check them.
            // Failures without a response, such as a refused connection, still throw.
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
            // The response is disposed even when the status check fails, and the body goes into
            // the failure message.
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
