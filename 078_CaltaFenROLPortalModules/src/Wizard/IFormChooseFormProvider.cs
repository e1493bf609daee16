/*
 * Client-facing contract of the form-choose step, which also carries IFormChooseResult. Getters
 * read client state through script calls: the wizard step count, the chosen form ids and titles,
 * whether forms come from output parameters, the chooser title and the task id. Setters pass
 * values to client handlers that add selected items, close the tree, build the form-to-entity map
 * from output ids or show an alert. Each setter script starts with if(value), so a falsy value
 * calls no handler.
 */
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    /// <summary>
    /// The provider type lives in the PastDataQuery namespace, not this one, so moving either type
    /// must keep this attribute's type reference in step.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(CaltaFen.ROL.Portal.Modules.PastDataQuery.FormChooseFormProvider))]
    public interface IFormChooseFormProvider : IWebFormProvider, IFormChooseResult
    {
        #region 引导流程步数
        /// <summary>
        /// 获取总步骤数
        /// 用于表体、表头数据汇总提取及数据上报
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnGetWizardStepNum();")]
        int StepNum { get; }
        #endregion

        #region 弹出窗打开方式
        /// <summary>
        /// 设置是否使用平台带过来的参数获取已选择的表单
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onAddSelectItems(value);")]
        string AddSelectItems { set; }
        /// <summary>
        /// 关闭树
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onCloseTree(value);")]
        string CloseTree { set; }

        /// <summary>
        /// 获取最终选择的表单id，供后面使用
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.onGetResult();")]
        string[] ResultId { get; }

        /// <summary>
        /// 获取最终选择的表单名称，供后面使用
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.onGetResultFormTitles();")]
        string[] ResultFormTitles { get; }

        /// <summary>
        /// 根据出参构造表单和实体map
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onSetResultForms(value);")]
        string SetResultFormIds { set; }

        /// <summary>
        /// 是否根据出参获取表单
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnGetIsGetFormsByOut();")]
        string IsGetFormsByOut { get; }


        /// <summary>
        /// 获取表单选择标题
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnGetCallFormChooseTitle();")]
        string CallFormChooseTitle { get; }
        #endregion

        #region 公共部分
        /// <summary>
        /// 弹框传参
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.OnAlertMessage(value);")]
        string AlertMessage { set; }

        /// <summary>
        /// 获取当前任务id
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.OnGetTaskId();")]
        string TaskId { get; }
        #endregion
    }
}
