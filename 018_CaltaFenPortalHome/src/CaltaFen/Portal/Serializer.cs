/*
 * Turns an object graph into a byte array with BinaryFormatter, and back again. The two methods
 * are a pair: bytes from Serialize are what Deserialize expects. Null flows through both
 * directions as null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CaltaFen.Portal
{
    /// <summary>
    /// 序列化和反序列化类
    /// </summary>
    class Serializer
    {
        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>字节数组</returns>
        public static byte[] Serialize(Object obj)
        {
            // A null object gives null, not an empty array, so callers must check for null before
            // storing the result.
            if (obj == null)
            {
                return null;
            }
            BinaryFormatter flag = new BinaryFormatter();
            using (MemoryStream buff = new MemoryStream())
            {
                flag.Serialize(buff, obj);
                return buff.GetBuffer();
            }
        }
        /// <summary>
        /// 反序列化对象
        /// </summary>
        /// <param name="buf">字节数组</param>
        /// <returns>对象</returns>
        public static Object Deserialize(byte[] buf)
        {
            // Both null and zero-length input map to null, so an empty stored value reads back as
            // no object.
            if (buf == null || buf.Length == 0)
            {
                return null;
            }
            BinaryFormatter fomat = new BinaryFormatter();
            using (MemoryStream buff = new MemoryStream(buf))
            {
                buff.Seek(0, SeekOrigin.Begin);
                return fomat.Deserialize(buff);
            }
        }
    }
}
