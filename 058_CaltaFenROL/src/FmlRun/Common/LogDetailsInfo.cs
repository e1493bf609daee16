/*
 * Builds readable log text for a calculation or check run. It covers which formula kinds were
 * enabled, the selected forms, formula scheme and entities, and the task, period and data area.
 * Each method appends bracketed codes and titles to a StringBuilder with "、" as separator and then
 * cuts the final separator off. Form and entity titles are looked up through the runtime
 * definitions and an entity query. When the entity table cannot be loaded, only the entity keys
 * are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.FmlRun.Common
{
    public static class LogDetailsInfo
    {
        public static string GetCalcOptionInfo(bool isAuto, bool isUnauto)
        {
            StringBuilder info = new StringBuilder(100);
            // A false flag puts "不" before the phrase, so (true, false) gives "执行自动公式、不执行手动运算公式".
            info.Append(isAuto ? "" : "不").Append("执行自动公式、");
            info.Append(isUnauto ? "" : "不").Append("执行手动运算公式");
            return info.ToString();
        }

        public static string GetCheckOptionInfo(bool runErrorCheck, bool runWarnningCheck, bool runInfoCheck)
        {
            StringBuilder info = new StringBuilder(100);
            // The three kind names come from the FormulaCheckKindName constants, each preceded by
            // "不" when its flag is false.
            info.Append(runErrorCheck ? "" : "不").Append("执行").Append(CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Error).Append("公式、");
            info.Append(runWarnningCheck ? "" : "不").Append("执行").Append(CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Warning).Append("公式、");
            info.Append(runInfoCheck ? "" : "不").Append("执行").Append(CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Hint).Append("公式");
            return info.ToString();
        }

        public static string GetFormSelectedInfo(List<int> selectedForms)
        {
            CaltaFen.ROL.Definitions.IRunTimeViewController runtimeView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            StringBuilder selectedInfo = new StringBuilder();
            selectedInfo.Append("表单：");
            FormDefine formDefine;
            foreach (int formId in selectedForms)
            {
                formDefine = runtimeView.QueryFormById(formId);
                if (formDefine != null)
                {
                    selectedInfo.Append("【").Append(formDefine.Code).Append("】").Append(formDefine.Code).Append("、");
                }
                else
                {
                    // An id with no form definition is still listed, with only its number in
                    // brackets.
                    selectedInfo.Append("【").Append(formId).Append("】").Append("、");
                }
            }
            // Removes the trailing "、" left by the last loop pass.
            selectedInfo.Length -= "、".Length;
            return selectedInfo.ToString();
        }

        public static string GetFormulaInfo(int formulaID)
        {
            StringBuilder info = new StringBuilder(100);
            IFormulaDefinitionsController runtimeFormula = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            FormulaSchemeDefine schema = runtimeFormula.QueryFormulaSchemeDefine(formulaID);
            // The scheme id is written in brackets, followed by the title of the scheme returned
            // by QueryFormulaSchemeDefine.
            info.Append("公式方案：【").Append(formulaID).Append("】").Append(schema.Title);
            return info.ToString();
        }

        public static string GetEntitySelectedInfo(IContext iContext, List<string> selectedEntityKeys, DataInputEntityTreeModel.TaskInfo taskInfo)
        {
            int entityViewId = QueryCommon.GetEntityViewDefine(taskInfo.TaskId, iContext).ID;
            IEntityTable entityTable = GetEntityTable(iContext, entityViewId, taskInfo);
            StringBuilder info = new StringBuilder();
            info.Append("实体：");
            // A null table means GetEntityTable failed, and the else branch lists keys without
            // titles.
            if (entityTable != null)
            {
                try
                {
                    IDataRow rowInfo;
                    foreach (string entityKey in selectedEntityKeys)
                    {
                        rowInfo = entityTable.FindByEntityKey(entityKey);
                        if (rowInfo != null)
                        {
                            info.Append("【").Append(entityKey).Append("】").Append(rowInfo.Title).Append("、");
                        }
                        else
                        {
                            info.Append("【").Append(entityKey).Append("】").Append("、");
                        }
                    }
                }
                finally
                {
                    // The table from GetEntityTable is disposed here in finally, even if a lookup
                    // throws.
                    entityTable.Dispose();
                }
            }
            else
            {
                foreach (string entityKey in selectedEntityKeys)
                {
                    info.Append("【").Append(entityKey).Append("】").Append("、");
                }
            } 
            // Cuts off the separator after the last entity.
            info.Length -= "、".Length;
            return info.ToString();
        }

          /// <summary>
          /// Any exception while building or running the query is caught and turned into null, so a
          /// failed lookup only removes titles from the log text. The data area code is set on the
          /// query before ExecuteReader runs.
          /// </summary>
          private static IEntityTable GetEntityTable(IContext iContext,int entityViewId,DataInputEntityTreeModel.TaskInfo taskInfo)
        {
            IEntityTable table = null;
            try
            {
                int taskId = taskInfo.TaskId;
                EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(entityViewId, iContext);
                IEntityQuery query = EntityQueryManager.NewEntityQuery(iContext, entityViewDefine, taskInfo.PeriodKeyData, null, taskId);
                query.DataAreaCode = taskInfo.DataAreaCode;
                table = query.ExecuteReader(iContext);
            }
            catch (Exception)
            { return null; }
            return table;
        }

        public static string GetTaskInfo(DataInputEntityTreeModel.TaskInfo taskSelectInfo)
        {
            int taskId = taskSelectInfo.TaskId;
            string taskTitle = taskSelectInfo.TaskTitle;
            string periodTitle = taskSelectInfo.PeriodTitle;
            string periodKeyData = taskSelectInfo.PeriodKeyData;
            string dataAreaCode = taskSelectInfo.DataAreaCode;

            StringBuilder info = new StringBuilder(200);
            info.Append("任务：").Append(taskTitle).Append("【").Append(taskId).Append("】，");
            info.Append("时期：").Append(periodTitle).Append("【").Append(periodKeyData).Append("】，");
            // A null or empty data area code is written as "默认数据分区" instead of an empty value.
            info.Append("数据分区：").Append(string.IsNullOrEmpty(dataAreaCode) ? "默认数据分区" : dataAreaCode);

            return info.ToString();
        }
    }
}
