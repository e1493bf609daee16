/*
 * A read-only adapter over a ProcessInstance. Each property reads the wrapped instance at call
 * time, parsing guid strings and mapping unset times to null.
 */
using System;
using com.miletra.dna.workflow.engine;

namespace CaltaFen.ROL.Workflow.Facade
{
    /// <summary>
    /// What the process service tells of a process instance.
    /// </summary>
    public class ProcessInfo : IProcessInfo
    {
        private readonly ProcessInstance process;

        public ProcessInfo(ProcessInstance process)
        {
            this.process = process;
        }

        /// <summary>
        /// new Guid throws FormatException when the stored string is not a guid; the String twins
        /// return the raw text unchanged.
        /// </summary>
        public Guid Id { get { return new Guid(process.Guid); } }
        public string IdString { get { return process.Guid; } }
        public Guid WorkflowId { get { return new Guid(process.WorkflowGuid); } }
        public string WorkflowIdString { get { return process.WorkflowGuid; } }
        public long WorkflowVersion { get { return process.WorkflowVersion; } }
        public string Sponsor { get { return process.Sponsor; } }
        public EnumProcessState State { get { return process.State; } }
        public Guid StartWorkItem { get { return new Guid(process.StartWorkItem); } }
        public string StartWorkItemString { get { return process.StartWorkItem; } }
        /// <summary>
        /// DateTime.MinValue marks an unset time and becomes null; any other value is returned as
        /// it is.
        /// </summary>
        public DateTime? StartTime { get { return process.StartTime == DateTime.MinValue ? null : process.StartTime; } }
        public DateTime? FinishTime { get { return process.FinishTime == DateTime.MinValue ? null : process.FinishTime; } }
        public int Result { get { return process.Result; } }
    }
}
