/*
 * Trace queries, from broad to narrow: task configs for a task, period and unit list, then group
 * trace info for units in a workflow, work items for one unit, and trace items for one unit's
 * form.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using com.miletra.dna.workflow.engine;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    public interface ITraceService
    {
        IList<TaskConfig.TaskConfig> QueryWorkFlows(int taskId, string period,
                                                           List<string> units);

        IList<GroupTraceInfo> QueryGroupTraceInfo(List<string> units, int task,
                                                         string period, string workFlowId);

        IList<WorkItem> QueryUnitTraceInfo(string unit, int task,
                                                         string period, string workFlowId);
        /// <summary>
        /// Parameter order differs from the other queries here: period comes before task, so
        /// positional calls must follow this order.
        /// </summary>
        IList<FormTraceItem> QueryTableTraceInfo(string unit, int formId, string period, int task, string workFlowId);
    }
}
