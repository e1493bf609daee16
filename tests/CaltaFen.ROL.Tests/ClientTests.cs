using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CaltaFen.ROL.Client.WinMain;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class ClientTests
    {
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
                HttpListenerContext ctx = listener.GetContext();
                string request;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                {
                    request = ctx.Request.Url.AbsolutePath + "|" + ctx.Request.Headers["SOAPAction"] + "|" + reader.ReadToEnd();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(responseBody);
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return request;
            });
        }

        [Fact]
        public async Task GetPortAsksTheServersDataServiceForThePortOfAProtocol()
        {
            int port = FreePort();
            string prefix = "http://localhost:" + port + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                Task<string> served = ServeOnce(listener,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                    "<soap:Body><GetPortByTypeResponse xmlns=\"http://tempuri.org/\"><GetPortByTypeResult>8085</GetPortByTypeResult>" +
                    "</GetPortByTypeResponse></soap:Body></soap:Envelope>");

                string result = new GetPortWSImpl(prefix).GetPort("tcp");

                Assert.Equal("8085", result);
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
            string prefix = "http://localhost:" + FreePort() + "/rol";

            Exception ex = Assert.Throws<Exception>(() => new GetPortWSImpl(prefix).GetPort("http"));

            Assert.Equal("无法连接到远程服务器！", ex.Message);
        }
    }
}
