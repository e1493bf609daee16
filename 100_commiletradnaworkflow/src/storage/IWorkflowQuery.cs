namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The workflow side of the query service (WorkflowQueryService takes it beside IProcessQuery
	/// and IWorkItemQuery). The queries of the published workflows stand in WorkflowStorage, so it
	/// adds no member of its own.
	/// </summary>
	public interface IWorkflowQuery
	{
	}
}
