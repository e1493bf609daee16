/*
 * Exposes a read-only SubProcess of type Process.
 */
namespace com.miletra.dna.workflow.engine
{
	public interface SubflowGettable
	{
		Process SubProcess { get; }
	}
}
