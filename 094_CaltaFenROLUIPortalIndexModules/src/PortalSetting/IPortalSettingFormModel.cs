/*
 * Declares the single Upload call the portal setting form model exposes.
 */
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.UI.PortalIndexModules.PortalSetting
{
    /// <summary>
    /// 门户设置数据模型服务代理接口
    /// </summary>
    [Model]
    public interface IPortalSettingFormModel
    {
        void Upload();
    }
}
