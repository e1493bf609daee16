/*
 * Contract for a workflow process instance: its GUIDs, workflow version, sponsor, start and finish
 * times, state, overtime, start work item and histories, plus lifecycle calls start, suspend,
 * resume and stop, each taking an IMessageProcessor to report to. start returns a WorkItem,
 * parameters are read and written by name, and the instance can tell whether it is a local or
 * remote subflow and give its call info.
 */
namespace com.miletra.dna.workflow.engine
{
	using System;
	public interface Process
	{
		int Result { get; set; }

		string Guid { get; set; }

		string WorkflowGuid { get; set; }

		long WorkflowVersion { get; set; }

		com.miletra.dna.workflow.define.Workflow Workflow { get; set; }

		string Sponsor { get; set; }

		DateTime StartTime { get; set; }

		DateTime FinishTime { get; set; }

		EnumProcessState State { get; set; }

		int Overtime { get; set; }

		string StartWorkItem { get; set; }

		System.Collections.IList Histories { get; }

		bool Subflow { get; }

		bool RemoteSubflow { get; }

		SubflowCallInfo getSubflowCallInfo();

		WorkItem start(IMessageProcessor msgProcessor);

		void suspend(IMessageProcessor msgProcessor);

		/// <summary>
		/// resume workflow process
		/// </summary>
		void resume(IMessageProcessor msgProcessor);

		void stop(IMessageProcessor msgProcessor);

		EnumProcessState currentState();

		object getParam(string name);

		void setParam(string name, object value);

		System.Collections.IList activeWorks();

		WorkItem findLastWorkItem(string name);
	}
}
