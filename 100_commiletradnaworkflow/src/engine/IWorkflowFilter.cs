/*
 * Predicate with three overloads that decides whether a workflow definition, a process or a work
 * item is ignored.
 */
namespace com.miletra.dna.workflow.engine
{
	using Workflow = com.miletra.dna.workflow.define.Workflow;

	/// <summary>
	/// IWorkflowFilter
	/// </summary>
	public interface IWorkflowFilter
	{
		bool ignore(Workflow workflow);

		bool ignore(Process process);

		bool ignore(WorkItem item);
	}
}
