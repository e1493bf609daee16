/*
 * Supplies the EngineStorage instance through a read-only property.
 */
namespace com.miletra.dna.workflow.storage
{

	public interface EngineStorageFactory
	{

		EngineStorage EngineStorage { get; }
	}
}
