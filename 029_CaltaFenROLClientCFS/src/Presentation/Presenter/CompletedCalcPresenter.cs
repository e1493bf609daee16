/*
 * Presenter that turns the view's completed-calculation button into a service call. OnViewLoad
 * subscribes the handler, and each click either runs or cancels a completed calculation through
 * ManualCalcServiceNew, depending on RunCalc.
 */
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.Client.CFS.Task.Web_References;

namespace CaltaFen.ROL.Client.CFS.Presentation.Presenter
{
    public class CompletedCalcPresenter : Presenter<ICompletedCalcView>
    {
        public CompletedCalcPresenter(ICompletedCalcView view)
            : base(view)
        {

        }

        protected override void OnViewLoad()
        {
            View.BtnCompletedCalcClick += BtnCompletedCalcClick;
        }

        public void BtnCompletedCalcClick(object sender, CompletedCalcEvent e)
        {
            if(e.RunCalc)//RunCalc为true代表运行
            {
                // The run path forwards every field of the event, including the segment and rule
                // group lists, unchanged.
                ManualCalcServiceNew.RunCompletedCalc(e.TaskId,e.Period,e.DataAreaId,e.CmpVersionId,e.CldComp,e.CldParCompIds,e.Calc,e.Gather,e.IsBackWriteSegmentData,e.SegmentIdList,e.RuleGroupList);
            }
            else
            {
                // Cancelling needs only the company's DWZDM, the period, the task and the data
                // area, so e.CldComp must be non-null here.
                ManualCalcServiceNew.CancelCompleteCalc(e.CldComp.DWZDM, e.Period, e.TaskId, e.DataAreaId);
            }
        }
    }
}
