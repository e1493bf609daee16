/*
 * Runs a scheduled time event against its work item and computes when a cyclic time event falls
 * next. Run loads the work item by the event's GUID and acts only while it is ACTIVE, while
 * calcDateTime advances a given time by one cycle.
 */
namespace com.miletra.dna.workflow.engine {
	
	
	using IThreadRunnable = global::IThreadRunnable;
	using TimeEventObject = com.miletra.dna.workflow.engine.object_Renamed.TimeEventObject;
	using TimeEvent = com.miletra.dna.workflow.define.TimeEvent;
	using TimeEventStrategy = com.miletra.dna.workflow.define.TimeEventStrategy;
	using EnumTimeEventTimeUnit = com.miletra.dna.workflow.define.TimeEventCycleUnit.EnumValues;
	
	internal class RunTimeEventTask : IThreadRunnable {
		private System.String script;
		private TimeEventObject teo;
		private WorkflowEngine engine;
		
		public RunTimeEventTask(WorkflowEngine engine, TimeEventObject teo, System.String script) {
			this.teo = teo;
			this.script = script;
			this.engine = engine;
		}

		public virtual void  Run() {
			// A task built without a time event does nothing.
			if (teo == null) return;
			
			try {
				// WorkflowException from loading is written to standard error and the engine log
				// here, not rethrown.
				WorkItem wi = this.engine.loadWorkItem(teo.WorkItemGuid);
				// An item in any state other than ACTIVE ends the run quietly; an active one ends
				// in NotSupportedException, which this catch does not handle.
				if (wi.getState() != EnumWorkItemState.ACTIVE)
					return;
				throw new System.NotSupportedException("工作流不支持脚本");
			}
			catch (WorkflowException e) {
				SupportClass.WriteStackTrace(e, System.Console.Error);
				this.engine.Logger.error(e);
			}
		}
		
		/// <summary>
		/// Only the CYCLE strategy is handled, and any other strategy throws
		/// InvalidOperationException. For example, a WEEK cycle of 2 adds 14 days, and a SEASON
		/// cycle of 1 adds 3 months.
		/// </summary>
		public static System.DateTime calcDateTime(System.DateTime time, TimeEvent event_Renamed) {
	        if (event_Renamed.Stratege == TimeEventStrategy.CYCLE) {
	            switch (event_Renamed.CycleUnit.Value) {
	                case EnumTimeEventTimeUnit.DAY:
	                    return  time.AddDays(event_Renamed.Cycle*1);
	                case EnumTimeEventTimeUnit.MINUTE:
	                    return time.AddMinutes(event_Renamed.Cycle*1);
	                case EnumTimeEventTimeUnit.HOUR:
	                    return time.AddHours(event_Renamed.Cycle*1);
	                case EnumTimeEventTimeUnit.MONTH:
	                    // AddMonths clamps to the last day of a shorter month, so 31 January plus
	                    // one month lands on 28 or 29 February.
	                    return time.AddMonths(event_Renamed.Cycle); 
	                case EnumTimeEventTimeUnit.WEEK:
	                    return time.AddDays(7*event_Renamed.Cycle);
	                case EnumTimeEventTimeUnit.SEASON:
	                    return time.AddMonths(3*event_Renamed.Cycle);
	                default:
	                    throw new System.ArgumentException("无法识别的时间单位：" + event_Renamed.CycleUnit.Title);
	            }
	        }

	        throw new System.InvalidOperationException("不支持的策略：" + event_Renamed.Stratege);
	    }
	}
}
