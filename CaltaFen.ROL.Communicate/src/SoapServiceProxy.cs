/*
 * Turns calls on a service interface into SOAP 1.1 HTTP posts. Invoke receives each intercepted
 * call. Methods declared on object run on the proxy itself, and the rest go to Call. Call converts
 * the arguments to wire types, writes the envelope with a per-method request serializer and posts
 * it with the shared cookie container. It then reads either a Fault, thrown as SoapException, or
 * the response wrapper with the response serializer. Serializers are built once per MethodInfo and
 * cached in a static map that all proxies share. Every exception reaches the interface caller
 * through the ReturnMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Communicate
{
    /// <summary>
    /// 服务接口的代理：接口方法的一次调用是对 &lt;server&gt;/webservice/&lt;服务名&gt;.asmx 的一次
    /// SOAP 1.1 调用（document/literal、wrapped，命名空间 http://tempuri.org/，与
    /// CaltaFen.ROL.Client.Webservice 下的代理相同），服务名为接口名去掉开头的 I。
    /// 参数按形参名、返回值按 &lt;方法名&gt;Result 序列化；ref/out 参数随应答带回。
    /// </summary>
    internal class SoapServiceProxy : RealProxy
    {
        private const string ServiceNamespace = "http://tempuri.org/";
        private const string SoapEnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Index 0 writes the request wrapper and index 1 reads the response wrapper. The map is
        /// guarded by locking the dictionary itself.
        /// </summary>
        private static readonly Dictionary<MethodInfo, XmlSerializer[]> _serializers = new Dictionary<MethodInfo, XmlSerializer[]>();

        private readonly string _url;
        private readonly CookieContainer _cookies;

        public SoapServiceProxy(Type interfaceType, string serverUrl, CookieContainer cookies)
            : base(interfaceType)
        {
            // The URL is fixed at construction, so this proxy keeps its server even after a later
            // login or Logout.
            _url = serverUrl + "/webservice/" + ServiceName(interfaceType) + ".asmx";
            _cookies = cookies;
        }

        /// <summary>
        /// 服务地址
        /// </summary>
        public string Url
        {
            get { return _url; }
        }

        private static string ServiceName(Type interfaceType)
        {
            string name = interfaceType.Name;
            if (name.Length > 1 && name[0] == 'I' && char.IsUpper(name[1]))
            {
                return name.Substring(1);
            }
            return name;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            try
            {
                // Calls such as ToString, GetHashCode or Equals made through the proxy run on the
                // proxy object and never reach the server.
                if (method.DeclaringType == typeof(object))
                {
                    object value = method.Invoke(this, call.Args);
                    return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
                }
                object[] outArgs;
                object ret = Call(method, call.Args, out outArgs);
                // outArgs has one slot per parameter, and only the ref and out slots are filled.
                return new ReturnMessage(ret, outArgs, outArgs.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                // Unwraps the reflection wrapper so the caller sees the exception thrown by the
                // object method itself.
                return new ReturnMessage(ex.InnerException, call);
            }
            catch (Exception ex)
            {
                // Network, SOAP fault and serialization failures are returned in the message, so
                // the transparent proxy rethrows them to the caller of the interface method.
                return new ReturnMessage(ex, call);
            }
        }

        private object Call(MethodInfo method, object[] args, out object[] outArgs)
        {
            ParameterInfo[] parameters = method.GetParameters();
            XmlSerializer[] serializers = GetSerializers(method, parameters);

            List<object> requestValues = new List<object>();
            // Request values follow parameter order and skip out parameters, which matches the
            // request members built in GetSerializers.
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut)
                {
                    Type type = parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType;
                    Type wire = WireType(type);
                    // A value that is not already of its wire type is rebuilt through the wire
                    // type's constructor. For example, an int array passed for an IList<int>
                    // parameter becomes a new List<int> built from that array.
                    requestValues.Add(wire != type && args[i] != null && !wire.IsInstanceOfType(args[i]) ? Activator.CreateInstance(wire, args[i]) : args[i]);
                }
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // The quoted SOAPAction is the service namespace followed directly by the method name.
            request.Headers["SOAPAction"] = "\"" + ServiceNamespace + method.Name + "\"";
            // Sharing the login's container sends its session cookie and keeps any cookie the
            // reply sets.
            request.CookieContainer = _cookies;
            // The writer below uses UTF-8 without a byte order mark, matching the charset in the
            // content type.
            using (Stream stream = request.GetRequestStream())
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", SoapEnvelopeNamespace);
                writer.WriteStartElement("soap", "Body", SoapEnvelopeNamespace);
                // The request serializer writes the wrapper element named after the method, with
                // one child element per value in requestValues.
                serializers[0].Serialize(writer, requestValues.ToArray());
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException ex)
            {
                // 服务端异常以 HTTP 500 带回 SOAP Fault
                if (ex.Response == null)
                {
                    // Without any response, as on a refused connection or a timeout, the
                    // WebException propagates.
                    throw;
                }
                // Any HTTP error reply is read further, so an error page that is not SOAP ends in
                // the exception below.
                response = ex.Response;
            }

            object[] results;
            using (response)
            using (Stream stream = response.GetResponseStream())
            using (XmlReader reader = XmlReader.Create(stream))
            {
                // Skips ahead to the Body element in the envelope namespace, so headers and
                // anything before the body are ignored.
                if (!reader.ReadToFollowing("Body", SoapEnvelopeNamespace))
                {
                    throw new InvalidOperationException("服务 " + _url + " 的应答不是 SOAP 消息");
                }
                // Steps inside Body, and MoveToContent then lands on its first child, which is
                // either Fault or the response wrapper.
                reader.ReadStartElement();
                reader.MoveToContent();
                if (reader.LocalName == "Fault" && reader.NamespaceURI == SoapEnvelopeNamespace)
                {
                    ThrowFault(reader);
                }
                // The response serializer returns an array in member order. The Result value comes
                // first when the method returns one, followed by each ref or out parameter in
                // declaration order.
                results = (object[])serializers[1].Deserialize(reader);
            }

            int next = 0;
            object ret = null;
            if (method.ReturnType != typeof(void))
            {
                // The return value goes through FromWire so that a dictionary is rebuilt from its
                // key-value array.
                ret = FromWire(results[next++], method.ReturnType);
            }
            outArgs = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].ParameterType.IsByRef)
                {
                    // results is consumed in the same order in which GetSerializers added the
                    // response members.
                    outArgs[i] = results[next++];
                }
            }
            return ret;
        }

        private void ThrowFault(XmlReader reader)
        {
            string code = string.Empty;
            string message = string.Empty;
            using (XmlReader fault = reader.ReadSubtree())
            {
                // Scans the whole Fault subtree for faultcode and faultstring.
                // ReadElementContentAsString already moves past each of these, so Read is called
                // only for other nodes.
                fault.Read();
                while (!fault.EOF)
                {
                    if (fault.NodeType == XmlNodeType.Element && fault.LocalName == "faultcode")
                    {
                        code = fault.ReadElementContentAsString();
                    }
                    else if (fault.NodeType == XmlNodeType.Element && fault.LocalName == "faultstring")
                    {
                        message = fault.ReadElementContentAsString();
                    }
                    else
                    {
                        fault.Read();
                    }
                }
            }
            // The prefix of the fault code is dropped and the local part is requalified with the
            // envelope namespace, so "soap:Server" becomes Server.
            int colon = code.IndexOf(':');
            throw new SoapException(message, new XmlQualifiedName(colon >= 0 ? code.Substring(colon + 1) : code, SoapEnvelopeNamespace), _url);
        }

        /// <summary>
        /// 传输所用的类型：XmlSerializer 不能序列化接口，IList&lt;T&gt;、ICollection&lt;T&gt;、IEnumerable&lt;T&gt;
        /// 以 List&lt;T&gt; 传输（与服务端返回 List&lt;T&gt; 的形式相同）；也不能序列化字典，
        /// Dictionary&lt;K,V&gt; 以 KeyValue&lt;K,V&gt; 的数组传输（值为字典时同样）；其余类型不变
        /// </summary>
        private static Type WireType(Type type)
        {
            // Recursive on the value type. Dictionary<string, Dictionary<int, string>> becomes
            // KeyValue<string, KeyValue<int, string>[]>[].
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] arguments = type.GetGenericArguments();
                return typeof(KeyValue<,>).MakeGenericType(arguments[0], WireType(arguments[1])).MakeArrayType();
            }
            if (type.IsInterface && type.IsGenericType)
            {
                Type list = typeof(List<>).MakeGenericType(type.GetGenericArguments());
                // A one-argument generic interface that List<T> implements, such as
                // IEnumerable<T>, maps to List<T>. Others, such as IComparable<T>, stay unchanged.
                if (type.GetGenericArguments().Length == 1 && type.IsAssignableFrom(list))
                {
                    return list;
                }
            }
            return type;
        }

        /// <summary>
        /// 应答中的值还原为接口声明的类型：键值数组还原为字典
        /// </summary>
        private static object FromWire(object value, Type type)
        {
            Type wire = WireType(type);
            // The value is returned unchanged unless its wire type is an array, which happens only
            // for dictionaries. List wire types need no conversion, because List<T> already
            // implements the declared interface.
            if (value == null || wire == type || !wire.IsArray)
            {
                return value;
            }
            // Creates the declared dictionary type and adds each pair by reading its Key and Value
            // fields through reflection. Nested dictionary values are converted recursively, and a
            // duplicate key makes Add throw.
            System.Collections.IDictionary dictionary = (System.Collections.IDictionary)Activator.CreateInstance(type);
            Type valueType = type.GetGenericArguments()[1];
            foreach (object pair in (Array)value)
            {
                dictionary.Add(wire.GetElementType().GetField("Key").GetValue(pair), FromWire(wire.GetElementType().GetField("Value").GetValue(pair), valueType));
            }
            return dictionary;
        }

        /// <summary>
        /// 方法的请求与应答序列化器，第一次调用时生成并缓存
        /// </summary>
        private static XmlSerializer[] GetSerializers(MethodInfo method, ParameterInfo[] parameters)
        {
            // The lookup and the build both happen under the lock, so two threads never build
            // serializers for the same method at once.
            lock (_serializers)
            {
                XmlSerializer[] serializers;
                if (_serializers.TryGetValue(method, out serializers))
                {
                    return serializers;
                }
                List<XmlReflectionMember> requestMembers = new List<XmlReflectionMember>();
                List<XmlReflectionMember> responseMembers = new List<XmlReflectionMember>();
                if (method.ReturnType != typeof(void))
                {
                    // Result is the first response member, which is why Call reads the return
                    // value from results[0].
                    responseMembers.Add(new XmlReflectionMember { MemberName = method.Name + "Result", MemberType = WireType(method.ReturnType) });
                }
                foreach (ParameterInfo parameter in parameters)
                {
                    Type type = WireType(parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType);
                    // Plain parameters go only into the request and out parameters only into the
                    // response, while ref parameters go into both.
                    if (!parameter.IsOut)
                    {
                        requestMembers.Add(new XmlReflectionMember { MemberName = parameter.Name, MemberType = type });
                    }
                    if (parameter.ParameterType.IsByRef)
                    {
                        responseMembers.Add(new XmlReflectionMember { MemberName = parameter.Name, MemberType = type });
                    }
                }
                XmlReflectionImporter importer = new XmlReflectionImporter(ServiceNamespace);
                // The final true wraps the members in an element named after the method, for the
                // request, or after the method plus Response, for the response.
                XmlMembersMapping requestMapping = importer.ImportMembersMapping(method.Name, ServiceNamespace, requestMembers.ToArray(), true);
                XmlMembersMapping responseMapping = importer.ImportMembersMapping(method.Name + "Response", ServiceNamespace, responseMembers.ToArray(), true);
                // 请求与应答各建一个：同一类型既是参数又是返回值时，Mono 在一次建两个映射时报键重复
                serializers = new[] { XmlSerializer.FromMappings(new XmlMapping[] { requestMapping })[0], XmlSerializer.FromMappings(new XmlMapping[] { responseMapping })[0] };
                _serializers.Add(method, serializers);
                return serializers;
            }
        }
    }
}
