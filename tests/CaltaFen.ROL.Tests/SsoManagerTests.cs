/*
 * Checks SSOManager against a local SignOnServer. Each test picks a free loopback prefix and
 * registers sessions by token. It then asks through a cookie named SignOnServer.DefaultCookieName
 * that carries the token, and reads from the result whether the session passed and which user it
 * belongs to.
 */
using System.Net;
using System.Net.Sockets;
using CYBERIX;
using SignOn;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class SsoManagerTests
    {
        /// <summary>
        /// The port is free at the moment of the probe, and the listener is released so
        /// SignOnServer can bind it.
        /// </summary>
        private static string FreePrefix()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/sso/";
        }

        private static SSOResult Ask(string prefix, string token)
        {
            CookieContainer cookies = new CookieContainer();
            cookies.Add(new Cookie(SignOnServer.DefaultCookieName, token, "/", "127.0.0.1"));
            return SSOManager.getInstance(prefix).getResponseFromServer(cookies);
        }

        [Fact]
        public void SsoManagerPassesASignedOnSessionWithItsUser()
        {
            string prefix = FreePrefix();
            using (SignOnServer server = new SignOnServer(prefix))
            {
                server.AddSession("t-123", "alice");
                server.Start();

                SSOResult result = Ask(prefix, "t-123");

                Assert.True(result.isPassed());
                Assert.Equal("alice", result.getUserIdentifies());
            }
        }

        [Fact]
        public void SsoManagerRefusesAnUnknownOrSignedOffSession()
        {
            string prefix = FreePrefix();
            using (SignOnServer server = new SignOnServer(prefix))
            {
                server.AddSession("t-123", "alice");
                server.Start();
                Assert.False(Ask(prefix, "t-999").isPassed());

                // Removing the session after Start shows the server checks its current sessions on
                // each request.
                server.RemoveSession("t-123");
                SSOResult result = Ask(prefix, "t-123");

                Assert.False(result.isPassed());
                Assert.Null(result.getUserIdentifies());
            }
        }

        [Fact]
        public void SsoManagerCountsAnUnreachableServerAsNotSignedIn()
        {
            // No server is started on this prefix, so the request cannot connect and the result is
            // not passed, without an exception.
            Assert.False(Ask(FreePrefix(), "t-123").isPassed());
        }
    }
}
