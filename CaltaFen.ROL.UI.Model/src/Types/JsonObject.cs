using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// JSON 对象：键值表。嵌套的对象为 JsonObject，数组为 ArrayList（代码按 ArrayList 读取：069 ROQuery 的 JsonToDrags，044 StaticEntityTree），
    /// 整数为 int（超出 int 时为 long），小数为 double；
    /// 可由 JSON 文本转换得到，ToString 给出 JSON 文本。取不存在的键得到 null。
    /// </summary>
    [Serializable]
    public class JsonObject : Dictionary<String, Object>
    {
        /// <summary>空对象</summary>
        public JsonObject()
        {
        }

        /// <summary>复制给定键值表的内容</summary>
        public JsonObject(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>还原序列化的内容（远程调用传递用户数据时）</summary>
        protected JsonObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>键对应的值，不存在时为 null。</summary>
        public new Object this[String key]
        {
            get
            {
                Object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>键对应的值的文本（ToString，值为 null 时为 null）；键不存在时返回 false。</summary>
        public bool TryGetValue(String key, out String value)
        {
            Object obj;
            bool found = TryGetValue(key, out obj);
            value = obj == null ? null : obj.ToString();
            return found;
        }

        /// <summary>解析 JSON 对象文本；null 或空文本得到 null。</summary>
        public static JsonObject Parse(String json)
        {
            if (String.IsNullOrEmpty(json)) return null;
            return (JsonObject)FromToken(JToken.Parse(json));
        }

        /// <summary>由 JSON 文本得到对象。</summary>
        public static implicit operator JsonObject(String json)
        {
            return Parse(json);
        }

        /// <summary>对象的 JSON 文本。</summary>
        public static implicit operator String(JsonObject json)
        {
            return json == null ? null : json.ToString();
        }

        /// <summary>JSON 文本。</summary>
        public override String ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        internal static Object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = new JsonObject();
                    foreach (var property in (JObject)token)
                    {
                        obj[property.Key] = FromToken(property.Value);
                    }
                    return obj;
                case JTokenType.Array:
                    var array = new ArrayList();
                    foreach (var item in (JArray)token)
                    {
                        array.Add(FromToken(item));
                    }
                    return array;
                case JTokenType.Integer:
                    // an integer is an int where it fits, as the code unboxes it ((int)json["TaskID"], 092 TaskSelectModel.Submit;
                    // 044 StaticEntityTree, 095 ConditionTree), a long beyond
                    var integer = ((JValue)token).Value;
                    return integer is long && (long)integer >= Int32.MinValue && (long)integer <= Int32.MaxValue ? (int)(long)integer : integer;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
