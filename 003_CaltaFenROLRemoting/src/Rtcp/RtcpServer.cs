using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Threading;
using CaltaFen.ROL.Remoting.Connection;
using CaltaFen.ROL.Remoting.IO;

namespace CaltaFen.ROL.Remoting.Rtcp
{
    /// <summary>
    /// rtcp server
    /// </summary>
    public sealed class RtcpServer
    {
        /// <summary>
        /// 端口监听
        /// </summary>
        private readonly TcpListener _tcpListener;

        /// <summary>
        /// 消息处理对象
        /// </summary>
        private readonly Dictionary<string, RtcpMessageHandler> _handlers;

        /// <summary>
        /// 超时自动回收对象
        /// </summary>
        private readonly Timer _cleanTimer;

        /// <summary>
        /// 上次读取的
        /// </summary>
        private string[] _urls;

        /// <summary>
        /// 超时时间
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// 机器名
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// 是否开启IP地址
        /// </summary>
        public bool UseIpAddress { get; set; }
        /// <summary>
        /// Passed to every handler this server creates.
        /// </summary>
        private readonly IChannelReceiver _channel;

        public RtcpServer(int port,IChannelReceiver channel)
        {
            _channel = channel;
            this._tcpListener = new TcpListener(IPAddress.Any, port);
            this._tcpListener.Server.ReceiveBufferSize = 200 * 1024;
            this._tcpListener.Server.SendBufferSize = 200 * 1024;
            this._handlers = new Dictionary<string, RtcpMessageHandler>();
            this.UseIpAddress = true;
            this.Timeout = new TimeSpan(0, 1, 0, 0);
            // Runs once at start and then every 30 minutes, so an idle handler can outlive Timeout
            // by up to 30 minutes.
            this._cleanTimer = new Timer(this.CleanTimerBackcall, null, new TimeSpan(0, 0, 0, 0), new TimeSpan(0, 0, 30, 0));
        }

        /// <summary>
        /// 清理定时器回调
        /// </summary>
        /// <param name="data"></param>
        private void CleanTimerBackcall(object data)
        {
            string[] tCliendIds;
            lock (this._handlers)
            {
                // The keys are copied under the lock so entries can be removed while the loop
                // runs.
                tCliendIds = this._handlers.Keys.ToArray();
            }
            foreach (string tClientId in tCliendIds)
            {
                RtcpMessageHandler tHandler;
                this._handlers.TryGetValue(tClientId, out tHandler);
                if (tHandler == null)
                {
                    continue;
                }
                // Handlers with live connections are kept regardless of how long ago they ticked.
                if (tHandler.Connects != 0)
                {
                    continue;
                }
                // With the one-hour Timeout, a handler that last ticked 45 minutes ago is kept,
                // and one that ticked 61 minutes ago is removed.
                if (tHandler.LastTick.Add(this.Timeout) >= DateTime.Now)
                {
                    continue;
                }
                lock (this._handlers)
                {
                    // Removed from the map before Dispose, so GetHandler stops returning it while
                    // it shuts down.
                    this._handlers.Remove(tClientId);
                }
                tHandler.Dispose();
            }
        }

        /// <summary>
        /// 获取一个消息处理器
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public RtcpMessageHandler GetHandler(string clientId)
        {
            // Returns null for an unknown client id.
            RtcpMessageHandler tHander;
            this._handlers.TryGetValue(clientId, out tHander);
            return tHander;
        }

