namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// 流程分类: a group of workflows, found by its GUID or its name. DbWorkflowStorage keeps none
	/// (a published workflow carries no category), so nothing reads or sets one yet.
	/// </summary>
	public class WorkflowCategory
	{
	}
}
