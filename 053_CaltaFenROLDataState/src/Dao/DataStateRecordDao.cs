/*
 * Reads, inserts and deletes rows of SYS_DATASTATERECORD through parameterised SQL strings that
 * are built lazily and cached per instance. Those strings are prefixed with the parameter token
 * captured from the dao at construction. Both Insert overloads normalise period and area with
 * DaoUtil, write the row or rows, then call DaoUtil.WriteLog and DaoUtil.MsdReject in that order.
 * Read applies the same normalisation so that stored and queried values match. The Delete methods
 * build IN filters on entity keys with DaoUtil.GenerateAreaWhereSql.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataState.Type;

namespace CaltaFen.ROL.DataState.Dao
{
    /// <summary>
    /// DataStateRecordDao
    /// </summary>
    class DataStateRecordDao
    {
        #region 成员

        /// <summary>
        /// Prefix the database uses for named parameters; it is read once from the dao and spliced
        /// into every cached SQL string.
        /// </summary>
        private readonly String _databaseParameterToken;

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public DataStateRecordDao(IDao dao)
        {
            // A null dao is rejected before its parameter token is read.
            if (dao == null)
            {
                throw new ArgumentNullException("dao");
            }
            _databaseParameterToken = dao.DatabaseParameterToken;
        }

        #endregion

        #region 状态管理相关

          /// <summary>
        /// 单条插入
        /// </summary>
        private String _sqlToInsert = null;

        /// <summary>
        /// Built on first use and cached. DSR_ID gets the literal 0 and the other ten columns bind
        /// parameters named PNFIX…; for example, with a token of ':' the user value is bound as
        /// :PNFIXUSERID. Both Insert overloads share this text.
        /// </summary>
        private String SqlToInsert
        {
            get
            {
                if (_sqlToInsert == null)
                {
                    //获取序列 字段 数据
                    _sqlToInsert = String.Format("insert into {0} ({22}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}) " +
                                                                "values (0, {21}{11}, {21}{12}, {21}{13}, {21}{14}, {21}{15}, {21}{16}, {21}{17}, {21}{18}, {21}{19}, {21}{20})",
                                                                "SYS_DATASTATERECORD", "DSR_USERID", "DSR_TASKID",
                                                                "DSR_PERIOD", "DSR_DATAAREA", "DSR_ENTITYKEY", "DSR_FORMID", "DSR_DATASTATE",
                                                                "DSR_COMMENT", "DSR_CHECKSTATE", "DSR_GROUPTAG", "PNFIXUSERID", "PNFIXTASKID", "PNFIXPERIOD", "PNFIXDATAAREACODE", "PNFIXENTITYKEY",
                                                                "PNFIXFORMID", "PNFIXDATASTATE", "PNFIXCOMMENT", "PNFIXCHECKSTATE", "PNFIXGROUPTAG",_databaseParameterToken, "DSR_ID");
                }
                return _sqlToInsert;
            }
        }
        /// <summary>
        /// 插入一条数据状态记录
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">分区</param>
        /// <param name="record">数据状态</param>
        /// <param name="context">数据库上下文</param>
        internal void Insert(String userid, Int32 taskid, String period, String dataAreaCode, InsertRecord record, IContext context)
        {

            IDao dao = context.Dao;

            // The cached SQL is shared across calls; parameters are added fresh to each command.
            IDaCommand cmd = dao.CreateCommand(SqlToInsert);
            IDaParameterCollection parms = cmd.Parameters;
            parms.Add(dao.CreateParameter("PNFIXUSERID", DbType.String, userid));
            parms.Add(dao.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
            // Period and area are normalised the same way Read normalises them, so a missing
            // period is stored as "null" and the area always as "0".
            parms.Add(dao.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
            parms.Add(dao.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
            parms.Add(dao.CreateParameter("PNFIXENTITYKEY", DbType.String, record.EntityKey));
            parms.Add(dao.CreateParameter("PNFIXFORMID", DbType.Int32, record.FormId));
            parms.Add(dao.CreateParameter("PNFIXDATASTATE", DbType.Int32, record.DataState));
            parms.Add(dao.CreateParameter("PNFIXCOMMENT", DbType.String, record.Comment));
            parms.Add(dao.CreateParameter("PNFIXCHECKSTATE", DbType.Int32, record.CheckState));
            parms.Add(dao.CreateParameter("PNFIXGROUPTAG", DbType.String, record.GroupTag));

            // Order matters: the row is written first, then the log, which can throw for an
            // unknown EntityKey after the insert has run, then rejections are forwarded to linked
            // servers.
            dao.ExecuteNonQuery(cmd);
            //插入日志
            DaoUtil.WriteLog(userid, taskid, period, dataAreaCode, new List<InsertRecord> { record }, context);

            //实时同步数据驳回/审批状态
            DaoUtil.MsdReject(context, userid, taskid, period, dataAreaCode, new List<InsertRecord> { record });
        }
        /// <summary>
        /// 插入多条数据状态记录
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">分区</param>
        /// <param name="records">数据状态集</param>
        /// <param name="context">数据库上下文</param>
        internal void Insert(String userid, Int32 taskid, String period, String dataAreaCode, List<InsertRecord> records, IContext context)
        {
            //校验
            if (records == null || records.Count <= 0)
            {
                // Null or empty input inserts, logs and forwards nothing.
                return;
            }
            // Parallel arrays with one slot per record; the shared user, task, period and area
            // values are repeated in every slot because bulk binding needs a value per row.
            int size = records.Count;
            String[] nuserIds = new String[size];
            int[] ntaskIds = new int[size];
            String[] nperiods = new String[size];
            String[] ndataAreas = new String[size];
            String[] nentityKeys = new String[size];
            int[] nformIds = new int[size];
            int[] ndataStates = new int[size];
            String[] ncomments = new String[size];
            int[] ncheckStates = new int[size];
            String[] ngroupTags = new String[size];

            for (int i = 0; i < size; i++)
            {
                InsertRecord record = records[i];
                nuserIds[i] = userid;
                ntaskIds[i] = taskid;
                nperiods[i] = DaoUtil.TransferNullPeriodCode(period);
                ndataAreas[i] = DaoUtil.TransferDefaultAreaCode(dataAreaCode);
                nentityKeys[i] = record.EntityKey;
                nformIds[i] = record.FormId;
                ndataStates[i] = record.DataState;
                ncomments[i] = record.Comment;
                ncheckStates[i] = record.CheckState;
                ngroupTags[i] = record.GroupTag;
            }

            IDao dao = context.Dao;

            // Parameter names must match the placeholders in SqlToInsert; each array supplies that
            // column's values for all rows.
            BulkValuesParameter[] parms = new BulkValuesParameter[10];
            parms[0] = new BulkValuesParameter("PNFIXUSERID", DbType.String, nuserIds);
            parms[1] = new BulkValuesParameter("PNFIXTASKID", DbType.Int32, ntaskIds);
            parms[2] = new BulkValuesParameter("PNFIXPERIOD", DbType.String, nperiods);
            parms[3] = new BulkValuesParameter("PNFIXDATAAREACODE", DbType.String, ndataAreas);
            parms[4] = new BulkValuesParameter("PNFIXENTITYKEY", DbType.String, nentityKeys);
            parms[5] = new BulkValuesParameter("PNFIXFORMID", DbType.Int32, nformIds);
            parms[6] = new BulkValuesParameter("PNFIXDATASTATE", DbType.Int32, ndataStates);
            parms[7] = new BulkValuesParameter("PNFIXCOMMENT", DbType.String, ncomments);
            parms[8] = new BulkValuesParameter("PNFIXCHECKSTATE", DbType.Int32, ncheckStates);
            parms[9] = new BulkValuesParameter("PNFIXGROUPTAG", DbType.String, ngroupTags);

            // One bulk execution of the single-row insert covers every record, so three records
            // produce three rows.
            dao.ForBulkOps().ExecuteNonQuery(SqlToInsert, parms);


            //插入日志
            DaoUtil.WriteLog(userid, taskid, period, dataAreaCode, records, context);

            //实时同步数据驳回/审批状态
            DaoUtil.MsdReject(context, userid, taskid, period, dataAreaCode, records);
        }

        /// <summary>
        /// 按照状态升序查询，存在主题、时期、实体，表单，并且符合状态的记录
        /// </summary>
        private String _sqlToSelectByStateAsc = null;
        /// <summary>
        /// Filters on task, period, area, entity and state (not form) and orders by DSR_ID
        /// ascending. The eleven selected columns land at reader indexes 0–10 in the order Read
        /// expects, with DSR_OPERATETIME last.
        /// </summary>
        private String SqlToSelectByStateAsc
        {
            get
            {
                if (_sqlToSelectByStateAsc == null)
                {
                    _sqlToSelectByStateAsc = String.Format(
                        "select {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {22} " +
                        "from {10} where {11}={23}{12} and {13}={23}{14} and {15}={23}{16} and {17}={23}{18} and {19}={23}{20} order by {21} asc",
                        "DSR_USERID", "DSR_TASKID", "DSR_PERIOD", "DSR_DATAAREA", "DSR_ENTITYKEY",
                        "DSR_FORMID", "DSR_DATASTATE", "DSR_COMMENT", "DSR_CHECKSTATE", "DSR_GROUPTAG",
                        "SYS_DATASTATERECORD", "DSR_TASKID", "PNFIXTASKID", "DSR_PERIOD", "PNFIXPERIOD", "DSR_DATAAREA", "PNFIXDATAAREACODE", "DSR_ENTITYKEY",
                        "PNFIXENTITYKEY", "DSR_DATASTATE", "PNFIXDATASTATE", "DSR_ID", "DSR_OPERATETIME", _databaseParameterToken);
                }
                return _sqlToSelectByStateAsc;
            }
        }

        /// <summary>
        /// 按照状态升序查询，存在主题、时期、实体，表单的记录
        /// </summary>
        private String _sqlToSelectAllStateAsc = null;
        /// <summary>
        /// Same columns and order as SqlToSelectByStateAsc but without the state condition; used
        /// when RolDataState.All is requested.
        /// </summary>
        private String SqlToSelectAllStateAsc
        {
            get
            {
                if (_sqlToSelectAllStateAsc == null)
                {
                    _sqlToSelectAllStateAsc = String.Format(
                        "select {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {20} " +
                        "from {10} where {11}={21}{12} and {13}={21}{14} and {15}={21}{16} and {17}={21}{18} order by {19} asc",
                        "DSR_USERID", "DSR_TASKID", "DSR_PERIOD", "DSR_DATAAREA", "DSR_ENTITYKEY",
                        "DSR_FORMID", "DSR_DATASTATE", "DSR_COMMENT", "DSR_CHECKSTATE", "DSR_GROUPTAG",
                        "SYS_DATASTATERECORD", "DSR_TASKID", "PNFIXTASKID", "DSR_PERIOD", "PNFIXPERIOD", "DSR_DATAAREA", "PNFIXDATAAREACODE", "DSR_ENTITYKEY",
                        "PNFIXENTITYKEY", "DSR_ID", "DSR_OPERATETIME", _databaseParameterToken);
                }
                return _sqlToSelectAllStateAsc;
            }
        }

        /// <summary>
        /// Returns the matching records in ascending DSR_ID order, using the ambient current
        /// context; the list is empty when nothing matches.
        /// </summary>
        internal List<DataStateRecord> Read(int taskid, String period, String dataAreaCode, String entityKey, RolDataState state)
        {
            var context = Nep.AppUtils.CurrentContext;
            var dao = context.Dao;

            // All selects the query without a state filter, and the state parameter is then
            // omitted because that SQL has no placeholder for it.
            bool isAll = state == RolDataState.All;

            IDaCommand cmd = dao.CreateCommand(isAll ? SqlToSelectAllStateAsc : SqlToSelectByStateAsc);
            IDaParameterCollection parms = cmd.Parameters;
            parms.Add(dao.CreateParameter("PNFIXTASKID", DbType.Int32, taskid));
            // Period and area go through the same conversions as on insert, so a null period
            // matches rows stored as "null".
            parms.Add(dao.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
            parms.Add(dao.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
            parms.Add(dao.CreateParameter("PNFIXENTITYKEY", DbType.String, entityKey));

            if (!isAll)
            {
                parms.Add(dao.CreateParameter("PNFIXDATASTATE", DbType.Int32, (int)state));
            }
            List<DataStateRecord> list = new List<DataStateRecord>();

            using (IDataReader reader = dao.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    // Task, period, entity key and form are required; a DBNull in any of them
                    // aborts the read with DataStateDataBaseExeception.
                    if (reader[1] is DBNull)
                    {
                        throw new DataStateDataBaseExeception("任务ID不能为空数据。");
                    }
                    if (reader[2] is DBNull)
                    {
                        throw new DataStateDataBaseExeception("时期不能为空数据。");
                    }
                    if (reader[4] is DBNull)
                    {
                        throw new DataStateDataBaseExeception("单位主代码不能为空数据。");
                    }
                    if (reader[5] is DBNull)
                    {
                        throw new DataStateDataBaseExeception("表单不能为空数据。");
                    }

                    DataStateRecord record = new DataStateRecord();
                    // Optional columns fall back to placeholders: an unknown-user label, an empty
                    // string, Original or UnKnow, and DateTime.MinValue for a missing time.
                    record.UserName = reader[0] is DBNull ? "未知用户" : reader[0].ToString();
                    record.TaskId = Convert.ToInt32(reader[1]);
                    record.Period = reader[2].ToString();
                    record.DataAreaCode = reader[3] is DBNull ? String.Empty : reader[3].ToString();
                    record.EntityKey = reader[4].ToString();
                    record.FormId = Convert.ToInt32(reader[5]);
                    record.DataState = reader[6] is DBNull ? RolDataState.Original : (RolDataState)Convert.ToInt32(reader[6]);
                    record.CheckState = reader[8] is DBNull ? CheckState.UnKnow : (CheckState)Convert.ToInt32(reader[8]);
                    record.Comment = reader[7] is DBNull ? String.Empty : reader[7].ToString();
                    record.OperateTime = reader[10] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader[10]);
                    record.GroupTag = reader[9] is DBNull ? String.Empty : reader[9].ToString();
                    list.Add(record);
                }
            }
            return list;
        }

        /// <summary>
        /// 目前提交、确认、驳回可能出现该类型的语句。
        /// </summary>
        /// <param name="entityKeys"></param>
        internal void Delete(List<String> entityKeys)
        {
            // The empty-list return also avoids the exception GenerateAreaWhereSql throws for
            // empty input.
            if (entityKeys.Count == 0)
            {
                return;
            }
            // Deletes by entity key across every task, period and area; the keys are inlined as
            // quoted literals in OR-joined chunks of 1000.
            String strSql = "delete from " + "SYS_DATASTATERECORD" + " where " + DaoUtil.GenerateAreaWhereSql(entityKeys, "DSR_ENTITYKEY");
            var context = Nep.AppUtils.CurrentContext;
            var dao = context.Dao;

            using (IDaCommand cmd = dao.CreateCommand(strSql))
            {
                dao.ExecuteNonQuery(cmd);
            }
        }
        private String _sqlToDelete = null;
        /// <summary>
        /// Cached on first use; it holds only the task condition, to which Delete(int,
        /// List&lt;String&gt;) appends the entity-key filter.
        /// </summary>
        private String SqlToDelete
        {
            get
            {
                if (String.IsNullOrEmpty(_sqlToDelete))
                {
                    // 删除数据
                    _sqlToDelete = "delete from " + "SYS_DATASTATERECORD" + " where " + "DSR_TASKID" + " = " + _databaseParameterToken + "PNFIXTASKID";
                }
                return _sqlToDelete;
            }
        }

        /// <summary>
        /// 目前提交、确认、驳回可能出现该类型的语句。
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="entityKeys"></param>
        internal void Delete(int taskId, List<String> entityKeys)
        {
            if (entityKeys.Count == 0)
            {
                return;
            }
            // For keys A and B this gives "… where DSR_TASKID = {token}PNFIXTASKID and
            // (DSR_ENTITYKEY in ('A','B'))".
            String strSql = SqlToDelete + " and " + DaoUtil.GenerateAreaWhereSql(entityKeys, "DSR_ENTITYKEY");
            var context = Nep.AppUtils.CurrentContext;
            var dao = context.Dao;

            using (IDaCommand cmd = dao.CreateCommand(strSql))
            {
                // Only the task id is bound; the keys are already part of the SQL text.
                cmd.Parameters.Add(dao.CreateParameter("PNFIXTASKID", DbType.Int32, taskId));
                dao.ExecuteNonQuery(cmd);
            }
        }

        #endregion
    }
}
