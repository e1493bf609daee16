using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// JSON 数组。可由 JSON 文本转换得到，ToString 给出 JSON 文本。
    /// </summary>
    [Serializable]
    public class JsonArray : List<Object>
    {
        /// <summary>解析 JSON 数组文本；null 或空文本得到 null。</summary>
        public static JsonArray Parse(String json)
        {
            if (String.IsNullOrEmpty(json)) return null;
            return (JsonArray)JsonObject.FromToken(JToken.Parse(json));
        }

        /// <summary>由 JSON 文本得到数组。</summary>
        public static implicit operator JsonArray(String json)
        {
            return Parse(json);
        }

        /// <summary>数组的 JSON 文本。</summary>
        public static explicit operator String(JsonArray json)
        {
            return json == null ? null : json.ToString();
        }

        /// <summary>JSON 文本。</summary>
        public override String ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
