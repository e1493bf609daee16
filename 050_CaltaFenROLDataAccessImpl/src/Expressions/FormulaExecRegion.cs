/*
 * Executes one query region of a formula. On initialization it builds the SQL that loads the
 * region's data, either into one table wrapper or, when the region needs dividing, into a set of
 * wrappers, and stores that data provider as the execution context's LocalContext. disassembleTask
 * feeds each task from the provider by opening it if needed and returning the next row's keys.
 * After an execution that has calculation expressions and ends in the state execute checks for,
 * the written data is committed. doReset closes the table and ResetAll frees the data command.
 */
using System;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
	/// <summary>
	/// 本类封装区域执行
	/// </summary>
	public class FormulaExecRegion : RegionExecutor
	{
		/// <summary>
		/// When set, initialization loads the whole region into a single table wrapper even if the
		/// region reports that it needs dividing.
		/// </summary>
		internal bool _forbidRegionDivide;
		/// <summary>
		/// Builds the region's query SQL. Initialization does this work only while the builder
		/// exists and no LocalContext has been set yet.
		/// </summary>
		internal QuerySqlBuilder _sqlBuilder;

		public FormulaExecRegion(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet loopDimensions,
			DataDefinitionsCache definitionsCache)
			: base(context, loopDimensions)
		{
			this._sqlBuilder = new QuerySqlBuilder(definitionsCache, ((ROLExecContext)this.Context).Context.Dao);
			this._sqlBuilder.MasterDimensions = masterDimensions;
		}

		/// <summary>
		/// Returns the type name without its namespace followed by the region's text, so a region
		/// whose text is R gives FormulaExecRegionR.
		/// </summary>
		public override string GetName()
		{
			string s = this.GetType().FullName;
			int dot = s.LastIndexOf('.');
			if (dot >= 0)
			{
				s = s.Substring(dot + 1);
			}
			s += this.QueryRegion.ToString();
			return s;
		}

		protected override bool doInitialization(object initInfo)
		{
			if (this._sqlBuilder != null && this.ExecContext.LocalContext == null)
			{
				ROLExecContext context = (ROLExecContext)this.Context;
				// When a check-error handler is present, the generated SQL uses the default ORDER
				// BY.
				if (context.HandleCheckError != null)
				{
					this._sqlBuilder.UseDefaultOrderBy = true;
				}

				DefinitionsCache definitionsCache = (DefinitionsCache)CaltaFen.Nep.Context.GetRolContext(context.Context).Instance.CompiledCache;
				this._sqlBuilder.QueryAllocator = definitionsCache.QueryAllocator;

				// The single-wrapper path feeds the region's fields and the result table to the
				// builder directly. The divided path lets the wrapper set build its own SQL per
				// part.
				if (this._forbidRegionDivide || !this.QueryRegion.NeedDivide)
				{
					DataTableWrapper dataTableWrapper = new DataTableWrapper(this.ExecContext.GlobalContext);
					dataTableWrapper.DataAreaCode = context.DataAreaCode;
					dataTableWrapper.DesignTimeData = context.DesignTimeData;
					dataTableWrapper.Versions = context.Versions;
					this.ExecContext.LocalContext = dataTableWrapper;

					this._sqlBuilder.QueryTableFields = this.QueryRegion;
					this._sqlBuilder.ResultTable = dataTableWrapper;

					this._sqlBuilder.BuildSql();
				}
				else
				{
					DataTableWrapperSet dataTableWrapperSet = new DataTableWrapperSet();
					dataTableWrapperSet.Initialize(this.ExecContext, this.QueryRegion);
					dataTableWrapperSet.BuildQuerySql(context.Context.Dao, this._sqlBuilder);
					this.ExecContext.LocalContext = dataTableWrapperSet;
				}
			}
			return base.doInitialization(initInfo);
		}


		/// <summary>
		/// Turns the task info, which holds master key values, into the keys of the next row.
		/// sameAsProvider records whether this call opened the table.
		/// </summary>
		protected override object disassembleTask(object taskInfo)
		{
			IRegionDataProvider dataProvider = (IRegionDataProvider)this.ExecContext.LocalContext;
			bool sameAsProvider = false;
			if (!dataProvider.TableOpened)
			{
				sameAsProvider = true;
				dataProvider.OpenDataTable(((ROLExecContext)this.Context).Context.Dao, (INameValueProvider)taskInfo);
			}
			bool batchReachEnd;
			INameValueProvider keys = ((IRegionDataProvider)this.ExecContext.LocalContext).FetchNextRow(out batchReachEnd);
			// When there is no row, a region that uses stat results gets the task info back, but
			// only on the call that opened the table. Otherwise the null or empty keys are
			// returned.
			if (keys == null || (keys.Count == 0 && batchReachEnd))
			{
				if (this.UseStatResult)
				{
					if (sameAsProvider)
					{
						return taskInfo;
					}
				}
			}
			return keys;
		}


		protected override void doReset()
		{
			base.doReset();
			if (this.ExecContext.LocalContext != null)
			{
				((IRegionDataProvider)this.ExecContext.LocalContext).CloseDataTable();
			}
		}


		public override void ResetAll()
		{
			base.ResetAll();
			if (this.ExecContext.LocalContext != null)
			{
				((IRegionDataProvider)this.ExecContext.LocalContext).FreeDataCommand();
			}
		}


		public override bool execute(object taskInfo)
		{
			ROLExecContext context = (ROLExecContext)this.Context;
			if (context.FieldsReadWrite != null)
			{
				// Field read/write tracking is enabled only for regions with no dimensions.
				context.FieldsReadWrite.Enabled = this.RegionDimensions.Count == 0;
			}
			bool result = base.execute(taskInfo);
			if (this.HasCalcExpr && this.State == 16)
			{
				CommitData((INameValueProvider)taskInfo);
			}
			return result;
		}


		/// <summary>
		/// The order is: write the provider's changes for the master keys, close the table, then
		/// commit the transaction. The method returns at once if no provider was ever created.
		/// </summary>
		public void CommitData(INameValueProvider masterKeys)
		{
			if (this.ExecContext.LocalContext == null)
			{
				return;
			}
			IRegionDataProvider dataProvider = (IRegionDataProvider)this.ExecContext.LocalContext;
			ROLExecContext context = (ROLExecContext)this.Context;
			dataProvider.CommitDataTable(context.Context, masterKeys);
			dataProvider.CloseDataTable();
			context.Context.CommitTransaction();
		}


		/// <summary>
		/// Handles statistic messages. Code 100001 counts this region, and 100002 adds this
		/// region's stat executor count and counts one executor. Any other code returns false.
		/// </summary>
		public override bool doMessage(int code, object data, bool recurse)
		{
			if (code == 100001)
			{
				(((RegionStastic)data)).RegionCount++;
				return true;
			}
			else if (code == 100002 && data is StatExecutorStastic)
			{
				(((StatExecutorStastic)data)).StatItemCount += base.StatExecutor.Count;
				(((StatExecutorStastic)data)).StatExecutorCount++;
				return true;
			}
			return false;
		}


		protected override bool doExecution(object taskInfo)
		{
			// Only an execution that reports it ran advances the job's current step, and only when
			// a job state exists.
			bool executed = base.doExecution(taskInfo);
			if (executed)
			{
				MemJobState jobState = ((ROLExecContext)this.Context).JobState;
				if (jobState != null)
				{
					jobState.CurrentStep += 1;
				}
			}
			return executed;
		}
	}

}
