/*
 * Runs a formula check over many entities by splitting them into groups, starting one batch run
 * per group, and presenting all the group jobs as one combined job state. GetEachCheckEntitysGroup
 * cuts the entity list and the error cap into matching slices. BatchRunCheck then calls
 * CheckEachGroup for each slice, which creates one error processor per group and subscribes to
 * that processor's finish event. Results are saved when the last group processor reports finished,
 * or when the combined state's IsFinished sees every group done and raises JobFinishedEvent. Both
 * paths lock the combined state and test _isFinished, so saving happens at most once.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
	/// <summary>
	/// batch check
	/// </summary>
	public class BatchCheck : CheckProcess
	{
		internal BatchCheck (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, CheckJobKind checkJobKind, int totalFormCount,
				bool runErrorCheck, bool runWarningCheck, bool runInfoCheck): base(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, checkJobKind, totalFormCount,
				runErrorCheck, runWarningCheck, runInfoCheck)
		{
		}
		
		/// <summary>
		/// Leaves the three run flags to the base constructor, which reads them from the task's
		/// submit check level and fixes the job kind to All.
		/// </summary>
		internal BatchCheck (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, int totalFormCount)
					: base(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, totalFormCount)
		{

		}
		
		/// <summary>
		/// Returns the entity groups and, through maxErrorCounts, one error cap per group in the
		/// same order. Example: 10 entities, AysncCount 3 and a cap of 100 give group sizes 3, 3
		/// and 4 with caps 33, 33 and 34, because the last group absorbs both remainders.
		/// </summary>
		private static List<List<string>> GetEachCheckEntitysGroup(ICheckEntitys checkEntitys, out List<int> maxErrorCounts)
		{
			// A configured keep limit of zero falls back to the general maximum error count.
			int maxErrorCount = DataOptions.MaxKeepCheckResultsInDb;
			if (maxErrorCount == 0) {
				maxErrorCount = DataOptions.GetMaxErrorCount ();
			}
			
			// Below the async threshold, all entities go into one group with the whole cap.
			if (checkEntitys.Entitys.Count < CheckSysOption.AysncEntityMinCount ) {
				maxErrorCounts = new List<int> (1) { maxErrorCount };
				return new List<List<string>>(1){ checkEntitys.Entitys.ToList () };
			}
			
			int groupCount = CheckSysOption.AysncCount;
			int totalCount = checkEntitys.Entitys.Count;
			int eachGroupCount = totalCount / groupCount;
			int restGroupCount = totalCount % groupCount;
			List<List<string>> groups = new List<List<string>>(groupCount);
			maxErrorCounts = new List<int> (groupCount);
			int eachMaxErrorCount = maxErrorCount / groupCount;
			int restMaxErrorCount = maxErrorCount % groupCount;
			int lastIndex = groupCount - 1;
			// At or above the threshold but with fewer entities than groups, one group still holds
			// all entities and the whole cap, so no empty groups are created.
			if (eachGroupCount == 0) {
				groups.Add (new List<string> (checkEntitys.Entitys)); 
				maxErrorCounts.Add (maxErrorCount);
			} else {
				for (int i = 0; i < groupCount; i++) {
					// Groups are contiguous slices, and start offsets ignore the remainder because
					// only the last group takes it.
					int startIndex = i * eachGroupCount;
					List<string> newGroup;
					if (i != lastIndex) {
						maxErrorCounts.Add(eachMaxErrorCount);
						newGroup = new List<string> (eachGroupCount);
						Copy (checkEntitys.Entitys, startIndex, newGroup, eachGroupCount);
					} else {
						maxErrorCounts.Add (eachMaxErrorCount + restMaxErrorCount);
						newGroup = new List<string> (eachGroupCount + restGroupCount);
						Copy (checkEntitys.Entitys, startIndex, newGroup, eachGroupCount + restGroupCount);
					}
					groups.Add (newGroup);
				}
			}
			return groups;
		}
		
		/// <summary>
		/// Appends length items from sour starting at startIndex; the caller keeps startIndex plus
		/// length within sour.
		/// </summary>
		private static void Copy(IList<string> sour, int startIndex, IList des, int length)
		{
			int realStartIndex = startIndex;
			for (int i = 0; i < length; i++) {
				des.Add (sour[realStartIndex + i]);
			}
		}
		
		public JobState BatchRunCheck(IContext context, ICheckEntitys checkEntitys)
		{
			return this.BatchRunCheck (context, checkEntitys, 0);
		}
		
		public JobState BatchRunCheck(IContext context, ICheckEntitys prepareCheckEntitys, int maxErrorCount)
		{
			if (maxErrorCount < 0)
				throw new ArgumentException ("最大审核错误条数不允许小于0。", "maxErrorCount");
			
			//提前将说明信息载入缓存。
			CaltaFen.ROL.BLL.FmlCheck.ErrorExplainCacheManager.BuildCache (context, prepareCheckEntitys.Entitys, Period);
			
			// CheckEntitys must be set before grouping, because GetEachCheckEntitysGroup reads
			// from it.
			this.CheckEntitys = prepareCheckEntitys;
			
			//批量的时候，分成N组审核。
			List<int> maxErrorCounts;
			// The per-group caps handed to the runners come from the configured options read in
			// GetEachCheckEntitysGroup.
			List<List<string>> checkEntitysGroup = GetEachCheckEntitysGroup (this.CheckEntitys, out maxErrorCounts);
			
			// The combined state takes CheckId as its Guid, which is the key that
			// OnCheckFinishedEvent later looks up in JobStateManager.
			BatchCheckJobStatc batchJobState = new BatchCheckJobStatc (base.CheckId);
			this._batchJobState = batchJobState;
			
			// Subscribed before any group starts, so a finish detected through IsFinished can
			// trigger saving.
			batchJobState.JobFinishedEvent += BatchJobStateOnJobFinishedEvent;
			
			int i = 0;
			// Groups start one after another, and the index keeps each cap aligned with its group.
			// An exception from CheckEachGroup, such as NoFormulaException or TooManyError, leaves
			// the loop before the combined state is registered.
			foreach (List<string> entityGroup in checkEntitysGroup) {
				int eachGroupMaxErrorCount = maxErrorCounts[i];
				
				JobState checkJobState = CheckEachGroup(entityGroup, context, eachGroupMaxErrorCount);
				batchJobState.AddJobState(checkJobState);
				i++;
			}
			// Registered under CheckId. OnCheckFinishedEvent locks on this same object and saves
			// only once it is registered, so both finish paths share one lock.
			JobStateManager.AddJobState (batchJobState);
			return batchJobState;
		}
		
		//这是为了完成所有保存的动作
		private void BatchJobStateOnJobFinishedEvent(BatchCheckJobStatc jobState)
		{
			// Locks the same object that OnCheckFinishedEvent locks. It uses
			// AppUtils.CurrentContext because the event passes no context.
			lock (jobState) {
				if (!this._isFinished) {
					CheckErrorProcesserWithDbGroup.SaveCheckBaseInfo (this, AppUtils.CurrentContext);
					//审核公式执行结果落库
					CheckErrorProcesserWithDbGroup.SaveCheckFormulaInfo (checkProcessorList, AppUtils.CurrentContext);
					jobState.IsDoFinished = true;
					_isFinished = true;
				}
			}
		}
		
		/// <summary>
		/// Shared by both save paths and read and written only under the lock on the combined
		/// state.
		/// </summary>
		bool _isFinished = false;
		
		private void OnCheckFinishedEvent(IContext context)
		{
			// Stays null until BatchRunCheck registers the combined state, so a group that
			// finishes earlier only raises the count and does not save.
			JobState jobState = JobStateManager.GetJobState (this.CheckId);
			lock (this._batchJobState) {
				this._finishCount ++;
				// With three groups, the save runs on the third call, provided no save has run
				// yet.
				if (jobState != null && _finishCount == checkProcessorList.Count && !_isFinished) {
					CheckErrorProcesserWithDbGroup.SaveCheckBaseInfo (this, context);
					//审核公式执行结果落库
					CheckErrorProcesserWithDbGroup.SaveCheckFormulaInfo (checkProcessorList, context);
					((BatchCheckJobStatc)jobState).IsDoFinished = true;
					_isFinished = true;
				}
			}
		}
		
		/// <summary>
		/// Number of group processors that have raised CheckFinishedEvent.
		/// </summary>
		private int _finishCount = 0;
		
		private BatchCheckJobStatc _batchJobState;
		
		/// <summary>
		/// Holds one processor per group, added in CheckEachGroup; the whole list is saved
		/// together.
		/// </summary>
		private IList<CheckErrorProcesserWithDbGroup> checkProcessorList = new List<CheckErrorProcesserWithDbGroup> ();
		
		/// <summary>
		/// Builds the parameters and a batch runner for one group. It creates a fresh error
		/// processor for this check, wires its finish event, and adds it to the list before
		/// Prepare, so the processor stays counted even if the run later throws.
		/// </summary>
		private JobState CheckEachGroup(List<string> entityGroup, IContext context, int maxErrorCount)
		{
			FmlCheckParams fmlParams = this.GetCheckParams (context);
			
			IFormulaBatchRunner runner = DefaultDataAccessProvider.NewFormulaBatchRunner (context);
			
			CheckErrorProcesserWithDbGroup checkErrorProcessor = (CheckErrorProcesserWithDbGroup)CheckFactory.NewCheckErrorProcessWithDbGroup(this);
			checkErrorProcessor.CheckFinishedEvent += OnCheckFinishedEvent;
			checkProcessorList.Add(checkErrorProcessor);

			runner.Prepare (DataAreaCode, fmlParams, checkErrorProcessor, this.Period, maxErrorCount);
			
			IFormulaRunner infRunner = runner as IFormulaRunner;
			// The no-formula test applies only when the batch runner also implements
			// IFormulaRunner.
			if (infRunner != null && !infRunner.HasFormula){
				throw new NoFormulaException ();
			}
			
			// Overwritten for each group, so it ends up holding the start time of the last group.
			this.CheckTime = DateTime.Now;
			
			JobState state = null;
			try{

			    state = runner.BatchExecute (base.GetSelectEntityInfo(context, entityGroup), CheckJobTitle);
			
			}catch(TooManyError err){
				// The processor finishes with the exception only if it implements
				// ICheckErrorProcessorWithEx; the error propagates either way.
				ICheckErrorProcessorWithEx ex = checkErrorProcessor as ICheckErrorProcessorWithEx;
				if (ex != null) {
					ex.CheckFinishedWithEx (context);
				}
				throw err;
			}
			
			return state;
		}

		/// <summary>
		/// Combines the per-group job states into one. Steps are summed, the start is the earliest
		/// group start, the end is the latest group end, and group errors are collected.
		/// </summary>
		private class BatchCheckJobStatc : JobState
		{
			List<JobState> _eachCheckJobState = new List<JobState> ();
			
			private DateTime _startTime = DateTime.MaxValue;
			
			private DateTime _endTime = DateTime.MinValue;
				
			public BatchCheckJobStatc (Guid checkId)
			{
				this.Guid = checkId;
			}
			
			public void AddJobState(JobState jobState)
			{
				this._eachCheckJobState.Add (jobState);
			}

			/// <summary>
			/// A finished group counts its full total, even if its current step is lower.
			/// </summary>
			public override int CurrentStep {
				get {
					int currStep = 0;
					foreach (JobState jobState in this._eachCheckJobState) {
						if (jobState.IsFinished)
							currStep += jobState.TotalStepCount;
						else
							currStep += jobState.CurrentStep;
					}
					return currStep;
				}
			}
			
			/// <summary>
			/// A value of -1 marks the total as not yet computed. The sum is cached on first read
			/// and not recomputed when groups are added later.
			/// </summary>
			private int _totalStep = -1;
			
			public override int TotalStepCount {
				get {
					if (_totalStep < 0) {
						int totalStep = 0;
						foreach (JobState jobState in this._eachCheckJobState) {
							totalStep += jobState.TotalStepCount;
						}
						this._totalStep = totalStep;
					}
					return this._totalStep;
				}
				// The setter writes to the base property, which this getter never reads.
				protected set {
					base.TotalStepCount = value;
				}
			}
			
			public override bool IsFinished {
				//因为必须由一组来执行拼装工作，已确保逻辑的正确。
				get {
					bool allTaskFinished = true;
					foreach (JobState jobState in this._eachCheckJobState) {
						// A group counts as done when its step has reached its total or when it
						// reports itself finished.
						allTaskFinished &= (jobState.CurrentStep == jobState.TotalStepCount || jobState.IsFinished);
					}
					//如果加工任务都完成，就执行所有的保存行为
					if (allTaskFinished && this._jobFinished != null && !this.IsDoFinished) {
						this._jobFinished (this);
						this.IsDoFinished = true;
					}
					// True only once all groups are done and saving has been marked as done.
					return allTaskFinished && this.IsDoFinished;
				}
			}
			
			internal bool IsDoFinished;
			
			//主要完成结果的保存
			internal delegate void JobFinished(BatchCheckJobStatc jobState);
			
			private JobFinished _jobFinished;
			
			//线程同步
			internal event JobFinished JobFinishedEvent {
			    // Synchronized accessors lock this instance while a handler is added or removed.
			    [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			    add {
			        this._jobFinished += value;
			    }
			    [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
			    remove {
			        this._jobFinished -= value;
			    }
			}

			public override DateTime StartTime {
				get {
					// MaxValue marks the start as not yet computed; the earliest group start is
					// cached once found.
					if(this._startTime == DateTime.MaxValue){
						foreach (JobState jobState in this._eachCheckJobState) {
							if(this._startTime > jobState.StartTime){
								this._startTime = jobState.StartTime;
							}
						}
					}
					
					return this._startTime;
				}
			}

			public override DateTime EndTime {
				get {
					// Before finishing, the end time reported is the current time; after
					// finishing, it is the latest group end, which is cached.
					if (this.IsFinished) {
						if (this._endTime == DateTime.MinValue) {
							foreach (JobState jobState in this._eachCheckJobState) {
								if(this._endTime < jobState.EndTime){
									this._endTime = jobState.EndTime;
								}
							}
						}
						
						return this._endTime;
					} else {
						return DateTime.Now;
					}
				}
			}

			/// <summary>
			/// Builds a new wrapper on every read holding each group's error, and returns null when
			/// no group failed.
			/// </summary>
			public override Exception ErrorException {
				get {
					MultiInnersException ex = new MultiInnersException ();
					foreach (JobState jobState in this._eachCheckJobState) {
						if (jobState.ErrorException != null) {
							ex.Add (jobState.ErrorException);
						}
					}
					if (ex.InnerExceptionCount == 0)
						return null;
					return ex;
				}
			}
		}
	}
}
