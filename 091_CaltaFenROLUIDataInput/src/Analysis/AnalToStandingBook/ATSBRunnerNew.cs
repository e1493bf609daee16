/*
 * Runs ledger data extraction one entity at a time on a background task. Prepare must run first,
 * and only once: it validates the parameters, prepares the analysis runner and records whether any
 * formula exists. ExecuteAndLog then registers a combined job state sized to the number of
 * entities and hands DoExecute to context.AsyncDo. It returns that state so callers can poll it.
 * DoExecute starts one runner job per entity, waits for each to finish, logs the outcome and
 * resets the runner before the next entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{

	/// <summary>
	/// 提供台账数据提取执行器。
	/// </summary>
	public class ATSBRunnerNew
	{
		private ATSBRunParameter _runParameter;
		private IAnalRunner _runner;
		/// <summary>
		/// Set only after DoPrepare succeeds, so a failed Prepare leaves the runner unprepared and
		/// it can be called again.
		/// </summary>
		private bool _prepared;
		private ATSBLogWriter _logWriter;
		private ATSBJobState _jobState;

		public bool HasFormula { get; private set; }

		public void Prepare(IContext context, ATSBRunParameter runParameter)
		{
			if (context == null) { throw new ArgumentNullException("context"); }
			if (runParameter == null) { throw new ArgumentNullException("runParameter"); }
			if (this._prepared) { throw new ExecuteException("台账数据提取执行器已经准备就绪。"); }

			runParameter.Check();
			this.DoPrepare(context, runParameter);
			this._prepared = true;
		}

		public JobState ExecuteAndLog(IContext context)
		{
			if (!this._prepared) { throw new ATSBExecuteException("尚未准备执行环境。"); }
			if (!this.HasFormula) { throw new ATSBExecuteException("没有可用的提取公式。"); }
			// The capacity equals the number of entity keys, which matches the one child job per
			// entity that DoExecute adds.
			this._jobState = new ATSBJobState(this._runParameter.EntityKeys.Count);
			JobStateManager.AddJobState(this._jobState);
			context.AsyncDo(this.DoExecute);

			return this._jobState;
		}

		private void DoPrepare(IContext context, ATSBRunParameter runParameter)
		{
			this._logWriter = new ATSBLogWriter(runParameter);
			this._runner = DefaultDataAccessProvider.NewAnalRunner(context);
			AnalyzeParams analyzeParams = ATSBUtils.CreateAnalyzeParams(runParameter);
			try
			{
				this._runner.Prepare(context, analyzeParams, runParameter.Period);
				this.HasFormula = this._runner.HasFormula;
			}
			catch (Exception ex)
			{
				// Preparation failures are logged with an empty entity key and title, then
				// rethrown to the caller of Prepare.
				this._logWriter.WriteExceptionLog(context, string.Empty, string.Empty, ex);
				throw;
			}

			// Stored only after preparation succeeds; DoExecute reads the period, keys and task
			// ids from it.
			this._runParameter = runParameter;
		}

		private void DoExecute(IContext context)
		{
			try
			{
				string periodDimensionName, defaultDimensionName;
				ATSBUtils.GetTaskDimensionName(context, this._runParameter.TaskId, out periodDimensionName, out defaultDimensionName);
				string period = this._runParameter.Period;
				IEntityTable entityTable = ATSBUtils.CreateSourceEntityQuery(context, this._runParameter).ExecuteReader(context);
				int periodEntityViewId = ATSBUtils.GetEntityViewDefine(context, this._runParameter.SourceTaskId, true).ID;
				int defaultEntityViewId = ATSBUtils.GetEntityViewDefine(context, this._runParameter.SourceTaskId, false).ID;

				string[] basePeriod = new[] {this._runParameter.Period};

				foreach (object entityKey in this._runParameter.EntityKeys)
				{
					NameValueSet masterKeys = new NameValueSet();
					// Master keys set the target task's default dimension to the entity and its
					// period dimension to the run period, each written as name="value", for
					// example D="E1".
					masterKeys.ParseNameValuePair(string.Format("{0}=\"{1}\"", defaultDimensionName, entityKey));
					masterKeys.ParseNameValuePair(string.Format("{0}=\"{1}\"", periodDimensionName, period));
					// The entity's leaf descendants in the source entity table, plus the entity
					// itself, become the filter for the source's non-period view.
					List<object> basicEnities = ATSBUtils.FindLastStageChildrenKey(entityTable, entityKey);
					basicEnities.Add(entityKey);

					IDataRow dataRow = entityTable.FindByEntityKey(entityKey);
					string entityTitle = (dataRow == null) ? "未知单位" : dataRow.RowCaption;

					if (basicEnities.Count == 0)
					{
						this._jobState.ReduceJob();
					}
					else
					{
						// The runner filters source data by entity view ID: the non-period view
						// gets the entity list and the period view gets the single run period.
						Dictionary<int, IList> entityFilter = new Dictionary<int, IList>(2);
						entityFilter.Add(defaultEntityViewId, basicEnities);
						entityFilter.Add(periodEntityViewId, basePeriod);


						JobState js;
						try
						{
							js = this._runner.Execute(context, masterKeys, entityFilter, "提取" + entityTitle);
							this._jobState.Add(js);
						}
						catch (Exception ex)
						{
							this._logWriter.WriteExceptionLog(context, entityKey, entityTitle, ex);
							// Rethrown to the outer catch, which ends the whole job with this
							// exception, so later entities are not processed.
							throw;
						}

						// Spins until the child job reports that it has finished, then logs
						// success or the child's error for this entity.
						do // 作业循环
						{
						} while (!js.IsFinished);

						if (js.ErrorException == null)
						{
							this._logWriter.WriteSuccessLog(context, entityKey, entityTitle);
						}
						else
						{
							this._logWriter.WriteExceptionLog(context, entityKey, entityTitle, js.ErrorException);
						}

						//循环执行时记得重置执行器。
						this._runner.Reset(); // 以上操作不需要事务
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure ends the combined job with this message and exception. FinishJob
				// ignores it if the job has already finished.
				this._jobState.FinishJob("台账数据提取发生异常结束。", ex);
			}
		}
	}
}
