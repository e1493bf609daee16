/*
 * Converts objects to and from JSON through one shared JsonManager, always with its
 * JavaScriptSerializer method. Deserialize returns its result typed as Object, so callers must
 * cast it to T.
 */
using System;
using CaltaFen.Library.Json;

namespace CaltaFen.ROL.BLL
{
    public class DataSerializer
    {
        private static readonly JsonManager MJsonManager = new JsonManager();

        public static string Serialize(Object value)
        {
            return MJsonManager.BenchmarkSerializeMethod(CaltaFen.Library.Json.SerializeMethod.JavaScriptSerializer, value);
        }

        public static Object Deserialize<T>(string json)
        {
            return MJsonManager.BenchmarkDeserializeMethod<T>(CaltaFen.Library.Json.SerializeMethod.JavaScriptSerializer, json);

        }
    }
}
