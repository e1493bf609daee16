/*
 * Picks the subflow for a work item, given a default subflow, reports whether a node ID is
 * configured, and supplies the parameter mappings for a subflow.
 */
namespace com.miletra.dna.workflow.engine
{
	using System;

	/// <summary>
	/// ISubflowProvider
	/// </summary>
    [CLSCompliant(false)]
    public interface ISubflowProvider
	{
		IWorkflowInfo getSubflow(WorkItem workItem, IWorkflowInfo defaultSubflow);

		bool isConfigured(string nodeID);

		IParameterMapping[] getParameterMappings(IWorkflowInfo workflowInfo);
	}
}
