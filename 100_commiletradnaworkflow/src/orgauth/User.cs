/*
 * Describes a user by GUID, name, title, integer level and e-mail, with further properties read by
 * name.
 */
namespace com.miletra.dna.workflow.orgauth
{
	public interface User
	{
		string Guid { get; }

		string Name { get; }

		string Title { get; }

		int Level { get; }

		string EMail { get; }

		string getProperty(string name);
	}
}
