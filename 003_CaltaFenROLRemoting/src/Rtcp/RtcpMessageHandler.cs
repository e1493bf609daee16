/*
 * Carries remoting calls in both directions over pooled TCP connections, each message framed as
 * three tokens: a request id, a kind (0 for a call, 1 for a reply) and the serialized body.
 * SyncProcessMessage sends an outgoing call on a pooled connection and blocks on an event kept for
 * its id. The listener loop that the pool runs for each connection either dispatches an incoming
 * call locally and writes the reply back, or hands a reply to the waiting caller by id. The three
 * dictionaries, all guarded by the _waiters lock, are the state shared between caller threads and
 * listeners, and writes on a connection lock its TcpClient so frames from both sides do not
 * interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CaltaFen.ROL.Remoting.Connection;
using CaltaFen.ROL.Remoting.IO;

namespace CaltaFen.ROL.Remoting.Rtcp
{
    /// <summary>
    /// Each registered TcpConnection both serves incoming calls and delivers replies for calls made
    /// through SyncProcessMessage.
    /// </summary>
    public class RtcpMessageHandler : ConnectionPool<TcpConnection>
    {
        /// <summary>
        /// 调用的方法信息
        /// </summary>
        private readonly Dictionary<int, IMethodCallMessage> _callMessages;
        //请求等待器
        private readonly Dictionary<int, AutoResetEvent> _waiters;
        //请求结果
        private readonly Dictionary<int, IMethodReturnMessage> _results;
        /// <summary>
        /// 自动标志
        /// </summary>
        private int _autoId;

        /// <summary>
        /// 请求异步超时
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        ///请求方法序列化工具
        /// </summary>
        private readonly BinaryFormatter _callFormatter;

        /// <summary>
        /// 返回消息序列化工具
        /// </summary>
        private readonly BinaryFormatter _returnFormatter;
        private readonly IChannelReceiver _channel;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 事件 
        /// </summary>
        public event EventHandler<ListenerEventArgs> OnListenerBegin;
        public event EventHandler<ListenerEventArgs> OnListenerEnd;

        /// <summary>
        /// 监听事件参数
        /// </summary>
        public class ListenerEventArgs : EventArgs
        {
            public TcpConnection Connection { get; set; }
        }

        /// <summary>
        /// The pool cleans after 2 minutes without Tick; callers wait up to Timeout, 5 minutes by
        /// default, for a reply.
        /// </summary>
        public RtcpMessageHandler(IChannelReceiver channel, IConnectionProvider<TcpConnection> provider, int maxConnections, bool autoClean)
            : base(provider, maxConnections, new TimeSpan(0, 0, 2, 0), autoClean)
        {
            _channel = channel;
            this._waiters = new Dictionary<int, AutoResetEvent>();
            this._results = new Dictionary<int, IMethodReturnMessage>();
            this._callMessages = new Dictionary<int, IMethodCallMessage>();
            this.Timeout = new TimeSpan(0, 0, 5, 0);
            // The calling side writes calls with the remoting surrogate selector and reads replies
            // with the message binder; OnListener builds the mirror pair for the serving side.
            this._callFormatter = new BinaryFormatter(new RemotingSurrogateSelector(), new StreamingContext(StreamingContextStates.Remoting))
                {
                    FilterLevel = TypeFilterLevel.Full,
                };
            this._returnFormatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Remoting))
                {
                    FilterLevel = TypeFilterLevel.Full,
                    Binder = new Channels.BinaryClientFormatterSink.RemotingMessageBinder(),
                };
        }

        /// <summary>
        /// 监听函数
        /// </summary>
        /// <param name="connection"></param>
        protected override void OnListener(TcpConnection connection)
        {
            if (this.OnListenerBegin != null)
            {
                this.OnListenerBegin(this, new ListenerEventArgs()
                    {
                        Connection = connection,
                    });
            }
            TcpClient tTcpClient = connection.Client;
            TokenStream tTokenStream = new TokenStream(tTcpClient.GetStream());
            Token tIdToken = null;
            Token tBodyToken = null;
            Token tCallToken = null;
            // A separate pair for each listener: incoming calls are read with the binder, replies
            // written with the surrogate selector.
            BinaryFormatter tCallFormatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Remoting))
                {
                    FilterLevel = TypeFilterLevel.Full,
                    Binder = new Channels.BinaryClientFormatterSink.RemotingMessageBinder(),
                };
            BinaryFormatter tReturFormatter = new BinaryFormatter(new RemotingSurrogateSelector(), new StreamingContext(StreamingContextStates.Remoting))
                {
                    FilterLevel = TypeFilterLevel.Full,
                };
            while (!this._closing)
            {
                // A frame is read as id, kind, body in that order; a null at any of the three ends
                // the loop and so the listener thread.
                tIdToken = tTokenStream.ReadToken();
                if (tIdToken == null)
                {
                    break;
                }
                tCallToken = tTokenStream.ReadToken();
                if (tCallToken == null)
                {
                    break;
                }
                tBodyToken = tTokenStream.ReadToken();
                if (tBodyToken == null)
                {
                    break;
                }

                // Incoming traffic counts as activity and postpones the idle clean.
                this.Tick();
                //序列化函数
                if (tCallToken.IntegerValue == 0)
                {
                    // Any failure while deserializing the call or writing the reply is swallowed,
                    // and no reply is sent for that id.
                    try
                    {
                        MethodCall tMethodCall = (MethodCall)tCallFormatter.Deserialize(new MemoryStream(tBodyToken.Data));
                        if (tMethodCall != null)
                        {
                            IMessage tIMessage = null;
                            try
                            {
                                //绑定处理对象标识
                                string tObjectUri = (string)tMethodCall.Properties["__ObjectUri"];
                                tMethodCall.Properties["__Uri"] = tObjectUri;
                                tIMessage = ChannelServices.SyncDispatchMessage(tMethodCall);
                            }
                            catch (Exception ex)
                            {
                                // Dispatch errors become a ReturnMessage carrying the exception,
                                // so the caller still gets a reply.
                                tIMessage = new ReturnMessage(ex, tMethodCall);
                            }
                            var tOutPutStream = new MemoryStream();
                            tReturFormatter.Serialize(tOutPutStream, tIMessage);
                            lock (tTcpClient)
                            {
                                // The reply reuses the request id with kind 1; locking the
                                // TcpClient keeps the three tokens together against a concurrent
                                // SyncProcessMessage write on the same client.
                                tTokenStream.Write(tIdToken);
                                tTokenStream.Write(new Token(1));
                                tTokenStream.Write(new Token(tOutPutStream.ToArray()));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    this.Tick();
                    continue;
                }
                // Any kind other than 0 is treated as a reply to an earlier call.
                int tTokenId = tIdToken.IntegerValue;
                IMethodCallMessage tCall;
                lock (this._waiters)
                {
                    this._callMessages.TryGetValue(tTokenId, out tCall);
                }
                MethodResponse tResponse = null;
                if (tCall != null)
                {
                    // The reply is deserialized against the call it answers; with no call
                    // registered for the id, tResponse stays null.
                    tResponse = (MethodResponse)this._returnFormatter.DeserializeMethodResponse(new MemoryStream(tBodyToken.Data), null, tCall);
                }
                AutoResetEvent tAutoResetEvent;
                lock (this._waiters)
                {
                    this._waiters.TryGetValue(tTokenId, out tAutoResetEvent);
                    // With no waiter for the id, for example after the caller timed out and
                    // removed its entries, the reply is dropped.
                    if (tAutoResetEvent != null)
                    {
                        this._results[tTokenId] = tResponse;
                        tAutoResetEvent.Set();
                    }
                }
                this.Tick();
            }
            // Raised after the loop ends by a null token or by _closing.
            if (this.OnListenerEnd != null)
            {
                this.OnListenerEnd(this, new ListenerEventArgs()
                {
                    Connection = connection,
                });
            }
        }

        /// <summary>
        /// 应用层的同步调用
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public IMessage SyncProcessMessage(IMessage msg)
        {
            // After Dispose begins no call is sent and null is returned.
            if (this._closing)
            {
                return null;
            }
            MemoryStream tMemoryStream = new MemoryStream();
            // Gives each call a distinct id from 0: the first Increment returns 1, minus 1 gives
            // 0, and the next call gets 1.
            int tBodyId = Interlocked.Increment(ref this._autoId) - 1;
            this._callFormatter.Serialize(tMemoryStream, msg);
            AutoResetEvent tAutoResetEvent = new AutoResetEvent(false);
            // Waiter and call are registered before sending so a fast reply already finds them.
            lock (this._waiters)
            {
                this._waiters[tBodyId] = tAutoResetEvent;
                this._callMessages[tBodyId] = ((IMethodCallMessage)msg);
            }
            this.Tick();
            TcpConnection tConnect = this.GetConnection();
            // If the pool yields no connection, the call returns null without sending.
            if (tConnect != null)
            {
                TcpClient tTcpClient = tConnect.Client;
                lock (tTcpClient)
                {
                    // Frame: id, kind 0, then the serialized call, under the same TcpClient lock
                    // the listener uses for replies.
                    TokenStream tTokenStream = new TokenStream(tTcpClient.GetStream());              
                    tTokenStream.Write(new Token(tBodyId));
                    tTokenStream.Write(new Token(0));
                    tTokenStream.Write(new Token(tMemoryStream.ToArray()));
                }
                this.Tick();
                // The listener sets this event after storing the reply under the same id.
                if (tAutoResetEvent.WaitOne(this.Timeout))
                {
                    IMethodReturnMessage tIMethodReturnMessage;
                    lock (this._waiters)
                    {
                        // All three entries for the id are removed in one lock so a later reply
                        // finds no waiter.
                        this._results.TryGetValue(tBodyId, out tIMethodReturnMessage);
                        this._results.Remove(tBodyId);
                        this._waiters.Remove(tBodyId);
                        this._callMessages.Remove(tBodyId);
                    }
                    tConnect.Release();
                    tAutoResetEvent.Close();
                    // A signalled but null result falls through to return null.
                    if (tIMethodReturnMessage != null)
                    {
                        return tIMethodReturnMessage;
                    }
                }
                else
                {
                    lock (this._waiters)
                    {
                        // On timeout the entries are dropped before throwing, so a reply arriving
                        // later is discarded by the listener.
                        this._results.Remove(tBodyId);
                        this._waiters.Remove(tBodyId);
                        this._callMessages.Remove(tBodyId);
                    }
                    tConnect.Release();
                    tAutoResetEvent.Close();
                    throw new Exception("request timeout.");
                }
            }
            return null;
        }
    }
}
