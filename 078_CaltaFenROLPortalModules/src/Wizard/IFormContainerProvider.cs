/*
 * Client-facing contract of the form container, tied to FormContainerProvider. TaskId and PickType
 * read the taskId and picktype attributes of the div named container inside the control's entry
 * element. The other getters call client handlers for the result type, the advanced-setting flag
 * and the form chooser title.
 */
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    /// <summary>
    /// CloseWindow and LoadForm use the assigned value only as a trigger: any truthy string calls
    /// closeWindow() or LoadForm() with no argument.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(CaltaFen.ROL.Portal.Modules.Wizard.FormContainerProvider))]
    public interface IFormContainerProvider : IWebFormProvider
    {
        /// <summary>
        /// 获取任务Id
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return $(\"div[name='container']\", this.entry).attr(\"taskId\");")]
        string TaskId { get; }

        /// <summary>
        /// 弹框传参
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.alertMsg(value);")]
        string AlertMsg { set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.closeWindow();")]
        string CloseWindow { set; }

        /// <summary>
        /// 加载表单
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.LoadForm();")]
        string LoadForm { set; }

        /// <summary>
        /// 是否选择数据
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return $(\"div[name='container']\", this.entry).attr(\"picktype\");")]
        string PickType { get; }


        /// <summary>
        /// 获取结果类型
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnGetResultType();")]
        string GetResultType { get; }

        /// <summary>
        /// 是否是高级设置传给平台的出参
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnGetIsGetFormByEx();")]
        string IsGetFormByEx { get; }


        /// <summary>
        /// 调用表单选择模块的标题
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnCallFormTitle();")]
        string CallFormChooseModule { get; }
    }
}
