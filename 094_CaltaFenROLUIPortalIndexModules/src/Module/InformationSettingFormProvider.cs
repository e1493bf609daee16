using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 信息设置界面提供器
    /// </summary>
    public class InformationSettingFormProvider : WebFromProvider, IInformationSettingFormProvider
    {
        /// <summary>
        /// 方案属性Id
        /// </summary>
        public int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 信息内容
        /// </summary>
        public string InformationContent { get; set; }
    }
}
