/*
 * Properties WizardFormModel reads and writes through its Provider. Step and IsChanged decide what
 * onNext does, and AllStepInfo supplies the saved step data. Results and signals go back through
 * AfterGetStepInfo, Warning, EntityViewUrl, CloseWindow, Close and GoOnDefault.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class WizardFormProvider : WebFromProvider, IWizardFormProvider
    {
        #region IWizardFormProvider 成员

        public string WizardConfig { get; set; }
        public int Step { get; set; }
        public string Warning { get; set; }
        public bool IsChanged { get; set; }
        public string EntityViewUrl { get; set; }
        public string SaveStepInfo { get; set; }
        public string AfterGetStepInfo { get; set; }
        /// <summary>
        /// Index i holds step i+1; an empty entry means that step has no saved data.
        /// </summary>
        public string[] AllStepInfo { get; set; }
        public string[] SelectEntity { get; set; }
        public int EntityViewId { get; set; }
        public string CurrentUrl { get; set; }
        public string[] TitleArray { get; set; }
        public string optionUrl { get; set; }
        public string CloseWindow { get; set; }
        public string Close { get; set; }
        public string GoOnDefault { get; set; }
        public string ShowProcess { get; set; }
        public string ShowWarningAndClose { get; set; }
        public string TaskId { get; set; }
        #endregion
    }
}
