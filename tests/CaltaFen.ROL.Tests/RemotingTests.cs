using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CaltaFen.ROL.Remoting;
using CaltaFen.ROL.Remoting.Channels;
using CaltaFen.ROL.Remoting.Connection;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Core.Defines;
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

        // DefineServer.GetDefine over http with 003's formatters, as the client calls the site: a response with
        // the program's ProviderDefine reads, one with a type that no message of the program carries is refused.
        [Fact]
        public void HttpClientFormatterReadsTheProgramsTypesAndRefusesOthers()
        {
            int port = FreePort();
            HttpServerChannel server = new HttpServerChannel(new Hashtable { { "name", "define server" }, { "port", port.ToString() } },
                new CaltaFen.ROL.Remoting.Channels.BinaryServerFormatterSinkProvider(new Hashtable { { "typeFilterLevel", "Low" } }, null));
            HttpClientChannel client = new HttpClientChannel(new Hashtable { { "name", "define client" }, { "priority", "1" } },
                new CaltaFen.ROL.Remoting.Channels.BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(server, false);
            ChannelServices.RegisterChannel(client, false);
            DefineServer defines = new DefineServer();
            defines.Register("provider", new ProviderDefine { Name = "provider" });
            defines.Register("other", new StringBuilder("other"));
            RemotingServices.Marshal(defines, "DefineServer.rem");
            try
            {
                DefineServer remote = (DefineServer)Activator.GetObject(typeof(DefineServer), "http://127.0.0.1:" + port + "/DefineServer.rem");
                Assert.Equal("provider", ((ProviderDefine)remote.GetDefine("provider")).Name);
                Assert.Throws<SerializationException>(() => remote.GetDefine("other"));
            }
            finally
            {
                RemotingServices.Disconnect(defines);
                ChannelServices.UnregisterChannel(client);
                ChannelServices.UnregisterChannel(server);
            }
        }

        // DefineServer.Register over the rtcp channels: the server takes a call with the program's ProviderDefine,
        // and refuses one with a type that no message of the program carries (the call gets no answer).
        [Fact]
        public void RtcpServerReadsCallsOfTheProgramsTypesAndRefusesOthers()
        {
            int port = FreePort();
            RtcpServerChannel server = new RtcpServerChannel(new Hashtable { { "port", port.ToString() } }, null, null);
            RtcpClientChannel client = new RtcpClientChannel(new Hashtable { { "priority", "1" }, { "timeout", TimeSpan.FromSeconds(3).Ticks.ToString() } }, null, null);
            ChannelServices.RegisterChannel(server, false);
            ChannelServices.RegisterChannel(client, false);
            DefineServer defines = new DefineServer();
            RemotingServices.Marshal(defines, "RtcpDefineServer.rem");
            try
            {
                DefineServer remote = (DefineServer)Activator.GetObject(typeof(DefineServer), "rtcp://127.0.0.1:" + port + "/RtcpDefineServer.rem");
                remote.Register("provider", new ProviderDefine { Name = "provider" });
                Assert.Equal("provider", ((ProviderDefine)defines.GetDefine("provider")).Name);
                Assert.Equal("request timeout.", Assert.Throws<Exception>(() => remote.Register("other", new StringBuilder("other"))).Message);
                Assert.Null(defines.GetDefine("other"));
            }
            finally
            {
                RemotingServices.Disconnect(defines);
                ChannelServices.UnregisterChannel(client);
                client.Dispose();
                Task stop = Task.Run(() => ChannelServices.UnregisterChannel(server));
                Assert.True(stop.Wait(TimeSpan.FromSeconds(30)), "the server channel did not stop");
            }
        }

        // Dispose of an empty pool whose cleaner waits for work (autoClean, no connection yet) returns.
        [Fact]
        public void EmptyPoolDisposesWhileItsCleanerWaits()
        {
            ConnectionPool<TcpConnection> pool = new ConnectionPool<TcpConnection>(null, 1, TimeSpan.FromMinutes(2), true);
            Thread.Sleep(500);
            Task dispose = Task.Run(() => pool.Dispose());
            Assert.True(dispose.Wait(TimeSpan.FromSeconds(10)), "Dispose did not return");
        }
    }
}
