/*
 * Describes a provider as its name plus a list of named properties, each flagged with whether it
 * can be read, written or both. FromType builds such a description by reflection over a type's own
 * public instance properties.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaltaFen.ROL.UI.Core.Defines
{
    /// <summary>
    /// 数据提供器定义：提供器的名称及其属性。
    /// </summary>
    [Serializable]
    public class ProviderDefine
    {
        private readonly List<PropertyDefine> _propertys = new List<PropertyDefine>();

        /// <summary>提供器名称。</summary>
        public String Name { get; set; }

        /// <summary>属性列表。</summary>
        public List<PropertyDefine> Propertys
        {
            get { return _propertys; }
        }

        /// <summary>
        /// 由类型的公共实例属性生成定义：可读的属性为 Get，可写的属性为 Set。
        /// </summary>
        internal static ProviderDefine FromType(Type type)
        {
            var define = new ProviderDefine { Name = type.FullName };
            // DeclaredOnly leaves out inherited properties, so only those declared on this type
            // itself appear.
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Indexers are skipped because they have no single value that can be passed by
                // name.
                if (property.GetIndexParameters().Length > 0) continue;
                var code = PropertyCode.None;
                if (property.CanRead) code |= PropertyCode.Get;
                if (property.CanWrite) code |= PropertyCode.Set;
                define.Propertys.Add(new PropertyDefine { Name = property.Name, PropertyCode = code });
            }
            return define;
        }
    }
}
