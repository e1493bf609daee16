/*
 * Contract for the wizard controller, with which steps register by number. Each navigation call
 * takes the current step number. ClickNext and ClickPrev return the step to move to, and ClickNext
 * also reports an error message through errMsg. The Set*Status methods switch the enabled and
 * visible state of the Next, Previous and default Finish buttons.
 */
using CaltaFen.Framework;
using CaltaFen.Csweb.Base;
using CaltaFen.Csweb.Model;
using CaltaFen.Csweb.Model.Datas;
using CaltaFen.Csweb.Model.Views;
using CaltaFen.Csweb.Model.Events;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public interface IWizard
    {
        int TotalStepCount { get; }
        void RegisterStep(IWizardStep step, int stepNum);
        int ClickNext(int currentStepNum, out string errMsg);
        int ClickPrev(int currentStepNum);
        void ClickDefaultFinish(int currentStepNum);
        void ClickCancel();
        
        void SetNextStatus(bool enable, bool isVisible, bool isLastStep);
        void SetPreStatus(bool enable, bool isVisible);
        void SetDefaultFinishStatus(bool enable, bool isVisible);
    }
}
