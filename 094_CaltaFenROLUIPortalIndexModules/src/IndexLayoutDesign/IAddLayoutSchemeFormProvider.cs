using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;


namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 布局方案属性表单数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(AddLayoutSchemeFormProvider))]
    public interface IAddLayoutSchemeFormProvider : IWebFormProvider
    {

        /// <summary>
        /// 布局方案名称
        /// </summary>
        string txtLayoutSchemeTitle { get; set; }
        /// <summary>
        /// 设置表单名称
        /// </summary>
        [ModelScriptSetter(@"this.SetFormTitle(value);")]
        string FormTitle { get; set; }
        /// <summary>
        /// 设置隐藏表单
        /// </summary>
        [ModelScriptSetter(@"this.closeWindow(value);")]
        bool CloseWindow { get; set; }
        /// <summary>
        /// 执行操作结果
        /// </summary>
        [ModelScriptSetter(@"this.CommandCallBack(value);")]
        CommandResult OpResult { get; set; }
        /// <summary>
        /// 布局方案Id
        /// </summary>
        int LayoutSchemeId { get; set; }
        /// <summary>
        /// 是否修改
        /// </summary>
        bool IsModify { get; set; }
    }
}
