/*
 * Handles a wizard by step number, exposing MinStep and MaxStep, per-step setup, requests and
 * handling, responses as StepInfo, and finishing with the model.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public interface IWizardManager
    {
        int MaxStep { get; }
        int MinStep { get; }
        void DealEachStep(int step, bool isChanged);
        void GetCurrentStep(int step);
        void InitCurrentStep(int step, StepInfo info);
        void Request(int step);
        StepInfo Response(object info);
        object OnFinish(object currentStepInfo, Model model);
    }
}
