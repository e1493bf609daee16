/*
 * Reads and writes rows of a log table whose name ParamTableProvider resolves from the ParamType
 * given at construction. It builds SQL text with named placeholders and runs it through the
 * current context's DAO. Searches first pick a user scope with CreateUserTemp: either a newly
 * created LOGTMP_ table of user keys, or plain SYS_USERS. They then append BuideSqlCondition's
 * WHERE clause and QuerySubSql's user restriction. Each scope table name goes into a shared list,
 * and DropTempTables, attached to the DAO's transaction-completed event, later drops the LOGTMP_
 * ones. The evt_info blob is written and read as Encoding.Default bytes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 日志处理类
    /// Log处理类
    /// </summary>
    public class SystemLogDAO : ISystemLogDAO
    {
        /// <summary>
        /// Chooses which log table GetTableName resolves. It is set once in the constructor, so
        /// every statement an instance builds targets the same table.
        /// </summary>
        readonly ParamType _paramType;
        /// <summary>
        /// Names of the user-scope tables recorded by the three condition searches, including the
        /// plain " SYS_USERS " name. DropTempTables empties the list when a transaction completes.
        /// Until then it can hold names from several searches on this instance.
        /// </summary>
        readonly List<string> _tempTableNames;

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access rather than captured in the
        /// constructor, so each call uses whatever context is current when it runs.
        /// </summary>
        IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }
        /// <summary>
        /// Builds a new DatabaseHelper over the current context on each access. It supplies the
        /// placeholder prefix and the date-conversion SQL used in the statements below.
        /// </summary>
        DatabaseHelper Helper
        {
            get { return new DatabaseHelper(Context); }
        }

        /// <summary>
        /// Only stores the table selector and starts an empty temp-table list; no database work
        /// happens here.
        /// </summary>
        public SystemLogDAO(ParamType paramType)
        {
            _paramType = paramType;
            _tempTableNames = new List<string>();
        }

        /// <summary>
        /// 为command添加参数
        /// </summary>
        /// <param name="ParamName">参数名</param>
        /// <param name="TargetCommand">添加到的命令</param>
        /// <returns>返回增加的command参数</returns>
        public DbParameter AddParameter(string ParamName, DbCommand TargetCommand)
        {
            // Creating the parameter through the command gives the provider's own parameter type.
            // Only the name is set; the caller fills in type and value on the returned object.
            DbParameter targetParam = TargetCommand.CreateParameter();
            targetParam.ParameterName = ParamName;
            TargetCommand.Parameters.Add(targetParam);
            // The parameter handed back is the one the collection returns for that name, not the
            // local reference.
            return TargetCommand.Parameters[ParamName];
        }

        string GetTableName()
        {
            // Insert, update, delete and every select here get the table name from this single
            // call, so they all agree on the table for the configured ParamType.
            return ParamTableProvider.GetTableName(ParamTableType.Log, _paramType);
        }

        /// <summary>
        /// 把日志插入数据库
        /// </summary>
        /// <param name="Log">日志实体对象</param>
        /// <returns></returns>
        public int InsertLogToDb(ISystemLog ILog)
        {
            // The interface argument must really be a LogInfo; any other ISystemLog implementation
            // makes this cast throw InvalidCastException.
            var Log = (LogInfo)ILog;

            var dao = Context.Dao;
            // The insert is run as a step of the context's step-by-step worker, not as a direct
            // DAO call.
            var stepByStepWorker = Context.ForStepByStep();

            // A TaskId of zero or less is replaced by the next sequence value before the insert.
            // The row is written with that id, and the LogInfo keeps it. For example, TaskId 0
            // with a sequence yielding 57 writes evt_id 57 and returns 57.
            if (Log.TaskId <= 0)
            {
                Log.TaskId = ParamTableProvider.GetSeqValueForNext(ParamTableType.Log);
            }

            //构造SQL
            var sqlStr = new StringBuilder();
            // The column list and the placeholder list below must stay in the same order. Each
            // placeholder name must match a parameter name produced by GetInsertParams.
            sqlStr.Append(" insert into ");
            sqlStr.Append(GetTableName());
            sqlStr.Append("(");
            sqlStr.Append("evt_id").Append(",");
            sqlStr.Append("evt_type").Append(",");
            sqlStr.Append("evt_module").Append(",");
            sqlStr.Append("EVT_TIME").Append(",");
            sqlStr.Append("evt_user").Append(",");
            sqlStr.Append("evt_host").Append(",");
            sqlStr.Append("evt_desc").Append(",");
            sqlStr.Append("EVT_FILTERTAG").Append(",");
            sqlStr.Append("EVT_TASK").Append(",");
            sqlStr.Append("EVT_DATAAREA").Append(",");
            sqlStr.Append("evt_info");
            sqlStr.Append(")");
            sqlStr.Append(" values ");
            sqlStr.Append("(");
            sqlStr.Append(Helper.ParameterToken).Append("evt_id").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_type").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_module").Append(",");
            // EVT_TIME is the one value passed through Helper.ToDateSql, so the OperatorTime
            // string, bound as text, is converted to a date in SQL using the DateTime format.
            sqlStr.Append(Helper.ToDateSql(Helper.ParameterToken + "EVT_TIME", DateFormatString.DateTime, true)).Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_user").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_host").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_desc").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_FILTERTAG").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_TASK").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_DATAAREA").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_info");
            sqlStr.Append(")");

            stepByStepWorker.DoStep(_ =>
                {
                    // The parameter set is built inside the step from the same dao and LogInfo,
                    // after the id assignment above, so evt_id carries the final id.
                    dao.ExecuteNonQuery(sqlStr.ToString(), GetInsertParams(dao, Log));
                });

            //获取对应的ID值
            if (Log.TaskId <= 0)
            {
                // ExecuteScalar's result is parsed via ToString, so a non-numeric or null result
                // makes this throw rather than return.
                var value = dao.ExecuteScalar(ParamTableProvider.GetSqlForCurSeq(ParamTableType.Log));
                return Int32.Parse(value.ToString());
            }
            else
            {
                return Log.TaskId;
            }
        }
        /// <summary>
        /// Batch insert: gathers each column into an array with one slot per log, then sends one
        /// bulk statement carrying eleven array parameters. Slot i of every array belongs to the
        /// i-th log.
        /// </summary>
        public int InsertLogToDb(List<ISystemLog> ILog)
        {
            // An empty list gives zero-length arrays, and the bulk statement still runs with them.
            var nLength = ILog.Count;
            // Each key is also the bulk parameter name, so it must equal a placeholder name in the
            // statement built below.
            var dicInsert = new Dictionary<string, object[]>();
            dicInsert.Add("evt_id", new object[nLength]);
            dicInsert.Add("evt_type", new object[nLength]);
            dicInsert.Add("evt_module", new object[nLength]);
            dicInsert.Add("EVT_TIME", new object[nLength]);
            dicInsert.Add("evt_user", new object[nLength]);
            dicInsert.Add("evt_host", new object[nLength]);
            dicInsert.Add("evt_desc", new object[nLength]);
            dicInsert.Add("EVT_FILTERTAG", new object[nLength]);
            dicInsert.Add("EVT_TASK", new object[nLength]);
            dicInsert.Add("EVT_DATAAREA", new object[nLength]);
            dicInsert.Add("evt_info", new object[nLength]);

            var i = 0;
            foreach (var item in ILog)
            {
                // As in the single insert, every item must be a LogInfo or the cast throws.
                var Log = (LogInfo)item;
                // Each item without a positive id draws its own sequence value, one provider call
                // per item. The id is written back onto the caller's LogInfo, which is the only
                // way the caller learns it.
                if (Log.TaskId <= 0)
                {
                    Log.TaskId = ParamTableProvider.GetSeqValueForNext(ParamTableType.Log);
                }
                dicInsert["evt_id"][i] = Log.TaskId;
                dicInsert["evt_type"][i] = Log.LogType;
                dicInsert["evt_module"][i] = Log.ParentModule;
                dicInsert["EVT_TIME"][i] = Log.OperatorTime;
                dicInsert["evt_user"][i] = Log.OperateUser;
                dicInsert["evt_host"][i] = Log.ComputerName;
                dicInsert["evt_desc"][i] = Log.LogDetail;
                dicInsert["EVT_FILTERTAG"][i] = Log.filtertag;
                dicInsert["EVT_TASK"][i] = Log.CurrentTask;
                dicInsert["EVT_DATAAREA"][i] = Log.CurrentDataArea;
                // Encoding.Default turns the text into bytes for the binary column; a null
                // Information makes GetBytes throw ArgumentNullException.
                dicInsert["evt_info"][i] = Encoding.Default.GetBytes(Log.Information);
                i++;
            }
            var dao = Context.Dao;

            // The array size must equal the number of dictionary entries; adding a column means
            // changing both, plus the SQL.
            var paraInfo = new BulkValuesParameter[11];
            i = 0;
            foreach (var item in dicInsert.Keys)
            {
                // Type mapping: evt_id and EVT_TASK are Int32 and evt_info is Binary. Everything
                // else, EVT_TIME included, is bound as a string; EVT_TIME is then converted by
                // ToDateSql in the statement.
                var type = DbType.String;
                switch (item)
                {
                    case "evt_id":
                    case "EVT_TASK":
                        type = DbType.Int32;
                        break;
                    case "evt_info":
                        type = DbType.Binary;
                        break;
                    default:
                        type = DbType.String;
                        break;
                }
                // i counts through the keys, so paraInfo gets one entry per column in key
                // enumeration order.
                paraInfo[i] = new BulkValuesParameter(item, type, dicInsert[item]);
                i++;
            }

            var sqlStr = new StringBuilder();
            sqlStr.Append(" insert into ");
            sqlStr.Append(GetTableName());
            sqlStr.Append("(");
            sqlStr.Append("evt_id").Append(",");
            sqlStr.Append("evt_type").Append(",");
            sqlStr.Append("evt_module").Append(",");
            sqlStr.Append("EVT_TIME").Append(",");
            sqlStr.Append("evt_user").Append(",");
            sqlStr.Append("evt_host").Append(",");
            sqlStr.Append("evt_desc").Append(",");
            sqlStr.Append("EVT_FILTERTAG").Append(",");
            sqlStr.Append("EVT_TASK").Append(",");
            sqlStr.Append("EVT_DATAAREA").Append(",");
            sqlStr.Append("evt_info");
            sqlStr.Append(")");
            sqlStr.Append(" values ");
            sqlStr.Append("(");
            sqlStr.Append(Helper.ParameterToken).Append("evt_id").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_type").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_module").Append(",");
            sqlStr.Append(Helper.ToDateSql(Helper.ParameterToken + "EVT_TIME", DateFormatString.DateTime, true)).Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_user").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_host").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_desc").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_FILTERTAG").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_TASK").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_DATAAREA").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("evt_info");
            sqlStr.Append(")");
            
            // Runs through the DAO's bulk operations directly, outside any DoStep. The 0 argument
            // is passed as is.
            dao.ForBulkOps().ExecuteNonQuery(sqlStr.ToString(), 0, paraInfo.ToArray());

            // Callers get 0 here, not a row count or id; the assigned ids are only on the LogInfo
            // objects passed in.
            return 0;
        }

        /// <summary>
        /// Deletes the row with the given evt_id inside a step. The id is bound as an Int32
        /// parameter from GetIdParam, whose name must match the placeholder.
        /// </summary>
        public void DeleteLogByID(int LogID)
        {
            var sqlStr = new StringBuilder();
            sqlStr.Append(" delete from ");
            sqlStr.Append(GetTableName());
            sqlStr.Append(" where ");
            sqlStr.Append("evt_id").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_id");
            var context = Context;
            var dao = context.Dao;
            var stepByStepWorker = context.ForStepByStep();
            stepByStepWorker.DoStep(_ =>
            {
                dao.ExecuteNonQuery(sqlStr.ToString(), GetIdParam("evt_id", LogID));
            });
        }

        /// <summary>
        /// Updates the row whose evt_id equals Log.TaskId. The evt_id placeholder appears twice, in
        /// SET and in WHERE, and both read the same bound value.
        /// </summary>
        public void UpdateSystemLog(ISystemLog ILog)
        {
            var Log = (LogInfo)ILog;
            var sqlStr = new StringBuilder();
            sqlStr.Append(" update ");
            sqlStr.Append(GetTableName());
            sqlStr.Append(" set ");
            sqlStr.Append("evt_id").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_id").Append(",");
            sqlStr.Append("evt_type").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_type").Append(",");
            sqlStr.Append("evt_module").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_module").Append(",");
            sqlStr.Append("EVT_TIME").Append("=");
            sqlStr.Append(Helper.ToDateSql(Helper.ParameterToken + "EVT_TIME", DateFormatString.DateTime, true)).Append(",");
            sqlStr.Append("evt_user").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_user").Append(",");
            sqlStr.Append("EVT_FILTERTAG").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("EVT_FILTERTAG").Append(",");
            sqlStr.Append("evt_info").Append("=");
            // The statement never sets evt_host, evt_desc, EVT_TASK or EVT_DATAAREA, so those
            // stored columns keep their values although GetInsertParams still supplies all eleven
            // parameters.
            sqlStr.Append(Helper.ParameterToken).Append("evt_info");//blob
            sqlStr.Append(" where ");
            sqlStr.Append("evt_id").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_id");
            var dao = Context.Dao;
            // Runs directly on the DAO rather than through a DoStep like insert and delete. An id
            // with no row updates nothing and raises no error here.
            dao.ExecuteNonQuery(sqlStr.ToString(), GetInsertParams(dao, Log));
        }

        /// <summary>
        /// 通过ID查询日志
        /// </summary>
        /// <param name="logid">日志ID</param>
        /// <returns>日志实体对象</returns>
        public ISystemLog FindLogByID(int logid)
        {
            // A fresh LogInfo(false) is the result when no row matches the id, so callers get an
            // empty object rather than null.
            ISystemLog Log = new LogInfo(false);
            var dao = Context.Dao;
            var sqlStr = new StringBuilder();
            sqlStr.Append(" select ");
            sqlStr.Append("evt_id").Append(",");
            sqlStr.Append("evt_type").Append(",");
            sqlStr.Append("evt_module").Append(",");
            sqlStr.Append("EVT_TIME").Append(",");
            // UTITLE comes from SYS_USERS through the join on UKEY = evt_user below, so
            // OperateUser is filled with the user's title rather than the stored key. A log whose
            // evt_user has no SYS_USERS row is not found.
            sqlStr.Append("UTITLE").Append(",");
            sqlStr.Append("evt_host").Append(",");
            sqlStr.Append("evt_desc").Append(",");
            sqlStr.Append("EVT_FILTERTAG").Append(",");
            // The CASE returns a fixed label when EVT_DATAAREA is '0'; otherwise it looks up the
            // area title in sys_dataarea by code. An unknown code yields NULL, which ReadOneItem
            // turns into "".
            sqlStr.Append("case   when ").Append("EVT_DATAAREA").Append("=").Append("'0'");
            sqlStr.Append("then '无分区操作' ");
            sqlStr.Append("else");
            sqlStr.Append("(").Append(" select ");
            sqlStr.Append("DA_TITLE").Append(" from ").Append(" sys_dataarea");
            sqlStr.Append(" where ");
            sqlStr.Append("DA_CODE").Append("=").Append("EVT_DATAAREA");
            sqlStr.Append(")");
            sqlStr.Append("end as ").Append("DA_TITLE");
            sqlStr.Append(",");
            // Same pattern for the task: EVT_TASK 0 yields a fixed label, otherwise the title is
            // read from sys_task by TSK_ID.
            sqlStr.Append("case   when ");
            sqlStr.Append("EVT_TASK").Append("=").Append("0");
            sqlStr.Append("  then '无任务操作' ");
            sqlStr.Append("else");
            sqlStr.Append("(").Append(" select ");
            sqlStr.Append("TSK_Title").Append(" from ").Append(" sys_task");
            sqlStr.Append(" where ");
            sqlStr.Append("TSK_ID").Append("=").Append("EVT_TASK");
            sqlStr.Append(")");
            sqlStr.Append("end as ").Append("TSK_Title").Append(",");
            sqlStr.Append("evt_info");
            sqlStr.Append(" from ");
            sqlStr.Append(GetTableName()).Append(",").Append("SYS_USERS ");
            sqlStr.Append(" where ").Append("UKEY").Append("=").Append("evt_user");
            sqlStr.Append(" and ");
            sqlStr.Append("evt_id").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("evt_id");
            // The id is bound as an Int32 named evt_id, matching the placeholder at the end of the
            // WHERE clause.
            var reader = dao.ExecuteReader(sqlStr.ToString(), GetIdParam("evt_id", logid));
            try
            {
                // Only the first row is mapped; the break stops after it even if the join produced
                // more.
                while (reader.Read())
                {
                    Log = ReadOneItem(reader);
                    break;
                }
            }
            finally
            {
                // Disposed in finally so the reader closes whether mapping succeeds or throws.
                if (reader != null) reader.Dispose();
            }
            return Log;
        }
        /// <summary>
        /// Maps the current reader row. It needs the column set of the selects above, including the
        /// UTITLE, DA_TITLE and TSK_Title aliases, so it only works on rows from those queries.
        /// </summary>
        private ISystemLog ReadOneItem(IDataReader reader)
        {
            ISystemLog Log = new LogInfo(false);
            // evt_id is converted via its string form, so a NULL id, which becomes "", makes
            // Convert.ToInt32 throw.
            Log.TaskId = Convert.ToInt32(reader["evt_id"].ToString());
            Log.ParentModule = reader["evt_module"].ToString();
            Log.LogType = reader["evt_type"].ToString();
            // OperatorTime is whatever the reader's date value gives from ToString, so its text
            // format follows the current culture, not the format used when writing.
            Log.OperatorTime = reader["EVT_TIME"].ToString();
            Log.OperateUser = reader["UTITLE"].ToString();
            Log.LogDetail = reader["evt_desc"].ToString();
            Log.ComputerName = reader["evt_host"].ToString();
            Log.CurrentTask = reader["TSK_Title"].ToString();
            Log.CurrentDataArea = reader["DA_TITLE"].ToString();
            // The ordinal is looked up once because GetBytes needs a column index, not a name.
            var fordOut = reader.GetOrdinal("evt_info");
            // A NULL blob reads as DBNull, whose ToString is "", so this branch is skipped and
            // Information becomes "".
            if (!string.IsNullOrEmpty(reader["evt_info"].ToString()) && reader["evt_info"].ToString().Length > 0)
            {
                byte[] byteBlob = null;
                long returnByte = 0;
                // A null buffer makes GetBytes report the field's total length without copying,
                // which sizes the array below.
                returnByte = reader.GetBytes(fordOut, 0, byteBlob, 0, 1);
                // A zero-length blob fails this test, and Information is then left as LogInfo's
                // default rather than set to "".
                if (returnByte >= 1)
                {
                    byteBlob = new byte[returnByte];
                    // The second call copies the whole field; the length cast to int limits blobs
                    // to int range.
                    long retLargeNum = reader.GetBytes(fordOut, 0, byteBlob, 0, (int)returnByte);
                    // Decoding with Encoding.Default mirrors how GetInsertParams and the bulk
                    // insert encoded the text.
                    Log.Information = System.Text.Encoding.Default.GetString(byteBlob);
                }
            }
            else
            {
                Log.Information = "";
            }
            return Log;
        }

        //根据UserList中的数据构建对应的临时表
        bool CreateUserTemp(string conditionUser, int user, bool loadAuthority, out string tableName, out bool tempHasUser)
        {
            // Chooses the user scope and returns its table through tableName. A non-empty
            // conditionUser puts its listed keys into a new temp table. Otherwise, a user other
            // than 0 or 1 with loadAuthority gets a temp table of the keys the authority service
            // grants plus the user's own. In all other cases " SYS_USERS " is used and true
            // returned. The method returns false only when temp-table creation fails, and callers
            // then skip their query.
            object[] pVal = null;
            bool result = false;
            if (!string.IsNullOrEmpty(conditionUser))
            {
                // Split with an empty separator array splits on whitespace, so "12 15" becomes
                // keys 12 and 15. Two spaces in a row leave an empty entry, and Convert.ToInt32
                // throws on it.
                string[] userarr = conditionUser.Trim().Split(new char[0]);
                pVal = new object[userarr.Length];
                for (int i = 0; i < userarr.Length; i++)
                {
                    // Each entry must parse as an Int32, since the temp table's bulk parameter is
                    // typed Int32.
                    pVal[i] = Convert.ToInt32(userarr[i]);
                }
                result = CreateTempTable(out tableName, pVal);
            }
            else if (user != 1 && user != 0 && loadAuthority == true)
            {
                // 取用户的纯粹赋权范围
                var colKeys = com.miletra.authority.Integration.Default.getResourceCategory(com.miletra.authority.impl.actors.ActorResourceCategory.CODE).ResourceJudger.getCanActResourceKeys(user, 0);
                colKeys.Add(user); //列表中要加上自己，不然还是只能一个人能查
                // The granted keys and the user's own key become the temp table's rows.
                pVal = colKeys.ToArray();
                result = CreateTempTable(out tableName, pVal);
            }
            else
            {
                // The padded name is trimmed and upper-cased in DropTempTables, which then
                // recognises it and skips it instead of dropping it.
                tableName = " SYS_USERS ";
                result = true;
            }
            // tempHasUser follows pVal, not the creation result. It is true whenever a temp table
            // was attempted, and callers read it only when result is true.
            tempHasUser = pVal != null;
            return result;
        }

        /// <summary>
        /// 根据条件，查询符合条件的LogID列表
        /// </summary>
        /// <param name="ICondition">条件</param>
        /// <returns></returns>
        public IList<int> QueryLogsIdByCondition(ISystemLogCondition condition, int user, string[] aryLogId, string ordertype)
        {
            // Returns matching evt_id values, newest first, limited to the user scope. The
            // condition must be non-null because its User is read before any SQL is built.
            IList<IDaParameter> dbParmList = new List<IDaParameter>();

            IList<int> returnValue = new List<int>();

            //创建临时表：user
            string tableName = "";
            bool tempHasUser;
            // Passes condition.User directly, so a null condition throws NullReferenceException
            // here, unlike FindLogsByCondition.
            if (CreateUserTemp(condition.User, user, true, out tableName, out tempHasUser))
            {
                var dao = Context.Dao;
                //通过联合user的临时表查询数据
                var sqlStr = new StringBuilder();
                sqlStr.Append(" select ");
                sqlStr.Append("evt_id");
                sqlStr.Append(" from ");
                // The alias u is required: BuideSqlCondition writes u.UKEY and QuerySubSql writes
                // u.ukey.
                sqlStr.Append(GetTableName()).Append(",").Append("SYS_USERS u ");
                var querySubSql = QuerySubSql(tempHasUser, user, tableName);
                // Order matters: FROM, then the WHERE clause (which always contains the user
                // join), then QuerySubSql's text, which starts with " and" and relies on that
                // WHERE, then the ordering.
                string sql = sqlStr +
                             BuideSqlCondition(ref dbParmList, condition, dao, user, null, "desc") + querySubSql + "  order by evt_time desc";

                //执行查询
                var reader = dao.ExecuteReader(sql, dbParmList.ToArray());
                try
                {
                    while (reader.Read())
                    {
                        var logId = int.Parse(reader["evt_id"].ToString());
                        returnValue.Add(logId);
                    }
                }
                finally
                {
                    if (reader != null) reader.Dispose();
                }

                // The scope table name is recorded only after the reader is disposed. The drop
                // handler runs on transaction completion, so the table exists for the whole query.
                _tempTableNames.Add(tableName);
                // Every call adds another subscription. Later invocations in one completion find
                // the list already emptied and drop nothing.
                dao.OnTransactionCompleted += DropTempTables;
            }
            return returnValue;
        }

        /// <summary>
        /// Runs when the DAO reports a transaction completed. It uses the event's DDL operations to
        /// drop every recorded LOGTMP_ table and clears the shared list, including names that are
        /// skipped.
        /// </summary>
        void DropTempTables(IContext context, TransactionCompletedEventArgs transactionCompletedEventArgs)
        {
            var ddlOps = transactionCompletedEventArgs.DdlOps;

            var tempTableNames = _tempTableNames;
            var nCount = tempTableNames.Count;
            // Walking from the end lets RemoveAt(i) shrink the list without shifting entries still
            // to be visited.
            for (var i = nCount - 1; i >= 0; i--)
            {
                var tempTableName = tempTableNames[i].Trim().ToUpper();
                tempTableNames.RemoveAt(i);
                // After Trim and ToUpper, the padded " SYS_USERS " name compares equal here and is
                // removed from the list without a drop.
                if (tempTableName == "SYS_USERS") // 说明syse_user不是临时表
                    continue;
                // Only names containing LOGTMP_, the prefix CreateTempTable gives, are dropped.
                // Any other name is removed from the list and ignored.
                if (tempTableName.IndexOf(@"LOGTMP_", StringComparison.Ordinal) >= 0)
                {
                    if (!String.IsNullOrEmpty(tempTableName))
                    {
                        try
                        {
                            // A failed drop is swallowed, so the loop goes on to the remaining
                            // tables and the completion event is not interrupted.
                            ddlOps.DoDrop("DROP TABLE " + tempTableName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the extra user restriction appended after the WHERE clause. With a temp table,
        /// u.ukey must be one of its keys. Without one, a user other than 0 or 1 is limited to
        /// their own key; user 0 or 1 gets "" and sees every user's logs. Every caller in this
        /// class passes loadAuthority true, so a non-admin there always has a temp table.
        /// </summary>
        string QuerySubSql(bool tempHasUser, int user, string tableName)
        {
            string subSql = "";
            //非管理员账户，临时表最多只有本用户，不可以再加
            if (!tempHasUser && (user != 1) && (user != 0))
            {
                // The int key is appended as digits, e.g. user 23 gives " and u.ukey=23".
                subSql = @" and u.ukey=" + user;
            }
            //创建临时表，与用户临时表关联
            if (tempHasUser)
            {
                // tableName here is the generated LOGTMP_ name from CreateTempTable.
                subSql = @" and  u.ukey in (select t.ukey from  " + tableName + " t) ";
            }
            return subSql;
        }

        //只保留数字形式的日志ID
        static string JoinLogIds(string[] aryLogId)
        {
            // Keeps entries that parse as int after trimming and rewrites each from the parsed
            // value. For example, ["7", " 12 ", "x", null] gives "7,12". With no valid entry the
            // result is "NULL", so "evt_id in (NULL)" matches no row.
            var ids = new List<string>();
            foreach (var item in aryLogId)
            {
                int id;
                if (item != null && int.TryParse(item.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return ids.Count > 0 ? string.Join(",", ids) : "NULL";
        }

        /// <summary>
        /// 根据日志组ID查询LOG数据
        /// </summary>
        /// <param name="aryLogId">日志组ID</param>
        /// <returns>日志列表</returns>
        public IList<ISystemLog> QueryLogItems(string[] aryLogId)
        {
            // Loads full log items for the given ids, newest first. A null or empty array adds no
            // id filter, so every log whose evt_user joins to SYS_USERS is returned.
            var logs = new List<ISystemLog>();

            //构造SQL
            var sqlStr = new StringBuilder();
            sqlStr.Append(" select ");
            sqlStr.Append("evt_id").Append(",");
            sqlStr.Append("evt_type").Append(",");
            sqlStr.Append("evt_module").Append(",");
            sqlStr.Append("EVT_TIME").Append(",");
            sqlStr.Append("UTITLE").Append(",");
            sqlStr.Append("evt_host").Append(",");
            sqlStr.Append("evt_desc").Append(",");
            sqlStr.Append("EVT_FILTERTAG").Append(",");
            sqlStr.Append("case   when ").Append("EVT_DATAAREA").Append("=").Append("'0'");
            sqlStr.Append("then '无分区操作' ");
            sqlStr.Append("else");
            sqlStr.Append("(").Append(" select ");
            sqlStr.Append("DA_TITLE").Append(" from ").Append(" sys_dataarea");
            sqlStr.Append(" where ");
            sqlStr.Append("DA_CODE").Append("=").Append("EVT_DATAAREA");
            sqlStr.Append(")");
            sqlStr.Append("end as ").Append("DA_TITLE");
            sqlStr.Append(",");
            sqlStr.Append("case   when ");
            sqlStr.Append("EVT_TASK").Append("=").Append("0");
            sqlStr.Append("  then '无任务操作' ");
            sqlStr.Append("else");
            sqlStr.Append("(").Append(" select ");
            sqlStr.Append("TSK_Title").Append(" from ").Append(" sys_task");
            sqlStr.Append(" where ");
            sqlStr.Append("TSK_ID").Append("=").Append("EVT_TASK");
            sqlStr.Append(")");
            sqlStr.Append("end as ").Append("TSK_Title").Append(",");
            sqlStr.Append("evt_info");
            sqlStr.Append(" from ");
            sqlStr.Append(GetTableName()).Append(",").Append("SYS_USERS   ");
            sqlStr.Append(" where ").Append("UKEY").Append("=").Append("evt_user");

            if (aryLogId != null && aryLogId.Length > 0)
            {
                // The ids go into the SQL text, not into parameters; JoinLogIds has already
                // reduced them to parsed integers or NULL.
                sqlStr.Append(" and ").Append("evt_id").Append(" in ").Append("(").Append(JoinLogIds(aryLogId)).Append(")");
            }

            sqlStr.Append(" order by EVT_TIME DESC ");

            var dao = Context.Dao;
            //执行查询
            using (var reader = dao.ExecuteReader(sqlStr.ToString()))
            {
                while (reader.Read())
                {
                    // Same mapping as ReadOneItem, written inline for this query's column set.
                    var Log = new LogInfo(false);
                    Log.TaskId = int.Parse(reader["evt_id"].ToString());
                    Log.LogType = reader["evt_type"].ToString();
                    Log.ParentModule = reader["evt_module"].ToString();
                    Log.OperateUser = reader["UTITLE"].ToString();
                    Log.ComputerName = reader["evt_host"].ToString();
                    Log.OperatorTime = reader["EVT_TIME"].ToString();
                    Log.LogDetail = reader["evt_desc"].ToString();
                    var fordOut = reader.GetOrdinal("evt_info");
                    Log.CurrentTask = reader["TSK_Title"].ToString();
                    Log.CurrentDataArea = reader["DA_TITLE"].ToString();
                    // Same blob handling as ReadOneItem: NULL gives "", a zero-length blob leaves
                    // the default, and otherwise the bytes are read and decoded.
                    if (!string.IsNullOrEmpty(reader["evt_info"].ToString()) && reader["evt_info"].ToString().Length > 0)
                    {
                        byte[] byteBlob = null;
                        long returnByte = 0;
                        returnByte = reader.GetBytes(fordOut, 0, byteBlob, 0, 1);
                        if (returnByte >= 1)
                        {
                            byteBlob = new byte[returnByte];
                            long retLargeNum = reader.GetBytes(fordOut, 0, byteBlob, 0, (int)returnByte);
                            Log.Information = System.Text.Encoding.Default.GetString(byteBlob);
                        }
                    }
                    else
                    {
                        Log.Information = "";
                    }
                    logs.Add(Log);
                }
            }
            return logs;
        }

        //根据ISystemLogCondition查询符合条件的日志列表，条件可以为空
        public IList<ISystemLog> FindLogsByCondition(ISystemLogCondition ICondition, int user, string findtype, string ordertype)
        {
            // Returns one page of matching log items, newest first, within the user scope. A null
            // condition is accepted: it gives no user list, no filters and the default page.
            IList<IDaParameter> dbParmList = new List<IDaParameter>();

            IList<ISystemLog> aryLong = new List<ISystemLog>();

            //创建临时表：user
            string tableName;
            bool tempHasUser;
            // loadAuthority is true here, as in the ID list and count queries, so a non-admin
            // caller also sees the entries of users granted to them.
            if (CreateUserTemp(ICondition != null ? ICondition.User : null, user, true, out tableName, out tempHasUser))
            {
                //分页信息
                int rowStart = 0;
                int rowEnd = 14;


                var dao = Context.Dao;
                //通过联合user的临时表查询数据
                //构造SQL
                var sqlStr = new StringBuilder();
                sqlStr.Append(" select ");
                sqlStr.Append("evt_id").Append(",");
                sqlStr.Append("evt_type").Append(",");
                sqlStr.Append("evt_module").Append(",");
                sqlStr.Append("EVT_TIME").Append(",");
                sqlStr.Append("UTITLE").Append(",");
                sqlStr.Append("evt_host").Append(",");
                sqlStr.Append("evt_desc").Append(",");
                sqlStr.Append("EVT_FILTERTAG").Append(",");
                sqlStr.Append("case   when ").Append("EVT_DATAAREA").Append("=").Append("'0'");
                sqlStr.Append("then '无分区操作' ");
                sqlStr.Append("else");
                sqlStr.Append("(").Append(" select ");
                sqlStr.Append("DA_TITLE").Append(" from ").Append(" sys_dataarea");
                sqlStr.Append(" where ");
                sqlStr.Append("DA_CODE").Append("=").Append("EVT_DATAAREA");
                sqlStr.Append(")");
                sqlStr.Append("end as ").Append("DA_TITLE");
                sqlStr.Append(",");
                sqlStr.Append("case   when ");
                sqlStr.Append("EVT_TASK").Append("=").Append("0");
                sqlStr.Append("  then '无任务操作' ");
                sqlStr.Append("else");
                sqlStr.Append("(").Append(" select ");
                sqlStr.Append("TSK_Title").Append(" from ").Append(" sys_task");
                sqlStr.Append(" where ");
                sqlStr.Append("TSK_ID").Append("=").Append("EVT_TASK");
                sqlStr.Append(")");
                sqlStr.Append("end as ").Append("TSK_Title").Append(",");
                sqlStr.Append("evt_info");
                sqlStr.Append(" from ");
                sqlStr.Append(GetTableName()).Append(",").Append("SYS_USERS u ");
                var querySubSql = QuerySubSql(tempHasUser, user, tableName);
                string sql = sqlStr +
                    BuideSqlCondition(ref dbParmList, ICondition, dao, user, null, "desc") + querySubSql + "  order by evt_time desc";

                // Export ignores the condition's paging and turns paging off, so it returns every
                // matching row. A null condition keeps the defaults.
                if (findtype != "export" && ICondition != null)
                {
                    rowStart = ICondition.rowStart;
                    rowEnd = ICondition.rowEnd;
                }
                else if (findtype == "export")
                {
                    rowEnd = 0;
                }

                //执行查询
                var reader = dao.ExecuteReader(sql, dbParmList.ToArray());
                try
                {
                    var nIndex = 0;
                    while (reader.Read())
                    {
                        // Paging happens while reading: nIndex counts rows from 1, earlier rows
                        // are read and skipped, and reading stops past rowEnd. rowStart 11 with
                        // rowEnd 20 returns rows 11 to 20. rowStart 0 or 1 with rowEnd 14 returns
                        // rows 1 to 14. rowEnd 0 or less returns every row.
                        if (rowEnd > 0)
                        {
                            nIndex++;
                            if (nIndex < rowStart) continue;
                            if (nIndex > rowEnd) break;
                        }
                        var Log = ReadOneItem(reader);
                        aryLong.Add(Log);
                    }
                }
                finally
                {
                    if (reader != null) reader.Dispose();
                }

                // As in QueryLogsIdByCondition, the scope table is recorded after reading and
                // dropped when the transaction completes.
                _tempTableNames.Add(tableName);
                dao.OnTransactionCompleted += DropTempTables;
            }
            return aryLong;
        }

        //带上ISystemLogCondition条件，获取符合条件的记录数
        public int GetLogCountByCondition(ISystemLogCondition condition, int user)
        {
            // Counts logs matching the condition within the user scope, using the same FROM, WHERE
            // and user restriction as the ID search but no ordering. A null condition throws when
            // its User is read.
            IList<IDaParameter> dbParmList = new List<IDaParameter>();

            //创建临时表：user
            string tableName;
            bool tempHasUser;
            var nCount = 0;
            if (CreateUserTemp(condition.User, user, true, out tableName, out tempHasUser))
            {
                var dao = Context.Dao;
                //通过联合user的临时表查询数据
                var sqlStr = new StringBuilder();
                sqlStr.Append(" select ").Append("count").Append("(").Append("evt_id").Append(")");
                sqlStr.Append(" from ");
                sqlStr.Append(GetTableName()).Append(",").Append("SYS_USERS u ");
                var querySubSql = QuerySubSql(tempHasUser, user, tableName);
                string sql = sqlStr +
                             BuideSqlCondition(ref dbParmList, condition, dao, user, null, "desc") + querySubSql;


                //执行查询
                var reader = dao.ExecuteReader(sql, dbParmList.ToArray());
                try
                {
                    while (reader.Read())
                    {
                        // Convert.ToInt32 accepts whatever numeric type the provider returns for
                        // count; the single result row sets nCount.
                        nCount = Convert.ToInt32(reader[0]);
                    }
                }
                finally
                {
                    if (reader != null) reader.Dispose();
                }

                // The scope table is recorded and scheduled for dropping, as in the other two
                // searches.
                _tempTableNames.Add(tableName);
                dao.OnTransactionCompleted += DropTempTables;
            }
            return nCount;
        }

        //创建日志查询SQL条件
        string BuideSqlCondition(ref IList<IDaParameter> dbParmList, ISystemLogCondition ICondition, IDao dao,
                                 int user, string[] aryLogId, string ordertype)
        {
            // Builds the WHERE clause, appending each filter's parameter to dbParmList. The clause
            // always begins with the u.UKEY = evt_user join, and each filter adds itself followed
            // by " and ". The trailing "and" is stripped at the end. The condition must be a
            // LogCondition or the cast throws.
            var condition = (LogCondition)ICondition;
            var toSqlStr = new StringBuilder();
            string sqlStr;
            var blnNeedWhere = false;
            toSqlStr.Append(" where ").Append("u.UKEY").Append("=").Append("evt_user").Append(" and ");
            // Ids are put into the text through JoinLogIds; every caller in this class passes null
            // here.
            if (aryLogId != null && aryLogId.Any())
            {
                toSqlStr.Append("evt_id").Append(" in ").Append("(").Append(JoinLogIds(aryLogId)).Append(")").Append(" and ");
            }
            if (condition != null)
            {
                // LogType is an exact match on evt_type; the value is trimmed by
                // GetConditionParams.
                if (condition.LogType != null && condition.LogType.Trim() != "")
                {
                    toSqlStr.Append("evt_type").Append("=");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("evt_type").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_type", condition.LogType));
                }
                if (condition.ParentModule != null && condition.ParentModule.Trim() != "")
                {
                    toSqlStr.Append("evt_module").Append("  LIKE ");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("evt_module").Append(" and ");
                    // The whole pattern is trimmed after the % signs are added, so spaces inside
                    // survive. For example, " abc " becomes "% abc %".
                    dbParmList.Add(GetConditionParams(dao, "evt_module", "%" + condition.ParentModule + "%"));
                }
                // When both bounds are the same non-empty string, only the day parts are compared,
                // so that value must fit 'yyyy-mm-dd'. Otherwise each bound is applied on its own,
                // inclusive, to the second.
                if (!String.IsNullOrEmpty(condition.StartTime) && !String.IsNullOrEmpty(condition.EndTime) &&
                    condition.StartTime == condition.EndTime)
                {
                    toSqlStr.Append("To_Date(To_Char(EVT_TIME,'YYYY-MM-DD'),'yyyy-mm-dd')")
                        .Append("=TO_Date(");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("StartTime").Append(",");
                    toSqlStr.Append("'yyyy-mm-dd')").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "StartTime", condition.StartTime));
                }
                else
                {
                    if (condition.StartTime != null && condition.StartTime.Trim() != "")
                    {
                        toSqlStr.Append("To_Date(To_Char(EVT_TIME,'YYYY-MM-DD hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss')")
                            .Append(">=TO_Date(");
                        blnNeedWhere = true;
                        toSqlStr.Append(Helper.ParameterToken).Append("StartTime").Append(",");
                        toSqlStr.Append("'yyyy-mm-dd hh24:mi:ss')").Append(" and ");
                        dbParmList.Add(GetConditionParams(dao, "StartTime", condition.StartTime));
                    }
                    if (condition.EndTime != null && condition.EndTime.Trim() != "")
                    {
                        toSqlStr.Append("To_Date(To_Char(EVT_TIME,'YYYY-MM-DD hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss')")
                            .Append("<=TO_Date(");
                        blnNeedWhere = true;
                        toSqlStr.Append(Helper.ParameterToken).Append("EndTime").Append(",");
                        toSqlStr.Append("'yyyy-mm-dd hh24:mi:ss')").Append(" and ");
                        dbParmList.Add(GetConditionParams(dao, "EndTime", condition.EndTime));
                    }
                }
                // FindContent matches either evt_desc by LIKE or the evt_info blob containing its
                // Encoding.Default bytes, tested with dbms_lob.instr. Unlike the other fields, a
                // whitespace-only value is not screened out.
                if (condition.FindContent != null && condition.FindContent != "")
                {
                    toSqlStr.Append("(").Append("evt_desc").Append(" LIKE ");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("evt_desc").Append(" or ");
                    dbParmList.Add(GetConditionParams(dao, "evt_desc", "%" + condition.FindContent + "%"));
                    toSqlStr.Append(" dbms_lob.instr").Append("(").Append("evt_info").Append(",");
                    toSqlStr.Append(Helper.ParameterToken).Append("evt_info").Append(",");
                    toSqlStr.Append("1").Append(",").Append("1").Append(")").Append(">0").Append(")");
                    toSqlStr.Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_info", condition.FindContent));
                }
                if (condition.ComputerName != null && condition.ComputerName.Trim() != "")
                {
                    toSqlStr.Append("evt_host").Append(" LIKE ");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("evt_host").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_host", "%" + condition.ComputerName + "%"));
                }
                // The task is bound as one parameter inside IN ( ), so the list holds a single
                // value; a comma list passed here stays one string.
                if (condition.CurrentTask != null && condition.CurrentTask.Trim() != "")
                {
                    toSqlStr.Append("EVT_TASK").Append(" in ").Append("(");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("EVT_TASK").Append(")").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "EVT_TASK", condition.CurrentTask));
                }
                if (condition.CurrentDataArea != null && condition.CurrentDataArea.Trim() != "")
                {
                    toSqlStr.Append("EVT_DATAAREA").Append(" in ").Append("(");
                    blnNeedWhere = true;
                    toSqlStr.Append(Helper.ParameterToken).Append("EVT_DATAAREA").Append(")").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "EVT_DATAAREA", condition.CurrentDataArea));
                }
                // Because the join always ends in " and ", the last four characters of the trimmed
                // text are " and" and are removed here. This branch therefore runs whenever a
                // condition is given, and it sets blnNeedWhere. For example, "where
                // u.UKEY=evt_user and" becomes "where u.UKEY=evt_user".
                sqlStr = toSqlStr.ToString().Trim();
                if (sqlStr.Substring(sqlStr.Length - 4, 4).Trim() == " and ".Trim())
                {
                    sqlStr = sqlStr.Substring(0, sqlStr.Length - 4);
                    blnNeedWhere = true;
                }
            }
            else
            {
                // A null condition keeps the untrimmed " where u.UKEY=evt_user and ", 27
                // characters long, with blnNeedWhere still false.
                sqlStr = toSqlStr.ToString();
            }
            if (!blnNeedWhere)
            {
                // The length is read from the untrimmed 27-character text, so 27 - 5 = 22
                // characters of the 25-character trimmed text are kept. The result is "where
                // u.UKEY=evt_user ", without the trailing "and".
                sqlStr = sqlStr.Trim().Substring(0, sqlStr.Length - 5);
            }
            return sqlStr;
        }

        //根据所给的userid创建临时表
        private bool CreateTempTable(out string tableName, object[] pVal)
        {
            // Creates a table named LOGTMP_ plus a generated order string, with one UKEY column.
            // It fills the table with every key in pVal through a single bulk insert. Any
            // exception, from the DDL or the insert, returns false with an empty name. The table
            // is ordinary, so it remains until DropTempTables removes it.
            try
            {
                var dao = Context.Dao;
                tableName = "LOGTMP_" + OrderGeneratorForDao.NewStringOrder();
                var ddlOps = dao.ForDdlOps();

                //创建临时表
                var type = dao.DatabaseType == DatabaseType.Oracle ? "NUMBER(10)" : "decimal(10)";
                var sql = string.Format("CREATE  TABLE {0} (UKEY " + type + ")", tableName);
                ddlOps.DoCreate(sql);

                //临时表中查入数据
                var bulkOps = dao.ForBulkOps();

                sql = string.Format("INSERT INTO {0}  VALUES (:P1)", tableName);

                // One array parameter carries all keys, so the insert runs once per element of
                // pVal; duplicate keys become duplicate rows, which the IN lookup tolerates.
                var bulkValuesParameter = new BulkValuesParameter("P1", DbType.Int32, pVal);

                bulkOps.ExecuteNonQuery(sql, bulkValuesParameter);
                return true;
            }
            catch (Exception)
            {
                tableName = "";
                return false;
            }
        }

        //清空所有日志
        public int DeleteAll()
        {
            // Removes every row of the log table inside a step and returns the affected-row count
            // that DoStep passes back.
            var context = Context;
            var dao = Context.Dao;
            var sqlStr = new StringBuilder();
            sqlStr.Append(" delete from ");
            sqlStr.Append(GetTableName());
            var stepByStepWorker = context.ForStepByStep();
            var executeNonQuery = stepByStepWorker.DoStep(_ =>
                {
                    return dao.ExecuteNonQuery(sqlStr.ToString());
                });
            return executeNonQuery;
        }

        //根据条件，清空日志
        public int DeleteByCondition(ISystemLogCondition ICondition)
        {
            // Deletes logs matching the condition and returns the affected-row count. There is no
            // SYS_USERS join here. A null condition sends a bare delete that clears the whole
            // table.
            string toSqlStr = "";
            IList<IDaParameter> dbParmList = new List<IDaParameter>();
            var condition = (LogCondition)ICondition;
            var context = Context;
            var dao = context.Dao;
            //构造内部查询SQL
            var sqlStr = new StringBuilder();
            sqlStr.Append(" delete from ");
            sqlStr.Append(GetTableName());
            if (condition != null)
            {
                var blnNeedWhere = false;
                // The WHERE is written first and removed later if no filter follows it.
                sqlStr.Append(" where ");
                if (condition.LogType != null && condition.LogType.Trim() != "")
                {
                    sqlStr.Append("evt_type").Append("=");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("evt_type").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_type", condition.LogType));
                }
                if (condition.ParentModule != null && condition.ParentModule.Trim() != "")
                {
                    sqlStr.Append("evt_module").Append("  LIKE ");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("evt_module").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_module", "%" + condition.ParentModule + "%"));
                }
                // Unlike the searches, the user filter here binds each listed user key as its own
                // parameter inside IN ( ), not through a temporary table.
                if (condition.User != null && condition.User != "")
                {
                    sqlStr.Append("evt_user").Append(" in ").Append("(");
                    blnNeedWhere = true;
                    // Each whitespace-separated key gets its own parameter, evt_user0, evt_user1
                    // and so on. For example, "3 8" yields IN (<token>evt_user0,<token>evt_user1),
                    // with both keys bound as trimmed strings.
                    string[] userarr = condition.User.Trim().Split(new char[0]);
                    for (int i = 0; i < userarr.Length; i++)
                    {
                        if (i > 0) sqlStr.Append(",");
                        sqlStr.Append(Helper.ParameterToken).Append("evt_user" + i);
                        dbParmList.Add(GetConditionParams(dao, "evt_user" + i, userarr[i]));
                    }
                    sqlStr.Append(")").Append(" and ");
                }
                // Unlike BuideSqlCondition, equal start and end times get no day-only comparison
                // here; both bounds are applied inclusive to the second.
                if (condition.StartTime != null && condition.StartTime.Trim() != "")
                {
                    sqlStr.Append("To_Date(To_Char(EVT_TIME,'YYYY-MM-DD hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss')").Append(
                        ">=TO_Date(");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("StartTime").Append(",");
                    sqlStr.Append("'yyyy-mm-dd hh24:mi:ss')").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "StartTime", condition.StartTime));
                }
                if (condition.EndTime != null && condition.EndTime.Trim() != "")
                {
                    sqlStr.Append("To_Date(To_Char(EVT_TIME,'YYYY-MM-DD hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss')").Append(
                        "<=TO_Date(");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("EndTime").Append(",");
                    sqlStr.Append("'yyyy-mm-dd hh24:mi:ss')").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "EndTime", condition.EndTime));
                }
                if (condition.FindContent != null && condition.FindContent != "")
                {
                    sqlStr.Append("(").Append("evt_desc").Append(" LIKE ");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("evt_desc").Append(" or ");
                    dbParmList.Add(GetConditionParams(dao, "evt_desc", "%" + condition.FindContent + "%"));
                    sqlStr.Append(" dbms_lob.instr").Append("(").Append("evt_info").Append(",");
                    sqlStr.Append(Helper.ParameterToken).Append("evt_info").Append(",");
                    sqlStr.Append("1").Append(",").Append("1").Append(")").Append(">0").Append(")");
                    sqlStr.Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_info", condition.FindContent));
                }
                if (condition.ComputerName != null && condition.ComputerName.Trim() != "")
                {
                    sqlStr.Append("evt_host").Append(" LIKE ");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("evt_host").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "evt_host", "%" + condition.ComputerName + "%"));
                }
                if (condition.CurrentTask != null && condition.CurrentTask.Trim() != "")
                {
                    sqlStr.Append("EVT_TASK").Append(" in ").Append("(");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("EVT_TASK").Append(")").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "EVT_TASK", condition.CurrentTask));
                }
                if (condition.CurrentDataArea != null && condition.CurrentDataArea.Trim() != "")
                {
                    sqlStr.Append("EVT_DATAAREA").Append(" in ").Append("(");
                    blnNeedWhere = true;
                    sqlStr.Append(Helper.ParameterToken).Append("EVT_DATAAREA").Append(")").Append(" and ");
                    dbParmList.Add(GetConditionParams(dao, "EVT_DATAAREA", condition.CurrentDataArea));
                }
                toSqlStr = sqlStr.ToString().Trim();
                // A trailing " and" is removed when at least one filter ran. With no filter the
                // text ends in "where", so the test fails and this step is skipped.
                if (toSqlStr.Substring(toSqlStr.Length - 4, 4).Trim() == " and ".Trim())
                {
                    toSqlStr = toSqlStr.Substring(0, toSqlStr.Length - 4);
                }
                if (!blnNeedWhere)
                {
                    // toSqlStr is already trimmed here, so cutting 5 characters removes just
                    // "where". For example, "delete from T where" becomes "delete from T ", which
                    // deletes every row.
                    toSqlStr = toSqlStr.Trim().Substring(0, toSqlStr.Length - 5);
                }
            }
            else
            {
                toSqlStr = sqlStr.ToString();
            }
            //执行查询
            var stepByStepWorker = context.ForStepByStep();
            var executeNonQuery = stepByStepWorker.DoStep(_ =>
                {
                    // The delete runs in a step with all collected parameters; their names must
                    // match the placeholders written above.
                    return dao.ExecuteNonQuery(toSqlStr, dbParmList.ToArray());
                });
            return executeNonQuery;
        }

        public IDaParameter GetIdParam(string fieldName, int logid)
        {
            var dao = Context.Dao;
            // Builds an Int32 parameter whose name must match the placeholder in the caller's SQL.
            var dbParam = dao.CreateParameter();
            dbParam.DbType = DbType.Int32;
            dbParam.ParameterName = fieldName;
            dbParam.Value = logid;
            return dbParam;
        }

        /// <summary>
        /// 获取当前日志的类型
        /// </summary>
        /// <param name="kind">日志的类型</param>
        /// <returns>日志的具体类型</returns>
        public string GetKindName(string kind)
        {
            var kindname = "";
            // Matches exact, case-sensitive kind names after trimming and maps each to a display
            // label. Any other kind returns "", and a null kind throws at Trim.
            switch (kind.Trim())
            {
                case "Infomation":
                    kindname = "提示信息";
                    break;
                case "Action":
                    kindname = "用户操作";
                    break;
                case "Debug":
                    kindname = "调试辅助信息";
                    break;
                case "Warnning":
                    kindname = "警告";
                    break;
                case "Error":
                    kindname = "错误";
                    break;
                case "Exception":
                    kindname = "未预料的、未处理的、已捕获但无法处理的异常";
                    break;
            }
            return kindname;
        }

        /// <summary>
        /// 获取当前所有任务列表
        /// </summary>
        /// <returns>任务列表</returns>
        public IList<TaskDefine> GetAllTaskDefine()
        {
            // Reads every sys_task row into TaskDefine objects, taking TSK_ID as an int and
            // TSK_Title as text.
            IList<TaskDefine> aryTask = new List<TaskDefine>();
            var dao = Context.Dao;

            //构造SQL
            var sqlStr = new StringBuilder();
            sqlStr.Append(" select ").Append("*");
            sqlStr.Append(" from ");
            sqlStr.Append(" sys_task ");

            //执行查询
            using (var reader = dao.ExecuteReader(sqlStr.ToString()))
            {
                while (reader.Read())
                {
                    var TaskItem = new TaskDefine();
                    // Convert.ToInt32 works on the raw reader value, so any numeric column type
                    // converts.
                    TaskItem.ID = Convert.ToInt32(reader["TSK_ID"]);
                    TaskItem.Title = reader["TSK_Title"].ToString();
                    aryTask.Add(TaskItem);
                }
            }
            return aryTask;
        }

        /// <summary>
        /// 获取当前所有的数据分区列表
        /// </summary>
        /// <returns>数据分区列表</returns>
        public IList<DataAreaDefine> GetAllDataArea()
        {
            // Reads every sys_dataarea row, keeping DA_CODE as a string; data-area codes are
            // compared as strings elsewhere, as in the CASE against '0'.
            var aryTask = new List<DataAreaDefine>();
            var dao = Context.Dao;
            var sqlStr = new StringBuilder();
            sqlStr.Append(" select ").Append("*");
            sqlStr.Append(" from ");
            sqlStr.Append(" sys_dataarea ");

            //执行查询
            using (var reader = dao.ExecuteReader(sqlStr.ToString()))
            {
                while (reader.Read())
                {
                    var TaskItem = new DataAreaDefine();
                    TaskItem.Code = reader["DA_CODE"].ToString();
                    TaskItem.Title = reader["DA_TITLE"].ToString();
                    aryTask.Add(TaskItem);
                }
            }
            return aryTask;
        }

        /// <summary>
        /// 获取日志的参数信息列表
        /// </summary>
        /// <param name="qLog">日志实体类</param>
        /// <returns>日志的参数信息列表</returns>
        private IDaParameter[] GetInsertParams(IDao dao, LogInfo qLog)
        {
            // Builds the eleven parameters used by both the single insert and the update. Each
            // name matches a placeholder in the insert statement.
            var dbParmList = new List<IDaParameter>();

            //int logid
            var intParam = dao.CreateParameter();
            intParam.DbType = DbType.Int32;
            intParam.ParameterName = "evt_id";
            // TaskId is bound after InsertLogToDb has replaced a non-positive id, so the stored
            // evt_id is the final one.
            intParam.Value = qLog.TaskId;
            dbParmList.Add(intParam);

            //String LogType
            var strParam1 = dao.CreateParameter();
            strParam1.DbType = DbType.String;
            strParam1.ParameterName = "evt_type";
            strParam1.Value = qLog.LogType;
            dbParmList.Add(strParam1);

            //String ParentModule
            var strParam2 = dao.CreateParameter();
            strParam2.DbType = DbType.String;
            strParam2.ParameterName = "evt_module";
            strParam2.Value = qLog.ParentModule;
            dbParmList.Add(strParam2);

            //String OperatorTime
            var strParam3 = dao.CreateParameter();
            // The time is bound as a string. Both the insert and the update wrap it in a date
            // conversion.
            strParam3.DbType = DbType.String;
            strParam3.ParameterName = "EVT_TIME";
            strParam3.Value = qLog.OperatorTime;
            dbParmList.Add(strParam3);

            //String OperateUser
            var strParam4 = dao.CreateParameter();
            strParam4.DbType = DbType.String;
            strParam4.ParameterName = "evt_user";
            strParam4.Value = qLog.OperateUser;
            dbParmList.Add(strParam4);

            //string ComputerName
            var strParam5 = dao.CreateParameter();
            strParam5.DbType = DbType.String;
            strParam5.ParameterName = "evt_host";
            strParam5.Value = qLog.ComputerName;
            dbParmList.Add(strParam5);

            //string LogDetail
            var strParam6 = dao.CreateParameter();
            strParam6.DbType = DbType.String;
            strParam6.ParameterName = "evt_desc";
            strParam6.Value = qLog.LogDetail;
            dbParmList.Add(strParam6);

            //BLOB Information
            var strParam7 = dao.CreateParameter();
            strParam7.DbType = DbType.Binary;
            strParam7.ParameterName = "evt_info";
            // Encodes with Encoding.Default, the same encoding the readers decode with; a null
            // Information throws ArgumentNullException.
            strParam7.Value = System.Text.Encoding.Default.GetBytes(qLog.Information);
            dbParmList.Add(strParam7);

            //filtertag
            var strParam8 = dao.CreateParameter();
            strParam8.DbType = DbType.String;
            strParam8.ParameterName = "EVT_FILTERTAG";
            strParam8.Value = qLog.filtertag;
            dbParmList.Add(strParam8);

            //EVT_TASK
            var strParam9 = dao.CreateParameter();
            strParam9.DbType = DbType.Int32;
            strParam9.ParameterName = "EVT_TASK";
            // CurrentTask is converted to an int: a null string gives 0, and non-numeric text
            // throws FormatException before any SQL runs.
            strParam9.Value = Convert.ToInt32(qLog.CurrentTask);
            dbParmList.Add(strParam9);

            //EVT_DATAAREA
            var strParam10 = dao.CreateParameter();
            strParam10.DbType = DbType.String;
            strParam10.ParameterName = "EVT_DATAAREA";
            strParam10.Value = qLog.CurrentDataArea;
            dbParmList.Add(strParam10);

            return dbParmList.ToArray();
        }

        /// <summary>
        /// 获取日志的过滤参数信息
        /// </summary>
        /// <param name="Column">查询列</param>
        /// <param name="Value">查询值</param>
        /// <returns>过的参数信息</returns>
        private IDaParameter GetConditionParams(IDao dao, string Column, string Value)
        {
            // Every filter value is trimmed. The evt_info filter is bound as Encoding.Default
            // bytes so dbms_lob.instr can search the blob; all others are bound as strings, so a
            // LIKE pattern such as "%abc%" reaches the database as typed.
            var dbParam = dao.CreateParameter();
            dbParam.DbType = (Column != "evt_info") ? DbType.String : DbType.Binary;
            dbParam.ParameterName = Column;
            if (Column != "evt_info")
            {
                dbParam.Value = Value.Trim();
            }
            else
            {
                dbParam.Value = System.Text.Encoding.Default.GetBytes(Value.Trim());
            }
            return dbParam;
        }
        /// <summary>
        /// Joins the keys with commas. For example, [3, 8, 12] gives "3,8,12", and an empty array
        /// gives "".
        /// </summary>
        private string GetUserList(int[] UserList)
        {
            string strUserList = "";
            for (int i = 0; i < UserList.Count(); i++)
            {
                if (i == 0)
                {
                    strUserList = UserList[i].ToString();
                }
                else
                {
                    strUserList = strUserList + "," + UserList[i].ToString();
                }
            }
            return strUserList;
        }
    }
}
