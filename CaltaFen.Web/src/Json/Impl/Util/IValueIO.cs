using System;

namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>Writes and reads the values of one declared type (of a member, key or element).</summary>
    internal interface IValueIO
    {
        /// <summary>True when the type has a converter of its own (numbers, strings, dates, enums...).</summary>
        bool IsForSpecialType { get; }

        void Output(object value, JsonWriter jsonWriter);

        object Input(JsonReader jsonReader, Type type);

        /// <summary>Reads past the value without keeping it.</summary>
        void SkipInput(JsonReader jsonReader, Type type);
    }
}
