using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 窗体属性数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(WindowPropertyFormProvider))]
    public interface IWindowPropertyFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 窗体属性Id
        /// </summary>
        int LayoutSchemePropertyId { get; set; }
        /// <summary>
        /// 是否显示title
        /// </summary>
        bool ChkIsShowTitle { get; set; }
        /// <summary>
        /// 窗体高度
        /// </summary>
        string TxtWindowHeight { get; set; }
        /// <summary>
        /// 窗体宽度
        /// </summary>
        string TxtWindowWidth { get; set; }
        /// <summary>
        /// title显示的颜色值
        /// </summary>
        [ModelScriptSetter(@"this.setColorToDiv(value);")]
        string TitleColor { get; set; }
        /// <summary>
        /// 是否隐藏窗体
        /// </summary>
        bool ChkIsHide { get; set; }
        /// <summary>
        /// 执行操作后的结果
        /// </summary>
        [ModelScriptSetter(@"this.CommandCallBack(value);")]
        CommandResult ReturnResult { get; set; }
    }
}
