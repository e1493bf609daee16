/*
 * Describes a role by GUID, name and title.
 */
namespace com.miletra.dna.workflow.orgauth
{

	public interface Role
	{

		string Guid { get; }

		string Name { get; }

		string Title { get; }
	}
}
