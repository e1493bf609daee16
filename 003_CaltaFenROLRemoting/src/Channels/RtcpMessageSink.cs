/*
 * A client-side remoting sink that hands each synchronous call to the RtcpMessageHandler the
 * provider returns for the sink's fixed address. Before forwarding, it resolves the message's
 * __Uri through the channel. It stores the resulting object URI under __ObjectUri so the receiving
 * side can find the target object.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using CaltaFen.ROL.Remoting.Rtcp;

namespace CaltaFen.ROL.Remoting.Channels
{
    /// <summary>
    /// 消息响应对象
    /// </summary>
    public class RtcpMessageSink : IMessageSink
    {
        private readonly IRtcpMessageHandlerProvider _handlerProvider;
        private readonly IChannel _channel;
        private readonly string _address;

        public RtcpMessageSink(string address, IChannel channel, IRtcpMessageHandlerProvider handlerProvider, IMessageSink nextSink)
        {
            this._address = address;
            this._channel = channel;
            this._handlerProvider = handlerProvider;
            this.NextSink = nextSink;
        }

        /// <summary>
        /// 同步调用
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public IMessage SyncProcessMessage(IMessage msg)
        {
            string tUri = (string)msg.Properties["__Uri"];
            string tObjectUri;
            // Parse separates the channel part from the object URI. The receiving handler copies
            // __ObjectUri back into __Uri before dispatching, so this step must stay in place.
            this._channel.Parse(tUri, out tObjectUri);
            msg.Properties["__ObjectUri"] = tObjectUri;
            // The handler is looked up on every call rather than cached, so a handler the provider
            // adds, replaces or removes takes effect at once.
            RtcpMessageHandler tHandler = this._handlerProvider.GetHandler(this._address);
            if (tHandler != null)
            {
             return   tHandler.SyncProcessMessage(msg);
            }
            // When no handler exists for the address, the caller gets a null reply instead of an
            // exception.
            return null;
        }

        /// <summary>
        /// 异步调用
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="replySink"></param>
        /// <returns></returns>
        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            return null;
        }

        public IMessageSink NextSink { get; private set; }
    }
}
