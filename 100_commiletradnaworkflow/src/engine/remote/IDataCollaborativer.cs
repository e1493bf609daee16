/*
 * Gets and sets a work item's data as signed byte arrays and builds request arguments; each call
 * is given the workflow, process, item and source server ID.
 */
namespace com.miletra.dna.workflow.engine.remote
{
	using System;
    using com.miletra.dna.workflow.define;

	public interface IDataCollaborativer
	{
		[CLSCompliant(false)]
        sbyte[] getData(Workflow workflow, ProcessInstance process, WorkItem item, string sourceServerID);

		System.Collections.IDictionary getRequestArguments(Workflow workflow, ProcessInstance process, WorkItem item, string sourceServerID);

		[CLSCompliant(false)]
        void setData(Workflow workflow, ProcessInstance process, WorkItem item, string sourceServerID, sbyte[] data);
	}
}
