using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 信息内容编辑表单数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(InformationSettingFormProvider))]
    public interface IInformationSettingFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 窗体属性Id
        /// </summary>
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 信息内容
        /// </summary>
        string InformationContent { get; set; }
    }
}
