/*
 * Converts TransmissionData into an XML byte payload, written with the UTF-8 charset, and back.
 * encode writes a workflow root holding one subflow element. Its attributes carry the action,
 * login, target, argument and async flag, and it contains a sender element, a parameters element
 * with one in or out child per map entry, and a dimensions element with one dimension child per
 * list item. decode parses the same bytes with a SAX handler that fills a fresh TransmissionData
 * as each start tag arrives. Login user, password and string-typed dimension values are
 * URL-encoded on the way out and decoded on the way in. One shared instance is reached through
 * Default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.xml;
using CaltaFen.JavaLib;
using System.Web;

namespace com.miletra.dna.workflow.engine.remote
{
    /// <summary>
    /// 提供传输工作流对象的方法支持。本处理器为单例。
    /// </summary>
    public class RemoteDataManager
    {
        /// <summary>
        /// 节点名“工作流”。
        /// </summary>
        private const String ELEMENT_WORKFLOW = "workflow";

        /// <summary>
        /// 节点名“子流程”。
        /// </summary>
        private const string ELEMENT_SUBFLOW = "subflow";

        /// <summary>
        /// 节点名“发送方”。
        /// </summary>
        private const string ELEMENT_SENDER = "sender";

        /// <summary>
        /// 节点名“形参集”。
        /// </summary>
        private const string ELEMENT_PARAMETERS = "parameters";

        /// <summary>
        /// 节点名“输入形参”。
        /// </summary>
        private const string ELEMENT_IN = "in";

        /// <summary>
        /// 节点名“输出形参”。
        /// </summary>
        private const string ELEMENT_OUT = "out";

        /// <summary>
        /// 节点名“维度集”。
        /// </summary>
        private const string ELEMENT_DIMENSIONS = "dimensions";

        /// <summary>
        /// 节点名“维度”。
        /// </summary>
        private const string ELEMENT_DIMENSION = "dimension";

        /// <summary>
        /// 属性名“动作”。
        /// </summary>
        private const string ATTRIBUTE_ACTION = "action";

        /// <summary>
        /// 属性名“登录用户名”。
        /// </summary>
        private const string ATTRIBUTE_LOGIN_USER = "user";

        /// <summary>
        /// 属性名“登录密码”。
        /// </summary>
        private const string ATTRIBUTE_LOGIN_PASSWORK = "password";

        /// <summary>
        /// 属性名“异步”。
        /// </summary>
        private const string ATTRIBUTE_ASYNC = "async";

        /// <summary>
        /// 属性名“目标”。
        /// </summary>
        private const string ATTRIBUTE_TARGET = "target";

        /// <summary>
        /// 属性名“参数”。
        /// </summary>
        private const string ATTRIBUTE_ARGUMENT = "argument";

        /// <summary>
        /// 属性名“服务器终端标识”。
        /// </summary>
        private const string ATTRIBUTE_SERVER_ID = "id";

        /// <summary>
        /// 属性名“服务器终端URI列表”。
        /// </summary>
        private const string ATTRIBUTE_SERVER_URIS = "uris";

        /// <summary>
        /// 属性名“调用者”。
        /// </summary>
        private const string ATTRIBUTE_SPONSOR = "sponsor";

        /// <summary>
        /// 属性名“流程”。
        /// </summary>
        private const string ATTRIBUTE_PROCESS = "process";

        /// <summary>
        /// 属性名“结点”。
        /// </summary>
        private const string ATTRIBUTE_NODE = "node";

        /// <summary>
        /// 属性名“办理项”。
        /// </summary>
        private const string ATTRIBUTE_ITEM = "item";

        /// <summary>
        /// 属性名“形参名”。
        /// </summary>
        private const string ATTRIBUTE_NAME = "name";

        /// <summary>
        /// 属性名“数据类型”。
        /// </summary>
        private const string ATTRIBUTE_TYPE = "type";

        /// <summary>
        /// 属性名“形参值”。
        /// </summary>
        private const string ATTRIBUTE_VALUE = "value";

        /// <summary>
        /// 属性名“回送”。
        /// </summary>
        private const string ATTRIBUTE_BACK = "back";

        /// <summary>
        /// 编码字符集“UTF-8”。
        /// </summary>
        private const String CHARSET = "UTF-8";

        /// <summary>
        /// 分隔符“;”。
        /// </summary>
        private const string SEPARATOR = ";";

        /// <summary>
        /// 提供传输工作流对象的方法。
        /// </summary>
        private static RemoteDataManager s_default = null;

        /// <summary>
        /// 返回默认管理对象。
        /// </summary>
        public static RemoteDataManager Default
        {
            // Created on first read and reused after that. Nothing else in this class assigns
            // s_default.
            get
            {
                if (s_default == null)
                {
                    s_default = new RemoteDataManager();
                }
                return s_default;
            }
        }

        /// <summary>
        /// Shared empty result the handler uses when the sender element has no uris attribute.
        /// </summary>
        private static readonly string[] EMPTY_STRING_ARRAY = new string[0];

        //       Java服务器的GWT 1.5.3 HttpUtility.UrlEncode会自动把null值转换成“null”字符串传给Java服务器，
        //       从而导致Java服务器出现“无法识别昵称null”的错误。
        //       为了截断这个错误，此处将字符串值为null时自动把值设为“”
        private static string getString(string str)
        {
            // Because almost every attribute goes through here, a null field is written as an
            // empty attribute and decode returns "" for it, not null. For example, a null
            // loginUser makes encodeString return null, is written as "", and decodeString gives
            // back "".
            return str != null ? str : "";
        }

        /// <summary>
        /// 将工作流的数据解码。
        /// </summary>
        /// <param name="workflowData">
        /// 被编码的工作流数据。
        /// </param>
        /// <returns>
        /// 如果成功，则返回工作流数据对象，否则以WorkflowException逃逸。
        /// </returns>
        public virtual TransmissionData decode(sbyte[] workflowData)
        {
            try
            {
                TransmissionData data = new TransmissionData();
                XmlSAXDocumentManager defParser = XmlSAXDocumentManager.NewInstance();
                XmlSAXDocumentManager parser = XmlSAXDocumentManager.CloneInstance(defParser);
                // The handler writes only into this call's data object, which is returned once
                // parsing ends.
                XmlSaxDefaultHandler handler = new AnonymousClassDefaultHandler(data, this);
                // The signed bytes are converted to byte[] for the stream. encode does the reverse
                // with ToSByteArray at its end.
                Stream stream = new MemoryStream(SupportClass.ToByteArray(workflowData));
                parser.parse(stream, handler);
                return data;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing or malformed async attribute that makes
                // Boolean.Parse throw, reaches the caller as a WorkflowException wrapping the
                // original.
                throw new WorkflowException(ex);
            }
        }

        /// <summary>
        /// 将工作流对象编码。
        /// </summary>
        /// <param name="data">
        /// 工作流数据。
        /// </param>
        /// <returns>
        /// 如果成功，则返回被编码的工作流数据，否则以WorkflowException逃逸。
        /// </returns>
        public virtual sbyte[] encode(TransmissionData data)
        {
            try
            {
                // 1024 is only the starting capacity; the stream grows as needed.
                MemoryStream buffer = new MemoryStream(1024);
                XMLWriter writer = new XMLWriter((Stream)buffer, RemoteDataManager.CHARSET);
                // Each beginNode below is paired with a later endNode, closing sender, parameters,
                // dimensions, subflow and workflow in reverse order of opening. Dropping one
                // changes the nesting that the parser reads back.
                writer.beginNode(ELEMENT_WORKFLOW);
                writer.beginNode(ELEMENT_SUBFLOW);
                writer.setAttribute(ATTRIBUTE_ACTION, getString(data.action));
                // User and password are URL-encoded before being written, and startElement
                // reverses this with decodeString.
                writer.setAttribute(ATTRIBUTE_LOGIN_USER, getString(encodeString(data.loginUser)));
                writer.setAttribute(ATTRIBUTE_LOGIN_PASSWORK, getString(encodeString(data.loginPassword)));
                writer.setAttribute(ATTRIBUTE_TARGET, getString(data.target));
                writer.setAttribute(ATTRIBUTE_ARGUMENT, getString(data.argument));
                // async bypasses getString because it is a bool, and it is read back with
                // Boolean.Parse.
                writer.setAttribute(ATTRIBUTE_ASYNC, data.async);
                writer.beginNode(ELEMENT_SENDER);
                writer.setAttribute(ATTRIBUTE_SERVER_ID, getString(data.serverID));
                StringBuilder buf = new StringBuilder();
                // Uris are joined with ';', e.g. {"s1","s2"} gives "s1;s2". A null or empty array
                // gives an empty attribute, which the parser turns into an empty array, so null
                // does not come back as null.
                if (data.serverUris != null && data.serverUris.Length > 0)
                {
                    buf.Append(data.serverUris[0]);
                    for (int i = 1; i < data.serverUris.Length; i++)
                    {
                        buf.Append(SEPARATOR).Append(data.serverUris[i]);
                    }
                }
                writer.setAttribute(ATTRIBUTE_SERVER_URIS, getString(buf.ToString()));
                writer.setAttribute(ATTRIBUTE_SPONSOR, getString(data.sponsor));
                writer.setAttribute(ATTRIBUTE_PROCESS, getString(data.process));
                writer.setAttribute(ATTRIBUTE_NODE, getString(data.node));
                writer.setAttribute(ATTRIBUTE_ITEM, getString(data.item));
                writer.endNode();
                /**
           * 节点“形参集”。
           * 
           * <pre>
           * &lt;parameters&gt;
           *   &lt;in name="" value=""/&gt;
           *   &lt;out name="" back=""/&gt;
           * &lt;/parameters&gt;
           * </pre>
           */
                writer.beginNode(ELEMENT_PARAMETERS);
                if (data.inMap != null)
                {
                    // Values are cast to string, so a non-string value throws
                    // InvalidCastException. That exception is not an XMLException and leaves
                    // encode unwrapped.
                    SupportClass.SetSupport names = new SupportClass.HashSetSupport(data.inMap.Keys);
                    IEnumerator iter = names.GetEnumerator(); while (iter.MoveNext())
                    {
                        string name = (string)iter.Current;
                        writer.beginNode(ELEMENT_IN);
                        writer.setAttribute(ATTRIBUTE_NAME, getString(name));
                        string value = (string)data.inMap[name];
                        // encodeValue returns its input, so in-parameter values are written
                        // unchanged unless a subclass overrides it together with decodeValue.
                        writer.setAttribute(ATTRIBUTE_VALUE, getString(encodeValue(value)));
                        writer.endNode();
                    }
                }
                if (data.outMap != null)
                {
                    // Out entries carry a back attribute in place of value and, unlike in entries,
                    // skip encodeValue.
                    SupportClass.SetSupport names = new SupportClass.HashSetSupport(data.outMap.Keys);
                    IEnumerator iter = names.GetEnumerator(); while (iter.MoveNext())
                    {
                        string name = (string)iter.Current;
                        writer.beginNode(ELEMENT_OUT);
                        writer.setAttribute(ATTRIBUTE_NAME, getString(name));
                        string back = (string)data.outMap[name];
                        writer.setAttribute(ATTRIBUTE_BACK, getString(back));
                        writer.endNode();
                    }
                }
                writer.endNode();

                /**
                 * 节点“维度集”。
                 * 
                 * <pre>
                 * &lt;dimensions&gt;
                 *   &lt;dimension type="" name="" value=""/&gt;
                 * &lt;/dimensions&gt;
                 * </pre>
                 */
                writer.beginNode(ELEMENT_DIMENSIONS);
                if (data.dimList != null)
                {
                    ICollection c = data.dimList;
                    IEnumerator iter = c.GetEnumerator(); while (iter.MoveNext())
                    {
                        // Each list item must be a DimensionObject or the cast throws. The type is
                        // written by its Title and read back with ParameterType.findByTitle.
                        DimensionObject info = (DimensionObject)iter.Current;
                        writer.beginNode(ELEMENT_DIMENSION);
                        writer.setAttribute(ATTRIBUTE_NAME, getString(info.Name));
                        writer.setAttribute(ATTRIBUTE_TYPE, getString(info.DataType.Title));
                        // Only STRING values are URL-encoded, so the handler checks the same type
                        // before decoding. Values of other types are written raw.
                        if (info.DataType == ParameterType.STRING)
                            writer.setAttribute(ATTRIBUTE_VALUE, getString(encodeString(info.Value)));
                        else
                            writer.setAttribute(ATTRIBUTE_VALUE, getString(info.Value));
                        writer.endNode();
                    }
                }
                writer.endNode();
                /**
                 * 结束 &lt;subflow&gt;
                 */
                writer.endNode();
                /**
                 * 结束 &lt;workflow&gt;
                 */
                writer.endNode();
                sbyte[] workflowData = SupportClass.ToSByteArray(buffer.ToArray());
                return workflowData;
            }
            catch (com.miletra.xml.XMLException ex)
            {
                throw new WorkflowException(ex);
            }
        }

        /// <summary>
        /// 将字符串编码。
        /// </summary>
        /// <param name="str">
        /// 字符串。
        /// </param>
        /// <returns>
        /// 如果成功则返回字符串，否则刚返回null。
        /// </returns>
        public virtual string encodeString(string str)
        {
            // Null passes through as null, and getString then turns it into an empty attribute.
            if (str == null)
                return null;
            try
            {
                // Example: "a b" becomes "a+b", and each non-ASCII character becomes %XX escapes
                // of its UTF-8 bytes.
                return HttpUtility.UrlEncode(str, Encoding.GetEncoding(CHARSET));
            }
            catch (System.IO.IOException)
            {
                // An IOException yields null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// 将字符串解码。
        /// </summary>
        /// <param name="str">
        /// 字符串。
        /// </param>
        /// <returns>
        /// 如果成功则返回字符串，否则刚返回null。
        /// </returns>
        public virtual string decodeString(string str)
        {
            if (str == null)
                return null;
            try
            {
                // Reverses encodeString: "a+b" becomes "a b".
                return HttpUtility.UrlDecode(str, Encoding.GetEncoding(CHARSET));
            }
            catch (System.IO.IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// 将值编码。
        /// </summary>
        /// <param name="value">
        /// 值。
        /// </param>
        /// <returns>
        /// 如果成功则返回值，否则刚返回null。
        /// </returns>
        public virtual string encodeValue(string value)
        {
            // Identity. It is virtual so a subclass can transform in-parameter values, as long as
            // decodeValue undoes the change.
            return value;
        }

        /// <summary>
        /// 将值解码。
        /// </summary>
        /// <param name="value">
        /// 值。
        /// </param>
        /// <returns>
        /// 如果成功则返回值，否则刚返回null。
        /// </returns>
        public virtual string decodeValue(string value)
        {
            // Identity. It is the counterpart of encodeValue and is applied to each in value
            // during parsing.
            return value;
        }

        /// <summary>
        /// 解析回调。
        /// </summary>
        private class AnonymousClassDefaultHandler : XmlSaxDefaultHandler
        {
            /// <summary>
            /// Binds the data object being filled and the manager whose decode helpers the handler
            /// calls.
            /// </summary>
            private void InitBlock(TransmissionData data, RemoteDataManager enclosingInstance)
            {
                this.data = data;
                this.enclosingInstance = enclosingInstance;
            }
            private TransmissionData data;
            private RemoteDataManager enclosingInstance;
            public RemoteDataManager Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
            public AnonymousClassDefaultHandler(TransmissionData data, RemoteDataManager enclosingInstance)
            {
                InitBlock(data, enclosingInstance);
            }
            /// <summary>
            /// Dispatches on the qualified element name. workflow, parameters and dimensions match
            /// no branch because they carry no data of their own.
            /// </summary>
            public override void startElement(string uri, string localName, string name, SaxAttributesSupport attributes)
            {
                if (ELEMENT_SUBFLOW.Equals(name))
                {
                    data.action = attributes.GetValue(ATTRIBUTE_ACTION);
                    data.loginUser = Enclosing_Instance.decodeString(attributes.GetValue(ATTRIBUTE_LOGIN_USER));
                    data.loginPassword = Enclosing_Instance.decodeString(attributes.GetValue(ATTRIBUTE_LOGIN_PASSWORK));
                    data.target = attributes.GetValue(ATTRIBUTE_TARGET);
                    data.argument = attributes.GetValue(ATTRIBUTE_ARGUMENT);
                    // A missing or non-boolean async value throws here and aborts the whole
                    // decode.
                    data.async = Boolean.Parse(attributes.GetValue(ATTRIBUTE_ASYNC));
                }
                else if (ELEMENT_SENDER.Equals(name))
                {
                    data.serverID = attributes.GetValue(ATTRIBUTE_SERVER_ID);
                    string str = attributes.GetValue(ATTRIBUTE_SERVER_URIS);
                    if (str != null)
                    {
                        // Empty pieces are dropped: "s1;;s2" gives {"s1","s2"} and "" gives an
                        // empty array.
                        data.serverUris = str.Split(SEPARATOR.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        data.serverUris = EMPTY_STRING_ARRAY;
                    }
                    data.sponsor = attributes.GetValue(ATTRIBUTE_SPONSOR);
                    data.process = attributes.GetValue(ATTRIBUTE_PROCESS);
                    data.node = attributes.GetValue(ATTRIBUTE_NODE);
                    data.item = attributes.GetValue(ATTRIBUTE_ITEM);
                }
                else if (ELEMENT_IN.Equals(name))
                {
                    // The map is created on the first in element only, so a payload without in
                    // elements leaves inMap as the new TransmissionData had it. The same holds for
                    // outMap and dimList below.
                    if (data.inMap == null)
                    {
                        data.inMap = new Hashtable();
                    }
                    string nxName = attributes.GetValue(ATTRIBUTE_NAME);
                    string nxValue = Enclosing_Instance.decodeValue(attributes.GetValue(ATTRIBUTE_VALUE));
                    // A repeated name overwrites the earlier value.
                    data.inMap[nxName] = nxValue;
                }
                else if (ELEMENT_OUT.Equals(name))
                {
                    if (data.outMap == null)
                    {
                        data.outMap = new Hashtable();
                    }
                    string nxName = attributes.GetValue(ATTRIBUTE_NAME);
                    string nxBack = attributes.GetValue(ATTRIBUTE_BACK);
                    // Back values are stored as read, with no decodeValue step, which matches
                    // encode writing them without encodeValue.
                    data.outMap[nxName] = nxBack;
                }
                else if (ELEMENT_DIMENSION.Equals(name))
                {
                    if (data.dimList == null)
                    {
                        data.dimList = new ArrayList();
                    }
                    string nxName = attributes.GetValue(ATTRIBUTE_NAME);
                    string nxType = attributes.GetValue(ATTRIBUTE_TYPE);
                    string nxValue = attributes.GetValue(ATTRIBUTE_VALUE);
                    DimensionObject info = new DimensionObject();
                    info.Name = nxName;
                    // The type is resolved before the value because it decides whether the value
                    // is URL-decoded.
                    info.DataType = ParameterType.findByTitle(nxType);
                    if (info.DataType == ParameterType.STRING)
                    {
                        nxValue = Enclosing_Instance.decodeString(nxValue);
                    }
                    info.Value = nxValue;
                    // Dimensions are appended in the order their elements appear in the payload.
                    SupportClass.ICollectionSupport.Add(data.dimList, info);
                }
            }
        }
    }
}
