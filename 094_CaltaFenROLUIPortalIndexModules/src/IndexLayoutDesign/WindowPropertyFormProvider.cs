using System.Web;

using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Events;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.Portal;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 自定义设置的提供器
    /// </summary>
    public class WindowPropertyFormProvider : WebFromProvider, IWindowPropertyFormProvider
    {
        /// <summary>
        /// 方案属性Id
        /// </summary>
        public int LayoutSchemePropertyId { get; set; }
        /// <summary>
        /// 是否显示标题栏
        /// </summary>
        public bool ChkIsShowTitle { get; set; }
        /// <summary>
        /// 窗体高度
        /// </summary>
        public string TxtWindowHeight { get; set; }
        /// <summary>
        /// 窗体宽度
        /// </summary>
        public string TxtWindowWidth { get; set; }
        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool ChkIsHide { get; set; }
        /// <summary>
        /// 标题样式转变
        /// </summary>
        public string TitleColor { get; set; }
        /// <summary>
        /// 保存结果
        /// </summary>
        public CommandResult ReturnResult { get; set; }
    }
}
