/*
 * Keeps one RtcpMessageHandler per remote address, created the first time that address is
 * requested and reused afterwards. Each handler gets a TcpClientProvider that opens TCP
 * connections to its host and port and first sends this client's id as a token. The handler also
 * receives the shared connection count and the timeout. Dispose and Clean are passed on to every
 * cached handler.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Threading;
using CaltaFen.ROL.Remoting.Connection;
using CaltaFen.ROL.Remoting.IO;

namespace CaltaFen.ROL.Remoting.Rtcp
{
    /// <summary>
    /// Rtcp 客戶端
    /// </summary>
    public sealed class RtcpClient : IDisposable
    {
        public string ClientId { get;set;}

        /// <summary>
        /// 超時時間
        /// </summary>
        public TimeSpan Timeout { get;set;}
        private readonly Dictionary<string,RtcpMessageHandler> _handlers;
        private readonly int _maxConnects;
        private readonly IChannelReceiver _channel;

        public RtcpClient(int maxConnects, IChannelReceiver channel)
        {
            _channel = channel;
            ClientId = Guid.NewGuid().ToString();
            _maxConnects = maxConnects;
            _handlers = new Dictionary<string, RtcpMessageHandler>();
            // Defaults to five minutes; RtcpClientChannel overwrites it through its object
            // initializer.
            Timeout=new TimeSpan(0,0,5,0);
        }

        public RtcpMessageHandler GetHandler(string url)
        {
            RtcpMessageHandler handler;
            _handlers.TryGetValue(url, out handler);
            if (handler == null)
            {
                // The address must be "host:port": "srv:9000" gives host "srv" and port 9000. A
                // missing port throws IndexOutOfRangeException and a non-numeric one throws
                // FormatException.
                var f = url.Split(':');
                var hasname = f[0];
                var port = int.Parse(f[1]);
                // Timeout is copied when the handler is created, so a later change to Timeout
                // reaches only handlers created after it.
                handler = new RtcpMessageHandler(_channel, new TcpClientProvider(this.ClientId, hasname, port), _maxConnects, true)
                {
                    Name = url,
                    Timeout=this.Timeout
                };
                lock (_handlers)
                {
                    _handlers[url] = handler;
                }
            }
            return handler;
        }

        public void Dispose()
        {
            lock (_handlers)
            {
                foreach (var handler in _handlers.Values)
                {
                    handler.Dispose();
                }
            }
        }

        public void Clean()
        {
            lock (_handlers)
            {
                foreach (var handler in _handlers.Values)
                {
                    handler.Clean();
                }
            }
        }

        class TcpClientProvider : IConnectionProvider<TcpConnection>
        {
            private readonly string _hostname;
            private readonly int _port;
            private readonly string _clientId;

            public TcpClientProvider(string clientId, string hostname, int port)
            {
                _hostname = hostname;
                _port = port;
                _clientId = clientId;
            }

            public TcpConnection Create()
            {
                // Each connection turns off Nagle batching and uses 204800-byte socket buffers;
                // Connect blocks until the connection is made or throws.
                var client = new System.Net.Sockets.TcpClient() { NoDelay = true, SendBufferSize = 204800, ReceiveBufferSize = 204800 };
                client.Connect(_hostname, _port);
                var stream = new TokenStream(client.GetStream());
                // The client id token is written right after connecting, so the server receives it
                // before any message.
                stream.Write(new Token(_clientId));
                return new TcpConnection(client);
            }
        }
    }
}
