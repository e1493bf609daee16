using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Index
{
    /// <summary>
    /// 门户快捷方案显示区域的模型接口：客户端可调用的命令。
    /// </summary>
    [Model]
    public interface IIndexPanel : IWebPanelContainer
    {
        /// <summary>
        /// 初始化页面
        /// </summary>
        void InitPage();
    }
}
