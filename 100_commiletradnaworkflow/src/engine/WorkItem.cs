/*
 * Contract for one task in a process: its bound works, title, workflow, reference, category,
 * related data, memo, participants, times, lock holder, state and action ID. Actions suspend,
 * resume, complete with an action ID, save, sendBack and tryRetrieve each take an
 * IMessageProcessor to report to, while lock_Renamed and unlock take none.
 */
namespace com.miletra.dna.workflow.engine
{
	using System;
    using com.miletra.dna.workflow.define;
	public interface WorkItem
	{
		BindingWorks Works { get; }

		string Title { get; }

		com.miletra.dna.workflow.define.Workflow Workflow { get; }

		string WorkRef { get; set; }

		string WorkCategory { get; set; }

		System.Collections.ICollection Dimensions { get; }

		string RelatedData { get; set; }

		string Memo { get; set; }

		ProcessInstance getProcessInstance();

		object getBindingParamValue(string workParamName);

		void suspend(IMessageProcessor msgProcessor);

		void resume(IMessageProcessor msgProcessor);

		void complete(int actionId, IMessageProcessor msgProcessor);

		void save(IMessageProcessor msgProcessor);

		void sendBack(IMessageProcessor msgProcessor);

		bool NextNodeActived();

		/// <summary>
		/// CanRetrieve and NextNodeActived are plain queries beside the tryRetrieve action.
		/// </summary>
		bool CanRetrieve();

		void tryRetrieve(IMessageProcessor msgProcessor);

		EnumWorkItemState currentState();

		void lock_Renamed();

		void unlock();

		string getGuid();

		Node getActiveNode();

		System.Collections.IList getParticipant();

		DateTime getStartTime();

		DateTime getFinishTime();

		string getLockedUser();

		EnumWorkItemState getState();

		int getActionId();

		/// <summary>
		/// Dimensions are named values set and read one by one here and listed all together through
		/// Dimensions.
		/// </summary>
		void setDimension(string name, object value);

		object getDimension(string name);

		void relegate(string former, string present);
	}
}
