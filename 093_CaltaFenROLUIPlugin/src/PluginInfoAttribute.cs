using System;

namespace CaltaFen.ROL.UI.Plugin
{
    /// <summary>
    /// Inherited is true, so a plugin subclass takes its base class's metadata unless it declares
    /// its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class PluginInfoAttribute : Attribute
    {
        /// <summary>
        /// plugin 唯一标识
        /// </summary>
        public string UniqueCode { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public string LoadOrder { get; set; }
        /// <summary>
        /// 依赖的PlugIn
        /// </summary>
        public string[] RequiredPlugins { get; set; }

        public PluginInfoAttribute() { }
    }
}
