/*
 * Callback that receives a WorkItem to act on through doWork.
 */
namespace com.miletra.dna.workflow.engine
{
	public interface WorkItemHandler
	{
		void doWork(WorkItem item);
	}
}
