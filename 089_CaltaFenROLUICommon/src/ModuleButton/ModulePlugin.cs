using CaltaFen.Framework.Asm;
using System.Collections;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    /// <summary>
    /// 模块扩展按钮注册对象
    /// </summary>
    public class ModulePlugin : ExtensionAttribute
    {
        /// <summary>
        /// 模块代码
        /// </summary>
        public string Code
        {
            get;set;
        }

        /// <summary>
        /// 模块对应扩展按钮的集合
        /// </summary>
        public Hashtable Plugins
        {
            get;set ;
        }

        public ModulePlugin()
        {

        }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="code">模块代码</param>
        /// <param name="modulePlugins">模块对应扩展按钮的集合</param>
        public ModulePlugin(string code, Hashtable modulePlugins)
        {
            // Code is the registry key in ModuleButtonManagerService. A second plugin with the
            // same code replaces the first.
            this.Code = code;
            this.Plugins = modulePlugins;
        }

        /// <summary>
        /// 按扩展对象名称查找按钮定义
        /// </summary>
        /// <param name="name">扩展按钮名称</param>
        /// <returns></returns>
        public ToolbarPlugin FineParaDefine(string name)
        {
            // Always returns null.
            return null;
        }
    }

    
}
