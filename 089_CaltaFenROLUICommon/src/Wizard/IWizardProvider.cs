/*
 * Page-level wizard provider tied to WizardProvider; its members push values into the wizard's
 * client script and read state back from it. Every setter script is guarded by if(value), so null,
 * empty strings and false are dropped on the client, while any array passes, even an empty one.
 * TotalStep, CurrentStep and the two per-step bool arrays are read-write, so that state is kept on
 * the client and fetched back through getter scripts.
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    [ModelProvider(typeof(WizardProvider))]
    public interface IWizardProvider : IWebFormProvider
    {
    #region 属性
        [ModelScriptSetter("if(value) this.OnAlertMessage(value);")]
        string AlertMessage { set; }
        /// <summary>
        /// The string only triggers OnCloseWizardForm, so an empty string skips closing the form.
        /// </summary>
        [ModelScriptSetter("if(value) this.OnCloseWizardForm(value);")]
        string CloseWizardAndToDefaultUrl { set; }
        [ModelScriptSetter("if(value) this.OnSetQuitUrl(value);")]
        string QuitUrl { set; }
        [ModelScriptSetter("if(value) this.OnSetWizardName(value);")]
        string WizardName { set; }
        [ModelScriptSetter("if(value) this.OnLoadNextStep(value);")]
        string[] LoadNextStep { set; }
        [ModelScriptSetter("if(value) this.OnLoadPrevStep(value);")]
        string[] LoadPrevStep { set; }
        [ModelScriptSetter("if(value) this.OnLoadProcessStep(value);")]
        string LoadProcessStep { set; }
        [ModelScriptSetter("if(value) this.OnHideProcessStep(value);")]
        string[] HideProcessStep { set; }
        [ModelScriptSetter("if(value) this.OnSetNextTitle(value);")]
        string ChangeNextBtnTitle { set; }
        [ModelScriptSetter("if(value) this.OnChangeWizardTitle(value);")]
        string ChangeWizardTitle { set; }
        /// <summary>
        /// Button status arrays are handed to the client whole, and an empty bool[] is still truthy
        /// in JavaScript, so it reaches the handler.
        /// </summary>
        [ModelScriptSetter("if(value) this.OnChangeNextBtnStatus(value);")]
        bool[] ChangeNextBtnStatus { set; }
        [ModelScriptSetter("if(value) this.OnChangePrevBtnStatus(value);")]
        bool[] ChangePrevBtnStatus { set; }
        [ModelScriptSetter("if(value) this.OnChangeFinishBtnStatus(value);")]
        bool[] ChangeFinishBtnStatus { set; }
        [ModelScriptSetter("if(value) this.OnChangeCancelBtnStatus(value);")]
        bool[] ChangeCancelBtnStatus { set; }
        /// <summary>
        /// TotalStep and CurrentStep are strings here, whereas IWizard uses int step numbers.
        /// </summary>
        [ModelScriptGetter("return this.OnGetTotalStep();")]
        [ModelScriptSetter("if(value) this.OnSetTotalStep(value);")]
        string TotalStep { get; set; }
        [ModelScriptGetter("return this.OnGetCurrentStep();")]
        [ModelScriptSetter("if(value) this.OnSetCurrentStep(value);")]
        string CurrentStep { get; set; }
        [ModelScriptSetter("if(value) this.OnInitStepTemp(value);")]
        string InitStepTemp { set; }
        [ModelScriptGetter("return this.OnGetIsEachStepResultUpdate();")]
        [ModelScriptSetter("if(value) this.OnSetIsEachStepResultUpdate(value);")]
        bool[] IsEachStepResultUpdate { get; set; }
        [ModelScriptSetter("if(value) this.OnSetIsEachStepLoaded(value);")]
        [ModelScriptGetter("return this.OnGetIsEachStepLoaded();")]
        bool[] IsEachStepLoaded { get; set; }
    #endregion 属性
    }
}
