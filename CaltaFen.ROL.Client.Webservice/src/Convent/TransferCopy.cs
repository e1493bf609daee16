/*
 * Reflection-based shallow copier that the Copy-style converters in this namespace rely on.
 * Copy<T> builds a fresh T and fills each public settable property and public writable field from
 * the member of the same name on the source's runtime type, converting enums by name; CopyAll
 * applies Copy across an array; ToEnum converts a single enum value by name. Members that exist on
 * only one side, or whose types do not fit, keep T's defaults without any error.
 */
using System;
using System.Reflection;

namespace CaltaFen.ROL.Client.Webservice.Convent
{
    /// <summary>
    /// 服务传输类型与本地定义类型之间的逐成员复制：服务的传输类型承接本地定义类型的成员
    /// （同名同型），复制两者共有的公共可读写属性与公共字段；同名的枚举成员按名称转换。
    /// null 复制为 null。
    /// </summary>
    public static class TransferCopy
    {
        /// <summary>
        /// 新建 T 的实例并复制 source 中与 T 同名、类型可赋值的公共属性和字段
        /// </summary>
        public static T Copy<T>(object source) where T : class, new()
        {
            if (source == null)
            {
                return null;
            }
            T target = new T();
            Type sourceType = source.GetType();
            foreach (PropertyInfo targetProp in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips read-only properties and indexers; CanWrite is also true for a private
                // setter, so GetSetMethod(), which returns only a public accessor, is checked as
                // well.
                if (!targetProp.CanWrite || targetProp.GetSetMethod() == null || targetProp.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                // The name is looked up on the runtime type, case-sensitively; if that type has
                // two public properties with this name, as when one hides another, GetProperty
                // throws AmbiguousMatchException.
                PropertyInfo sourceProp = sourceType.GetProperty(targetProp.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProp == null || !sourceProp.CanRead || sourceProp.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                if (targetProp.PropertyType.IsAssignableFrom(sourceProp.PropertyType))
                {
                    // The value is stored as the source getter returns it, so a reference such as
                    // an array or nested object is shared by source and target, not cloned here.
                    targetProp.SetValue(target, sourceProp.GetValue(source, null), null);
                }
                else if (targetProp.PropertyType.IsEnum && sourceProp.PropertyType.IsEnum)
                {
                    // 服务的枚举与本地枚举成员同名：按名称（组合值按数值）转换
                    object value = sourceProp.GetValue(source, null);
                    // Enum.Parse throws ArgumentException when the printed name is not a member of
                    // the target enum; a property whose types are neither assignable nor both
                    // enums, e.g. an array of a service type against an array of the local type,
                    // passes both branches and keeps its default.
                    targetProp.SetValue(target, Enum.Parse(targetProp.PropertyType, value.ToString()), null);
                }
            }
            foreach (FieldInfo targetField in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Readonly fields cannot be set after construction, so they keep what T's
                // constructor gave them.
                if (targetField.IsInitOnly)
                {
                    continue;
                }
                FieldInfo sourceField = sourceType.GetField(targetField.Name, BindingFlags.Public | BindingFlags.Instance);
                // Fields get no enum conversion and no property fallback: a target field is filled
                // only from a public field of the same name with an assignable type.
                if (sourceField != null && targetField.FieldType.IsAssignableFrom(sourceField.FieldType))
                {
                    targetField.SetValue(target, sourceField.GetValue(source));
                }
            }
            return target;
        }

        /// <summary>
        /// 逐个复制数组中的元素
        /// </summary>
        public static T[] CopyAll<T>(Array sources) where T : class, new()
        {
            if (sources == null)
            {
                return null;
            }
            // The result has the source's length and order, and a null element yields null through
            // Copy; GetValue(i) takes one index, so only one-dimensional arrays are handled.
            T[] targets = new T[sources.Length];
            for (int i = 0; i < sources.Length; i++)
            {
                targets[i] = Copy<T>(sources.GetValue(i));
            }
            return targets;
        }

        /// <summary>
        /// 按名称转换枚举值（服务的枚举与本地枚举成员同名）。A local value with several names
        /// (an alias such as CET_Balance = et_Balance) may print as a name the service does not
        /// have: then the name of that value which the service knows is taken.
        /// </summary>
        public static TEnum ToEnum<TEnum>(Enum value) where TEnum : struct
        {
            string name = value.ToString();
            // For a [Flags] value printing as "A, B", IsDefined is false for the combined string
            // and no single name equals the combined value, so name stays "A, B" and Enum.Parse
            // accepts it if both A and B exist in TEnum.
            if (!Enum.IsDefined(typeof(TEnum), name))
            {
                foreach (string other in Enum.GetNames(value.GetType()))
                {
                    // Takes the first alias in Enum.GetNames order that the target defines and
                    // whose value equals the input: local X = 3 and Y = 3 printing as X, with only
                    // Y on the service side, yields Y.
                    if (Enum.IsDefined(typeof(TEnum), other) && value.Equals(Enum.Parse(value.GetType(), other)))
                    {
                        name = other;
                        break;
                    }
                }
            }
            // If no alias matched, the original text is parsed: an unnamed value such as 99 prints
            // as "99" and parses to 99, while an unknown name throws ArgumentException.
            return (TEnum)Enum.Parse(typeof(TEnum), name);
        }
    }
}
