/*
 * Describes a server: name, ID, a set of URIs, and a login user name and password.
 */
namespace com.miletra.dna.workflow.engine.remote
{

	public interface IServerInfo
	{

		string Name { get; }

		string ID { get; }

		string[] Uris { get; }

		string UserName { get; }

		string Password { get; }
	}
}
