/*
 * Compresses synchronous remoting calls on the client by wrapping an inner client formatter sink.
 * The call message is binary-serialized through GZip into a memory buffer and sent down the
 * channel chain with the object URI in the transport headers. The reply stream is then
 * decompressed and deserialized into the method response. Asynchronous calls, sink properties and
 * request streams go unchanged to the wrapped sink, so the server side must decompress and
 * compress to match.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace CaltaFen.ROL.Remoting.Channels
{
    /// <summary>
    /// 二进制客戶端通道信道
    /// </summary>
    public class BinaryClientFormatterSink : IClientFormatterSink
    {
        /// <summary>
        /// Wrapped sink that supplies the next-sink links and the fallback target for
        /// ProcessMessage; every delegated member reads it.
        /// </summary>
        private readonly IClientFormatterSink _clientChannelSink;
        private readonly BinaryFormatter _callFormatter;
        private readonly BinaryFormatter _returnFormatter;
        public BinaryClientFormatterSink(IClientFormatterSink clientChannelSink)
        {
            _clientChannelSink = clientChannelSink;
            // RemotingSurrogateSelector makes MarshalByRefObject arguments serialize as remoting
            // references, and the Remoting streaming context tells serializable types they are
            // crossing a remoting boundary.
            _callFormatter = new BinaryFormatter(new RemotingSurrogateSelector(), new StreamingContext(StreamingContextStates.Remoting));
            _callFormatter.FilterLevel = TypeFilterLevel.Full;
            // No surrogate selector here; DeserializeMethodResponse rebuilds the reply against the
            // original call message instead.
            _returnFormatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Remoting));
            _returnFormatter.FilterLevel = TypeFilterLevel.Full;
        }

        public IMessage SyncProcessMessage(IMessage msg)
        {
            MemoryStream requestMemoryStream = new MemoryStream();
            ITransportHeaders requestTransportHeaders = new TransportHeaders();
            // the object's URI, by which the transport reaches an object the server handed out
            requestTransportHeaders[CommonTransportKeys.RequestUri] = ((IMethodCallMessage)msg).Uri;
            // leaveOpen is true so disposing the GZip stream writes its final compressed block
            // while requestMemoryStream stays open to be sent.
            using (GZipStream requestWithGZipStream = new GZipStream(requestMemoryStream, CompressionMode.Compress,true))
            {
                _callFormatter.Serialize(requestWithGZipStream,msg);
            }
            // Rewind so the next sink reads the compressed bytes from the start; otherwise it
            // would see an empty stream.
            requestMemoryStream.Seek(0,SeekOrigin.Begin);

            ITransportHeaders responseHeaders;
            Stream responseStream;
            // Calls this class's own ProcessMessage, which chooses between the wrapped sink's next
            // sink and the wrapped sink itself.
            ProcessMessage(msg, requestTransportHeaders, requestMemoryStream, out responseHeaders, out responseStream);
            // leaveOpen is false, so disposing the decompressor also closes the response stream
            // returned by the transport.
            GZipStream responseWithgZipStream = new GZipStream(responseStream, CompressionMode.Decompress,false);
            using (responseWithgZipStream)
            {
                // Passing the call message lets the formatter shape the response to that method's
                // signature; the result goes back to the proxy.
                return (IMessage)_returnFormatter.DeserializeMethodResponse((Stream)responseWithgZipStream, null, (IMethodCallMessage)msg);
            }
        }

        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            return _clientChannelSink.AsyncProcessMessage(msg, replySink);
        }

        public IMessageSink NextSink
        {
            get
            {
                return _clientChannelSink.NextSink;
            }
        }

        public IDictionary Properties
        {
            get
            {
                return _clientChannelSink.Properties;
            }
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            ITransportHeaders sinkResponseHeaders;
            Stream sinkResponseStream;
            (NextChannelSink ?? _clientChannelSink).ProcessMessage(msg, requestHeaders, requestStream, out sinkResponseHeaders, out sinkResponseStream);
            responseStream = sinkResponseStream;
            responseHeaders = sinkResponseHeaders;
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            _clientChannelSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
        {
            _clientChannelSink.AsyncProcessResponse(sinkStack, state,headers,stream);
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            return _clientChannelSink.GetRequestStream(msg, headers);
        }

        public IClientChannelSink NextChannelSink
        {
            get
            {
                return _clientChannelSink.NextChannelSink;
            }
        }

        public class MyStream : MemoryStream
        {
            public override long Length
            {
                get { return base.Length; }
            }

            public override long Position
            {
                get
                {
                    return base.Position;
                }
                set {base.Position=value;}
            }

            public override int ReadByte()
            {
                return base.ReadByte();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, count);
            }
        }
    }
}
