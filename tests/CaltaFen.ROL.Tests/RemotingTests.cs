using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading.Tasks;
using CaltaFen.ROL.Remoting;
using CaltaFen.ROL.Remoting.Channels;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class RemotingTests
    {
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // A call on a well-known object through the rtcp client channel, served by the rtcp server channel.
        [Fact]
        public void RtcpChannelCarriesARemoteCall()
        {
            int port = FreePort();
            RtcpServerChannel server = new RtcpServerChannel(new Hashtable { { "port", port.ToString() } }, null, null);
            // The client channel goes first, so that it makes the sinks for rtcp:// urls.
            RtcpClientChannel client = new RtcpClientChannel(new Hashtable { { "priority", "1" } }, null, null);
            ChannelServices.RegisterChannel(server, false);
            ChannelServices.RegisterChannel(client, false);
            try
            {
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(TestObject), "TestObject.rem", WellKnownObjectMode.Singleton);
                TestObject remote = (TestObject)Activator.GetObject(typeof(TestObject), "rtcp://127.0.0.1:" + port + "/TestObject.rem");
                Assert.True(RemotingServices.IsTransparentProxy(remote));
                Assert.Equal("result:abc", remote.Test("abc"));
            }
            finally
            {
                ChannelServices.UnregisterChannel(client);
                client.Dispose();
                // Unregistering stops the server's listener and its handlers; its client has gone already.
                Task stop = Task.Run(() => ChannelServices.UnregisterChannel(server));
                Assert.True(stop.Wait(TimeSpan.FromSeconds(30)), "the server channel did not stop");
            }
        }
    }
}
