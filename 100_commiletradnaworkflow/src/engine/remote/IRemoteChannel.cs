/*
 * Sends an action to a server, sync or async, carrying flow data, business data and request
 * arguments.
 */
namespace com.miletra.dna.workflow.engine.remote
{
	using System;

	public interface IRemoteChannel
	{
		[CLSCompliant(false)]
        void send(IServerInfo serverInfo, bool async, string act, sbyte[] flowData, sbyte[] businessData, System.Collections.IDictionary requestArguments);
	}
}
