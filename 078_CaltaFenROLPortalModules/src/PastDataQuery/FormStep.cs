/*
 * Wizard step 3 (form selection), working against the FormChooseForm model in the shared domain.
 * Init hands that model the step-1 data, Request asks for its result with MsgGetResultRequest, and
 * Response turns a MsgGetResult into this step's StepInfo of form ids.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class FormStep : IStepManager 
    {
        ModelDomain _domain;
        int _step;
        string _modelName = "FormChooseForm";
        public FormStep(int step, ModelDomain domain)
        {
            _domain = domain;
            _step = step;
        }
        #region IStepManager 成员

        public void Init(StepInfo[] stepInfos)
        {
            // stepInfos is indexed by step number with slot 0 empty, so index 1 is the task/period
            // step; the array must hold at least two entries.
            _domain[_modelName].SendMessage(new MsgInitFormData (stepInfos[1]));
        }

        public void Request()
        {
            _domain[_modelName].SendMessage(new MsgGetResultRequest (_modelName));
        }

        public StepInfo Response(object info)
        {
            MsgGetResult InfoFromFormChoose = info as MsgGetResult ;
            if (InfoFromFormChoose != null)
            {

                StepInfo stepInfo = new StepInfo(_step, InfoFromFormChoose.IdArray);
                return stepInfo;
            }
            // Any other message type yields null instead of a StepInfo.
            return null;
        }

        #endregion
    }
}
