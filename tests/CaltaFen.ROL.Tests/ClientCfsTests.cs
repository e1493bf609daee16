/*
 * Drives the client's web-service callers against an HttpListener on a free loopback port that
 * replays scripted SOAP answers, and calls private members of two forms through reflection. Serve
 * answers one request per body, in order, and returns what each request sent, so a test awaits it
 * after its calls and checks paths, SOAPAction headers and argument XML. Tests that log in call
 * Proxy.Logout in finally, and static state swapped for a test is put back in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.Client.CFS;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.Client.CFS.View.CldCalc;
using CaltaFen.ROL.Communicate;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class ClientCfsTests
    {
        /// <summary>
        /// Wraps a body in a SOAP 1.1 envelope through string.Format's {0} slot.
        /// </summary>
        private const string Envelope =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>{0}</soap:Body></soap:Envelope>";

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused port, and the listener is stopped at once
        /// so HttpListener can bind that port.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Answers one SOAP call per body (status 500 for a soap:Fault) and returns path|SOAPAction|request of each.
        internal static Task<List<string>> Serve(HttpListener listener, params string[] bodies)
        {
            return Task.Run(() =>
            {
                List<string> requests = new List<string>();
                foreach (string body in bodies)
                {
                    // GetContext blocks until the next request, so answers go out strictly in the
                    // order of the bodies. If fewer requests arrive, the loop waits until
                    // listener.Stop makes GetContext throw.
                    HttpListenerContext ctx = listener.GetContext();
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                    {
                        requests.Add(ctx.Request.Url.AbsolutePath + "|" + ctx.Request.Headers["SOAPAction"] + "|" + reader.ReadToEnd());
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(string.Format(Envelope, body));
                    // A body holding a soap:Fault is sent with status 500, which the SOAP client
                    // turns into a SoapException; every other body gets 200.
                    ctx.Response.StatusCode = body.Contains("soap:Fault") ? 500 : 200;
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                return requests;
            });
        }

        [Fact]
        public async Task TheCalcFormLogsInAndAsksTheServerWhetherTheUserMayCalculate()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                Task<List<string>> served = Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>",
                    "<IsCanCalcResponse xmlns=\"http://tempuri.org/\"><IsCanCalcResult>true</IsCanCalcResult></IsCanCalcResponse>");

                // The two bodies above match these two calls in this order: the login goes to
                // commonservice.asmx, then CanOperaor asks ManualCalcOpProvider.asmx, both under
                // the given prefix.
                Assert.True(ManualCalcServiceNew.Login("alice", "5EBE2294", prefix));
                Assert.True(ManualCalcServiceNew.CanOperaor());

                List<string> requests = await served;
                Assert.StartsWith("/rol/webservice/commonservice.asmx|\"http://tempuri.org/NewLogin\"|", requests[0]);
                Assert.Contains("<userName>alice</userName>", requests[0]);
                Assert.StartsWith("/rol/webservice/ManualCalcOpProvider.asmx|\"http://tempuri.org/IsCanCalc\"|", requests[1]);
                Assert.Contains("<soap:Body><IsCanCalc ", requests[1]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }

        [Fact]
        public async Task AServiceCallSendsItsArgumentsAndReportsTheServersFault()
        {
            // This prefix has no trailing slash and the listener gets one added; the path asserted
            // below shows the client still puts /webservice/ under /rol.
            string prefix = "http://127.0.0.1:" + FreePort() + "/rol";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix + "/");
            listener.Start();
            try
            {
                Task<List<string>> served = Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>",
                    "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>体系不存在</faultstring></soap:Fault>");

                // Here .Result is the LoginResult's flag, not a Task's result, and a successful
                // login is what lets GetInstance hand out a service.
                Assert.True(Proxy.Login("alice", "5EBE2294", prefix).Result);
                SoapException ex = Assert.Throws<SoapException>(() => Proxy.GetInstance<ICldSystem>().GetCldSystemById(7));

                // The fault's faultstring becomes the exception message.
                Assert.Equal("体系不存在", ex.Message);
                List<string> requests = await served;
                Assert.StartsWith("/rol/webservice/CldSystem.asmx|\"http://tempuri.org/GetCldSystemById\"|", requests[1]);
                Assert.Contains("<id>7</id></GetCldSystemById>", requests[1]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }

        [Fact]
        public void TheLoginReportsTheServersReasonAndGivesNoServices()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                // Not awaited: the single body answers the one login request, after which the task
                // ends on its own.
                Serve(listener, "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>true</HasErr><ErrMessage>密码错误</ErrMessage></NewLoginResult></NewLoginResponse>");

                LoginResult result = Proxy.Login("alice", "x", prefix);

                Assert.False(result.Result);
                Assert.Equal("密码错误", result.Message);
                // After a refused login no service proxy is handed out.
                Assert.Throws<InvalidOperationException>(() => Proxy.GetInstance<ICldSystem>());
            }
            finally
            {
                listener.Stop();
            }
        }

        // The calc window's version list for a task whose period has no company versions: the
        // list stays empty and the window loads with the default tree.
        [Fact]
        public void TheCalcFormLoadsWhenTheTaskHasNoCompanyVersions()
        {
            // _provider is static, so its value is saved here and restored in finally; otherwise
            // later tests would see the replaced provider.
            FieldInfo provider = typeof(ManualCalcServiceNew).GetField("_provider", BindingFlags.Static | BindingFlags.NonPublic);
            object providerBefore = provider.GetValue(null);
            // Answers GetCompanyVersions with an empty array and every other call with null, which
            // gives a task period without company versions.
            provider.SetValue(null, FakeInterface.Of<IManualCalcOpProvider>((name, args) => name == "GetCompanyVersions" ? new CldProject[0] : null));
            try
            {
                // GetUninitializedObject makes the form without running its constructor, so no
                // controls or window exist. SuppressFinalize keeps the finalizer off this
                // half-built object, and only the version combo box is set.
                CalcMainForm form = (CalcMainForm)FormatterServices.GetUninitializedObject(typeof(CalcMainForm));
                GC.SuppressFinalize(form);
                ComboBox versions = new ComboBox();
                typeof(CalcMainForm).GetField("_cmbCompVersion", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, versions);

                typeof(CalcMainForm).GetMethod("InitControl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

                // No versions means no items and no selection (-1), and InitControl must not throw
                // on the empty list, since Invoke would surface that as a failure.
                Assert.Equal(0, versions.Items.Count);
                Assert.Equal(-1, versions.SelectedIndex);
            }
            finally
            {
                provider.SetValue(null, providerBefore);
            }
        }

        // The entry dialog's subject trees: a subject group cannot be picked as a line's subject,
        // an ordinary subject under it can.
        [Fact]
        public void TheEntryDialogRefusesSubjectGroupsAndTakesOrdinarySubjects()
        {
            // Built the same uninitialized way as the calc form, with firstSubject replaced by a
            // Hashtable the test can read afterwards.
            frmSingleSI dialog = (frmSingleSI)FormatterServices.GetUninitializedObject(typeof(frmSingleSI));
            GC.SuppressFinalize(dialog);
            Hashtable refused = new Hashtable();
            typeof(frmSingleSI).GetField("firstSubject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, refused);
            Dictionary<string, Subject> subjects = new Dictionary<string, Subject>
            {
                { "1", new Subject { SubjectCode = "1", SubjectName = "资产类", ParentCode = "", IsCategory = IsCategory.Category } },
                { "1122", new Subject { SubjectCode = "1122", SubjectName = "应收账款", ParentCode = "1", IsCategory = IsCategory.None } }
            };

            // The tree editor answers every call with null, so only the entries AddSubjectTree
            // makes in firstSubject are checked.
            typeof(frmSingleSI).GetMethod("AddSubjectTree", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dialog, new object[] { FakeInterface.Of<JQGridViewControl.TreeEditor>((name, args) => null), 0, "", subjects });

            // Keys are name|code: the Category subject 1 goes into firstSubject as 资产类|1, while
            // the ordinary subject 1122 under it stays out.
            Assert.True(refused.Contains("资产类|1"));
            Assert.False(refused.Contains("应收账款|1122"));
        }
    }
}
