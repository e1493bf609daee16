/*
 * Client-facing contract of the wizard form, tied to WizardFormProvider by the provider attribute.
 * Each getter attribute's script returns a value from a client handler, such as the task id, the
 * step config, the step count or the selected entities. Each setter attribute's script passes the
 * assigned value to a handler that warns, saves step info, sets a title or URL, or closes the
 * window. AfterGetStepInfo, EntityViewId and EntityViewUrl carry no script attribute.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    /// <summary>
    /// Every setter script here starts with if(value), so assigning null, an empty string or
    /// another falsy value calls no handler.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(WizardFormProvider))]
    public interface IWizardFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 获取当前任务Id
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.GetTaskId()")]
        string TaskId { get; }

        /// <summary>
        /// 获取步骤json串
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.GetWizardConfig()")]
        string WizardConfig { get; }

        /// <summary>
        /// 获取第一屏流程步数
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.onGetStep();")]
        int Step { get; }

        /// <summary>
        /// 弹出警告框
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onWarning(value);")]
        string Warning { get; set; }

        /// <summary>
        /// 保存步骤信息
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onSaveStepInfo(value);")]
        string SaveStepInfo { get; set; }

        /// <summary>
        /// 判断是否为修改流程中任一步骤
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.onIsStepStatusChanged();")]
        bool IsChanged { get; }

        /// <summary>
        /// 获取步骤信息之后
        /// </summary>
        string AfterGetStepInfo { set; }

        /// <summary>
        /// 自动步骤添加
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onSetCurrentUrl(value);")]
        string CurrentUrl { set; }

        /// <summary>
        /// 重置标题
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onSetDialogTitle(value);")]
        string[] TitleArray { set; }

        /// <summary>
        /// 重置菜单url
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onSetOptionUrl(value);")]
        string optionUrl { set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onCloseWindow(value);")]
        string CloseWindow { set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onClose(value);")]
        string Close { set; }

        /// <summary>
        /// 动态添加步骤信息
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.onGetAllStepInfo();")]
        string[] AllStepInfo { get; }

        /// <summary>
        /// 获取选择的了的实体
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.onGetEntitySelected();")]
        string[] SelectEntity { get; }

        /// <summary>
        /// 获取实体视图
        /// </summary>
        int EntityViewId { get; }

        /// <summary>
        /// 源任务地址
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.GoOnDefaultExec(value);")]
        string GoOnDefault { set; }

        /// <summary>
        /// Passes a truthy value to the client's ShowProcess handler, which has the same name as
        /// this property.
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.ShowProcess(value);")]
        string ShowProcess { set; }

        /// <summary>
        /// Passes a truthy value to the client's ShowWarningAndClose handler.
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.ShowWarningAndClose(value);")]
        string ShowWarningAndClose { set; }

        /// <summary>
        /// No script attribute, so this declaration attaches no client handler to assignments.
        /// </summary>
        string EntityViewUrl { set; }
    }
}
