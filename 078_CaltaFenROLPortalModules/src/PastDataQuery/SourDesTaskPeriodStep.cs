/*
 * Step-1 variant used when the domain holds both a source and a destination task-select model.
 * Request submits both models and sends their combined selection to the source model. Response
 * turns the returned MsgSourDesTaskSelect into a SourDesTaskSelectInfo.
 */
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class SourDesTaskPeriodStep : TaskPeriodStep
    {
        private string _sourModelName = "SourTaskSelectClient";
        private string _desModelName = "DesTaskSelectClient";
        public SourDesTaskPeriodStep(int step, ModelDomain domain) : base(step, domain) { }
        public override void Request()
        {
            ((SourTaskSelectModel)this._domain[_sourModelName]).Submit(false);
            ((DesTaskSelectModel)this._domain[_desModelName]).Submit(false);
            // Each model's TaskSelectResult is read only after both Submit calls have run, and the
            // combined message goes to the model named by _sourModelName.
            _domain[_sourModelName].SendMessage(new MsgSourDesTaskSelect(((SourTaskSelectModel)this._domain[_sourModelName]).TaskSelectResult,
                ((DesTaskSelectModel)this._domain[_desModelName]).TaskSelectResult));
        }

        public override StepInfo Response(object info)
        {
            // A message of another type leaves msg null, and the SourDesTaskSelectInfo constructor
            // then throws NullReferenceException.
            MsgSourDesTaskSelect msg = info as MsgSourDesTaskSelect;
            SourDesTaskSelectInfo sourDesTaskSelectInfo = new SourDesTaskSelectInfo(msg);
            // The entity view is looked up through the destination model's context.
            sourDesTaskSelectInfo.SetEntityViewId(_domain[_desModelName].Context);
            StepInfo stepInfo = new StepInfo(_step, sourDesTaskSelectInfo);
            return stepInfo;
        }
    }
}
