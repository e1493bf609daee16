using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// JSON 数组（其中嵌套的数组为 ArrayList，见 JsonObject）。可由 JSON 文本转换得到，ToString 给出 JSON 文本。
    /// </summary>
    [Serializable]
    public class JsonArray : List<Object>
    {
        /// <summary>解析 JSON 数组文本；null 或空文本得到 null。</summary>
        public static JsonArray Parse(String json)
        {
            if (String.IsNullOrEmpty(json)) return null;
            var array = new JsonArray();
            array.AddRange(((ArrayList)JsonObject.FromToken(JToken.Parse(json))).Cast<Object>());
            return array;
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
