using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// linkmodule设置窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(NavigationLinkModuleSetFormProvider))]
    public interface INavigationLinkModuleSetFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 布局窗体Id
        /// </summary>
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        NavigationModel[] ModuleLinks { get; set; }
        /// <summary>
        /// 传递模块节点
        /// </summary>
        string ModuleId { get; set; }
        /// <summary>
        /// 上传图片路径
        /// </summary>
        [ModelScriptGetter(@"return this.options['stylepath'];")]
        string stylepath { get;}
        /// <summary>
        /// 域名
        /// </summary>
        [ModelScriptGetter(@"return this.options['ModelName'];")]
        string ModelName { get; }
    }
}
