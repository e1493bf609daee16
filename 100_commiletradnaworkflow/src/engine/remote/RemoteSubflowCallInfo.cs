using System;
using System.Collections;
using System.Text;

namespace com.miletra.dna.workflow.engine.remote
{
    /// <summary>
    /// 子流程调用信息。
    /// </summary>
    public class RemoteSubflowCallInfo : SubflowCallInfo
    {
        /// <summary>
        /// 事件终端标识符。
        /// </summary>
        private String fServerID;

        /// <summary>
        /// 事件终端URI列表。
        /// </summary>
        private String[] fServerUris;

        /// <summary>
        /// 返回事件终端标识。
        /// </summary>
        public virtual System.String ServerID
        {
            get
            {
                return fServerID;
            }

        }

        /// <summary>
        /// 返回事件终端URI列表。
        /// </summary>
        public virtual String[] ServerUris
        {
            get
            {
                return fServerUris;
            }

        }

        /// <summary>
        /// 解码子流程远程调用信息。
        /// </summary>
        /// <param name="str">
        /// 编码的子流程调用信息。
        /// </param>
        /// <returns>
        /// 如果成功则输出子流程调用信息，否则为null。
        /// </returns>
        public new static SubflowCallInfo decode(String str)
        {
            String temp = str;
            String[] tempLocal = new String[1];
            tempLocal[0] = SubflowCallInfo.CODE_SEPARATOR;
            return RemoteSubflowCallInfo.decode(temp.Split(tempLocal, System.StringSplitOptions.None));
        }

        /// <summary>
        /// 解码子流程远程调用信息。
        /// </summary>
        /// <param name="str">
        /// 编码的子流程调用信息。
        /// </param>
        /// <returns>
        /// 如果成功则输出子流程调用信息，否则为null。
        /// </returns>
        public new static SubflowCallInfo decode(String[] str)
        {
            // Exactly eight fields means a remote record. Any other count falls back to the base
            // decode, which needs at least six fields and returns a plain SubflowCallInfo.
            if (str == null || str.Length != 8)
                return SubflowCallInfo.decode(str);
            else
                return new RemoteSubflowCallInfo(str[6], decodeArray(str[7], SEC_SEPARATOR), str[0], str[1], str[2], str[3], Boolean.Parse(str[4]), decodeMap(str[5]));
        }

        /// <summary>
        /// 编码子流程远程调用信息。
        /// </summary>
        /// <param name="info">
        /// 子流程调用信息。
        /// </param>
        /// <returns>
        /// 如果成功则输出编码的子流程调用信息，否则为null。
        /// </returns>
        public new static String encode(SubflowCallInfo info)
        {
            StringBuilder buffer = new StringBuilder();
            RemoteSubflowCallInfo.encode(info, buffer);
            return buffer.ToString();
        }

        /// <summary>
        /// 编码子流程远程调用信息。
        /// </summary>
        /// <param name="info">
        /// 子流程调用信息。
        /// </param>
        /// <param name="buffer">
        /// 输出编码的子流程调用信息。
        /// </param>
        public new static void encode(SubflowCallInfo info, StringBuilder buffer)
        {
            SubflowCallInfo.encode(info, buffer);
            // A plain SubflowCallInfo is encoded exactly as the base class does, giving six
            // fields.
            if (info is RemoteSubflowCallInfo)
            {
                // Appends ";id;uris" after the base layout, so the decoder sees eight fields.
                buffer.Append(CODE_SEPARATOR).Append(((RemoteSubflowCallInfo)info).ServerID);
                buffer.Append(CODE_SEPARATOR);
                encodeArray(((RemoteSubflowCallInfo)info).ServerUris, buffer, SEC_SEPARATOR);
            }
        }

        /// <summary>
        /// 编码字符串数组。
        /// </summary>
        /// <param name="array">
        /// 数组。
        /// </param>
        /// <param name="buffer">
        /// 输出编码的数组。
        /// </param>
        /// <param name="separator">
        /// 分隔符。
        /// </param>
        public static void encodeArray(String[] array, StringBuilder buffer, String separator)
        {
            // A null or empty array appends nothing, which leaves the URI field empty.
            if (array == null || array.Length == 0)
                return;
            buffer.Append(array[0]);
            for (int i = 1; i < array.Length; i++)
            {
                buffer.Append(separator).Append(array[i]);
            }
        }

        /// <summary>
        /// 解码字符串数组。
        /// </summary>
        /// <param name="array">
        /// 编码的数组。
        /// </param>
        /// <param name="separator">
        /// 分隔符。
        /// </param>
        public static String[] decodeArray(String array, String separator)
        {
            String temp = array;
            String[] tempLocal = new String[1];
            tempLocal[0] = separator;
            // Empty pieces are kept: "a,,b" gives {"a","","b"} and ""
            // gives {""}. A null input throws.
            return temp.Split(tempLocal, System.StringSplitOptions.None);
        }

        /// <summary>
        /// 创建外部子流程调用信息。
        /// </summary>
        public RemoteSubflowCallInfo(String serverId, String[] serverUris, String sponsor, String nodeId, String itemId, String instanceId, bool async, IDictionary paramOut)
            : base(sponsor, nodeId, itemId, instanceId, async, paramOut)
        {
            fServerID = serverId;
            fServerUris = serverUris;
        }
    }
}
