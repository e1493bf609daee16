using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.Controls;


namespace CaltaFen.ROL.UI.PortalIndexModules.PortalSetting
{
    /// <summary>
    /// 门户设置数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(PortalSettingFormProvider))]
    public interface IPortalSettingFormProvider : IWebFormProvider
    {

        #region logo保存
        /// <summary>
        /// logo图片地址
        /// </summary>
        [ModelScriptSetter(@"this.CallBackFunc(value);")]
        string LogoImageUrl { get; set; }
        #endregion
        /// <summary>
        /// 错误提示
        /// </summary>
        [ModelScriptSetter(@"if(value){jAlert(value,'提示');}")]
        string AlertMessage { set; }

    }
}
