/*
 * Turns any serializable object into a byte array with BinaryFormatter and turns such bytes back
 * into an object. GetObj expects bytes that GetData produced for the same T; if the stored object
 * is of another type, the final cast throws InvalidCastException.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    [Serializable]
    public class DefinitionTranstor<T>
    {
        /// <summary>
        /// 获取序列化后的对象数据，转成二进制
        /// </summary>
        public static byte[] GetData(T obj)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            //序列化二进制流
            Stream stream = new MemoryStream();
            stream.SetLength(0);
            //格式化
            formatter.Serialize(stream, obj);

            //读取二进制流缓冲
            stream.Position = 0;
            // The buffer is sized to the whole serialized payload, and Position was reset to 0 so
            // that reading starts at the first byte.
            byte[] byteContent = new byte[stream.Length];
            // A MemoryStream returns all remaining bytes in one Read call, so a single read fills
            // the buffer. The cast to int limits the payload to int.MaxValue bytes.
            stream.Read(byteContent, 0, (int)stream.Length);

            return byteContent;
        }

        /// <summary>
        /// 获取序列化后的对象流
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static T GetObj(byte[] datas)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream(datas);
            // Deserialize rebuilds the object graph from the start of the stream built over datas.
            object buffStream = (object)formatter.Deserialize(stream);

            return (T)buffStream;
        }
    }
}
