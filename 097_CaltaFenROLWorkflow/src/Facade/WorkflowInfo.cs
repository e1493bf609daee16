/*
 * A read-only adapter over an engine Workflow definition. Id, name and title come from it, and the
 * two flags are constants.
 */
using System;

namespace CaltaFen.ROL.Workflow.Facade
{
    /// <summary>
    /// What the engine service tells of a published workflow (its latest version).
    /// </summary>
    public class WorkflowInfo : IWorkflowInfo
    {
        private readonly com.miletra.dna.workflow.define.Workflow workflow;

        public WorkflowInfo(com.miletra.dna.workflow.define.Workflow workflow)
        {
            this.workflow = workflow;
        }

        /// <summary>
        /// The guid string is parsed on every read and throws FormatException if it is not a guid.
        /// </summary>
        public Guid Id { get { return new Guid(workflow.Guid); } }
        public string IdString { get { return workflow.Guid; } }
        public string Name { get { return workflow.Name; } }
        public string Title { get { return workflow.Title; } }

        [Obsolete("提供的数据不准确")]
        public bool Deployed { get { return true; } }

        public bool ForDesign { get { return false; } }
    }
}
