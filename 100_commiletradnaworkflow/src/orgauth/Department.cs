/*
 * Describes a department by GUID, name, title and its parent's GUID.
 */
namespace com.miletra.dna.workflow.orgauth
{

	public interface Department
	{

		string Guid { get; }

		string Name { get; }

		string Title { get; }

		string ParentGuid { get; }
	}
}
