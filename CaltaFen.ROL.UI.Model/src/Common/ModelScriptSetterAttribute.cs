/*
 * Carries a page script that ModelScript.Define wraps as "function(value){...}". The script is
 * looked up on the property, its accessors or the same-named interface property.
 */
using System;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 标在提供器属性上：服务器设置该属性后，页面以 value 为新值执行这段脚本。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ModelScriptSetterAttribute : Attribute
    {
        /// <summary>指明设置脚本</summary>
        /// <param name="script">页面脚本，value 为属性的新值</param>
        public ModelScriptSetterAttribute(String script)
        {
            Script = script;
        }

        /// <summary>页面脚本。</summary>
        public String Script { get; private set; }
    }
}
