/*
 * Turns a string into a value of the enum type T, and throws InvalidCastException when T is not an
 * enum.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Common
{
    public class EnumParser<T>
    {
        /// <summary>
        /// 枚举解析
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T ParseEnumValue(string value)
        {
            if (typeof(T).BaseType != typeof(System.Enum))
            {
                throw new InvalidCastException(typeof(T).FullName + " 不是枚举类型");
            }
            // Enum.Parse accepts a member name or a numeric string, is case-sensitive here, and
            // throws ArgumentException for an unknown name.
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
