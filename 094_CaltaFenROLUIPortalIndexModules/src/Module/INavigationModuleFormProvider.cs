using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 导航模块容器设置数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(NavigationModuleFormProvider))]
    public interface INavigationModuleFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 窗体属性Id
        /// </summary>
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 关联模块
        /// </summary>
        [ModelScriptSetter(@"this.SetLinkToModule(value);")]
        NavigationModel[] ModuleLinks { get; set; }
    }
}
