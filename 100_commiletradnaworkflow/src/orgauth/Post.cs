/*
 * Describes a post by GUID, name and title.
 */
namespace com.miletra.dna.workflow.orgauth
{

	public interface Post
	{

		string Guid { get; }

		string Name { get; }

		string Title { get; }
	}
}
