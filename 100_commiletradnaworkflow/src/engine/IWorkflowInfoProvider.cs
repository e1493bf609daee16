/*
 * Looks up workflow summaries locally, all at once or one by name, and on a named server, one by
 * name or all of them.
 */
namespace com.miletra.dna.workflow.engine
{
	using System;

	/// <summary>
	/// IWorkflowInfoProvider
	/// </summary>
	public interface IWorkflowInfoProvider
	{

		IWorkflowInfo[] AllLocal { get; }

		IWorkflowInfo getInfo(string server, string name);

		IWorkflowInfo getLocal(string name);

		[CLSCompliant(false)]
        IWorkflowInfo[] getAllRemote(string server);
	}
}
