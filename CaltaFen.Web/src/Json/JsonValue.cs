namespace CaltaFen.Web.Json
{
    /// <summary>A single JSON value: a string, number, true/false or null.</summary>
    public class JsonValue : JsonData
    {
        public JsonValue(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public override void Write(JsonWriter jsonWriter)
        {
            jsonWriter.WriteObject(Value);
        }

        public override object ToObject()
        {
            return Value;
        }
    }
}
