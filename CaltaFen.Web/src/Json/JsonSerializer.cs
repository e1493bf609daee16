using System;

namespace CaltaFen.Web.Json
{
    /// <summary>
    /// Turns objects into JSON text and back. Objects of classes and structs are written with
    /// their public properties and fields and the "__type" id that TypeResolver gives their type,
    /// so that they read back as the same type.
    /// </summary>
    public class JsonSerializer
    {
        public JsonSerializer()
            : this(DefaultTypeResolver.Instance)
        {
        }

        public JsonSerializer(ITypeResolver typeResolver)
        {
            TypeResolver = typeResolver;
        }

        public ITypeResolver TypeResolver { get; private set; }

        public string Serialize(object value)
        {
            var writer = new JsonWriter(this);
            writer.WriteObject(value);
            return writer.ToString();
        }

        public object Deserialize(string json, Type type)
        {
            return new JsonReader(json, this).ReadObject(type);
        }

        public T Deserialize<T>(string json)
        {
            return (T)Deserialize(json, typeof(T));
        }
    }
}
