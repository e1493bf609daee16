/*
 * Converts objects of type T to and from BinaryFormatter byte arrays. GetData serializes into a
 * memory stream and copies the whole stream out. GetObj deserializes the bytes, routing every type
 * name found in the data through a nested binder that accepts only allowlisted types and throws
 * SerializationException for anything else.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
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
            // Position was rewound to 0 just before this, so Read copies from the first byte;
            // without it, Read would start at the end and copy nothing.
            byte[] byteContent = new byte[stream.Length];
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
            // The binder must be set before Deserialize so that each type named in the stream
            // passes through BindToType.
            formatter.Binder = new DefinitionBinder();
            Stream stream = new MemoryStream(datas);
            object buffStream = (object)formatter.Deserialize(stream);

            // The cast throws InvalidCastException if the root object is not a T.
            return (T)buffStream;
        }

        /// <summary>
        /// 只允许反序列化定义及其操作列表所在程序集中的类型与简单值、泛型集合
        /// </summary>
        private sealed class DefinitionBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, an unresolvable name gives null, which falls through to
                // the exception below.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type in definition data: " + typeName);
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively: string[][] reduces to
                // string[], then to string, which is allowed.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                    return true;
                if (type.IsGenericType)
                {
                    Type def = type.GetGenericTypeDefinition();
                    // Both the generic definition and each type argument must pass.
                    // Dictionary<string, List<int>> is accepted, but List<Stream> is rejected
                    // because Stream fails the argument check.
                    bool known = IsDefinitionAssembly(def)
                        || def == typeof(Dictionary<,>) || def == typeof(List<>) || def == typeof(KeyValuePair<,>) || def == typeof(Nullable<>)
                        || (def.Assembly == typeof(object).Assembly && def.Namespace == "System.Collections.Generic" && def.Name.EndsWith("EqualityComparer`1"));
                    if (!known)
                        return false;
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    return true;
                }
                // Any other type is accepted only if it is declared in one of the two definition
                // assemblies.
                return IsDefinitionAssembly(type);
            }

            private static bool IsDefinitionAssembly(Type type)
            {
                return type.Assembly == typeof(BaseDefine).Assembly || type.Assembly == typeof(DefinitionOpratorList).Assembly;
            }
        }
    }
}
