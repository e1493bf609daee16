using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 访问计数器数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(ViewCountSettingFormProvider))]
    public interface IViewCountSettingFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 所属窗体Id
        /// </summary>
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 是否显示历史访问
        /// </summary>
        string ChkIsShowHistory { get; set; }
        /// <summary>
        /// 是否显示当前访问数
        /// </summary>
        string ChkIsShowOnline { get; set; }
        /// <summary>
        /// 是否显示时间
        /// </summary>
        string ChkIsShowTime { get; set; }
        /// <summary>
        /// 显示时间格式
        /// </summary>
        string DdlTimeFormat { get; set; }
    }
}
