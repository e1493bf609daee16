/*
 * Picks, per declared type, the object that writes a value to a JsonWriter and reads it from a
 * JsonReader, caching the choice in a shared SafeDictionary. A type with a special converter gets
 * a SpecialValueIO bound to that converter. Every other type gets an ObjectValueIO that defers to
 * the writer's and reader's general object paths. Callers look an IO up once through GetValueIO
 * and then use Output, Input or SkipInput for each value.
 */
using System;
using CaltaFen.Web.Json.Impl.Converters;

namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>
    /// The value writer/reader of a declared type: a type with a special converter goes straight
    /// to it, any other through the writer's and reader's object paths (which look at the value's
    /// own type). Nullable types take their underlying type's; null is written and read as null.
    /// </summary>
    internal static class ValueIOs
    {
        private static readonly SafeDictionary<Type, IValueIO> _type2ValueIO = new SafeDictionary<Type, IValueIO>();

        internal static IValueIO GetValueIO(Type type)
        {
            return _type2ValueIO.GetValue(type, NewValueIO);
        }

        private static IValueIO NewValueIO(Type type)
        {
            // Nullable<T> is unwrapped before the converter lookup, so int? finds int's converter,
            // but the result is still cached under int? itself.
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            IConverter converter;
            if (SpecialTypeConverters.TryGetSpecialTypeConverter(underlying, out converter))
            {
                // The underlying type is stored so that reads convert to T even when the declared
                // type was Nullable<T>.
                return new SpecialValueIO(converter, underlying);
            }
            return new ObjectValueIO();
        }

        private sealed class SpecialValueIO : IValueIO
        {
            private readonly IConverter _converter;
            private readonly Type _type;

            internal SpecialValueIO(IConverter converter, Type type)
            {
                _converter = converter;
                _type = type;
            }

            public bool IsForSpecialType
            {
                get { return true; }
            }

            public void Output(object value, JsonWriter jsonWriter)
            {
                if (value == null)
                {
                    jsonWriter.WriteNull();
                }
                else
                {
                    _converter.Write(jsonWriter, value);
                }
            }

            public object Input(JsonReader jsonReader, Type type)
            {
                // A JSON null is handled here before the converter is called, so the converter
                // never sees a null from this path.
                if (jsonReader.TryReadNull())
                {
                    return null;
                }
                // Reads with the stored underlying type and ignores the type argument.
                return _converter.Read(jsonReader, _type);
            }

            public void SkipInput(JsonReader jsonReader, Type type)
            {
                // Skipping reads one JSON value without converting it, the same way for both
                // kinds.
                jsonReader.ReadJsonData();
            }
        }

        private sealed class ObjectValueIO : IValueIO
        {
            public bool IsForSpecialType
            {
                get { return false; }
            }

            public void Output(object value, JsonWriter jsonWriter)
            {
                // There is no null check here, unlike in SpecialValueIO, so a null goes to
                // WriteObject as it is.
                jsonWriter.WriteObject(value);
            }

            public object Input(JsonReader jsonReader, Type type)
            {
                return jsonReader.ReadObject(type);
            }

            public void SkipInput(JsonReader jsonReader, Type type)
            {
                jsonReader.ReadJsonData();
            }
        }
    }
}
