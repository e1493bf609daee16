using System;
using System.Text;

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
            if (_value == null)
                return "null";
            StringBuilder sb = new StringBuilder(_value.Length + 2).Append('"');
            foreach (char c in _value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        public static explicit operator String(JsonString json)
        {
            return json == null ? null : json.ToString();
        }
    }
}
