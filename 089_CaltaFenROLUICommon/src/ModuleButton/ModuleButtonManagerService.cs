/*
 * Keeps one process-wide registry of ModulePlugin objects keyed by their Code. The ExtensionPoint
 * overrides turn extension attributes into calls to the static Register and UnRegister, and the
 * static lookups read the same Hashtable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;
namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    /// <summary>
    /// 模块扩展按钮管理服务
    /// </summary>
    public class ModuleButtonManagerService : ExtensionPoint
    {
        /// <summary>
        /// 模块扩展按钮的集合
        /// </summary>
        private static readonly Hashtable moduleTypes = new Hashtable();

        /// <summary>
        /// 模块扩展按钮注册服务
        /// </summary>
        /// <param name="pluginedtior">扩展按钮实例</param>
        public static void Register(ModulePlugin pluginedtior)
        {
            // Assigning through the indexer replaces any plugin already registered under the same
            // Code; a null Code makes Hashtable throw ArgumentNullException.
            moduleTypes[pluginedtior.Code] = pluginedtior;
        }

        /// <summary>
        /// 模块扩展按钮取消注册
        /// </summary>
        /// <param name="pluginedtior">扩展按钮实例</param>
        public static void UnRegister(ModulePlugin pluginedtior)
        {
            // Removing a Code that is not registered does nothing.
            moduleTypes.Remove(pluginedtior.Code);
        }

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // The as cast yields null for an attribute of another type, and the static Register
            // then throws NullReferenceException when it reads Code.
            Register(attribute as ModulePlugin);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            // The direct cast throws InvalidCastException for an attribute of another type.
            UnRegister((ModulePlugin)attribute);
        }

        /// <summary>
        /// 已注册扩展按钮数量
        /// </summary>
        public static int Count()
        {
            return moduleTypes.Count;
        }

        /// <summary>
        /// 获取全部已注册的扩展按钮
        /// </summary>
        public static List<ModulePlugin> GetAllModulePlugins()
        {
            List<ModulePlugin> r = new List<ModulePlugin>();
            // Hashtable gives no defined order, so the list does not follow registration order.
            foreach (object o in moduleTypes.Values)
            {
                r.Add(o as ModulePlugin);
            }

            return r;
        }

        /// <summary>
        /// 按扩展对象名称查找扩展按钮
        /// </summary>
        /// <param name="name">扩展按钮名称</param>
        public static ModulePlugin GetModulePlugin(string name)
        {
            
            // A missing name makes the Hashtable indexer return null, so this returns null rather
            // than throwing.
            ModulePlugin obj = moduleTypes[name] as ModulePlugin;
            
            return obj;
        }

        public static void SetModulePlugin(ToolbarPlugin[] pluginDefines, string name)
        {
            
        }
    }
}
