using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 布局方案另存为数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(LayoutSchemeSaveAsProvider))]
    public interface ILayoutSchemeSaveAsProvider : IWebFormProvider
    {
        /// <summary>
        /// 另存为名称
        /// </summary>
        string schemetitle{get;set;}
        /// <summary>
        /// 原布局Id
        /// </summary>
        [ModelScriptGetter(@"return this.options['SchemeId'];")]
        int LayoutSchemeId { get;}
        /// <summary>
        /// 当前布局方案
        /// </summary>
        CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme CurrentSchemeDefine { get; set; }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        [ModelScriptSetter(@"if(value) this.closeWindow(value);")]
        string CloseWindow{set;}
        /// <summary>
        /// 缩略图生成不成功
        /// </summary>
        [ModelScriptSetter(@"if(value) this.AlertMsg(value);")]
        string AlertMsg {set;}
    }
}
