/*
 * Chooses the upload flow for a task, unit and period: when a task configuration exists for that
 * combination it returns FromUnitLevelToIntManeger, otherwise FromUnitLeveToUnitLevelNext.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.UploadFlowJudger;
using CaltaFen.ROL.Workflow.Report.TaskConfig;


namespace CaltaFen.ROL.Workflow.Report.Common
{
    public class UploadFlowTypeJudgeOption : IUploadFlowJudgeOption
    {
        #region IUploadFlowJudgeOption 成员

        public UploadFlowType GetUploadFlowType(UploadFlowJudgeParameter parameter)
        {
            TaskConfigController taskConfigController = new TaskConfigController(null);

            // Only whether a record exists matters; none of its contents are read.
            if (taskConfigController.QueryConfigByTaskIdAndUnit(
                parameter.TaskId, parameter.EntityKey, parameter.Period) != null)
            {
                return UploadFlowType.FromUnitLevelToIntManeger;
            }
            else
            {
                return UploadFlowType.FromUnitLeveToUnitLevelNext;
            }
        }

        #endregion
    }
}
