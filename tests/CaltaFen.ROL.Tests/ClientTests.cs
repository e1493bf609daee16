/*
 * Runs xUnit tests against the client's web-service calls, its login form and stored login, its
 * portal shortcut button and the server's client-update packaging. The SOAP tests start an
 * HttpListener on a free loopback port. ServeOnce answers one request with a canned envelope and
 * hands back what arrived, so a test can check the reply it parsed and also the request it sent.
 * ServeOnce must be started before the synchronous client call, because that call blocks until the
 * reply comes. The image and update tests work in temp files that are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.WinMain;
using CaltaFen.ROL.Client.WinMain.Login;
using CommonLogin = CaltaFen.ROL.Client.WinMain.Common.Login;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port. The port is read from the
        /// bound endpoint and released, so a listener can claim it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Serves one SOAP call at <prefix>webservice/DataService.asmx and returns what it received.
        private static Task<string> ServeOnce(HttpListener listener, string responseBody)
        {
            return Task.Run(() =>
            {
                // GetContext blocks until a request arrives, so each ServeOnce call answers
                // exactly one request.
                HttpListenerContext ctx = listener.GetContext();
                string request;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                {
                    // Joins path, SOAPAction header and body with "|". The path is then the prefix
                    // of the string, which the tests match with StartsWith, while they find the
                    // action and body with Contains.
                    request = ctx.Request.Url.AbsolutePath + "|" + ctx.Request.Headers["SOAPAction"] + "|" + reader.ReadToEnd();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(responseBody);
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                // The length comes from the UTF-8 byte count, not the string length. The Chinese
                // text in the login reply takes three bytes per character.
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response completes it, so the client's read returns and the task can
                // yield the request.
                ctx.Response.Close();
                return request;
            });
        }

        [Fact]
        public async Task GetPortAsksTheServersDataServiceForThePortOfAProtocol()
        {
            // HttpListener only accepts prefixes that end in "/".
            string prefix = "http://localhost:" + FreePort() + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                // Started before GetPort, since GetPort waits for this reply and would otherwise
                // block the test.
                Task<string> served = ServeOnce(listener,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                    "<soap:Body><GetPortByTypeResponse xmlns=\"http://tempuri.org/\"><GetPortByTypeResult>8085</GetPortByTypeResult>" +
                    "</GetPortByTypeResponse></soap:Body></soap:Envelope>");

                // The client is given only the base address. The path check below shows it appends
                // webservice/DataService.asmx itself.
                string result = new GetPortWSImpl(prefix).GetPort("tcp");

                Assert.Equal("8085", result);
                // Awaiting surfaces any exception from the serving task and yields the captured
                // request.
                string request = await served;
                Assert.StartsWith("/rol/webservice/DataService.asmx|", request);
                Assert.Contains("http://tempuri.org/GetPortByType", request);
                Assert.Contains("<portType>tcp</portType>", request);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void GetPortReportsAnUnreachableServer()
        {
            // No listener is started, so nothing answers on this port and the connection fails.
            string prefix = "http://localhost:" + FreePort() + "/rol";

            // Assert.Throws needs the exact type Exception. A subclass such as WebException would
            // fail the test, so the client must wrap the failure in a plain Exception with this
            // message.
            Exception ex = Assert.Throws<Exception>(() => new GetPortWSImpl(prefix).GetPort("http"));

            Assert.Equal("无法连接到远程服务器！", ex.Message);
        }
    
        [Fact]
        public async Task TheLoginReportsTheReasonTheServerRejectsIt()
        {
            string prefix = "http://localhost:" + FreePort() + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                Task<string> served = ServeOnce(listener,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                    "<soap:Body><NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>true</HasErr>" +
                    "<ErrMessage>PwdOutOfDate:密码已过期</ErrMessage></NewLoginResult></NewLoginResponse></soap:Body></soap:Envelope>");

                string errStr;
                bool ok = new LoginWSImpl(prefix).LoginByWebService("alice", "5EBE2294ECD0E0F08EAB7690D2A6EE69", out errStr);

                Assert.False(ok);
                // The server's ErrMessage comes back unchanged, with the text before the colon
                // kept.
                Assert.Equal("PwdOutOfDate:密码已过期", errStr);
                string request = await served;
                // Login goes to commonservice.asmx, not to the DataService used for ports.
                Assert.StartsWith("/rol/webservice/commonservice.asmx|", request);
                Assert.Contains("http://tempuri.org/NewLogin", request);
                Assert.Contains("<userName>alice</userName>", request);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void TheLoginFormPassesTheTypedUserAndTheCompletedServerUrlToTheLogin()
        {
            // The OnLogin delegate below captures these so the test can inspect what the form
            // passed.
            string gotUser = null, gotPwd = null, gotUrl = null;
            int successes = 0;
            // LoginSuccessEvent is static, so the handler is removed in finally to keep this
            // counter from seeing events raised by other tests.
            CommonLogin.LoginUtil.LoginSuccessHandler onSuccess = () => successes++;
            CommonLogin.LoginUtil.LoginSuccessEvent += onSuccess;
            try
            {
                using (LoginFormNew form = new LoginFormNew())
                {
                    form.Init(null, null, null, new[] { " alice " }, new[] { "Srv.Example\\rol" }, false);
                    // Replaces the real web-service login, so the test needs no server. Returning
                    // true with a null error takes the success path.
                    form.OnLogin = (string user, string pwd, string url, out string err) =>
                    {
                        gotUser = user;
                        gotPwd = pwd;
                        gotUrl = url;
                        err = null;
                        return true;
                    };
                    // Button.PerformClick does nothing unless the button can be selected, which
                    // needs the form shown.
                    form.Show();
                    // Single throws unless the form holds exactly one TextBox directly in
                    // Controls, taken here to be the password box.
                    form.Controls.OfType<TextBox>().Single().Text = "secret";
                    form.Controls.OfType<Button>().Single(b => b.Text == "登录").PerformClick();

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
            }
            finally
            {
                CommonLogin.LoginUtil.LoginSuccessEvent -= onSuccess;
            }

            Assert.Equal("alice", gotUser);
            Assert.Equal("secret", gotPwd);
            Assert.Equal("http://srv.example/rol", gotUrl);
            // Exactly one success event proves the click ran the success path once.
            Assert.Equal(1, successes);
        }

        // A login keeps the password it logged in with (the MD5 the server takes) in Login.ini beside
        // the program for the engine's own login: not in the clear, and given back as it was; one kept
        // in the clear before still reads. The address there stays, for the site's tests that read it.
        [Fact]
        public void TheLoginKeepsItsPasswordInLoginIniNotInTheClear_AndGivesItBack()
        {
            // This is the real Login.ini beside the test executable, not a temp file.
            string ini = Application.StartupPath + "\\Login.ini";
            // Computes the MD5 hex of a sample password, the form the server takes.
            string md5 = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5");
            string user, pwd, url;
            // Writes the hash as is, in the clear, the way an older ini would hold it. GetCurInfo
            // must still return it unchanged.
            new CaltaFen.JavaLib.text.IniFiles(ini).WriteString("UserInfoSection", "CurPwd", md5);
            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.GetCurInfo(out user, out pwd, out url);
            Assert.Equal(md5, pwd);

            // Passes back the address just read, so saving keeps it in the ini.
            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.SaveCurInfo("admin", md5, url);

            // After saving, the literal hash text must no longer appear anywhere in the file. The
            // next read must still decode it to the same hash.
            Assert.DoesNotContain(md5, File.ReadAllText(ini));
            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.GetCurInfo(out user, out pwd, out url);
            Assert.Equal(md5, pwd);
        }

        // A portal shortcut shows its normal image (-01), and its hover image (-02) while the mouse
        // is over it, each loaded from the address it was given.
        [Fact]
        public void ShortcutShowsTheNormalImageAndTheHoverImageOnHover()
        {
            // A GUID name keeps runs from clashing. The "-01" and "-02" suffixes follow the
            // shortcut's normal and hover naming.
            string normal = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-01.png");
            string hover = normal.Replace("-01.png", "-02.png");
            // Widths 1 and 2 let the asserts tell which image the box shows.
            using (var one = new System.Drawing.Bitmap(1, 1)) one.Save(normal);
            using (var two = new System.Drawing.Bitmap(2, 2)) two.Save(hover);
            try
            {
                using (var btn = new CaltaFen.ROL.Client.WinMain.Common.Portal.ShortCutBtn())
                {
                    // Gives a path and no image object. The next test covers the opposite case.
                    btn.SetDefaultImg(normal, null);
                    btn.SetFocusedImg(hover, null);
                    // Find with true searches nested controls for the box named "pbImg".
                    PictureBox box = btn.Controls.Find("pbImg", true).OfType<PictureBox>().Single();

                    btn.RefreshImg();
                    Assert.Equal(1, box.Image.Width);
                    // OnMouseEnter is protected, so it is invoked through reflection to simulate a
                    // hover without a real mouse.
                    box.GetType().GetMethod("OnMouseEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
                    Assert.Equal(2, box.Image.Width);
                }
            }
            finally
            {
                File.Delete(normal);
                File.Delete(hover);
            }
        }

        // A shortcut given its images as objects shows the normal one once refreshed, and the
        // hover one on hover.
        [Fact]
        public void ShortcutShowsTheImagesItWasGivenAsObjects()
        {
            using (var normal = new System.Drawing.Bitmap(3, 3))
            using (var hover = new System.Drawing.Bitmap(4, 4))
            using (var btn = new CaltaFen.ROL.Client.WinMain.Common.Portal.ShortCutBtn())
            {
                btn.SetDefaultImg(null, normal);
                btn.SetFocusedImg(null, hover);
                PictureBox box = btn.Controls.Find("pbImg", true).OfType<PictureBox>().Single();

                btn.RefreshImg();
                // Assert.Same requires the very object that was passed in, not a copy.
                Assert.Same(normal, box.Image);
                box.GetType().GetMethod("OnMouseEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
                Assert.Same(hover, box.Image);
            }
        }

            // The server zips for a client update only the files whose fingerprint differs from the
        // client's ini, the files the client lacks, and the server's fingerprint ini itself.
        [Fact]
        public void TheClientUpdateZipsOnlyTheFilesTheClientLacksOrHasInAnotherState()
        {
            string root = Path.Combine(Path.GetTempPath(), "clientupdate-" + Guid.NewGuid().ToString("N"));
            string server = Path.Combine(root, "server"), client = Path.Combine(root, "client");
            Directory.CreateDirectory(server);
            Directory.CreateDirectory(client);
            try
            {
                // The setup covers three cases: same.txt is identical on both sides, changed.txt
                // differs, and added.txt exists only on the server.
                File.WriteAllText(Path.Combine(server, "same.txt"), "one");
                File.WriteAllText(Path.Combine(server, "changed.txt"), "new");
                File.WriteAllText(Path.Combine(server, "added.txt"), "only on the server");
                File.WriteAllText(Path.Combine(client, "same.txt"), "one");
                File.WriteAllText(Path.Combine(client, "changed.txt"), "old");
                // The server ini sits inside the server folder, while the client ini is outside
                // the client folder.
                string serverIni = Path.Combine(server, "AllUpdata.ini");
                string clientIni = Path.Combine(root, "client.ini");
                Assert.True(CaltaFen.ROL.Portal.Modules.CSWinMain.Updata.ClientIniFactory.CreateUpdateIni(serverIni, server));
                Assert.True(CaltaFen.ROL.Portal.Modules.CSWinMain.Updata.ClientIniFactory.CreateUpdateIni(clientIni, client));

                // Compares the client ini against the server ini and returns the zip's bytes,
                // which are read back below.
                byte[] zip = CaltaFen.ROL.Portal.Modules.CSWinMain.Updata.ClientUpdataFactory.NewInstance()
                    .GetDownLoadFiles(clientIni, serverIni, server, Path.Combine(root, "down.zip"));

                var names = new System.Collections.Generic.List<string>();
                using (var z = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(zip)))
                {
                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry e in z)
                    {
                        names.Add(e.Name);
                    }
                }
                // An ordinal sort makes the order fixed: "AllUpdata.ini" sorts first because 'A'
                // (0x41) comes before 'a' (0x61).
                names.Sort(StringComparer.Ordinal);
                Assert.Equal(new[] { "AllUpdata.ini", "added.txt", "changed.txt" }, names);
            }
            finally
            {
                // Removes the whole temp tree, including down.zip and both ini files.
                Directory.Delete(root, true);
            }
        }
    }
}
