namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// 流程查询
	/// </summary>
    public interface WorkflowQueryService : IWorkflowQuery, IProcessQuery, IWorkItemQuery
    {
    }
    public struct WorkflowQueryService_Fields{
        /// <summary>
        /// An int. Being static readonly rather than const, it never converts implicitly to
        /// ProcessStatus.
        /// </summary>
        public readonly static int ALL_STATE = 0;
    }
}
