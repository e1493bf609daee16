using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Communicate;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class ClientCfsRound6Tests
    {
        private const string Envelope =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>{0}</soap:Body></soap:Envelope>";

        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Answers one SOAP call per body and returns path|SOAPAction|request of each.
        private static Task<List<string>> Serve(HttpListener listener, params string[] bodies)
        {
            return Task.Run(() =>
            {
                List<string> requests = new List<string>();
                foreach (string body in bodies)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                    {
                        requests.Add(ctx.Request.Url.AbsolutePath + "|" + ctx.Request.Headers["SOAPAction"] + "|" + reader.ReadToEnd());
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(string.Format(Envelope, body));
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                return requests;
            });
        }

        private static CommonCldModel Record(int tableId, string rowNum)
        {
            return new CommonCldModel { TableID = tableId, RowNum = rowNum, Ccct_Srccomp = "A01", Ccct_Money = 100m };
        }

        // Manual offset: the server makes the entry from the chosen non-offset records; the handler
        // adds it to the entry cache and takes exactly those records out of the non-offset cache.
        [Fact]
        public async Task AManualOffsetMovesTheChosenRecordsIntoTheServersEntry()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                Task<List<string>> served = Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>",
                    "<IsSetPermillageResponse xmlns=\"http://tempuri.org/\"><IsSetPermillageResult>true</IsSetPermillageResult></IsSetPermillageResponse>",
                    "<ManualCttResponse xmlns=\"http://tempuri.org/\"><ManualCttResult><Ccss_Id>42</Ccss_Id><Ccss_Cttmoney>100</Ccss_Cttmoney></ManualCttResult></ManualCttResponse>");
                Assert.True(Proxy.Login("alice", "5EBE2294", prefix).Result);

                CttSIHandler.CttSIList = new List<CttSubItems>();
                CttSIHandler.NonCttRecordList = new List<CommonCldModel> { Record(1, "5"), Record(1, "6"), Record(2, "5") };
                CttSubItems chosen = new CttSubItems { SIInfo = new List<CommonCldModel> { Record(1, "5"), Record(2, "5") } };

                CttSubItems entry = CttSIHandler.ManualCtt(chosen, 7, "DA", "A00", "2026-11");

                Assert.Equal(42, entry.Ccss_Id);
                Assert.True(CttSIHandler.IsSetPermillage);
                Assert.Same(entry, CttSIHandler.CttSIList.Single());
                Assert.Equal(new[] { "1:6" }, CttSIHandler.NonCttRecordList.Select(r => r.TableID + ":" + r.RowNum).ToArray());
                List<string> requests = await served;
                Assert.StartsWith("/rol/webservice/CttSIHandler.asmx|\"http://tempuri.org/ManualCtt\"|", requests[2]);
                Assert.Contains("<taskId>7</taskId>", requests[2]);
                Assert.Contains("<dwzdm>A00</dwzdm>", requests[2]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }
    }
}
