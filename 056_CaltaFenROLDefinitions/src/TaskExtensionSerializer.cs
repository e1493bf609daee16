/*
 * Wraps one shared static JsonManager so task extension values can be turned into JSON and back.
 * Both directions pass SerializeMethod.JavaScriptSerializer to the manager's benchmark methods.
 */
using CaltaFen.Library.Json;

namespace CaltaFen.ROL.Definitions
{
   public class TaskExtensionSerializer
    {
       /// <summary>
       /// Created once when the type is initialized and shared by Serialize and Deserialize.
       /// </summary>
       private static readonly JsonManager MJsonManager = new JsonManager();

       /// <summary>
       /// 序列化
       /// </summary>
       /// <param name="value"></param>
       /// <returns></returns>
       public static string Serialize(object value)
       {
           return MJsonManager.BenchmarkSerializeMethod(SerializeMethod.JavaScriptSerializer, value);
       }

       /// <summary>
       /// 反序列化
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <param name="json"></param>
       /// <returns></returns>
       public static T Deserialize<T>(string json)
       {
           return MJsonManager.BenchmarkDeserializeMethod<T>(SerializeMethod.JavaScriptSerializer, json);
       }
    }
}