        /// <summary>
        /// 注册客户端连接
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        private void Regsiter(string clientId, TcpClient client)
        {
            RtcpMessageHandler tHandler;
            lock (this._handlers)
            {
                this._handlers.TryGetValue(clientId, out tHandler);
                if (tHandler == null)
                {
                     // With no provider, the handler never opens connections itself and only uses
                     // sockets the client registers. int.MaxValue and autoClean false mean no
                     // limit, and no idle cleaning of its connections until Dispose.
                     tHandler = new RtcpMessageHandler(_channel, null, int.MaxValue, false)
                    {
                        Name = clientId,
                    };
                    // Only the end of each listener is forwarded, surfacing as OnConnectClosed.
                    tHandler.OnListenerEnd += this.ConnectClosed;
                    this._handlers[clientId] = tHandler;
                }
            }
            // Register starts the handler's listener thread for this socket; repeated connections
            // with the same id join the same handler.
            tHandler.Register(new TcpConnection(client));
        }

        /// <summary>
        /// 本地监听url
        /// </summary>
        public string[] Urls
        {
            get
            {
                // Computed once and cached, so later changes to UseIpAddress, MachineName or the
                // host's addresses are not reflected.
                if (this._urls == null)
                {
                    IPAddress[] tIps = Dns.GetHostAddresses(Dns.GetHostName());
                    // The port is read from the bound socket, so StartListener must have run
                    // before this property is first read.
                    int tPort = ((IPEndPoint)this._tcpListener.Server.LocalEndPoint).Port;
                    List<string> tUrls = new List<string>();
                    if (this.UseIpAddress)
                    {
                        foreach (IPAddress tIpAddress in tIps)
                        {
                            if (tIpAddress.AddressFamily == AddressFamily.InterNetwork)
                            {
                                tUrls.Add("rtcp://" + tIpAddress + ":" + tPort);
                            }
                        }
                    }
                    else
                    {
                        tUrls.Add("rtcp://" + this.MachineName + ":" + tPort);
                    }
                    this._urls = tUrls.ToArray();
                }
                return this._urls;
            }
        }

        /// <summary>
        /// 启动监听
        /// </summary>
        public void StartListener()
        {
            // An int.MaxValue backlog requests the largest pending-connection queue the system
            // allows.
            this._tcpListener.Start(int.MaxValue);
            // The accept loop runs on its own thread. Any exception, including the one
            // AcceptTcpClient raises after StopListener stops the listener, ends the loop.
            new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            TcpClient tTcpClient = this._tcpListener.AcceptTcpClient();
                            // Disables Nagle's algorithm so small token frames are sent at once.
                            tTcpClient.NoDelay = true;
                            // The id handshake is read on a pool thread, so a slow client does not
                            // hold up accepting others.
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                try
                                {
                                    // The first token is the client id as UTF-8. A closed stream
                                    // or a read error closes the socket without registering it.
                                    Token tToken = new TokenStream(tTcpClient.GetStream()).ReadToken();
                                    if (tToken != null)
                                    {
                                        // An empty id token yields a null StringValue. The
                                        // dictionary lookup then throws, the catch swallows it,
                                        // and the socket is closed.
                                        this.Regsiter(tToken.StringValue, tTcpClient);
                                        return;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                tTcpClient.Close();
                            });
                        }

                    }
                    catch (Exception)
                    {
                    }
                }).Start();
        }

        /// <summary>
        /// 停止监听
        /// </summary>
        public void StopListener()
        {
            // The timer is disposed first so no new cleaning pass starts during shutdown.
            this._cleanTimer.Dispose();
            this._tcpListener.Stop();
            lock (this._handlers)
            {
                foreach (RtcpMessageHandler tHandler in this._handlers.Values)
                {
                    // Each Dispose blocks until that handler's listener threads have ended.
                    tHandler.Dispose();
                }
                this._handlers.Clear();
            }
        }

        public event EventHandler OnConnectClosed;
        
        /// <summary>
        /// 触发断线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ConnectClosed(object sender, RtcpMessageHandler.ListenerEventArgs eventArgs)
        {
            if (this.OnConnectClosed != null)
            {
                // Raised on the closed connection's listener thread; eventArgs is the handler's
                // ListenerEventArgs carrying that connection.
                this.OnConnectClosed(this,eventArgs);
            }
        }
    }
}
