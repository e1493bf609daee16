using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 超链接编辑界面提供器
    /// </summary>
    public class LinkModuleFormProvider: WebFromProvider, ILinkModuleFormProvider
    {
        /// <summary>
        /// 方案窗体Id
        /// </summary>
        public int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 链接设置
        /// </summary>
        public LinkModel[] ModuleLinks { get; set; }
    }
}
