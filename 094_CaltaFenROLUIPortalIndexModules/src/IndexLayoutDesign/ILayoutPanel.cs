using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 布局方案操作面板插件数据模型服务代理接口
    /// </summary>
    [Model]
    public interface ILayoutPanel : IWebPanelContainer
    {
        /// <summary>
        /// 打开窗体的属性设置
        /// </summary>
        void OpenWindowSetting();
        /// <summary>
        /// 参数面板中添加布局方案名
        /// </summary>
        void OpenModuleSetting();
        /// <summary>
        /// 添加一个Window
        /// </summary>
        void AddNewWindow();
        /// <summary>
        /// 保存布局方案
        /// </summary>
        void SaveLayoutSchemeInfo();
        /// <summary>
        /// 删除模块窗体
        /// </summary>
        void DeleteModuleWindow();
        
    }
}
