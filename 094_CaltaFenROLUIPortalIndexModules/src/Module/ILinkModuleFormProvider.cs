using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// Linkmodule容器设置数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(LinkModuleFormProvider))]
    public interface ILinkModuleFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 窗体Id
        /// </summary>
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 关联模块
        /// </summary>
        [ModelScriptSetter(@"this.SetLinkToModule(value);")]
        LinkModel[] ModuleLinks { get; set; }
    }
}
