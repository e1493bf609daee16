/*
 * Static helpers shared by the ledger extraction runner and the log writer. They read task
 * definitions to pick a task's period or non-period master entity view and its dimension names.
 * They also build the analysis parameters and the source entity query, expand an entity into its
 * leaf descendants, and compose the run description used as the log prefix. A missing task, entity
 * view, data area or form is reported as ATSBExecuteException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.common;
using com.miletra.expression.@var;
using com.miletra.period;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{

	/// <summary>
	/// 台账数据提取实用方法。
	/// </summary>
	internal static class ATSBUtils
	{
		/// <summary>
		/// 确定数据源应用SYS_S1，并在公式执行的时候被赋予变量。
		/// </summary>
		public static bool SourceEntityAreaDepandOnVariable(ATSBRunParameter runParameter)
		{
			// True only when the condition is non-empty and contains the variable name SYS_S1 as a
			// substring.
			return !string.IsNullOrEmpty(runParameter.SourceEntityQueryCondition)
				   && runParameter.SourceEntityQueryCondition.Contains("SYS_S1");
		}

		public static EntityViewDefine GetEntityViewDefine(IContext context, int taskId, bool isPeriod)
		{
			TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
			if (taskDefine == null) { throw new ATSBExecuteException("任务ID" + taskId + "不存在。"); }

			IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
			ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
			// Returns the first master entity view, in MasterEntitiesID order, whose table is a
			// period entity exactly when isPeriod is true. Returns null when no view of that kind
			// exists.
			for (int i = 0, c = taskDefine.MasterEntitiyCount; i < c; ++i)
			{
				EntityViewDefine evd = entityViewRuntimeController.QueryEntityView(taskDefine.MasterEntitiesID[i]);
				if (evd == null) { throw new ATSBExecuteException("实体视图ID" + taskDefine.MasterEntitiesID[i] + "不存在。"); }
				bool evdIsPeriod = simpleAccess.IsPeriodEntity(evd.TableID);
				if ((isPeriod && evdIsPeriod) || (!isPeriod && !evdIsPeriod)) { return evd; }
			}

			return null;
		}

		public static void AssignATSBVariable(ROLContext context, object newValue)
		{
			// Reuses the environment variable if it exists, so repeated calls only overwrite its
			// value. Otherwise the variable is created and registered once.
			Variable defaultVariable = context.EnvVariables.find("SYS_S1");
			if (defaultVariable == null)
			{
				defaultVariable = new Variable("SYS_S1", 2);
				context.EnvVariables.add(defaultVariable);
			}

			defaultVariable.Value = newValue;
		}

		public static AnalyzeParams CreateAnalyzeParams(ATSBRunParameter runParameter)
		{
			AnalyzeParams analyzeParams = new AnalyzeParams(runParameter.TaskId, runParameter.SourceTaskId);
			// The analysis and base data areas both use the run's data area code, and the single
			// run period is added as the base period.
			analyzeParams.AnalDataArea = analyzeParams.BaseDataArea = runParameter.DataAreaCode;
			analyzeParams.BasePeriods.Add(runParameter.Period);
			// Copies the form set into a list. Because HashSet enumeration order is unspecified,
			// the input does not fix the order of RunFormIds.
			analyzeParams.RunFormIds = new List<int>(runParameter.FormIds);
			return analyzeParams;
		}

		public static IEntityQuery CreateSourceEntityQuery(IContext context, ATSBRunParameter runParameter)
		{
			IEntityQuery entitesQuery = DefaultDataAccessProvider.NewEntityQuery(context);
			entitesQuery.MasterKeys = new NameValueSet();
			entitesQuery.DataAreaCode = runParameter.DataAreaCode;
			// Queries every row of the source task's non-period entity view, filtered by the
			// user's authority, with the period master key set to the run period.
			entitesQuery.EntityView = GetEntityViewDefine(context, runParameter.SourceTaskId, false);
			entitesQuery.FilterRowByAuthority = true;
			entitesQuery.LoadMode = EntityLoadMode.AllRows;
			entitesQuery.DefaultTaskId = runParameter.SourceTaskId;
			entitesQuery.MasterKeys["时期"] = runParameter.Period;
			// 确定数据源应用SYS_S1，并在公式执行的时候被赋予变量。
			if (!string.IsNullOrEmpty(runParameter.SourceEntityQueryCondition))
			{
				entitesQuery.RowFilter = runParameter.SourceEntityQueryCondition;
			}
			return entitesQuery;
		}

		public static List<object> FindLastStageChildrenKey(IEntityTable entityTable, object parentKey)
		{
			if (entityTable == null) { throw new ArgumentNullException("entityTable"); }
			if (parentKey == null) { throw new ArgumentNullException("parentKey"); }
			IList<IDataRow> rows = entityTable.GetChildRows(parentKey);
			// An entity without children yields an empty list, not the entity itself; the runner
			// adds the entity separately.
			if (rows.Count == 0) { return new List<object>(); }
			Queue<object> queue = new Queue<object>();
			foreach (IDataRow row in rows)
			{
				queue.Enqueue(row.EntityKey);
			}
			List<object> lastStageRows = new List<object>();
			// Breadth-first walk that collects rows without children and expands the others.
			// Example: if A has children B and C, and B has D and E, the queue handles B
			// (expanded), C (leaf), D and E, so the result is C, D, E.
			while (queue.Count != 0)
			{
				parentKey = queue.Dequeue();

				rows = entityTable.GetChildRows(parentKey);
				if (rows.Count == 0)
				{
					lastStageRows.Add(parentKey);
				}
				else
				{
					foreach (IDataRow row in rows)
					{
						queue.Enqueue(row.EntityKey);
					}
				}
			}
			return lastStageRows;
		}


		public static void GetTaskDimensionName(IContext context, int taskId, out string periodDimensionName, out string defaultDimensionName)
		{
			periodDimensionName = null;
			defaultDimensionName = null;

			TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
			if (taskDefine == null) { throw new ATSBExecuteException("任务ID " + taskId + "不存在"); }

			IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
			ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
			// If several views share a kind, the last one in MasterEntitiesID wins. A kind with no
			// view leaves its name null.
			foreach (int entityViewId in taskDefine.MasterEntitiesID)
			{
				EntityViewDefine evd = entityViewRuntimeController.QueryEntityView(entityViewId);
				if (evd == null) { throw new ATSBExecuteException("实体视图ID" + entityViewId + "不存在。"); }

				string dn = simpleAccess.GetMasterDimensionName(entityViewId);
				if (simpleAccess.IsPeriodEntity(evd.TableID))
				{
					periodDimensionName = dn;
				}
				else
				{
					defaultDimensionName = dn;
				}
			}
		}

		public static string GenerateLogDetail(ATSBRunParameter runParameter)
		{
			IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

			TaskDefine taskDefine = viewController.QueryTaskDefine(runParameter.TaskId);
			if (taskDefine == null) { throw new ATSBExecuteException("任务ID" + runParameter.TaskId + "不存在。"); }

			DataAreaDefine dataAreaDefine = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController().QueryDataAreaByCode(runParameter.DataAreaCode);
			if (dataAreaDefine == null) { throw new ATSBExecuteException("数据分区代码" + runParameter.DataAreaCode + "不存在。"); }

			PeriodWrapper period = new PeriodWrapper(runParameter.Period);
			// Produces a line each for task, period and data area, then a form heading followed by
			// one tab-indented "title[code]" line per form.
			StringBuilder buffer = new StringBuilder();
			buffer.Append("任务－");
			buffer.AppendLine(taskDefine.Title);
			buffer.Append("时期－");
			buffer.AppendLine(period.ToString());
			buffer.Append("数据分区－");
			buffer.AppendLine(dataAreaDefine.Title);
			buffer.Append("表单－");
			foreach (int formId in runParameter.FormIds)
			{
				FormDefine fd = viewController.QueryFormById(formId);
				if (fd == null) { throw new ATSBExecuteException("表单ID" + formId + "不存在。"); }
				buffer.AppendLine();
				buffer.Append("\t");
				buffer.Append(fd.Title);
				buffer.Append("[");
				buffer.Append(fd.Code);
				buffer.Append("]");
			}
			return buffer.ToString();
		}
	}
}
