using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;


namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 布局规划工具数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(LayoutPanelProvider))]
    public interface ILayoutPanelProvider : IWebPanelContainerProvider
    {
        /// <summary>
        /// 布局方案Id
        /// </summary>
        int LayoutSchemeId { get; set; }
        /// <summary>
        /// 布局方案所调用的Css文件地址
        /// </summary>
        string LayoutSchemeStyleUrl { get; set; }
        /// <summary>
        /// 布局方案的Html代码
        /// </summary>
        string LayoutSchemeHtml { get; set; }
        /// <summary>
        /// 当前布局方案的窗体属性数组
        /// </summary>
        LayoutSchemeWindowProperty[] CurrentSchemeWindow { get; set; }
        /// <summary>
        /// 是否加载布局方案
        /// </summary>
        [ModelScriptSetter(@"this.JsLoadLayoutScheme(value);")]
        bool LoadLayoutScheme { get; set; }
        /// <summary>
        /// 带回窗体选中信息
        /// </summary>
        LayoutSchemeWindowProperty WindowSelected { get; set; }
        /// <summary>
        /// 新建窗体
        /// </summary>
        [ModelScriptSetter(@"this.SetNewWindowToForm(value);")]
        LayoutSchemeWindowProperty NewSchemeWindow { get; set; }
        /// <summary>
        /// 操作结果
        /// </summary>
        [ModelScriptSetter(@"this.CommandCallBack(value);")]
        CommandResult ReturnResult { get; set; }
        /// <summary>
        /// 连接路径
        /// </summary>
        string BasePath { get; set; }

        
    }
}
