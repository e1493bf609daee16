/*
 * Carries a page script that ModelScript.Define wraps as "function(){...}" for the property. The
 * attribute is found on the property, its accessors or the matching interface property, and it is
 * inherited by overrides.
 */
using System;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 标在提供器属性（或其 get 访问器）上：页面提交前执行这段脚本，其返回值作为该属性的值送回服务器。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ModelScriptGetterAttribute : Attribute
    {
        /// <summary>指明取值脚本</summary>
        /// <param name="script">页面脚本，返回属性的值</param>
        public ModelScriptGetterAttribute(String script)
        {
            Script = script;
        }

        /// <summary>页面脚本。</summary>
        public String Script { get; private set; }
    }
}
