using System;
using System.Globalization;
using System.Text;
using CaltaFen.Web.Json.Impl;
using CaltaFen.Web.Json.Impl.Converters;

namespace CaltaFen.Web.Json
{
    /// <summary>
    /// Writes JSON text. The converters write values and tokens through it; WriteObject picks the
    /// converter of a value's type, or writes a class or struct as an object holding "__type" and
    /// its members.
    /// </summary>
    public sealed class JsonWriter
    {
        private readonly StringBuilder _text = new StringBuilder();

        public JsonWriter(JsonSerializer jsonSerializer)
        {
            JsonSerializer = jsonSerializer;
        }

        public JsonSerializer JsonSerializer { get; private set; }

        public override string ToString()
        {
            return _text.ToString();
        }

        #region tokens
        public void WriteObjectStartToken()
        {
            _text.Append(Consts.TokenCurlyOpen);
        }

        public void WriteObjectEndToken()
        {
            _text.Append(Consts.TokenCurlyClose);
        }

        public void WriteArrayStartToken()
        {
            _text.Append(Consts.TokenSquaredOpen);
        }

        public void WriteArrayEndToken()
        {
            _text.Append(Consts.TokenSquaredClose);
        }

        /// <summary>The comma between two members or elements.</summary>
        public void WritePairSepartorToken()
        {
            _text.Append(Consts.TokenComma);
        }

        /// <summary>The colon between a key and its value.</summary>
        public void WriteKeyValueSplitterToken()
        {
            _text.Append(Consts.TokenColon);
        }

        public void WriteNull()
        {
            _text.Append(Consts.TokenNull);
        }
        #endregion

        #region values
        public void WriteBool(bool value)
        {
            _text.Append(value ? Consts.TokenTrue : Consts.TokenFalse);
        }

        public void WriteNumber(int value)
        {
            _text.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteNumber(long value)
        {
            _text.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteNumber(uint value)
        {
            _text.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteNumber(ulong value)
        {
            _text.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteFloatNumber(float value)
        {
            _text.Append(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteFloatNumber(double value)
        {
            _text.Append(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteDecimalNumber(decimal value)
        {
            _text.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>An enum as its number.</summary>
        public void WriteEnum(Enum value)
        {
            _text.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>A time as "\/Date(milliseconds since 1970 UTC)\/".</summary>
        public void WriteDateTime(DateTime value)
        {
            long ms = (value.ToUniversalTime().Ticks - Consts.UtcMinTimeTicks) / TimeSpan.TicksPerMillisecond;
            _text.Append(Consts.DateTimeHeadSign).Append(ms.ToString(CultureInfo.InvariantCulture)).Append(Consts.DateTimeTailSign);
        }

        public void WriteGuid(Guid value)
        {
            _text.Append('"').Append(value.ToString()).Append('"');
        }

        public void WriteChar(char value)
        {
            WriteString(value.ToString());
        }

        /// <summary>A string, quoted and escaped; null as null.</summary>
        public void WriteString(string value)
        {
            if (value == null)
            {
                WriteNull();
                return;
            }
            _text.Append('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': _text.Append("\\\""); break;
                    case '\\': _text.Append("\\\\"); break;
                    case '\b': _text.Append("\\b"); break;
                    case '\f': _text.Append("\\f"); break;
                    case '\n': _text.Append("\\n"); break;
                    case '\r': _text.Append("\\r"); break;
                    case '\t': _text.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            _text.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            _text.Append(c);
                        }
                        break;
                }
            }
            _text.Append('"');
        }

        /// <summary>A member name, which needs no escaping, quoted.</summary>
        public void WriteFastString(string value)
        {
            _text.Append('"').Append(value).Append('"');
        }
        #endregion

        #region objects
        /// <summary>
        /// Any value: null, JSON data, a value of a type with a converter (simple types, arrays,
        /// collections, types with a custom converter), or a class or struct as an object.
        /// </summary>
        public void WriteObject(object value)
        {
            if (value == null || value is DBNull)
            {
                WriteNull();
                return;
            }
            var data = value as JsonData;
            if (data != null)
            {
                data.Write(this);
                return;
            }
            Type type = value.GetType();
            IConverter converter;
            if (ConverterManager.TryGetConverter(type, out converter))
            {
                converter.Write(this, value);
                return;
            }
            WriteClassOrStruct(value, type);
        }

        /// <summary>The elements of an array of classes or structs, each written as an object.</summary>
        public void WriteClassAndStructArray(Array array, Type elementType)
        {
            WriteArrayStartToken();
            for (int i = 0; i < array.Length; i++)
            {
                if (i > 0)
                {
                    WritePairSepartorToken();
                }
                WriteObject(array.GetValue(i));
            }
            WriteArrayEndToken();
        }

        /// <summary>{"__type":"id","Member":value,...}: the type id comes first, each member after a comma.</summary>
        private void WriteClassOrStruct(object value, Type type)
        {
            WriteObjectStartToken();
            WriteFastString(Consts.ResolverTypeKey);
            WriteKeyValueSplitterToken();
            WriteString(JsonSerializer.TypeResolver.ResolveTypeId(type));
            foreach (JsonFieldInfo field in JsonTypeInfo.Get(type).Fields)
            {
                field.Output(value, this);
            }
            WriteObjectEndToken();
        }
        #endregion
    }
}
