/*
 * Starts an IThreadRunnable and returns an AsyncMission handle for that run.
 */
namespace com.miletra.dna.workflow.bridge
{
	public interface AsyncRunner
	{
		AsyncMission run(IThreadRunnable action);
	}
}
