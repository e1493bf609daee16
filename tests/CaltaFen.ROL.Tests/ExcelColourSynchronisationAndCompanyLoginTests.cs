using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.SystemOption;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Export to Excel (part 021): a grid cell colour is mapped to an Excel palette colour; the
    /// data-input auto-calculation colour, given as an HTML colour, goes through the grid's integer
    /// colour and comes out as the palette's green.
    /// </summary>
    public class ExcelColourSynchronisationAndCompanyLoginTests
    {
        [Fact]
        public void AutoCalcCellColourExportsAsExcelGreen()
        {
            int gridColor = SystemOptionConst.TColorToInt(SystemOptionConst.Color_AutoCalc);

            ColorEx excel = new FindSimilarColorByExcleColor().GetColorExByGbrColor(gridColor);

            Assert.Equal(0, excel.R);
            Assert.Equal(255, excel.G);
            Assert.Equal(0, excel.B);
        }

        /// <summary>
        /// The Excel export's grid stores a cell that was given no Excel style like any other.
        /// </summary>
        [Fact]
        public void ExcelGridStoresACellWithoutAStyle()
        {
            var grid = new ExcelGridData(2, 2);
            var cell = new ExcelGridCell();

            grid.setCell(1, 1, cell);

            Assert.Same(cell, grid.getCell(1, 1));
        }

        /// <summary>
        /// Multi-stage deployment (part 066): the parameters of a manual synchronisation go to the
        /// synchronisation service in its own types and come back unchanged.
        /// </summary>
        [Fact]
        public void ManualSynchronisationParametersSurviveTheServiceForm()
        {
            var para = new SynchManualPara
            {
                TaskId = 7,
                Period = "2026M11",
                AreaCode = "A1",
                EntityIds = new List<string> { "E1", "E2" },
                FormIds = new List<int> { 3, 4 },
                SynMode = SynchMode.Pull,
                SynType = SynchType.Data,
                SynSource = SynchSource.Auto,
                SynTime = 20261213L,
                ObjectServer = "S2"
            };

            SynchManualParaInService sent = TypeConvertion.TranslateSynchManualParaType(para);
            SynchManualPara back = TypeConvertion.TranslateSynchManualParaType(sent);

            Assert.Equal(new[] { "E1", "E2" }, sent.EntityIds);
            Assert.Equal(7, back.TaskId);
            Assert.Equal("2026M11", back.Period);
            Assert.Equal(new List<int> { 3, 4 }, back.FormIds);
            Assert.Equal(SynchMode.Pull, back.SynMode);
            Assert.Equal(SynchType.Data, back.SynType);
            Assert.Equal(SynchSource.Auto, back.SynSource);
            Assert.Equal(20261213L, back.SynTime);
            Assert.Equal("S2", back.ObjectServer);
            Assert.Null(back.RootEntityKeys);
        }

        /// <summary>
        /// The portal's login service (part 021): an asynchronous company login is answered by a
        /// login service on this machine, and the completed event hands the service's answer to
        /// the caller; against an address where no service answers, the event carries the error.
        /// </summary>
        [Fact]
        public void CompanyLoginAnswerReachesTheCompletedEvent()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/userlogin.asmx/";
            string requestBody = null;
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var server = new Thread(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                requestBody = new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<CompLoginResponse xmlns=\"http://tempuri.org/\"><CompLoginResult>login-42</CompLoginResult></CompLoginResponse></soap:Body></soap:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            });
            server.Start();
            try
            {
                WstzUserLoginCheck service = WstzServicesManager.UserLoginServices();
                service.Url = url;
                CompLoginCompletedEventArgs done = null;
                var finished = new ManualResetEvent(false);
                service.CompLoginCompleted += (sender, e) => { done = e; finished.Set(); };
                service.CompLoginAsync("c001", "secret", "report", "127.0.0.1");

                Assert.True(finished.WaitOne(30000));
                Assert.Null(done.Error);
                Assert.Equal("login-42", done.Result);
                Assert.Contains("<usercode>c001</usercode>", requestBody);

                service.Url = "http://127.0.0.1:9/";
                finished.Reset();
                service.CompLoginAsync("c001", "secret", "report", "127.0.0.1");
                Assert.True(finished.WaitOne(30000));
                Assert.NotNull(done.Error);
                Assert.Throws<System.Reflection.TargetInvocationException>(() => done.Result);
            }
            finally
            {
                server.Join(5000);
                listener.Close();
            }
        }
    }
}
