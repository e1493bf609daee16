/*
 * Decompresses each incoming request before the wrapped sink deserializes it, then copies the
 * wrapped sink's response into a GZip-compressed memory stream. It also stores the caller's IP
 * address string in the call context under "ClientIPAddress". ProcessMessaged is raised after
 * every synchronous message, whether it succeeded or threw.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace CaltaFen.ROL.Remoting.Channels
{

    public class BinaryServerFormatterSink : IServerChannelSink
    {
        private readonly IServerChannelSink _sink;
        public BinaryServerFormatterSink(IServerChannelSink sink)
        {
            _sink = sink;
        }

        public IDictionary Properties
        {
            get
            {
                return _sink.Properties;
            }
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            try
            {
                // The remote address is read from the "__IPAddress" header; if that is absent or
                // not an IPAddress, nothing is stored.
                IPAddress ip = requestHeaders["__IPAddress"] as IPAddress;
                if (ip!=null)
                    CallContext.SetData("ClientIPAddress", ip.ToString());

                // leaveOpen true keeps the transport's request stream open for its owner after
                // decompression.
                GZipStream requestWithGZipStream = new GZipStream(requestStream, CompressionMode.Decompress, true);
                ServerProcessing processing = _sink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestWithGZipStream,out responseMsg,out responseHeaders,out responseStream);
                // A null response stream is returned as is, with nothing to compress.
                if (responseStream == null)
                    return processing;
                // Capacity and buffer size are both the response length capped at int.MaxValue, so
                // a 5000-byte response gets a 5000-byte buffer and is usually copied in one read.
                var ms = new MemoryStream(responseStream.Length >int.MaxValue? int.MaxValue : (int)responseStream.Length);
                var ss = new GZipStream(ms, CompressionMode.Compress, true);
                var tolen = responseStream.Length > int.MaxValue ? int.MaxValue : (int)responseStream.Length;
                var n = 0;
                var buffer = new byte[tolen];
                while ((n = responseStream.Read(buffer, 0, tolen))>0)
                {
                    ss.Write(buffer, 0, n);
                }
                // Closing the GZip stream writes its final block, leaveOpen keeps ms usable, and
                // the rewind lets the transport read the compressed bytes from the start.
                ss.Flush();
                ss.Close();
                ms.Seek(0, SeekOrigin.Begin);
                responseStream = ms;
                return processing;
            }
            finally
            {
                // Runs in finally so subscribers, such as the provider's thread-dispose hook, fire
                // even when processing throws.
                if (ProcessMessaged != null)
                {
                    ProcessMessaged(this, new EventArgs());
                }
            }
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            IPAddress ip = headers["__IPAddress"] as IPAddress;
            if (ip != null)
                CallContext.SetData("ClientIPAddress", ip.ToString());
            _sink.AsyncProcessResponse(sinkStack, state, msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
        {
            return _sink.GetResponseStream(sinkStack, state, msg, headers);
        }

        public IServerChannelSink NextChannelSink
        {
            get
            {
                return _sink.NextChannelSink;
            }
        }

        public event EventHandler ProcessMessaged;
    }
}
