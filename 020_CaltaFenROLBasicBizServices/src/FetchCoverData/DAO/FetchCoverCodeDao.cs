/*
 * Reads and writes cover-code fetch plans and their per-plan field mappings by building SQL text
 * from dictionaries that map column names to parameter names. The generic builders at the top turn
 * such a dictionary into insert, update, delete or select text, putting the DAO's parameter token
 * in front of each parameter name. Most operations fill these dictionaries, build the statement,
 * then bind values under the same parameter names before executing through context.Dao. New row
 * ids are the table's current maximum id plus one. Saving a plan with a positive default flag
 * first clears the flag on one existing default plan of the same target task, and every successful
 * write ends with a log entry from WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using System.Data;
using CaltaFen.Nep.DA;
using com.miletra.expression.parsing;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO
{
    /// <summary>
    /// 封面代码提取与方案相关数据库的操作
    /// </summary>
    class FetchCoverCodeDao
    {
        /// <summary>
        /// Kind of write being logged; WriteLog turns each member into the verb placed in the log
        /// text, and any other value falls back to the unknown-operation wording.
        /// </summary>
        internal enum OperateKind
        {
            Insert = 1,
            Update = 2,
            Delete = 3
        }

        /// <summary>
        /// Physical table names passed to the SQL builders and to WriteLog, so the log text names
        /// the same table the statement touched.
        /// </summary>
        internal static class OperateTable
        {
            internal const string FetchCoverCodePlan = "SYS_FetchCoverCodePlans";
            internal const string FetchCoverCodeTaskMapping = "SYS_FetchCoverCodeTaskMapping";
        }

        #region 生成数据库语句（目前进实现了通用功能）

        /// <summary>
        /// 插入语句（目前进实现了通用功能）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tableName">表名称</param>
        /// <param name="insertValues">指标名与对应变量名</param>
        /// <param name="whereConditionsDic">查询与变量对应的字段名</param>
        /// <returns>插入SQL</returns>
        string GetInsertSql(IContext context, string tableName, IDictionary<string, string> insertValues, IDictionary<string, string> whereConditionsDic)
        {
            // Builds the insert text from the column-to-parameter dictionary; a blank table name
            // or an empty dictionary yields null instead of SQL, and a caller would then hand null
            // to CreateCommand.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            if (insertValues == null || insertValues.Count < 1)
            {
                return null;
            }
            StringBuilder insrtSql = new StringBuilder();
            // Table and column names are pasted into the text as they are, so only constants from
            // this class should reach these builders; values travel only as bound parameters.
            insrtSql.AppendFormat(" insert into {0} ( ", tableName);
            foreach (var columunName in insertValues.Keys)
            {
                insrtSql.AppendFormat(" {0} ,", columunName);
            }
            // Drops the comma left after the last column; the leading spaces in each item keep the
            // remaining text well formed.
            insrtSql.Remove(insrtSql.Length - 1, 1);
            insrtSql.AppendFormat(" ) values ( ");
            // A Dictionary enumerates Keys and Values in matching order, which is what keeps the
            // n-th column lined up with the n-th parameter placeholder.
            foreach (var columunValue in insertValues.Values)
            {
                // Example with token written as T and one entry FCCP_ID to P_FCCP_ID: the text
                // becomes " insert into SYS_FetchCoverCodePlans (  FCCP_ID  ) values (  TP_FCCP_ID
                // ) ".
                insrtSql.AppendFormat(" {0}{1} ,", context.Dao.DatabaseParameterToken, columunValue);
            }
            insrtSql.Remove(insrtSql.Length - 1, 1);
            insrtSql.AppendFormat(" ) ");
            // Both callers in this class pass null here, so GetWhereConditionSql returns an empty
            // string and nothing is appended after the values list.
            string whereConditions = GetWhereConditionSql(context.Dao.DatabaseParameterToken, whereConditionsDic);
            insrtSql.Append(whereConditions);
            return insrtSql.ToString();
        }

       
        string GetDeleteSql(IContext context, string tableName, IDictionary<string, string> whereConditionsDic)
        {
            // Builds " delete from <table> " plus an optional where clause; with a null or empty
            // condition dictionary the text has no where and would remove every row of the table.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.AppendFormat(" delete from {0} ", tableName);
            string whereConditions = GetWhereConditionSql(context.Dao.DatabaseParameterToken, whereConditionsDic);
            deleteSql.Append(whereConditions);
            return deleteSql.ToString();
        }

        /// <summary>
        /// 设置sql的值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="setValueDic">key为表字段,value为参数名</param>
        string GetUpdateSql(IContext context, string tableName, IDictionary<string, string> setValueDic, IDictionary<string, string> whereConditionDic)
        {
            // Unlike the insert and select builders, an empty set list is treated as a caller
            // error and throws, while a blank table name still returns null.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            if (setValueDic == null || setValueDic.Count < 1)
            {
                throw new ArgumentNullException("setValueDic");
            }
            StringBuilder updateSql = new StringBuilder();
            updateSql.AppendFormat(" update {0} set ", tableName);
            string token = context.Dao.DatabaseParameterToken;
            foreach (var item in setValueDic)
            {
                // Example with token T and FCCP_DefaultFlag to P_FCCP_DefaultFlag: the set part
                // reads "FCCP_DefaultFlag=TP_FCCP_DefaultFlag," before the trailing comma is
                // removed and the where clause is appended.
                updateSql.AppendFormat("{0}={1}{2},", item.Key, token, item.Value);
            }
            updateSql.Remove(updateSql.Length - 1, 1);
            string whereConditionSql = GetWhereConditionSql(context.Dao.DatabaseParameterToken, whereConditionDic);
            updateSql.Append(whereConditionSql);
            return updateSql.ToString();
        }

        /// <summary>
        /// Full select: column list and table, then the where clause, then the order-by clause,
        /// each built by its own helper and concatenated in that order.
        /// </summary>
        string GetSelectSql(IContext context, string tableName, IList<string> selectColunmNames, IDictionary<string, string> whereConditionDic, IDictionary<string, string> sortingDic) 
        {
            StringBuilder selectSql = new StringBuilder();
            string selectSqlStr = GetSelectSql(tableName, selectColunmNames);
            // Null from the column-list helper means a blank table name or no columns; that null
            // is passed straight back to the caller.
            if (string.IsNullOrEmpty(selectSqlStr))
            {
                return null;
            }
            selectSql.Append(selectSqlStr);
            string whereCondition = GetWhereConditionSql(context.Dao.DatabaseParameterToken, whereConditionDic);
            selectSql.Append(whereCondition);
            // GetSortingSql returns null when there is no sorting, and appending null to a
            // StringBuilder adds nothing, so the text simply ends after the where clause.
            string sortingConditionSql = GetSortingSql(sortingDic);
            selectSql.Append(sortingConditionSql);
            return selectSql.ToString();
        }

        string GetSelectSql(string tableName, IList<string> selectColunmNames)
        {
            // Produces only " select <cols> from <table> "; both inputs must be present or the
            // result is null.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            if (selectColunmNames == null || selectColunmNames.Count < 1)
            {
                return null;
            }
            StringBuilder selectSql = new StringBuilder();
            selectSql.Append(" select ");
            foreach (var item in selectColunmNames)
            {
                // Each entry is copied in as raw text, which lets callers pass "*", "
                // count(FCCP_ID) " or "  max(FCCP_ID) " as well as plain column names.
                selectSql.AppendFormat(" {0} ,", item);
            }
            selectSql.Remove(selectSql.Length - 1, 1);
            selectSql.AppendFormat(" from {0} ", tableName);
            return selectSql.ToString();
        }

        string GetWhereConditionSql(string token, IDictionary<string, string> whereConditionDic)
        {
            StringBuilder whereConditionSql = new StringBuilder();
            //添加where子句
            if (whereConditionDic != null && whereConditionDic.Count > 0)
            {
                whereConditionSql.Append(" where ");
                foreach (var item in whereConditionDic)
                {
                    whereConditionSql.AppendFormat(" {0}={1}{2} and ", item.Key, token, item.Value);
                }
                // Each item ends with " and ", and removing the last four characters strips "and "
                // while keeping the space before it; with FCCP_SourceTaskId and FCCP_TargetTaskId
                // the clause ends "...=TP_FCCP_TargetTaskId ".
                whereConditionSql.Remove((whereConditionSql.Length - 4), 4);
            }
            return whereConditionSql.ToString();
        }

        string GetSortingSql(IDictionary<string, string> sortingDic)
        {
            StringBuilder sortingSql = new StringBuilder();
            // Empty or missing sorting returns null rather than an empty string, which
            // GetSelectSql tolerates through StringBuilder.Append.
            if (sortingDic == null || sortingDic.Count < 1)
            {
                return null;
            }
            sortingSql.Append(" order by ");
            foreach (var item in sortingDic)
            {
                // The value is copied as raw direction text after the column, so "desc" and " desc
                // " both work; several entries are separated by commas in dictionary order.
                sortingSql.AppendFormat(" {0} {1},", item.Key, item.Value);
            }
            sortingSql.Remove(sortingSql.Length - 1, 1);
            return sortingSql.ToString();
        }

        #endregion

        #region 方案表相关

        /// <summary>
        /// 设置数据库中的所有方案，每个任务只能有一个默认方案
        /// </summary>
        /// <param name="targetTaskId">目标任务</param>
        /// <param name="context">容器上下文</param>
        /// <returns>是否有需要重置的方案0没有需要重置的方案，1有需要重置的方案</returns>
        int ResetDefaultPlan(int targetTaskId, IContext context)
        {
            //拿到当前任务下的所有方案
            List<FetchCoverCodePlans> plans = GetListPlansByTask(targetTaskId,true,context);
            //若已经有默认方案就把默认配置设为0
            foreach (var item in plans)
            {
                // Loads every plan of the target task and clears the default flag only on the
                // first one whose flag is positive, returning 1 for that case and 0 when no plan
                // in the list was flagged.
                if (item.DefaultFlag > 0)
                {
                    // Clears the flag through the overload that matches on the source and target
                    // pair; with a flag of 0 that overload does not call back into this method, so
                    // there is no recursion.
                    UpdatePlan(item.SourceTaskId, item.TargetTaskId, 0, context);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// 插入任务配置方案
        /// </summary>
        /// <param name="sourceTaskId">来源任务</param>
        /// <param name="targetTaskId">目标任务</param>
        /// <param name="defaultFlag">是否是默认方案0为不是默认方案  1为默认方案</param>
        /// <param name="context">容器上下文</param>
        internal int InsertToPlan(int sourceTaskId, int targetTaskId, int defaultFlag, string planName, IContext context)
        {
            // Checks run in this order: required values, then a unique plan name, then a unique
            // source and target pair; a failure at any step throws before anything is written.
            if (sourceTaskId == 0 || targetTaskId == 0 || planName == null)
            {
                throw new ArgumentException("非空字段值为空，请检查插入的参数");
            }

            //方案名已经存在方案
            if (IsExist(planName, context) > 0)
            {
                throw new ArgumentException("此方案名已经存在！");
            }

            //已经存在方案
            if (IsExist(sourceTaskId, targetTaskId, context))
            {
                throw new ArgumentException("此方案已经存在，请修改原方案或者先删除原方案再添加");
            }

            // Clearing the previous default happens before the insert, so when the insert later
            // fails the target task may be left with no default plan at all.
            if (defaultFlag > 0)
            {
                ResetDefaultPlan(targetTaskId, context);
            }

            #region 设置列获取行
            // Keys are table columns and values are parameter names; every parameter name listed
            // here must be added under exactly the same name below.
            IDictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCP_ID", "P_FCCP_ID");
            setValue.Add("FCCP_NAME", "P_FCCP_NAME");
            setValue.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            setValue.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            setValue.Add("FCCP_DefaultFlag", "P_FCCP_DefaultFlag");
            #endregion

            // No where clause is wanted for an insert, so null is passed for the conditions.
            var insertSql = GetInsertSql(context, OperateTable.FetchCoverCodePlan, setValue, null);

            var Dao = context.Dao;
            // The id is read before the insert as the current maximum plus one; an empty table
            // gives a maximum of 0, so the first plan gets id 1, and a maximum of 7 gives 8.
            int id = GetFccpId(context) + 1;
            using (var insertCmd = Dao.CreateCommand(insertSql))
            {
                IDaParameterCollection insertParam = insertCmd.Parameters;
                // Parameters are added in a different order from the column list; each one carries
                // the name used in the dictionary above.
                insertParam.Add(Dao.CreateParameter("P_FCCP_ID", System.Data.DbType.Int32, id));
                insertParam.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, sourceTaskId));
                insertParam.Add(Dao.CreateParameter("P_FCCP_NAME", System.Data.DbType.String, planName));
                insertParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));
                insertParam.Add(Dao.CreateParameter("P_FCCP_DefaultFlag", System.Data.DbType.Int32, defaultFlag));
                try
                {
                    #region 记录日志
                    // The log entry is written only after ExecuteNonQuery returns without
                    // throwing, so a failed insert leaves no log record.
                    Dao.ExecuteNonQuery(insertCmd);
                    string operateRecord = string.Format("方案名：{0}，来源任务Id：{1}，目标任务Id{2}", planName, sourceTaskId, targetTaskId);
                    WriteLog(OperateTable.FetchCoverCodePlan, "封面代码提取方案配置", OperateKind.Insert, operateRecord, context);
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any failure, including one raised while logging, is rethrown as
                    // ArgumentException carrying only the original message, not the original
                    // exception.
                    throw new ArgumentException(ex.Message);
                }
                // Returns the generated id rather than the affected row count, so callers can
                // attach mappings to the new plan straight away.
                return id;
            }
        }

        internal int DeletePlan(int id, IContext context)
        {
            //删除此方案下的所有映射
            try
            {
                // DeleteMapping throws ArgumentException when the plan has no mappings; swallowing
                // it lets a plan without any mappings still be deleted, while other exception
                // types still propagate.
                DeleteMapping(id, context);
            }
            catch (ArgumentException)
            {
            }
            #region 设置列获取行
            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCP_ID", "P_FCCP_ID");
            #endregion

            // Mappings are removed before the plan row itself, so that no mapping row is left
            // pointing at a plan id that is gone.
            var deleteSql = GetDeleteSql(context, OperateTable.FetchCoverCodePlan, whereCondition);

            var Dao = context.Dao;
            using (var deleteCmd = Dao.CreateCommand(deleteSql))
            {
                IDaParameterCollection deleteParam = deleteCmd.Parameters;

                deleteParam.Add(Dao.CreateParameter("P_FCCP_ID", System.Data.DbType.Int32, id));
                int i = Dao.ExecuteNonQuery(deleteCmd);
                // Zero deleted rows means no plan has this id, which is reported as an
                // ArgumentException after the mappings step has already run.
                if(i < 1 )
                {
                    throw new ArgumentException("不存在指定任务");
                }

                #region 记录日志
                string operateRecord = string.Format("方案Id：{0}", id);
                WriteLog(OperateTable.FetchCoverCodePlan, "封面代码提取方案配置", OperateKind.Delete, operateRecord, context);
                #endregion
                return i;
            }
        }

        internal int UpdatePlan(int id, int sourceTaskId, int targetTaskId, int defaultFlag, IContext context)
        {
            // Overwrites source, target and default flag of the plan with this id but leaves its
            // name untouched; a positive flag first clears the current default of the target task.
            if (defaultFlag > 0)
            {
                ResetDefaultPlan(targetTaskId, context);
            }
            #region 设置列
            // Because ResetDefaultPlan clears the first flagged plan it finds, it may clear this
            // very plan; the update that follows then sets its flag back from defaultFlag.
            IDictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            setValue.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            setValue.Add("FCCP_DefaultFlag", "P_FCCP_DefaultFlag");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCP_ID", "P_FCCP_ID");
            #endregion
            var updateSql = GetUpdateSql(context, OperateTable.FetchCoverCodePlan, setValue, whereCondition);
            var Dao = context.Dao;
            using (var updateCmd = Dao.CreateCommand(updateSql))
            {
                IDaParameterCollection updateParam = updateCmd.Parameters;
                updateParam.Add(Dao.CreateParameter("P_FCCP_ID", System.Data.DbType.Int32, id));
                updateParam.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, sourceTaskId));
                updateParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));
                updateParam.Add(Dao.CreateParameter("P_FCCP_DefaultFlag", System.Data.DbType.Int32, defaultFlag));

                try
                {
                    // Returns the affected row count, which is 0 when no plan has this id; that
                    // case is not treated as an error here, and nothing is logged only when the
                    // call throws.
                    int i = Dao.ExecuteNonQuery(updateCmd);
                    #region 记录日志
                    string operateRecord = string.Format("方案Id：{0}，来源任务Id：{1}，目标任务Id{2}", id, sourceTaskId, targetTaskId);
                    WriteLog(OperateTable.FetchCoverCodePlan, "封面代码提取方案配置", OperateKind.Update, operateRecord, context);
                    #endregion
                    return i;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        internal int UpdatePlan(int id, int sourceTaskId, int targetTaskId, int defaultFlag, string planName, IContext context,bool isPlanNameChanged)
        {
            //方案名已经存在方案
            if (isPlanNameChanged && (IsExist(planName, context) > 0))
            {
                // The name check runs only when the caller says the name changed, so saving a plan
                // under its own unchanged name does not collide with itself.
                throw new ArgumentException("此方案名已经存在！");
            }
            if (defaultFlag > 0)
            {
                ResetDefaultPlan(targetTaskId, context);
            }
            #region 设置列
            // Same as the overload above but also rewrites FCCP_NAME; the log record names the
            // plan by its new name instead of by id.
            IDictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            setValue.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            setValue.Add("FCCP_NAME", "P_FCCP_NAME");
            setValue.Add("FCCP_DefaultFlag", "P_FCCP_DefaultFlag");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCP_ID", "P_FCCP_ID");
            #endregion

            var updateSql = GetUpdateSql(context, OperateTable.FetchCoverCodePlan, setValue, whereCondition);
            var Dao = context.Dao;
            using (var updateCmd = Dao.CreateCommand(updateSql))
            {
                IDaParameterCollection updateParam = updateCmd.Parameters;
                updateParam.Add(Dao.CreateParameter("P_FCCP_ID", System.Data.DbType.Int32, id));
                updateParam.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, sourceTaskId));
                updateParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));
                updateParam.Add(Dao.CreateParameter("P_FCCP_DefaultFlag", System.Data.DbType.Int32, defaultFlag));
                updateParam.Add(Dao.CreateParameter("P_FCCP_NAME", System.Data.DbType.String, planName));
                try
                {
                    int i = Dao.ExecuteNonQuery(updateCmd);
                    #region 记录日志
                    string operateRecord = string.Format("方案名：{0}，来源任务Id：{1}，目标任务Id{2}", planName, sourceTaskId, targetTaskId);
                    WriteLog(OperateTable.FetchCoverCodePlan, "封面代码提取方案配置", OperateKind.Update, operateRecord, context);
                    #endregion
                    return i;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        internal int UpdatePlan(int sourceTaskId, int targetTaskId, int defaultFlag, IContext context)
        {
            // Changes only the default flag of the plan or plans matching the source and target
            // pair; ResetDefaultPlan calls this with a flag of 0 to clear an old default.
            if (defaultFlag > 0)
            {
                ResetDefaultPlan(targetTaskId, context);
            }
            #region 设置列
            IDictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCP_DefaultFlag", "P_FCCP_DefaultFlag");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            // Two where entries give "FCCP_SourceTaskId=... and FCCP_TargetTaskId=...", so both
            // ids must match for a row to change.
            whereCondition.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            whereCondition.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            #endregion
            var updateSql = GetUpdateSql(context, OperateTable.FetchCoverCodePlan, setValue, whereCondition);
            var Dao = context.Dao;
            using (var updateCmd = Dao.CreateCommand(updateSql))
            {
                IDaParameterCollection updateParam = updateCmd.Parameters;
                updateParam.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, sourceTaskId));
                updateParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));
                updateParam.Add(Dao.CreateParameter("P_FCCP_DefaultFlag", System.Data.DbType.Int32, defaultFlag));


                try
                {
                    int i = Dao.ExecuteNonQuery(updateCmd);
                    #region 记录日志
                    string operateRecord = string.Format("来源任务Id：{0}，目标任务Id{1}", sourceTaskId, targetTaskId);
                    WriteLog(OperateTable.FetchCoverCodePlan, "封面代码提取方案配置", OperateKind.Update, operateRecord, context);
                    #endregion
                    return i;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private bool IsExist(int sourceTaskId, int targetTaskId, IContext context)
        {
            // Checks whether a plan already joins this source task to this target task by
            // selecting its id under both conditions.
            IList<string> selectColunmList = new List<string>();
            selectColunmList.Add("FCCP_ID");
            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            #region 设置列
            whereCondition.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            whereCondition.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            #endregion

            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, whereCondition,null);

            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, sourceTaskId));
                selectParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));
                try
                {
                    // ExecuteScalar yields null when the query returns no row, so any matching row
                    // makes the result true.
                    if (Dao.ExecuteScalar(selectCmd) != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 判断方案表中是否已存在此任务的配置
        /// 为了视图库给出提示信息“打开此视图，请先配置提取方案中的任务与此视图的任务对应关系”
        /// </summary>
        /// <param name="targetTaskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        internal bool IsExistPlanByTargetTaskId(int targetTaskId, IContext context)
        {
            // True as soon as one plan of any source task points at this target task; the plan's
            // own fields are not read.
            IList<string> selectColunmList = new List<string>();
            selectColunmList.Add("FCCP_ID");
            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            #region 设置列
            whereCondition.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            #endregion

            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, whereCondition,null);

            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));
                try
                {
                    if (Dao.ExecuteScalar(selectCmd) != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private int IsExist(string planName, IContext context)
        {
            IList<string> selectColunmList = new List<string>();
            // Selects a row count instead of a column, so the result is 0 or more and never null;
            // callers treat anything above 0 as a name already in use.
            selectColunmList.Add(string.Format(" count({0}) ", "FCCP_ID"));

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            #region 设置列
            whereCondition.Add("FCCP_NAME", "P_FCCP_NAME");
            #endregion
            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, whereCondition,null);

            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCP_NAME", System.Data.DbType.String, planName));
                
                try
                {
                    // With name "A" the text reads " select   count(FCCP_ID)   from
                    // SYS_FetchCoverCodePlans  where  FCCP_NAME=TP_FCCP_NAME " with token T, bound
                    // to "A".
                    int count = Convert.ToInt32(Dao.ExecuteScalar(selectCmd));
                    return count;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// 获取指定来源任务与目标任务的方案Id，方案不存在时抛出异常
        /// </summary>
        /// <param name="sourceTaskId">来源任务Id</param>
        /// <param name="targetTaskId">目标任务Id</param>
        /// <returns>id</returns>
        internal int GetFccpId(int sourceTaskId, int targetTaskId, IContext context)
        {
            // Thin wrapper that exposes the private lookup; it throws when the pair has no plan,
            // rather than returning 0.
            return GetFetchCoverCodePlanId(sourceTaskId, targetTaskId, context);
        }

        private int GetFccpId(IContext context)
        {
            IList<string> selectColunmList = new List<string>();
            // max over the whole table without conditions; the result feeds id generation in
            // InsertToPlan.
            selectColunmList.Add(string.Format("  max({0}) ", "FCCP_ID"));
            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, null, null);
            int result = 0;
            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    try
                    {
                        // max of an empty table comes back as a database null, which this check
                        // turns into 0 so the next id becomes 1.
                        if (reader.Read() && !(reader[0] is DBNull))//如果Id不是null
                        {
                            result = Convert.ToInt32(reader[0]);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                return result;
            }
        }

        private int GetFetchCoverCodePlanId(int sourceTaskId, int targetTaskId, IContext context)
        {
            // Returns the id of the first plan row found for the source and target pair; a missing
            // row throws, while a row whose id is null yields 0.
            IList<string> selectColunmList = new List<string>();
            selectColunmList.Add("FCCP_ID");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            whereCondition.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");

            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, whereCondition,null);

            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, sourceTaskId));
                selectParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));

                int fccpId = 0;
                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    if (reader.Read())
                    {
                        //拿到Id
                        if (!(reader["FCCP_ID"] is DBNull))//如果Id不是null
                        {
                            fccpId = Convert.ToInt32(reader["FCCP_ID"]);
                        }
                    }
                    else
                    {
                        // The exception message names the pair as "source-target", for example
                        // 3-9, to point at the plan data that is missing.
                        throw new Exception("方案表中没有" + sourceTaskId + "-" + targetTaskId + "的方案，请检查方案表数据是否正确");
                    }
                    return fccpId;
                }
                               
            }
        }

        /// <summary>
        /// 通过方案的ID获取方案对象
        /// </summary>
        /// <param name="planId">方案Id</param>
        /// <param name="context">容器上下文</param>
        /// <returns>方案对象</returns>
        internal FetchCoverCodePlans GetPlanById(int planId, IContext context)
        {
            // Looks a plan up by its id; with no matching row the method returns null, and with
            // several rows the last one read is kept.
            IList<string> selectColunmList = new List<string>();
            selectColunmList.Add(" * ");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCP_ID", "P_FCCP_ID");

            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, whereCondition, null);

            var Dao = context.Dao;
            FetchCoverCodePlans plan = null;

            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCP_ID", System.Data.DbType.Int32, planId));

                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    while (reader.Read())
                    {
                        #region 验证数据
                        // Id, source, target and name must be non-null or
                        // DataItemDoesNotExistException names the missing column; FCCP_DefaultFlag
                        // is not part of this check.
                        if (reader["FCCP_ID"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_ID");
                        }

                        if (reader["FCCP_SourceTaskId"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_SourceTaskId");
                        }

                        if (reader["FCCP_TargetTaskId"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_TargetTaskId");
                        }

                        if (reader["FCCP_NAME"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_NAME");
                        }
                        #endregion

                        plan = new FetchCoverCodePlans();
                        plan.ID = Convert.ToInt32(reader["FCCP_ID"]);
                        plan.SourceTaskId = Convert.ToInt32(reader["FCCP_SourceTaskId"]);
                        plan.TargetTaskId = Convert.ToInt32(reader["FCCP_TargetTaskId"]);
                        plan.DefaultFlag = Convert.ToInt32(reader["FCCP_DefaultFlag"]);
                        plan.Name = Convert.ToString(reader["FCCP_NAME"]);
                    }
                }

                return plan;
            }
        }

        internal List<FetchCoverCodePlans> GetPlansByTaskId(int targetTaskId, IContext context)
        {
            // Plans of one target task, newest id first because of the descending sort on FCCP_ID.
            IList<string> selectColunmList = new List<string>();
            selectColunmList.Add(" * ");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            IDictionary<string, string> sortingDic = new Dictionary<string, string>();
            sortingDic.Add("FCCP_ID", "desc");
            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodePlan, selectColunmList, whereCondition, sortingDic);

            List<FetchCoverCodePlans> planList = new List<FetchCoverCodePlans>();
            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, targetTaskId));

                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    while (reader.Read())
                    {
                        #region 验证数据
                        // Only the target column is checked for null here, so other null columns
                        // reach Convert directly.
                        if (reader["FCCP_TargetTaskId"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_TargetTaskId");
                        }
                        #endregion

                        FetchCoverCodePlans plan = new FetchCoverCodePlans();
                        plan.ID = Convert.ToInt32(reader["FCCP_ID"]);
                        plan.SourceTaskId = Convert.ToInt32(reader["FCCP_SourceTaskId"]);
                        plan.TargetTaskId = Convert.ToInt32(reader["FCCP_TargetTaskId"]);
                        plan.DefaultFlag = Convert.ToInt32(reader["FCCP_DefaultFlag"]);
                        plan.Name = Convert.ToString(reader["FCCP_NAME"]);
                        planList.Add(plan);
                    }
                }
            }
            return planList;
        }
        #endregion

        #region 映射配置相关

        /// <summary>
        /// 插入方案的指标映射
        /// </summary>
        /// <returns>受影响的行数</returns>
        internal int InsertToTaskMapp(int fcctmFccpId, string fcctmSourceTaskFieldId, string fcctmTargetTaskFieldId, IContext context)
        {
            //已经存在方案
            if (IsExist(fcctmFccpId, fcctmSourceTaskFieldId, fcctmTargetTaskFieldId, context))
            {
                // A mapping counts as a duplicate only when plan id, source field id and target
                // field id all match an existing row.
                throw new ArgumentException("此方案已经存在" + fcctmSourceTaskFieldId + ":" + fcctmTargetTaskFieldId + "的映射");
            }
            Dictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCTM_ID", "P_FCCTM_ID");
            setValue.Add("FCCTM_FCCP_ID", "P_FCCTM_FCCP_ID");
            setValue.Add("FCCTM_SourceTaskFieldId", "P_FCCTM_SourceTaskFieldId");
            // The parameter for FCCTM_TargetTaskFieldId is named P_FCCTM_TargetTaskField without
            // the Id suffix; the same name is used below and in the other mapping queries, and
            // they must stay in step.
            setValue.Add("FCCTM_TargetTaskFieldId", "P_FCCTM_TargetTaskField");
            var insertSql = GetInsertSql(context, OperateTable.FetchCoverCodeTaskMapping, setValue, null);

            var Dao = context.Dao;
            using (var insertCmd = Dao.CreateCommand(insertSql))
            {
                IDaParameterCollection insertParam = insertCmd.Parameters;
                // Mapping ids follow the same scheme as plan ids: the table maximum plus one, with
                // an empty table giving 1.
                insertParam.Add(Dao.CreateParameter("P_FCCTM_ID", System.Data.DbType.Int32, GetFcctmId(context) + 1));
                insertParam.Add(Dao.CreateParameter("P_FCCTM_FCCP_ID", System.Data.DbType.Int32, fcctmFccpId));
                insertParam.Add(Dao.CreateParameter("P_FCCTM_SourceTaskFieldId", System.Data.DbType.String, fcctmSourceTaskFieldId));
                insertParam.Add(Dao.CreateParameter("P_FCCTM_TargetTaskField", System.Data.DbType.String, fcctmTargetTaskFieldId));
                try
                {
                    int i = Dao.ExecuteNonQuery(insertCmd);
                    #region 记录日志
                    string operateRecord = string.Format("fcctm_fccp_Id：{0}，来源任务Id：{1}，目标任务Id{2}", fcctmFccpId, fcctmSourceTaskFieldId, fcctmTargetTaskFieldId);
                    WriteLog(OperateTable.FetchCoverCodeTaskMapping, "封面代码提取指标映射", OperateKind.Insert, operateRecord, context);
                    #endregion

                    return i;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        internal int DeleteMapping(int fcctmFccpId, IContext context)
        {
            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCTM_FCCP_ID", "P_FCCTM_FCCP_ID");

            var deleteSql = GetDeleteSql(context, OperateTable.FetchCoverCodeTaskMapping, whereCondition);

            var Dao = context.Dao;
            using (var deleteCmd = Dao.CreateCommand(deleteSql))
            {
                IDaParameterCollection deleteParam = deleteCmd.Parameters;
                deleteParam.Add(Dao.CreateParameter("P_FCCTM_FCCP_ID", System.Data.DbType.Int32, fcctmFccpId));

                // Removes every mapping of the plan in one statement and returns how many rows
                // went.
                int i = Dao.ExecuteNonQuery(deleteCmd);
                // Zero rows raises ArgumentException; DeletePlan depends on exactly this exception
                // type to ignore plans that had no mappings.
                if (i < 1)
                {
                    throw new ArgumentException("此方案中不存在此映射");
                }

                #region 记录日志
                string operateRecord = string.Format("删除了FCCTM_FCCP_ID为{0}的所有指标映射", fcctmFccpId);
                WriteLog(OperateTable.FetchCoverCodeTaskMapping, "封面代码提取指标映射", OperateKind.Delete, operateRecord, context);
                #endregion
                return i;
            }
        }

        internal int UpdateMapping(int fcctmFccpId, string fcctmSourceTaskField, string fcctmTargetTaskField, IContext context)
        {
            // Rewrites the source field of every mapping in the plan that points at this target
            // field, since the match is on plan id and target field rather than on row id.
            IDictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCTM_SourceTaskFieldId", "P_FCCTM_SourceTaskFieldId");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCTM_FCCP_ID", "P_FCCTM_FCCP_ID");
            // Parameter P_FCCTM_TargetTaskField is bound to fcctmTargetTaskField below; its name
            // must match this entry.
            whereCondition.Add("FCCTM_TargetTaskFieldId", "P_FCCTM_TargetTaskField");
            var updateSql = GetUpdateSql(context, OperateTable.FetchCoverCodeTaskMapping, setValue, whereCondition);
            var Dao = context.Dao;
            using (var updateCmd = Dao.CreateCommand(updateSql))
            {
                IDaParameterCollection updateParam = updateCmd.Parameters;
                updateParam.Add(Dao.CreateParameter("P_FCCTM_SourceTaskFieldId", System.Data.DbType.String, fcctmSourceTaskField));
                updateParam.Add(Dao.CreateParameter("P_FCCTM_TargetTaskField", System.Data.DbType.String, fcctmTargetTaskField));
                updateParam.Add(Dao.CreateParameter("P_FCCTM_FCCP_ID", System.Data.DbType.Int32, fcctmFccpId));
                try
                {
                    int i = Dao.ExecuteNonQuery(updateCmd);
                    #region 记录日志
                    string operateRecord = string.Format("fcctm_fccp_Id：{0}，来源任务Id：{1}，目标任务Id{2}", fcctmFccpId, fcctmSourceTaskField, fcctmTargetTaskField);
                    WriteLog(OperateTable.FetchCoverCodeTaskMapping, "封面代码提取指标映射", OperateKind.Update, operateRecord, context);
                    #endregion
                    return i;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        internal int UpdateMapping(int id, string fcctmSourceTaskField, IContext context)
        {
            // Same source-field change as above but for one mapping row chosen by its own
            // FCCTM_ID.
            IDictionary<string, string> setValue = new Dictionary<string, string>();
            setValue.Add("FCCTM_SourceTaskFieldId", "P_FCCTM_SourceTaskFieldId");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCTM_ID", "P_FCCTM_ID");
            var updateSql = GetUpdateSql(context, OperateTable.FetchCoverCodeTaskMapping, setValue, whereCondition);
            var Dao = context.Dao;
            using (var updateCmd = Dao.CreateCommand(updateSql))
            {
                IDaParameterCollection updateParam = updateCmd.Parameters;
                updateParam.Add(Dao.CreateParameter("P_FCCTM_SourceTaskFieldId", System.Data.DbType.String, fcctmSourceTaskField));
                updateParam.Add(Dao.CreateParameter("P_FCCTM_ID", System.Data.DbType.Int32, id));
                try
                {
                    int i = Dao.ExecuteNonQuery(updateCmd);
                    #region 记录日志
                    string operateRecord = string.Format("Id：{0}，来源任务Id：{1}", id, fcctmSourceTaskField);
                    WriteLog(OperateTable.FetchCoverCodeTaskMapping, "封面代码提取指标映射", OperateKind.Update, operateRecord, context);
                    #endregion
                    return i;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private bool IsExist(int fcctmFccpId, string sourceTaskFieldId, string targetTaskFieldId, IContext context)
        {
            // Relies on 0 never being a real mapping id, which holds while ids start at 1 through
            // the maximum-plus-one scheme.
            if (GetFcctmId(fcctmFccpId, sourceTaskFieldId, targetTaskFieldId, context) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取指定映射的id
        /// </summary>
        /// <param name="fcctmFccpId">方案Id</param>
        /// <param name="sourceTaskFieldId">来源任务指标Id</param>
        /// <param name="targetTaskFieldId">目标任务指标Id</param>
        /// <param name="context">容器上下文</param>
        /// <returns></returns>
        private int GetFcctmId(int fcctmFccpId, string sourceTaskFieldId, string targetTaskFieldId, IContext context)
        {
            // Returns the id of the first mapping matching all three values, or 0 when none
            // matches or its id is null.
            IList<string> selectColunmList = new List<string>();
            selectColunmList.Add("FCCTM_ID");

            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCTM_FCCP_ID", "P_FCCTM_FCCP_ID");
            whereCondition.Add("FCCTM_SourceTaskFieldId", "P_FCCTM_SourceTaskFieldId");
            whereCondition.Add("FCCTM_TargetTaskFieldId", "P_FCCTM_TargetTaskField");

            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodeTaskMapping, selectColunmList, whereCondition,null);
            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCTM_FCCP_ID", System.Data.DbType.Int32, fcctmFccpId));
                selectParam.Add(Dao.CreateParameter("P_FCCTM_SourceTaskFieldId", System.Data.DbType.String, sourceTaskFieldId));
                selectParam.Add(Dao.CreateParameter("P_FCCTM_TargetTaskField", System.Data.DbType.String, targetTaskFieldId));

                int result = 0;
                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    // Read is called once, so only the first matching row matters when duplicates
                    // exist.
                    if (reader.Read() && !(reader["FCCTM_ID"] is DBNull))
                    {
                        result = Convert.ToInt32(reader["FCCTM_ID"]);
                    }
                    return result;
                }
                   
            }
        }

        private int GetFcctmId(IContext context)
        {
            IList<string> selectColunmList = new List<string>();
            // Maximum mapping id across all plans, not only one plan, so mapping ids are unique
            // for the whole table.
            selectColunmList.Add(string.Format("  max({0}) ", "FCCTM_ID"));
            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodeTaskMapping, selectColunmList, null, null);
            int result = 0;
            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    try
                    {
                        if (reader.Read() && !(reader[0] is DBNull))//如果Id不是null
                        {
                            result = Convert.ToInt32(reader[0]);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                return result;
            }
        }
        #endregion

        #region 查询
        internal List<FetchCoverCodePlans> GetListAllFetchCoverCodePlans(IContext context)
        {
            // All plans in the table, newest id first; the sort value " desc " carries its own
            // spaces, which GetSortingSql copies as they are.
            IDictionary<string, string> sortingDic = new Dictionary<string, string>();
            sortingDic.Add("FCCP_ID", " desc ");
            var selectCommandStr = GetSelectSql(context, OperateTable.FetchCoverCodePlan, new List<string>() { "*" }, null, sortingDic);

            List<FetchCoverCodePlans> plans = new List<FetchCoverCodePlans>();
            var Dao = context.Dao;
            // There is no where clause and so no parameter, so the text is executed directly
            // without building a command.
            using (IDataReader reader = Dao.ExecuteReader(selectCommandStr))
            {
                while (reader.Read())
                {
                    #region 验证数据
                    // Rows failing the null checks abort the whole read with
                    // DataItemDoesNotExistException instead of being skipped.
                    if (reader["FCCP_ID"] is DBNull)
                    {
                        throw new DataItemDoesNotExistException("FCCP_ID");
                    }

                    if (reader["FCCP_SourceTaskId"] is DBNull)
                    {
                        throw new DataItemDoesNotExistException("FCCP_SourceTaskId");
                    }

                    if (reader["FCCP_TargetTaskId"] is DBNull)
                    {
                        throw new DataItemDoesNotExistException("FCCP_TargetTaskId");
                    }

                    if (reader["FCCP_NAME"] is DBNull)
                    {
                        throw new DataItemDoesNotExistException("FCCP_NAME");
                    }
                    #endregion

                    FetchCoverCodePlans plan = new FetchCoverCodePlans();
                    plan.ID = Convert.ToInt32(reader["FCCP_ID"]);
                    plan.SourceTaskId = Convert.ToInt32(reader["FCCP_SourceTaskId"]);
                    plan.TargetTaskId = Convert.ToInt32(reader["FCCP_TargetTaskId"]);
                    plan.DefaultFlag = Convert.ToInt32(reader["FCCP_DefaultFlag"]);
                    plan.Name = Convert.ToString(reader["FCCP_NAME"]);
                    plans.Add(plan);

                }
                return plans;
            }
        }

        /// <summary>
        /// 根据任务ID获取与此任务相关的所有配置信息
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        internal List<FetchCoverCodePlans> GetListPlansByTask(int taskID,bool isTargetTsk, IContext context)
        {
            // isTargetTsk chooses whether taskID is matched against the target column or the
            // source column; ResetDefaultPlan uses the target side.
            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            if (isTargetTsk)
            {
                whereCondition.Add("FCCP_TargetTaskId", "P_FCCP_TargetTaskId");
            }
            else
            {
                whereCondition.Add("FCCP_SourceTaskId", "P_FCCP_SourceTaskId");
            }
            var selectCommandStr = GetSelectSql(context,OperateTable.FetchCoverCodePlan,new List<string>(){"*"},whereCondition,null);

            List<FetchCoverCodePlans> plans = new List<FetchCoverCodePlans>();
            var Dao = context.Dao;
            using(var selectCommand = Dao.CreateCommand(selectCommandStr))
            {
                IDaParameterCollection selectparaMeters = selectCommand.Parameters;

                // The parameter added here must be the one named in the branch above, otherwise
                // the placeholder in the where clause stays unbound.
                if (isTargetTsk)
                {
                    selectparaMeters.Add(Dao.CreateParameter("P_FCCP_TargetTaskId", System.Data.DbType.Int32, taskID));
                }
                else
                {
                    selectparaMeters.Add(Dao.CreateParameter("P_FCCP_SourceTaskId", System.Data.DbType.Int32, taskID));
                }
                using (IDataReader reader = Dao.ExecuteReader(selectCommand))
                {
                    while (reader.Read())
                    {
                        #region 验证数据
                        if (reader["FCCP_ID"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_ID");
                        }

                        if (reader["FCCP_SourceTaskId"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_SourceTaskId");
                        }

                        if (reader["FCCP_TargetTaskId"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_TargetTaskId");
                        }

                        if (reader["FCCP_NAME"] is DBNull)
                        {
                            throw new DataItemDoesNotExistException("FCCP_NAME");
                        }
                        #endregion

                        FetchCoverCodePlans plan = new FetchCoverCodePlans();
                        plan.ID = Convert.ToInt32(reader["FCCP_ID"]);
                        plan.SourceTaskId = Convert.ToInt32(reader["FCCP_SourceTaskId"]);
                        plan.TargetTaskId = Convert.ToInt32(reader["FCCP_TargetTaskId"]);
                        plan.DefaultFlag = Convert.ToInt32(reader["FCCP_DefaultFlag"]);
                        plan.Name = Convert.ToString(reader["FCCP_NAME"]);
                        plans.Add(plan);
                    }

                }
            }
            return plans;
        }

        internal Dictionary<FieldDefine, FieldDefine> GetTaskMappingDictionary(int fcctmFccpId, IContext context)
        {
            // Builds a map for one plan from target field definition to source field definition,
            // with a null value where the mapping has no source field.
            List<string> selectColunmList = new List<string>();
            selectColunmList.Add("FCCTM_SourceTaskFieldId");
            selectColunmList.Add("FCCTM_TargetTaskFieldId");
            IDictionary<string, string> whereCondition = new Dictionary<string, string>();
            whereCondition.Add("FCCTM_FCCP_ID", "P_FCCTM_FCCP_ID");

            var selectSql = GetSelectSql(context, OperateTable.FetchCoverCodeTaskMapping, selectColunmList, whereCondition,null);

            Dictionary<FieldDefine, FieldDefine> Dictionary = new Dictionary<FieldDefine, FieldDefine>();

            var Dao = context.Dao;
            using (var selectCmd = Dao.CreateCommand(selectSql))
            {
                IDaParameterCollection selectParam = selectCmd.Parameters;
                selectParam.Add(Dao.CreateParameter("P_FCCTM_FCCP_ID", System.Data.DbType.Int32, fcctmFccpId));

                using (IDataReader reader = Dao.ExecuteReader(selectCmd))
                {
                    while (reader.Read())
                    {
                        //拿到Target
                        if (reader["FCCTM_TargetTaskFieldId"] is DBNull)
                        {
                            // A mapping without a target field cannot become a key, so it stops
                            // the whole read with an exception.
                            throw new Exception("方案中目标任务指标配置错误");
                        }

                        int targetTaskFieldId;

                        // A database null prints as an empty string through ToString, so a null
                        // source and an empty source both take the target-only branch.
                        if (string.IsNullOrEmpty(reader["FCCTM_SourceTaskFieldId"].ToString()) || reader["FCCTM_SourceTaskFieldId"].ToString() == "")
                        {
                            //只取目标任务ID
                            targetTaskFieldId = Convert.ToInt32(reader["FCCTM_TargetTaskFieldId"]);
                            // Field ids are stored as text and converted to int here; a
                            // non-numeric value makes Convert.ToInt32 throw, and Dictionary.Add
                            // throws if two rows yield keys that compare equal.
                            Dictionary.Add(DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(targetTaskFieldId), null);
                        }
                        else//SOURCE和TARGET都取
                        {
                            int sourceTaskFieldId = Convert.ToInt32(reader["FCCTM_SourceTaskFieldId"]);
                             targetTaskFieldId = Convert.ToInt32(reader["FCCTM_TargetTaskFieldId"]);
                            // The target definition is the key and the source definition the
                            // value, the reverse of the source-to-target order in which the
                            // columns are selected.
                            Dictionary.Add(DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(targetTaskFieldId), DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(sourceTaskFieldId));
                        }
                    }
                }

                return Dictionary;
            }
        }

        #endregion
        /// <summary>
        /// 记录日志
        /// </summary>
        void WriteLog(string tableName, string modulName, OperateKind operateKind, string operateRecord,IContext context)
        {
            // An empty record means nothing to log; every caller in this class passes a formatted,
            // non-empty record.
            if (string.IsNullOrEmpty(operateRecord))
            {
                return;
            }
            string operatekindStr;

            // Maps the operation kind to the verb used in the log sentence, such as 添加 for insert,
            // 更新 for update and 删除 for delete.
            switch (operateKind)
            {
                case OperateKind.Insert:
                    {
                        operatekindStr = "添加";
                        break;
                    }
                case OperateKind.Update:
                    {
                        operatekindStr = "更新";
                        break;
                    }
                case OperateKind.Delete:
                    {
                        operatekindStr = "删除";
                        break;
                    }
                default:
                    {
                        operatekindStr = "未知操作";
                        break;
                    }
            }

            // The acting user comes from the ROL context; user 5 inserting a plan gives
            // "用户5向表SYS_FetchCoverCodePlans进行了添加操作。".
            int userid = Nep.Context.GetRolContext(context).UserID;
            string operateStateDetail = string.Format("用户{0}向表{1}进行了{2}操作。", userid, tableName, operatekindStr);

            // Every entry here uses LogKind.SaveFormulaSetting, whichever table or operation
            // produced it; the module name argument tells plans and mappings apart.
            LogInfo log = LogUtils.NewLogInfo(LogKind.SaveFormulaSetting, operateStateDetail, operateRecord, userid,modulName);
            // The entry is handed to the context's LogInsideTransaction, after the statement it
            // describes has already run.
            context.LogInsideTransaction(log);
        }
    }
}
