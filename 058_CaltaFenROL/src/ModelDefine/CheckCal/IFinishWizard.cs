/*
 * Handles a wizard's last step from every StepInfo, the context and the model, returning an
 * object.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public interface IFinishWizard
    {
        object DealLastStep(StepInfo[] allStepInfo,IContext iContext,Model model);
    }
}
