using System;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.Index
{
    /// <summary>
    /// 门户首页数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(IndexProvider))]
    public interface IIndexProvider : IWebPanelContainerProvider
    {
        /// <summary>
        /// 布局方案注册Id
        /// </summary>
        int LayoutSchemeId { get; set; }
        /// <summary>
        /// 布局方案所调用的Css文件
        /// </summary>
        string LayoutSchemeStyleUrl { get; set; }
        /// <summary>
        /// 布局方案Html代码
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
        /// <summary>
        /// 是否刷新当前页面
        /// </summary>
        [ModelScriptSetter(@"this.ReloadUrl(value);")]
        bool ReloadUrl { get; set; }
    }
}
