/*
 * Read-only view of one workflow process: its id, the workflow id and version it runs, sponsor,
 * state, starting work item, times and numeric result.
 */
using System;
using com.miletra.dna.workflow.engine;

namespace CaltaFen.ROL.Workflow.Facade
{
    public interface IProcessInfo
    {
        Guid Id { get; }
        string IdString { get; }
        Guid WorkflowId { get; }
        string WorkflowIdString { get; }
        long WorkflowVersion { get; }
        string Sponsor { get; }
        EnumProcessState State { get; }
        Guid StartWorkItem { get; }
        string StartWorkItemString { get; }
        /// <summary>
        /// Nullable, so a time may be absent.
        /// </summary>
        DateTime? StartTime { get; }
        DateTime? FinishTime { get; }
        int Result { get; }
    }
}
