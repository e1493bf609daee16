/*
 * Points a field or property at its title in a resource class, once per member. It stores only the
 * resource type and key; looking up the title is left to whatever reads the attribute.
 */
using System;

namespace CaltaFen.ROL.Survey.DataType
{
    /// <summary>
    /// 标记枚举项（或字段）的本地语言标题：标题存放在资源类 ResourceType 的资源 ResourceKey 下。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class LocalLanguageTitleAttribute : Attribute
    {
        public LocalLanguageTitleAttribute(Type resourceType, string resourceKey)
        {
            ResourceType = resourceType;
            ResourceKey = resourceKey;
        }

        /// <summary>存放标题的资源类。</summary>
        public Type ResourceType { get; private set; }

        /// <summary>标题在资源类中的名称。</summary>
        public string ResourceKey { get; private set; }
    }
}
