/*
 * Lists local and remote server descriptions and finds one by name.
 */
namespace com.miletra.dna.workflow.engine.remote
{

	public interface IServerInfoProvider
	{

		IServerInfo[] Local { get; }

		IServerInfo[] AllRemote { get; }

		IServerInfo getInfo(string name);
	}
}
