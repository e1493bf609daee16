/*
 * Looks up the IWizardDelegate registered for a wizard title through WizardService and returns one
 * of its members as a delegate, or null when no wizard has that title. Each public method does its
 * own lookup, so each call creates a new delegate object through reflection, and the returned
 * delegate is bound to that object. WizardForm calls these on each use and falls back to its own
 * default logic on null.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Tool;
using CaltaFen.ROL.UI.Common.Wizard.Service;
using System.Web;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class WizardDelegateFactory
    {
        public static IsReLoadNextStep GetIsReLoadNextStepFun(string wizardTitle)
        {
            IWizardDelegate wguide = GetWizardDelegateImpl(wizardTitle);
            if (wguide != null)
            {
                return wguide.IsReloadNextStep;
            }
            return null;
        }

        public static ResultObjectEquals GetIsResultObjectEqualsFun(string wizardTitle)
        {
            IWizardDelegate wguide = GetWizardDelegateImpl(wizardTitle);
            if (wguide != null)
            {
                return wguide.IsResultObjectEquals;
            }
            return null;
        }

        public static ModifyInitParam GetGetModifyInitParamFun(string wizardTitle)
        {
            IWizardDelegate wguide = GetWizardDelegateImpl(wizardTitle);
            if (wguide != null)
            {
                return wguide.ModifyInitParamFun;
            }
            return null;
        }

        public static GetNextPrevStepNum GetGetNextPrevStepNumFun(string wizardTitle)
        {
            IWizardDelegate wguide = GetWizardDelegateImpl(wizardTitle);
            if (wguide != null)
            {
                return wguide.GetNextPrevStepNum;
            }
            return null;
        }

        public static WizardFinish GetGetWizardFinishFun(string wizardTitle)
        {
            IWizardDelegate wguide = GetWizardDelegateImpl(wizardTitle);
            if (wguide != null)
            {
                return wguide.GetWizardFinishFun;
            }
            return null;
        }

        private static IWizardDelegate GetWizardDelegateImpl(string wizardTitle)
        {
            // Returns null for an unregistered title; a null title makes the dictionary lookup
            // throw ArgumentNullException.
            IWizardDelegate wizardImpl = WizardService.GetWizardDelegate(wizardTitle);
            return wizardImpl;
        }
        /// <summary>
        /// <![CDATA[ StepChangeEventFun：用来获得步骤改变后用来改变控件某些属性的方法 ]]>
        /// </summary>
        /// <param name="wizardTitle"></param>
        /// <returns></returns>
        public static StepChangeEventFun GetStepChangeEventFun(string wizardTitle)
        {
            // Same lookup-then-member pattern; WizardForm invokes the result with the current step
            // index and itself after a step's value is new or has changed.
            IWizardDelegate wguide = GetWizardDelegateImpl(wizardTitle);
            if (wguide != null)
            {
                return wguide.GetSetEventChangeFun;
            }
            return null;
        }
    }
}
