/*
 * Describes one serializable property or field of a class: its name, the IValueIO for its type,
 * and compiled get and set handlers. The TryNewJsonFieldInfo factories decide whether a member
 * takes part, rejecting members marked with ScriptIgnoreAttribute and single-index indexers, and
 * build the info through the private constructors. Output writes the member as a key/value pair
 * when it can be read. Input reads a value and assigns it, or skips it when the member cannot be
 * written; SetValue assigns a value already at hand.
 */
using System;
using System.Reflection;
using System.Web.Script.Serialization;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl
{
    internal sealed class JsonFieldInfo
    {
        #region 使用"属性/字段的情况
        private readonly IValueIO _valueIo;
        private readonly string FieldName;
        private readonly bool IsFieldCanRead;
        private readonly bool IsFieldCanWrite;
        private readonly SetHandlerRef _set;
        private readonly GetHandler _get;
        #endregion

        internal readonly Type FieldType;

        #region 构造
        #region 使用属性
        /// <summary>
        /// Only public accessors count: a property with a non-public setter is treated as
        /// read-only, and one with a non-public getter is never written out. The handlers are
        /// compiled once, when the info is created.
        /// </summary>
        private JsonFieldInfo(PropertyInfo propertyInfo)
        {
            FieldType = propertyInfo.PropertyType;
            _valueIo = ValueIOs.GetValueIO(FieldType);
            FieldName = propertyInfo.Name;

            MethodInfo setMethod = propertyInfo.GetSetMethod();
            if (setMethod != null)
            {
                IsFieldCanWrite = true;
                _set = DynamicMethodCompiler.CreateSetHandler(propertyInfo, setMethod);
            }
            MethodInfo getMethod = propertyInfo.GetGetMethod();
            if (getMethod != null && getMethod.GetParameters().Length == 0)
            {
                IsFieldCanRead = true;
                _get = DynamicMethodCompiler.CreateGetHandler(getMethod.DeclaringType, getMethod);
            }
        }
        #endregion
        #region 使用字段
        /// <summary>
        /// A field gets both handlers and is marked readable and writable whatever its modifiers.
        /// </summary>
        private JsonFieldInfo(FieldInfo fieldInfo)
        {
            FieldType = fieldInfo.FieldType;
            _set = DynamicMethodCompiler.CreateSetHandler(fieldInfo);
            _get = DynamicMethodCompiler.CreateGetHandler(fieldInfo.DeclaringType, fieldInfo);
            _valueIo = ValueIOs.GetValueIO(FieldType);
            FieldName = fieldInfo.Name;
            IsFieldCanRead = true;
            IsFieldCanWrite = true;
        }
        #endregion
        #endregion

        #region 创建
        #region 创建属性序列化信息
        internal static bool TryNewJsonFieldInfo(
            PropertyInfo propertyInfo, out JsonFieldInfo jsonFieldInfo)
        {
            bool needEmit = true;

            // 判断属性是否忽略
            if (HasIgnoreAttribute(propertyInfo))
            {
                needEmit = false;
            }
            // Non-public accessors are checked too, so an indexer is rejected even when it has no
            // public accessor. A setter with two parameters or a getter with one marks an indexer
            // with a single index.
            MethodInfo setMethod = propertyInfo.GetSetMethod(true);
            if (setMethod != null && setMethod.GetParameters().Length == 2)
            {
                needEmit = false;
            }
            MethodInfo getMethod = propertyInfo.GetGetMethod(true);
            if (getMethod != null && getMethod.GetParameters().Length == 1)
            {
                needEmit = false;
            }
            jsonFieldInfo = needEmit ? new JsonFieldInfo(
                propertyInfo) : null;
            return needEmit;
        }
        #endregion
        #region 创建字段序列化信息
        internal static bool TryNewJsonFieldInfo(
            FieldInfo fieldInfo, out JsonFieldInfo jsonFieldInfo)
        {
            // 判断字段是否忽略
            if (HasIgnoreAttribute(fieldInfo))
            {
                jsonFieldInfo = null;
                return false;
            }
            jsonFieldInfo = new JsonFieldInfo(fieldInfo);
            return true;
        }
        #endregion
        /// <summary>
        /// inherit is passed as true, so an attribute found through inheritance also counts.
        /// </summary>
        private static bool HasIgnoreAttribute(MemberInfo memberInfo)
        {
            // 忽略类不序列化
            if (memberInfo.GetCustomAttributes(
                typeof(ScriptIgnoreAttribute), true).Length > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 序列化区
        #region 对象字段序列化到Json中
        /// <summary>
        /// 对象字段序列化到Json中
        /// </summary>
        internal void Output(object source, JsonWriter jsonWriter)
        {
            // The separator is written before the key rather than after the value, so each call
            // assumes another pair has already been written in the current object. An unreadable
            // member writes nothing at all.
            if (IsFieldCanRead)
            {
                // 字段结尾分隔符
                jsonWriter.WritePairSepartorToken();

                // 写字段键
                jsonWriter.WriteFastString(FieldName);

                // 写字段键值分隔符
                jsonWriter.WriteKeyValueSplitterToken();

                // 写字段值
                _valueIo.Output(_get(source), jsonWriter);
            }
        }
        #endregion

        #region Json反序列化到对象中
        /// <summary>
        /// Json反序列化到对象中
        /// </summary>
        internal void Input(object target, JsonReader jsonReader)
        {
            // An unwritable member still has its value consumed by SkipInput, which leaves the
            // reader past that value so the next pair can be read.
            if (IsFieldCanWrite)
            {
                _set.Invoke(ref target, _valueIo.Input(jsonReader, FieldType));
            }
            else
            {
                _valueIo.SkipInput(jsonReader, FieldType);
            }
        }
        #endregion

        #region 为对象字段赋值
        /// <summary>
        /// 为对象字段赋值
        /// </summary>
        internal void SetValue(object target, object fieldValue)
        {
            // Does nothing, without error, when the member cannot be written.
            if (IsFieldCanWrite)
            {
                _set.Invoke(ref target, fieldValue);
            }
        }
        #endregion
        #endregion
    }
}
