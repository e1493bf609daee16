/*
 * Describes a level by its integer ID and title.
 */
namespace com.miletra.dna.workflow.orgauth
{

	public interface Level
	{

		int Id { get; }

		string Title { get; }
	}
}
