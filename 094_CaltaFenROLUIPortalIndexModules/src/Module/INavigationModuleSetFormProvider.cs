using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// Linkmodule设置窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(NavigationModuleSetFormProvider))]
    public interface INavigationModuleSetFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 窗体Id
        /// </summary>
        [ModelScriptGetter(@"return this.options['layoutSchemeWindowId'];")]
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        NavigationModel[] ModuleLinks { get; set; }
        /// <summary>
        /// 传递模块节点
        /// </summary>
        [ModelScriptGetter(@"return this.options['layoutSchemeWindowId'];")]
        string ModuleId { get; set; }
        /// <summary>
        /// 上传图片路径
        /// </summary>
        [ModelScriptGetter(@"return this.options['stylepath'];")]
        string stylepath { get; }
        /// <summary>
        /// 域名
        /// </summary>
        [ModelScriptGetter(@"return this.options['ModelName'];")]
        string ModelName { get; }
        /// <summary>
        /// 当前窗体Guid
        /// </summary>
        [ModelScriptGetter(@"return this.options['ModuleGuid'];")]
        string ModelGuid { get; set; }
    }
}
