using System;
using CaltaFen.Web.Json;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// A string written as a JSON string literal: cast to string it gives the value in double
    /// quotes with quotes, backslashes and control characters escaped (null gives null), so it
    /// can be placed in emitted script as an argument.
    /// </summary>
    public class JsonString
    {
        private readonly String _value;

        public JsonString(String value)
        {
            _value = value;
        }

        public override String ToString()
        {
            JsonWriter writer = new JsonWriter(null);
            writer.WriteString(_value);
            return writer.ToString();
        }

        public static explicit operator String(JsonString json)
        {
            return json == null ? null : json.ToString();
        }
    }
}
