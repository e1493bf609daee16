using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 首页模块节点列表数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(IndexModuleFormProvider))]
    public interface IIndexModuleFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 布局方案Id
        /// </summary>
        int LayoutSchemeId { get; set; }
        /// <summary>
        /// 执行操作之后获取结果
        /// </summary>
        [ModelScriptSetter(@"this.CommandCallBack(value);")]
        CommandResult OpResult { get; set; }
    }
}
