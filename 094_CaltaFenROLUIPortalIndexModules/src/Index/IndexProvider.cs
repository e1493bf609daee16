using System;

using CaltaFen.ROL.UI.Common.CodeHelper;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.Index
{
    /// <summary>
    /// Desktop对话框
    /// </summary>
    public class IndexProvider : WebPanelContainerProvider, IIndexProvider
    {
        /// <summary>
        /// 当前加载模块方案id
        /// </summary>
        public int LayoutSchemeId { get; set; }

        /// <summary>
        /// 当前方案样式Url
        /// </summary>
        public string LayoutSchemeStyleUrl { get; set; }

        /// <summary>
        /// 当前方案Html
        /// </summary>
        public string LayoutSchemeHtml { get; set; }

        /// <summary>
        /// 当前方案窗体属性
        /// </summary>
        public LayoutSchemeWindowProperty[] CurrentSchemeWindow { get; set; }

        /// <summary>
        /// 完成方案加载
        /// </summary>
        public bool LoadLayoutScheme { get; set; }

        /// <summary>
        /// 当前选中窗体
        /// </summary>
        public LayoutSchemeWindowProperty WindowSelected { get; set; }

        /// <summary>
        /// 添加新的临时窗体
        /// </summary>
        public LayoutSchemeWindowProperty NewSchemeWindow { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public CommandResult ReturnResult { get; set; }

        /// <summary>
        /// 部署路径
        /// </summary>
        public string BasePath { get; set; }

        /// <summary>
        /// 重载地址
        /// </summary>
        public bool ReloadUrl { get; set; }
    }
}
