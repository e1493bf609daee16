/*
 * Sends remoting calls synchronously as GZip-compressed binary messages and reads the compressed
 * binary replies back, wrapping another formatter sink. SyncProcessMessage serializes the call
 * into a memory stream and routes it through ProcessMessage to the next channel sink. It then
 * decompresses the reply and deserializes it against the original call. Reply deserialization goes
 * through RemotingMessageBinder, which resolves each type name and refuses any type outside a
 * fixed set. Asynchronous calls, properties and the sink chain are taken straight from the wrapped
 * sink, with no compression step here.
 */
using System;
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
        /// The wrapped sink; every member except SyncProcessMessage forwards to it or to its
        /// NextChannelSink.
        /// </summary>
        private readonly IClientFormatterSink _clientChannelSink;
        private readonly BinaryFormatter _callFormatter;
        private readonly BinaryFormatter _returnFormatter;
        public BinaryClientFormatterSink(IClientFormatterSink clientChannelSink)
        {
            _clientChannelSink = clientChannelSink;
            _callFormatter = new BinaryFormatter(new RemotingSurrogateSelector(), new StreamingContext(StreamingContextStates.Remoting));
            _callFormatter.FilterLevel = TypeFilterLevel.Full;
            // The reply formatter has no surrogate selector; the binder set below decides which
            // types a reply may contain.
            _returnFormatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Remoting));
            // Full, for the object references that responses carry (EngineServer.GetEngine); the binder keeps to the message types
            _returnFormatter.FilterLevel = TypeFilterLevel.Full;
            _returnFormatter.Binder = new RemotingMessageBinder();
        }

        /// <summary>
        /// msg must be an IMethodCallMessage, since both the Uri lookup and the reply
        /// deserialization cast it; any other message throws InvalidCastException.
        /// </summary>
        public IMessage SyncProcessMessage(IMessage msg)
        {
            MemoryStream requestMemoryStream = new MemoryStream();
            ITransportHeaders requestTransportHeaders = new TransportHeaders();
            // the object's URI, by which the transport reaches an object the server handed out
            requestTransportHeaders[CommonTransportKeys.RequestUri] = ((IMethodCallMessage)msg).Uri;
            // leaveOpen is true, so disposing the GZip stream, which writes its final compressed
            // block, leaves the memory stream open for sending.
            using (GZipStream requestWithGZipStream = new GZipStream(requestMemoryStream, CompressionMode.Compress,true))
            {
                _callFormatter.Serialize(requestWithGZipStream,msg);
            }
            // Rewinds to the start so the next sink reads the whole compressed request instead of
            // nothing from the end.
            requestMemoryStream.Seek(0,SeekOrigin.Begin);

            ITransportHeaders responseHeaders;
            Stream responseStream;
            ProcessMessage(msg, requestTransportHeaders, requestMemoryStream, out responseHeaders, out responseStream);
            // leaveOpen is false, so disposing this stream at the end of the using block also
            // closes the response stream the transport returned.
            GZipStream responseWithgZipStream = new GZipStream(responseStream, CompressionMode.Decompress,false);
            using (responseWithgZipStream)
            {
                // No extra headers are passed; the original call is given so the formatter can
                // match the reply to the called method.
                return (IMessage)_returnFormatter.DeserializeMethodResponse((Stream)responseWithgZipStream, null, (IMethodCallMessage)msg);
            }
        }

        /// <summary>
        /// Async calls bypass the compression and formatting above and go unchanged to the wrapped
        /// sink.
        /// </summary>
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

        /// <summary>
        /// Sends to the wrapped sink's NextChannelSink when it has one, otherwise to the wrapped
        /// sink itself; headers and stream come back as received, still compressed.
        /// </summary>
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

        /// <summary>
        /// Exposes the wrapped sink's successor, not the wrapped sink; ProcessMessage tests this
        /// value for null to pick its target.
        /// </summary>
        public IClientChannelSink NextChannelSink
        {
            get
            {
                return _clientChannelSink.NextChannelSink;
            }
        }

        /// <summary>
        /// Only the types that this program's remote calls and their responses carry: the program's own types,
        /// primitives and common values, generic collections, Hashtable and ArrayList, exceptions, and mscorlib's
        /// types below. Interfaces and abstract types (the declared types of members) bind too, as no object of
        /// them can be made. Any other type throws SerializationException.
        /// </summary>
        internal sealed class RemotingMessageBinder : SerializationBinder
        {
            // mscorlib's types in messages: an object reference, a call context, the extra properties of a call,
            // an exception's Data, and a Type (the signature of an overloaded method, a Type-valued member)
            private static readonly string[] CorlibTypes =
            {
                "System.Runtime.Remoting.ObjRef", "System.Runtime.Remoting.TypeInfo", "System.Runtime.Remoting.ChannelInfo",
                "System.Runtime.Remoting.Channels.CrossAppDomainData", "System.Runtime.Remoting.Channels.ChannelDataStore",
                "System.Runtime.Remoting.Messaging.LogicalCallContext", "System.Runtime.Remoting.Messaging.CallContextRemotingData",
                "System.Runtime.Remoting.Messaging.CallContextSecurityData", "System.Collections.DictionaryEntry",
                "System.Collections.ListDictionaryInternal", "System.Collections.ListDictionaryInternal+DictionaryNode",
                "System.UnitySerializationHolder"
            };

            /// <summary>
            /// Type.GetType is called with throwOnError false, so a name that cannot be resolved
            /// yields null and ends in the same SerializationException as a refused type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type in remoting message: " + typeName);
            }

            /// <summary>
            /// Arrays are judged by their element type, and generics by each argument plus their
            /// definition. List&lt;string&gt; passes: string is allowed, and List&lt;&gt; lies in
            /// System.Collections.Generic in mscorlib. Dictionary&lt;string, Uri&gt; fails because
            /// Uri matches none of the checks. int[][] recurses twice down to int.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    type = type.GetGenericTypeDefinition();
                    // The assemblies of Uri and Enumerable are named only to admit generic
                    // collections defined there besides mscorlib.
                    return type.Assembly == typeof(RemotingMessageBinder).Assembly || type == typeof(Nullable<>)
                        || ((type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel")
                            && (type.Assembly == typeof(object).Assembly || type.Assembly == typeof(Uri).Assembly
                                || type.Assembly == typeof(System.Linq.Enumerable).Assembly));
                }
                // The CorlibTypes check matches full names only inside mscorlib, so a type with
                // the same name in another assembly is refused.
                return type.Assembly == typeof(RemotingMessageBinder).Assembly || type.IsPrimitive || type.IsEnum || type.IsInterface || type.IsAbstract
                    || type == typeof(object) || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version) || type == typeof(Hashtable) || type == typeof(ArrayList)
                    || typeof(Exception).IsAssignableFrom(type)
                    || (type.Assembly == typeof(object).Assembly && Array.IndexOf(CorlibTypes, type.FullName) >= 0);
            }
        }

        /// <summary>
        /// A MemoryStream whose overrides only call the base members, so it behaves exactly as a
        /// plain MemoryStream.
        /// </summary>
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
