using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 模块信息展示窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(InformationShowProvider))]
    public interface IInformationShowProvider : IWebFormProvider
    {

        /// <summary>
        /// 信息内容窗体Id
        /// </summary>
        int LayoutSchemeWindowId { get; set; }
        /// <summary>
        /// 参数设置
        /// </summary>
        InformationShowParam Setting { get; set; }
        /// <summary>
        /// 设置参数至窗体
        /// </summary>
        [ModelScriptSetter(@"this.InitCallBack(value);")]
        bool SetParamToForm { get; set; }
    }
}
