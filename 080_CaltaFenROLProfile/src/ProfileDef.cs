/*
 * Defines the serialization modes and the typed profile entry ProfileDef<T>, which converts
 * between a typed Contents value and the string stored in a ProfileInfo row. ToProfileInfo
 * serializes Contents on the way to storage, and ProfileManager calls Deserialize on the way back.
 * Both directions branch on IsSerialize rather than SerializeMode: plain values round-trip through
 * ToString and the converter or a cast, and serialized ones through JavaScriptSerializer JSON.
 * SerializeMode is only carried along with the row.
 */
using System;
using System.Web.Script.Serialization;

using CaltaFen.Framework.Asm;
using CaltaFen.Library.Cache;
using CaltaFen.Library.Json;

namespace CaltaFen.ROL.Profile
{
    /// <summary>
    /// 序列化模式
    /// </summary>
    public enum SerializeModes : byte
    {
        //
        // 摘要:
        //     二进制模式
        Binary = 1,
        //
        // 摘要:
        //     Xml序列化
        Xml = 2,
        ///
        /// .net 3.5(CLR 2.0) JavaScriptSerializer序列
        ///
        JavaScriptSerializer = 4,
        /// <summary>
        /// Json.NET(JSON库)
        /// </summary>
        JsonNet = 5,
        /// <summary>
        /// DataContractJsonSerializer
        /// </summary>
        DataContractJsonSerializer = 6
    }

    /// <summary>
    /// Typed counterpart of IProfileBase: adds the string-to-T converter and the two methods that
    /// map Contents to and from the stored string.
    /// </summary>
    public interface IProfileDef<T> : IProfileBase{
        Converter<string, T> TypeConverDelegate { get; set; }
    
        T Deserialize(string s, SerializeModes serializeMode);

        string Serialize(T Contents, SerializeModes serializeMode);
    }

    /// <summary>
    /// 强类型的Profile
    /// </summary>
    public class ProfileDef<T> : IProfileDef<T>, IProfileBase
    {
        /// <summary>
        /// New entries default to JavaScriptSerializer mode; the value is copied to
        /// ProfileInfo.SerializeMode and stored in the SERIALIZEMODE column.
        /// </summary>
        private SerializeModes _SerializeMode = SerializeModes.JavaScriptSerializer;

        /// <summary>
        /// 类型转换委托
        /// </summary>
        public Converter<string, T> TypeConverDelegate
        {
            get;
            set;
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string Section
        {
            get;
            set;
        }

        /// <summary>
        /// 是否序列化
        /// </summary>
        public bool IsSerialize
        {
            get;
            set;
        }

        /// <summary>
        /// 序列化模式
        /// </summary>
        public SerializeModes SerializeMode
        {
            get
            {
                return _SerializeMode;
            }
            set
            {
                _SerializeMode = value;
            }
        }

        /// <summary>
        /// 数据内容
        /// </summary>
        public T Contents
        {
            get;
            set;
        }

        public T Deserialize(string s, SerializeModes serializeMode)
        {
            // Null or empty stored text yields default(T), for example 0 for int or null for a
            // reference type, before any converter is called.
            if (string.IsNullOrEmpty(s))
            {
                return default(T);
            }

            if (!IsSerialize)
            {
                // Without a converter, the string is cast straight to T, which works only when T
                // is string or object; for T = int, "5" would throw InvalidCastException.
                if (TypeConverDelegate != null)
                {
                    return TypeConverDelegate(s);
                }

                object value = s;
                return (T)value;
            }

            // The serializeMode argument is not consulted; serialized text is always read with the
            // JavaScriptSerializer method.
            IJsonManager jsonManager = new JsonManager();
            object result = jsonManager.BenchmarkDeserializeMethod<T>(SerializeMethod.JavaScriptSerializer, s);
            return (T)result;
        }

        public string Serialize(T Contents, SerializeModes serializeMode)
        {
            // For a non-nullable value type T this test is never true, so an int 0 is stored as
            // "0" rather than null.
            if (Contents == null)
            {
                return null;
            }

            if (!IsSerialize)
            {
                return Contents.ToString();
            }

            IJsonManager jsonManager = new JsonManager();
            jsonManager.BenchmarkSerializeMethod(SerializeMethod.JavaScriptSerializer, Contents);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(Contents);
        }

        public ProfileInfo ToProfileInfo()
        {
            ProfileInfo profileInfo = new ProfileInfo();
            profileInfo.UserID = UserID;
            profileInfo.Section = Section;
            profileInfo.IsSerialize = IsSerialize;
            profileInfo.SerializeMode = SerializeMode;
            profileInfo.Value = Serialize(Contents, SerializeMode);
            return profileInfo;
        }
    }
}
