/*
 * Reads and writes rows of the SYS_FILTERFIELD table, where one row holds a comma-joined list of
 * filter field IDs keyed by task ID, period code and data area code. Each method builds its SQL
 * from the DaoConst table and column names plus the DatabaseHelper parameter token, binds the
 * values as typed parameters on a command from context.Dao, and runs it. A null or empty data area
 * is stored and matched as "default" through GetDataAreaCode, so null and empty address the same
 * row in every key-based method. The insert, update and delete methods log success or failure
 * through WriteLog and rethrow failures as SqlExecutionException carrying only the original
 * message. FieldFilterHelper chooses between insert and update, but InsertRecord also rejects an
 * existing key on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Management;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    /// <summary>
    /// FieldFilterDao
    /// </summary>
    internal sealed class FieldFilterDao
    {
        /// <summary>
        ///向 SYS_FILTERFIELD 表插入一条记录。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <param name="fieldIds">过滤指标ID</param>
        public void InsertRecord(IContext context, int taskId, string period, string dataArea, IList<string> fieldIds)
        {
            //验证记录是否已经存在
            bool isExist = IsRecordExist(context, taskId, period, dataArea);

            // InsertRecord checks the key again itself, so a row added between the caller's check
            // and this call makes it throw DataException; this throw comes before the try block,
            // so no log entry is written for it.
            if (isExist)
            {
                //记录已经存在，往外抛异常
                throw new DataException();
            }

            // The helper is built from AppUtils.CurrentContext, not from the context argument, and
            // is used only for its ParameterToken prefix on each parameter name.
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            // Only constant identifiers are concatenated; the four values go in as parameters,
            // whose names must match the DaoConst.PN_* names added below or the binding fails.
            string sqlInsert = @"insert into " + DaoConst.TN_SYS_FILTERFIELD + " (" + DaoConst.FN_FF_TASKID + ", " + DaoConst.FN_FF_PERIOD + ", " + DaoConst.FN_FF_DATAAREA + ", " + DaoConst.FN_FF_FIELDS
                + " ) values ( " + " " + helper.ParameterToken + DaoConst.PN_FF_TASKID + ", " + helper.ParameterToken + DaoConst.PN_FF_PERIOD + ", " + helper.ParameterToken + DaoConst.PN_FF_DATAAREA + ", " + helper.ParameterToken + DaoConst.PN_FF_FIELDS + " )";

            IDao dao = context.Dao;
            using (IDaCommand command = dao.CreateCommand(sqlInsert))
            {
                IDaParameterCollection parameters = command.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_TASKID, DbType.Int32, taskId));
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_PERIOD, DbType.String, period));

                // A null or empty dataArea becomes "default", the same rule QueryRecord,
                // UpdateRecord and DeleteRecord apply, so they later find this row.
                string dataAreaCode = GetDataAreaCode(dataArea);
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_DATAAREA, DbType.String, dataAreaCode));

                // fieldIds must be non-null here because ToArray is called on it; for example
                // ["12","7"] is stored as "12,7", which QueryRecord splits back into the same two
                // IDs.
                string joinedIds = string.Join(",", fieldIds.ToArray());
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_FIELDS, DbType.String, joinedIds));
                // Execution and logging share one try block, so an exception thrown by WriteLog
                // after a successful insert is also logged as a failure and rethrown.
                try
                {
                    dao.ExecuteNonQuery(command);

                    // The log detail shows dataArea as passed in, so a row stored under "default"
                    // appears here with an empty data area.
                    string detail = string.Format("操作用户：{0}\r\n任务：{1}\r\n时期：{2}\r\n数据分区：{3}\r\n"
                                                            , context.GetRolContext().UserID
                                                            , taskId
                                                            , period
                                                            , dataArea);
                    WriteLog(context, "新增过滤指标成功", detail);
                }
                catch (Exception sx0)
                {
                    string detail0 = string.Format("操作用户：{0}\r\n任务：{1}\r\n时期：{2}\r\n数据分区：{3}\r\n"
                                                            , context.GetRolContext().UserID
                                                            , taskId
                                                            , period
                                                            , dataArea);
                    // The failure is logged with the exception message before the rethrow, so the
                    // log keeps the cause even though the caller sees only SqlExecutionException.
                    WriteLog(context, "新增过滤指标出现异常", detail0 + string.Format("异常信息：{0}\r\n", sx0.Message));
                    throw new SqlExecutionException(sx0.Message);
                }
            }
        }

        /// <summary>
        ///删除表记录。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param> 
        public void DeleteRecord(IContext context, int taskId, string period, string dataArea)
        {
            // Removes only the row matching all three key columns; the affected-row count is not
            // checked, so a missing row is not reported as an error.
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            string sqlDelete = @"delete from " + DaoConst.TN_SYS_FILTERFIELD + " where " + DaoConst.FN_FF_TASKID + " = " + helper.ParameterToken + DaoConst.PN_FF_TASKID
                + " and " + DaoConst.FN_FF_PERIOD + " = " + helper.ParameterToken + DaoConst.PN_FF_PERIOD + " and " + DaoConst.FN_FF_DATAAREA + " = " + helper.ParameterToken + DaoConst.PN_FF_DATAAREA;
            IDao dao = context.Dao;
            using (IDaCommand command = dao.CreateCommand(sqlDelete))
            {
                IDaParameterCollection parameters = command.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_TASKID, DbType.Int32, taskId));
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_PERIOD, DbType.String, period));

                // Applying the same "default" mapping as InsertRecord keeps delete pointing at the
                // row insert created for a null or empty data area.
                string dataAreaCode = GetDataAreaCode(dataArea);
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_DATAAREA, DbType.String, dataAreaCode));

                try
                {
                    dao.ExecuteNonQuery(command);

                    string detail = string.Format("操作用户：{0}\r\n任务：{1}\r\n时期：{2}\r\n数据分区：{3}\r\n"
                                                           , context.GetRolContext().UserID
                                                           , taskId
                                                           , period
                                                           , dataArea);
                    WriteLog(context, "删除过滤指标成功", detail);
                }
                catch (Exception sx0)
                {
                    string detail0 = string.Format("操作用户：{0}\r\n任务：{1}\r\n时期：{2}\r\n数据分区：{3}\r\n"
                                                           , context.GetRolContext().UserID
                                                           , taskId
                                                           , period
                                                           , dataArea);
                    // Failure handling matches InsertRecord: log with the message, then rethrow as
                    // SqlExecutionException.
                    WriteLog(context, "删除过滤指标出现异常", detail0 + string.Format("异常信息：{0}\r\n", sx0.Message));
                    throw new SqlExecutionException(sx0.Message);
                }
            }
        }

        /// <summary>
        /// 清空过滤指标业务逻辑
        /// </summary>
        /// <returns></returns>
        public static void DeleteAllRecords(IContext context)
        {

            // Deletes every row of the table across all tasks, periods and data areas, which is
            // why the log detail names only the user.
            IDao dao = context.Dao;

            // No DatabaseHelper is needed here because the statement takes no parameters.
            string sqlDelete = @"delete from " + DaoConst.TN_SYS_FILTERFIELD;
            using (IDaCommand command = dao.CreateCommand(sqlDelete))
            {
                try
                {
                    dao.ExecuteNonQuery(command);

                    string detail = string.Format("操作用户：{0}\r\n", context.GetRolContext().UserID);
                    WriteLog(context, "删除过滤指标成功", detail);
                }
                catch (Exception sx0)
                {
                    string detail0 = string.Format("操作用户：{0}\r\n", context.GetRolContext().UserID);
                    WriteLog(context, "删除过滤指标出现异常", detail0 + string.Format("异常信息：{0}\r\n", sx0.Message));
                    throw new SqlExecutionException(sx0.Message);
                }
            }
        }

        /// <summary>
        /// 更新任务过单指标
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <param name="fieldIds">过滤指标ID</param>
        public void UpdateRecord(IContext context, int taskId, string period, string dataArea, IList<string> fieldIds)
        {
            // Only FF_FIELDS is rewritten while the three key columns select the row; if none
            // matches, nothing changes and no error is raised, since the affected count is not
            // checked.
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            string sqlUpdate = @"update " + DaoConst.TN_SYS_FILTERFIELD + " set " + DaoConst.FN_FF_FIELDS +
                        "=" + helper.ParameterToken + DaoConst.PN_FF_FIELDS + " where " + DaoConst.FN_FF_TASKID +
                        "=" + helper.ParameterToken + DaoConst.PN_FF_TASKID + " and " + DaoConst.FN_FF_PERIOD +
                        "=" + helper.ParameterToken + DaoConst.PN_FF_PERIOD + " and " + DaoConst.FN_FF_DATAAREA + "=" + helper.ParameterToken + DaoConst.PN_FF_DATAAREA;

            IDao dao = context.Dao;
            using (IDaCommand command = dao.CreateCommand(sqlUpdate))
            {
                IDaParameterCollection parameters = command.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_TASKID, DbType.Int32, taskId));
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_PERIOD, DbType.String, period));

                string dataAreaCode = GetDataAreaCode(dataArea);
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_DATAAREA, DbType.String, dataAreaCode));

                // Joins through the IEnumerable overload, giving the same comma format as
                // InsertRecord, e.g. ["3","8","21"] becomes "3,8,21".
                string joinedField = string.Join(",", fieldIds);
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_FIELDS, DbType.String, joinedField));
                try
                {
                    dao.ExecuteNonQuery(command);

                    string detail = string.Format("操作用户：{0}\r\n任务：{1}\r\n时期：{2}\r\n数据分区：{3}\r\n"
                                                           , context.GetRolContext().UserID
                                                           , taskId
                                                           , period
                                                           , dataArea);
                    WriteLog(context, "更新过滤指标成功", detail);
                }
                catch (Exception sx0)
                {
                    string detail0 = string.Format("操作用户：{0}\r\n任务：{1}\r\n时期：{2}\r\n数据分区：{3}\r\n"
                                                           , context.GetRolContext().UserID
                                                           , taskId
                                                           , period
                                                           , dataArea);
                    WriteLog(context, "更新过滤指标出现异常", detail0 + string.Format("异常信息：{0}\r\n", sx0.Message));
                    throw new SqlExecutionException(sx0.Message);
                }
            }
        }

        /// <summary>
        /// 查询指标ID集合
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <returns></returns>
        public IList<string> QueryRecord(IContext context, int taskId, string period, string dataArea)
        {
            // Returns the IDs of the first matching row, or null when no row matches or its
            // FF_FIELDS is null or empty, so callers must handle null.
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            string sqlQuery = @"select " + DaoConst.FN_FF_FIELDS + " from " + DaoConst.TN_SYS_FILTERFIELD + " where " + DaoConst.FN_FF_TASKID
                + "=" + helper.ParameterToken + DaoConst.PN_FF_TASKID + " and " + DaoConst.FN_FF_PERIOD + "=" + helper.ParameterToken + DaoConst.PN_FF_PERIOD
                + " and " + DaoConst.FN_FF_DATAAREA + "=" + helper.ParameterToken + DaoConst.PN_FF_DATAAREA;

            IDao dao = context.Dao;

            // Unlike the write methods, this query has no catch, so a data-layer exception reaches
            // the caller unchanged and nothing is logged.
            using (IDaCommand command = dao.CreateCommand(sqlQuery))
            {
                IDaParameterCollection parameters = command.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_TASKID, DbType.Int32, taskId));
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_PERIOD, DbType.String, period));

                string dataAreaCode = GetDataAreaCode(dataArea);
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_DATAAREA, DbType.String, dataAreaCode));

                //执行 SQL 命令
                IDataReader reader = dao.ExecuteReader(command);
                // The using block also covers the early returns inside the loop, so the reader is
                // disposed however the method leaves.
                using (reader)
                {
                    while (reader.Read())
                    {
                        // Convert.ToString turns a database null into an empty string, which the
                        // next check maps to a null result.
                        string fields = Convert.ToString(reader[DaoConst.FN_FF_FIELDS]);
                        if (string.IsNullOrEmpty(fields))
                        {
                            return null;
                        }
                        // RemoveEmptyEntries drops gaps, so "12,,7," yields ["12","7"]; the result
                        // is an array, so callers receive a fixed-size list.
                        return fields.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }

            // Reached only when the reader returns no rows.
            return null;
        }

        /// <summary>
        /// 是否存在此记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        public bool IsRecordExist(IContext context, int taskId, string period, string dataArea)
        {
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            // Counts the rows that share the three-part key; any count above zero means the row
            // exists.
            string sqlIsExist = @"select " + " COUNT(1) " + " from " + DaoConst.TN_SYS_FILTERFIELD + " where " + DaoConst.FN_FF_TASKID
                + "=" + helper.ParameterToken + DaoConst.PN_FF_TASKID + " and " + DaoConst.FN_FF_PERIOD + "=" + helper.ParameterToken + DaoConst.PN_FF_PERIOD
                + " and " + DaoConst.FN_FF_DATAAREA + "=" + helper.ParameterToken + DaoConst.PN_FF_DATAAREA;

            IDao dao = context.Dao;

            using (IDaCommand command = dao.CreateCommand(sqlIsExist))
            {

                IDaParameterCollection parameters = command.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_TASKID, DbType.Int32, taskId));
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_PERIOD, DbType.String, period));

                string dataAreaCode = GetDataAreaCode(dataArea);
                parameters.Add(dao.CreateParameter(DaoConst.PN_FF_DATAAREA, DbType.String, dataAreaCode));

                try
                {
                    object result = dao.ExecuteScalar(command);
                    if (result == null)
                    {
                        return false;
                    }
                    // If the scalar's text does not parse as an int, for example a database null,
                    // TryParse leaves num at 0 and the method returns false.
                    int num;
                    int.TryParse(result.ToString(), out num);
                    return (num > 0);
                }
                catch (Exception sx0)
                {
                    // Unlike the write methods, a failure here is rethrown without a log entry.
                    throw new SqlExecutionException(sx0.Message);
                }
            }
        }

        /// <summary>
        /// 获取数据分区编码。如果没有给定，则返回缺省数据分区编码。
        /// </summary>
        /// <param name="dataArea">数据分区编码。</param>
        /// <returns>数据分区编码。</returns>
        private static string GetDataAreaCode(string dataArea)
        {
            // Only null and "" map to "default"; any other value, including whitespace, is used
            // unchanged.
            return string.IsNullOrEmpty(dataArea) ? "default" : dataArea;
        }

        /// <summary>
        /// 写日志方法
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="message">日志概要信息。</param>
        /// <param name="detail">日志详细信息。</param>
        private static void WriteLog(IContext context, string message, string detail)
        {
            // Every entry, success or failure, is written at LogKind.Debug with the user ID from
            // the ROL context and the module text "指标过滤", through LogInsideTransaction.
            int userId = context.GetRolContext().UserID;
            LogInfo info = LogUtils.NewLogInfo(LogKind.Debug, message, detail, userId, "指标过滤");
            context.LogInsideTransaction(info);
        }
    }
}
