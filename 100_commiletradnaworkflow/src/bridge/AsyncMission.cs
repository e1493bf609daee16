/*
 * Handle that AsyncRunner.run returns for a started action; it offers only waitFor.
 */
namespace com.miletra.dna.workflow.bridge
{
	public interface AsyncMission
	{
		void waitFor();
	}
}
