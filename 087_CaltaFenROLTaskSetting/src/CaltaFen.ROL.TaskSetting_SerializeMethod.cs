/*
 * Wraps JavaScriptSerializer to turn an object of type T into a JSON string and back, creating a
 * new serializer on each call.
 */
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 功能：实体类序列化
    /// </summary>
    /// <typeparam name="T">实体类类型</typeparam>
    public class SerializeMethod<T>
    {
        /// <summary>
        /// 功能：实体类序列化
        /// </summary>
        /// <param name="targetObject">需要序列化的实体类</param>
        /// <returns>序列化后的适用于JSON类型的字符串</returns>
        public string Serialize(T targetObject)
        {
            // A null object short-circuits to a null result without creating a serializer.
            if (targetObject == null)
            {
                return null;
            }
            var javaScriptConvert = new JavaScriptSerializer();
            return javaScriptConvert.Serialize(targetObject);
        }

        /// <summary>
        /// 功能：反序列化
        /// </summary>
        /// <param name="content">适用于JSON类型的字符串</param>
        /// <returns>泛型对象</returns>
        public T Deserialize(string content)
        {
            // Both null and empty input give default(T), for example null for a class type and 0
            // for int.
            if (string.IsNullOrEmpty(content))
            {
                return default(T);
            }
            var javaScriptConvert = new JavaScriptSerializer();
            return javaScriptConvert.Deserialize<T>(content);
        }
    }
}
