using System;

namespace CaltaFen.Web.Json
{
    /// <summary>A type that cannot be serialized, or JSON text that cannot be read.</summary>
    [Serializable]
    public class JsonException : Exception
    {
        public JsonException(string message)
            : base(message)
        {
        }
    }
}
