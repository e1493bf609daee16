/*
 * Maps integer, floating-point, bool, char, string, enum, decimal, Guid, DateTime and JsonData
 * types to small converters that call the matching JsonWriter and JsonReader methods. The table is
 * filled in the static constructor and afterwards only looked up through
 * TryGetSpecialTypeConverter, which redirects every enum type to the single entry under
 * Types.EnumBase. Integer types share converters: byte through uint use an int converter, and long
 * and ulong use a long converter; each converts the value back to the requested type when reading.
 */
using System;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl.Converters
{
    internal static class SpecialTypeConverters
    {
        #region 成员
        /// <summary>
        /// Filled only in the static constructor. The runtime runs that constructor once, before
        /// any other access to the class, so the unlocked AddWithoutLock calls finish before any
        /// lookup.
        /// </summary>
        private static readonly SafeDictionary<Type, IConverter> _type2SpecialTypeConverter;
        #endregion

        #region 构造
        static SpecialTypeConverters()
        {
            _type2SpecialTypeConverter = new SafeDictionary<Type, IConverter>();

            // A single instance serves all six types because reading converts the int to the
            // target type with Convert.ChangeType.
            IConverter intConverter = new IntTypeConverter();
            _type2SpecialTypeConverter.AddWithoutLock(Types.Byte, intConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.Sbyte, intConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.Short, intConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.Ushort, intConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.Int, intConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.Uint, intConverter);

            IConverter longConverter = new LongTypeConverter();
            _type2SpecialTypeConverter.AddWithoutLock(Types.Long, longConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.Ulong, longConverter);

            IConverter jsonDataConverter = new JsonDataConverter();
            _type2SpecialTypeConverter.AddWithoutLock(Types.JsonArray, jsonDataConverter);
            _type2SpecialTypeConverter.AddWithoutLock(Types.JsonObject, jsonDataConverter);

            _type2SpecialTypeConverter.AddWithoutLock(Types.Float, new FloatTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.Double, new DoubleTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.Bool, new BoolTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.Char, new CharTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.String, new StringTypeConverter());

            _type2SpecialTypeConverter.AddWithoutLock(Types.EnumBase, new EnumTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.Decimal, new DecimalTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.Guid, new GuidTypeConverter());
            _type2SpecialTypeConverter.AddWithoutLock(Types.DateTime, new DateTimeTypeConverter());
        }
        #endregion

        #region 功能区
        /// <summary>
        /// Enum types are not registered one by one: any enum is looked up under Types.EnumBase,
        /// and EnumTypeConverter receives the real enum type as targetType when reading. A null
        /// type throws NullReferenceException at the IsEnum check.
        /// </summary>
        internal static bool TryGetSpecialTypeConverter(Type type,
            out IConverter converter)
        {
            if (type.IsEnum)
            {
                // 转换为父类型
                type = Types.EnumBase;
            }
            return _type2SpecialTypeConverter.TryGetValue(type,
                out converter);
        }
        #endregion

        #region 特殊类型序列化转换器
        #region
        private sealed class BoolTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                jsonWriter.WriteBool((bool)value);
            }

            /// <summary>
            /// targetType is ignored; the converter is registered only under Types.Bool.
            /// </summary>
            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadBool();
            }
        }
        #endregion

        #region
        private sealed class StringTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                jsonWriter.WriteString((string)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadString();
            }
        }
        #endregion

        #region
        private sealed class CharTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                jsonWriter.WriteChar((char)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadChar();
            }
        }
        #endregion

        #region
        private sealed class IntTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                // Every value is widened through Convert.ToInt32, so a uint above 2147483647
                // throws OverflowException.
                jsonWriter.WriteNumber(Convert.ToInt32(value));
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                // The int is converted to the requested type. Example: 200 read for a byte gives
                // (byte)200, while 300 for a byte throws OverflowException.
                return Convert.ChangeType(jsonReader.ReadInt(), targetType);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Writes through Convert.ToInt64, so both long and ulong values are accepted; reading
        /// changes the long to the target type.
        /// </summary>
        private sealed class LongTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                // A ulong above 9223372036854775807 makes Convert.ToInt64 throw OverflowException.
                jsonWriter.WriteNumber(Convert.ToInt64(value));
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                // For a ulong target a negative value makes Convert.ChangeType throw
                // OverflowException.
                return Convert.ChangeType(jsonReader.ReadLong(), targetType);
            }
        }
        #endregion
        #region
        private sealed class FloatTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                // Unboxes directly, so the value must be a boxed float; a boxed double here throws
                // InvalidCastException.
                jsonWriter.WriteFloatNumber((float)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadFloat();
            }
        }
        #endregion

        #region
        private sealed class DoubleTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                jsonWriter.WriteFloatNumber(Convert.ToDouble(value));
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadDouble();
            }
        }
        #endregion

        #region
        private sealed class DecimalTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                // Unboxes directly, so the value must be a boxed decimal.
                jsonWriter.WriteDecimalNumber((decimal)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadDecimal();
            }
        }
        #endregion

        #region
        private sealed class DateTimeTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                jsonWriter.WriteDateTime((DateTime)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadDateTime();
            }
        }
        #endregion

        #region
        private sealed class GuidTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                jsonWriter.WriteGuid((Guid)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadGuid();
            }
        }
        #endregion

        #region
        private sealed class EnumTypeConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                // The cast to Enum accepts any boxed enum value, since every enum type is routed
                // to this one converter.
                jsonWriter.WriteEnum((Enum)value);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                // targetType is the concrete enum type passed by the caller, not Types.EnumBase,
                // so ReadEnum can produce a value of that type.
                return jsonReader.ReadEnum(targetType);
            }
        }
        #endregion

        #region
        /// <summary>
        /// JsonArray and JsonObject share this converter; reading returns the parsed JsonData
        /// itself.
        /// </summary>
        private sealed class JsonDataConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object value)
            {
                ((JsonData)value).Write(jsonWriter);
            }

            public object Read(JsonReader jsonReader, Type targetType)
            {
                return jsonReader.ReadJsonData();
            }
        }
        #endregion
        #endregion
    }
}
