/*
 * Holds who called a subflow (sponsor, node, item), which subflow instance runs, whether the call
 * is asynchronous and a map of output parameters, and turns these into one delimited string and
 * back. encode writes the five scalar fields, each followed by ';', then every map entry as
 * key|value followed by ','. decode(String) splits on ';' and hands the pieces to
 * decode(String[]), which builds the object and calls decodeMap on the sixth piece. The round trip
 * holds only while no field contains ';' and no key or value contains ',' or '|'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using com.miletra.util;

namespace com.miletra.dna.workflow.engine
{
    /// <summary>
    /// 子流程调用信息。
    /// </summary>
    public class SubflowCallInfo
    {
        /// <summary>
        /// 编码分隔符号“;”。
        /// </summary>
        public const string CODE_SEPARATOR = ";";

        /// <summary>
        /// 编码分隔符号“,”。
        /// </summary>
        public const string SEC_SEPARATOR = ",";

        /// <summary>
        /// 编码分隔符号“|”。
        /// </summary>
        public const String THD_SEPARATOR = "|";

        /// <summary>
        /// 编码分隔符号的正则表达式“\|”。
        /// </summary>
        public const String THD_SEPARATOR_REGEX = "\\|";

        /// <summary>
        /// 编码的字符集“UTF-8”。
        /// </summary>
        public const String CHARSET = "UTF-8";

        /// <summary>
        /// 调用者。
        /// </summary>
        private String fSponsor;

        /// <summary>
        /// 调用者的结点。
        /// </summary>
        private String fNodeID;

        /// <summary>
        /// 调用者的办理项。
        /// </summary>
        private String fItemID;
        /// <summary>
        /// 子流程实例。
        /// </summary>
        private String fInstanceID;

        /// <summary>
        /// 是否异步。
        /// </summary>
        private bool fAsync;

        /// <summary>
        /// 参数出集合。
        /// </summary>
        private IDictionary fParamOut;

        /// <summary>
        /// 返回调用者。
        /// </summary>
        public virtual System.String Sponsor
        {
            get
            {
                return fSponsor;
            }

        }

        /// <summary>
        /// 返回调用者的结点。
        /// </summary>
        public virtual System.String NodeID
        {
            get
            {
                return fNodeID;
            }

        }

        /// <summary>
        /// 返回调用者的办理项。
        /// </summary>
        public virtual System.String ItemID
        {
            get
            {
                return fItemID;
            }

        }

        /// <summary>
        /// 返回子流程实例。
        /// </summary>
        public virtual System.String InstanceID
        {
            get
            {
                return fInstanceID;
            }

        }

        /// <summary>
        /// 返回是否异步。
        /// </summary>
        public virtual bool Async
        {
            get
            {
                return fAsync;
            }

        }

        /// <summary>
        /// 返回参数出集合。
        /// </summary>
        public virtual System.Collections.IDictionary ParamOut
        {
            get
            {
                return fParamOut;
            }

        }

        /// <summary>
        /// 解码子流程调用信息。
        /// </summary>
        /// <param name="str">
        /// 编码的子流程调用信息。
        /// </param>
        /// <returns>
        /// 如果成功则输出子流程调用信息，否则为null。
        /// </returns>
        public static SubflowCallInfo decode(String str)
        {
            // Splits on ";" and keeps empty pieces, so every field keeps its place.
            // A null str throws.
            String temp = str;
            String[] tempLocal = new String[1];
            tempLocal[0] = CODE_SEPARATOR;
            // Example: "u1;n2;i3;p4;True;a|x," splits into six pieces, the last being "a|x,". An
            // object with no map entries ends in ';' and still yields six pieces, the last one
            // empty.
            return decode(temp.Split(tempLocal, System.StringSplitOptions.None));
        }

        /// <summary>
        /// 解码子流程参数回送映射表。
        /// </summary>
        /// <param name="map">
        /// 编码的子流程参数回送映射表。
        /// </param>
        /// <returns>
        /// 如果成功则输出子流程参数回送映射表。如果失败则返回空映射表。
        /// </returns>
        public static IDictionary decodeMap(String map)
        {
            // A new Hashtable is made on every call, so input judged empty still gives an empty
            // dictionary, never null.
            IDictionary p = new Hashtable();
            if (!StringUtils.isEmpty(map))
            {
                String[] ps;
                String temp = map;
                String[] tempLocal = new String[1];
                tempLocal[0] = SEC_SEPARATOR;
                // Dropping empty pieces absorbs the trailing ',' that encode leaves, e.g.
                // "a|x,b|y," gives {"a|x","b|y"}.
                ps = temp.Split(tempLocal, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < ps.Length; i++)
                {
                    if (!StringUtils.isEmpty(ps[i]))
                    {
                        String temp1 = ps[i];
                        String[] tempLocal1 = new String[1];
                        tempLocal1[0] = THD_SEPARATOR;
                        String[] t = temp1.Split(tempLocal1, System.StringSplitOptions.RemoveEmptyEntries);
                        // Only a piece that splits into exactly two parts is kept. "a|" gives
                        // {"a"} and "a|b|c" gives three parts, so both are skipped, which means an
                        // entry whose value was empty or null on encode does not come back. A
                        // repeated key keeps its last value.
                        if (t != null && t.Length == 2)
                        {
                            String value_Renamed = t[1];
                            p[t[0]] = value_Renamed;
                        }
                        else if (WorkflowEngine.DEBUG)
                        {
                            System.Console.Error.WriteLine("『工作流引擎』【损坏的数据片段】子流程回送参数映射表的部分数据损坏，也可能是无法识别的旧数据。");
                        }
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// 解码子流程调用信息。从编码的数组片段中解码子流程调用信息。
        /// </summary>
        /// <param name="str">
        /// 编码的子流程调用信息。
        /// </param>
        /// <returns>
        /// 如果成功则输出子流程调用信息，否则为null。
        /// </returns>
        public static SubflowCallInfo decode(String[] str)
        {
            // At least six pieces are required and extra pieces are ignored, so the eight-piece
            // strings from RemoteSubflowCallInfo.encode also decode here as a plain
            // SubflowCallInfo. Whether a short input returns null or throws ArgumentException
            // depends on WorkflowEngine.DEBUG.
            if (str == null || str.Length < 6)
            {
                if (WorkflowEngine.DEBUG)
                {
                    System.Console.Error.WriteLine("『工作流引擎』【损坏的数据片段】子流程回送信息的部分数据损坏，也可能是无法识别的旧数据。");
                    return null;
                }
                else
                    throw new System.ArgumentException("无效的子流程调用信息:" + (str == null ? "null" : str.Length.ToString()));
            }

            // Pieces map by position: sponsor, node, item, instance, async flag, output map.
            // Boolean.Parse accepts the "True"/"False" text that encode writes and throws
            // FormatException for anything else.
            return new SubflowCallInfo(str[0], str[1], str[2], str[3], Boolean.Parse(str[4]), SubflowCallInfo.decodeMap(str[5]));
        }

        /// <summary>
        /// 编码子流程调用信息。
        /// </summary>
        /// <param name="info">
        /// 子流程调用信息。
        /// </param>
        /// <returns>
        /// 如果成功则输出编码的子流程调用信息，否则为null。
        /// </returns>
        public static String encode(SubflowCallInfo info)
        {
            StringBuilder buffer = new StringBuilder();
            SubflowCallInfo.encode(info, buffer);
            return buffer.ToString();
        }

        /// <summary>
        /// 编码子流程调用信息。
        /// </summary>
        /// <param name="info">
        /// 子流程调用信息。
        /// </param>
        /// <param name="buffer">
        /// 输出编码的子流程调用信息。
        /// </param>
        public static void encode(SubflowCallInfo info, StringBuilder buffer)
        {
            // Appending a null string writes nothing, so a null field comes back from decode as an
            // empty string. A null info throws NullReferenceException here.
            buffer.Append(info.Sponsor).Append(CODE_SEPARATOR);
            buffer.Append(info.NodeID).Append(CODE_SEPARATOR);
            buffer.Append(info.ItemID).Append(CODE_SEPARATOR);
            buffer.Append(info.InstanceID).Append(CODE_SEPARATOR);
            // A bool appends as "True" or "False".
            buffer.Append(info.Async).Append(CODE_SEPARATOR);
            IDictionary p = info.ParamOut;
            // With a null or empty map the output ends right after the async field's ';', which
            // decode reads as an empty sixth piece.
            if (p != null)
            {
                SupportClass.SetSupport keys = new SupportClass.HashSetSupport(p.Keys);
                IEnumerator iter = keys.GetEnumerator(); while (iter.MoveNext())
                {
                    Object key = iter.Current;
                    // Values are cast to String, so a non-string value throws
                    // InvalidCastException. Every entry, the last included, gets a trailing ','.
                    String val = (String)p[key];
                    buffer.Append(key).Append(THD_SEPARATOR).Append(val).Append(SEC_SEPARATOR);
                }
            }
        }

        /// <summary>
        /// 构建子流程调用信息。
        /// </summary>
        public SubflowCallInfo(String sponsor, String nodeId, String itemId, String instanceId, bool async, IDictionary paramOut)
        {
            fSponsor = sponsor;
            fNodeID = nodeId;
            fItemID = itemId;
            fInstanceID = instanceId;
            fAsync = async;
            // The dictionary reference is stored as given, so later changes made through it show
            // in ParamOut and in encode.
            fParamOut = paramOut;
        }
    }
}
