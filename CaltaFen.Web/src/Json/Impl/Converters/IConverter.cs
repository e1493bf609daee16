using System;

namespace CaltaFen.Web.Json.Impl.Converters
{
    /// <summary>Writes the values of one kind of type as JSON and reads them back.</summary>
    internal interface IConverter
    {
        void Write(JsonWriter jsonWriter, object value);

        /// <summary>Reads a value of targetType from where the reader stands.</summary>
        object Read(JsonReader jsonReader, Type targetType);
    }
}
