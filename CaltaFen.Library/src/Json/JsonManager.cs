/*
 * Turns objects into JSON text and back, choosing the engine on each call from a SerializeMethod
 * value. The Benchmark methods switch on that value and hand off to the single-engine helpers
 * below, so both directions use the same engine for the same value.
 */
using System;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace CaltaFen.Library.Json
{
    /// <summary>
    /// JSON text from objects and back, through the JavaScriptSerializer of System.Web.Extensions
    /// or through Json.NET.
    /// </summary>
    public class JsonManager : IJsonManager
    {
        public string BenchmarkSerializeMethod(SerializeMethod method, object value)
        {
            switch (method)
            {
                case SerializeMethod.JavaScriptSerializer:
                    return SerializeWebExtensions(value);
                // ObjectBenchmark and PlusReflect share the Json.NET path; only
                // JavaScriptSerializer uses System.Web.Extensions.
                case SerializeMethod.ObjectBenchmark:
                case SerializeMethod.PlusReflect:
                    return SerializeJsonNet(value);
                // Any other SerializeMethod value, including one cast from an undefined integer,
                // throws with the parameter name.
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        public T BenchmarkDeserializeMethod<T>(SerializeMethod method, string json)
        {
            switch (method)
            {
                case SerializeMethod.JavaScriptSerializer:
                    // A new serializer is built on every call, so no state carries over between
                    // calls.
                    return new JavaScriptSerializer().Deserialize<T>(json);
                case SerializeMethod.ObjectBenchmark:
                case SerializeMethod.PlusReflect:
                    return DeserializeJsonNet<T>(json);
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>JSON text through the JavaScriptSerializer of System.Web.Extensions.</summary>
        public string SerializeWebExtensions(object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }

        /// <summary>JSON text through Json.NET.</summary>
        public string SerializeJsonNet(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T DeserializeJsonNet<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
