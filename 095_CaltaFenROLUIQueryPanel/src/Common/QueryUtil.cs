/*
 * Static helpers for the query panel: picking a task's auto-executing formula scheme, listing
 * tasks grouped with a given task by period type and master entity count, and running a two-column
 * expression query into a key-to-caption dictionary. Each call fetches its data afresh, and no
 * state is shared between calls.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree;
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
namespace CaltaFen.ROL.UI.QueryPanel.Common
{
    public static class QueryUtil
    {
        public static int getDefaultSchemeId(int taskId)
        {
            int defaultSchemeId = 0;
            IFormulaDefinitionsController definitionsController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            ICollection<FormulaSchemeDefine> schemes = definitionsController.GetAllFormulaSchemeDefines(taskId);
            foreach (FormulaSchemeDefine scheme in schemes)
            {
                // Keeps the first auto-executing scheme in enumeration order and ignores later
                // matches; returns 0 when none auto-executes.
                if (defaultSchemeId <= 0 && scheme.AutoExecute)
                {
                    defaultSchemeId = scheme.ID;
                }
            }
            return defaultSchemeId;
        }

        public static List<int> GetTaskIds(IContext aContext, int aTaskIds)
        {
            IList<TaskDefine> allTasks = EntityUtil.GetAllTasks(aContext);

            Dictionary<int, String> lDictionary = new Dictionary<int, String>();
            string targetKey = "";
            List<int> result = new List<int>();
            //筛选时段一致的任务
            foreach (TaskDefine td in allTasks)
            {
                // -1 marks a task without a start period, so such tasks group only with each
                // other.
                int periodType = -1;
                if (!String.IsNullOrEmpty(td.FromPeriod))
                {
                    com.miletra.period.PeriodWrapper pw = new com.miletra.period.PeriodWrapper(td.FromPeriod);
                    periodType = pw.Type;
                }
                // Example: period type 3 with 2 master entities gives key "3_2"; tasks group
                // together only when both parts agree.
                String simpleKey = String.Format("{0}_{1}", periodType, td.MasterEntitiyCount);
                // Add throws if two tasks share an ID.
                lDictionary.Add(td.ID, simpleKey);
                if(td.ID== aTaskIds)
                {
                    targetKey = simpleKey;
                }

            }
            //筛选出类型一样的
            foreach (KeyValuePair<int, String> item in lDictionary)
            {
                // The requested task itself is included; if no task has that ID, targetKey stays
                // empty and no key matches, because every key contains "_".
                if (item.Value == targetKey)
                {
                    result.Add(item.Key);
                }
            }
            return result;
        }

        public static Dictionary<String, String> QueryCustomFieldData(String formula,String titleFormula, IContext context, int taskid)
        {
            if (String.IsNullOrEmpty(titleFormula))
                titleFormula =  formula;

            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(context);

            
            int colIndex = -1;
            int colIndex1 = -1;
            if (!String.IsNullOrEmpty(formula))
                colIndex = query.AddExpressionColumn(formula);
            if (!String.IsNullOrEmpty(titleFormula))
                colIndex1 = query.AddExpressionColumn(titleFormula);
            query.DefaultTaskId = taskid;
            Dictionary<String, String> resultIds = new Dictionary<String, String>();
            using (IReadonlyTable table = query.ExecuteReader(context))
            {
                for (int iRow = 0; iRow < table.Count; iRow++)
                {
                    IDataRow item = table[iRow];
                    // A later row with the same key overwrites an earlier one; a null key becomes
                    // an empty string and a null caption becomes "空".
                    resultIds[item.GetAsString(colIndex) ?? string.Empty] = item.GetAsString(colIndex1) ?? "空";
                }
            }
            return resultIds;
        }
    }
}
