/*
 * Declares what a layout panel plugin must do with the window properties of a layout scheme.
 * Callers add one or many windows, update one, delete or find one by its integer window id, list
 * them all, or clear them, and read two names. Only signatures are given, so how duplicate or
 * unknown ids behave is left to each implementer.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 布局方案面板插件接口
    /// </summary>
    public interface ILayoutPanelPlugin : IPluginModel
    {
        /// <summary>
        /// 添加布局方案窗体
        /// </summary>
        /// <param name="layoutSchemeWindowProperty"></param>
        void AddLayoutWindow(LayoutSchemeWindowProperty layoutSchemeWindowProperty);
        /// <summary>
        /// 添加多个布局方案窗体
        /// </summary>
        /// <param name="layoutSchemeWindowPropertys"></param>
        void AddLayoutWindows(LayoutSchemeWindowProperty[] layoutSchemeWindowPropertys);
        /// <summary>
        /// 更新布局方案窗体
        /// </summary>
        /// <param name="layoutSchemeWindowProperty"></param>
        void UpdateLayoutWindow(LayoutSchemeWindowProperty layoutSchemeWindowProperty);
        /// <summary>
        /// 删除布局方案窗体
        /// </summary>
        /// <param name="windowId"></param>
        void DeleteLayoutWindow(int windowId);
        /// <summary>
        /// 清空布局方案窗体
        /// </summary>
        void ClearAll();
        /// <summary>
        /// 查找指定窗体Id节点的布局方案
        /// </summary>
        /// <param name="windowId"></param>
        /// <returns></returns>
        LayoutSchemeWindowProperty FindLayoutWindow(int windowId);
        /// <summary>
        /// 获取所有布局方案的窗体
        /// </summary>
        /// <returns></returns>
        LayoutSchemeWindowProperty[] GetAllLayoutWindows();
        /// <summary>
        /// 获取当前指定的布局方案的值
        /// </summary>
        string SelectedName { get; }
        /// <summary>
        /// Read-only like SelectedName: callers can read this name but have no way to set it
        /// through this contract.
        /// </summary>
        string CommandPanelName { get; }
        
    }
}
