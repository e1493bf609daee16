using System;
using System.Globalization;

namespace CaltaFen.Nep.Extensions
{
    /// <summary>
    /// 值的类型转换扩展。
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// 把值转换为 T 类型（不变区域性）；值已是 T 时原样返回。
        /// </summary>
        public static T To<T>(this object value)
        {
            if (value is T)
            {
                return (T)value;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
