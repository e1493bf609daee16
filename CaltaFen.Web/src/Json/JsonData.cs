namespace CaltaFen.Web.Json
{
    /// <summary>Parsed JSON: an object, an array or a single value.</summary>
    public abstract class JsonData
    {
        /// <summary>Writes the data as JSON text.</summary>
        public abstract void Write(JsonWriter jsonWriter);

        /// <summary>
        /// The data as the reader hands it out: a value as itself, an array as a JsonArray, an
        /// object as a JsonObject, or as the object of its "__type" when it names one.
        /// </summary>
        public abstract object ToObject();

        public override string ToString()
        {
            var writer = new JsonWriter(new JsonSerializer());
            Write(writer);
            return writer.ToString();
        }
    }
}
