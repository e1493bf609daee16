/*
 * Builds the assembly-qualified type names that Type.GetType reads back, and looks up a public
 * method by name.
 */
using System;
using System.Reflection;

namespace CaltaFen.ROL.UI.Model.Util
{
    /// <summary>
    /// 类型工具：模型与提供器类型的名称，按名称取方法。
    /// </summary>
    public static class TypeUtil
    {
        /// <summary>
        /// 类型名："全名, 程序集名"，可由 Type.GetType 还原。
        /// </summary>
        public static String GetTypeName(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            // A type Y in namespace X and assembly A gives "X.Y, A": simple assembly name, no
            // version or key.
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// 按名称取类型（含基类）的公共方法，有重载时取先声明的一个；找不到时返回 null。
        /// </summary>
        public static MethodInfo GetMethod(Type type, String name)
        {
            if (type == null) throw new ArgumentNullException("type");
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                // The comparison is ordinal and case-sensitive. With overloads, the first match in
                // GetMethods' order wins.
                if (method.Name == name) return method;
            }
            return null;
        }
    }
}
