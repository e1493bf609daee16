/*
 * Reads and writes rows of one task-period timing table, whose name comes from the parameter type
 * given to the constructor, and maps them to and from TaskPeriodDurDefine objects. Each public
 * method builds its SQL text in a StringBuilder from the column-list helpers and the database
 * helper's parameter token, then runs it through the DAO of the current context. Inserts and
 * updates bind one parameter per column by name. Bulk insert binds one array per column instead.
 * Reads map each row through DataReader2TaskPeriodDurDefine. Every write returns true only when
 * the DAO reports at least one affected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using CaltaFen.Library.DAO;
using CaltaFen.Library.DAO.PropertyMap;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// The class has no access modifier, so it is internal, and callers outside the assembly reach
    /// it only through ITaskPeriodDurDAO.
    /// </summary>
    class TaskPeriodDurDAO : ITaskPeriodDurDAO
    {
        /// <summary>
        /// Decides which physical table every statement targets: TaskPeriodDurationTableName passes
        /// it to ParamTableProvider together with the table type.
        /// </summary>
        ParamType _paramType;

        /// <summary>
        /// Read again on each access, so every statement uses whatever context AppUtils holds at
        /// that moment, not the one current when the object was built.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// 构造器
        /// </summary>
        public TaskPeriodDurDAO(ParamType type = ParamType.RunTime)
        {
            // Defaults to ParamType.RunTime when the caller passes nothing, so a bare constructor
            // works on the run-time table.
            _paramType = type;
        }

        /// <summary>
        /// A new DatabaseHelper is built on every access; only its ParameterToken is used here, to
        /// prefix parameter names in WHERE clauses.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        #region 增删改


        /// <summary>
        /// 插入一条任务时期时间点定义
        /// </summary>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // Column list and VALUES list come from the same helper, so both hold the same nine
            // names in the same order: TASK_ID through UPDATETIME.
            StringBuilder sql = new StringBuilder();
            sql.Append(" INSERT INTO ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append("(");
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(false, null));
            sql.Append(") VALUES (");
            // With paramMode true each column name gets the parameter token as its prefix, so the
            // placeholders match the parameter names that GetTaskPeriodDurDefineParas creates.
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(true, null));
            sql.Append(")");

            IDao snpDao = Context.Dao;

            // Binds all nine column values of the one object; the result is true when the insert
            // reports at least one row affected.
            return (snpDao.ExecuteNonQuery(sql.ToString(), GetTaskPeriodDurDefineParas(snpDao,taskPeriodDurDefine)) > 0);
        }


        /// <summary>
        /// 插入多条任务时期时间点定义
        /// </summary>
        /// <param name="taskPeriodDurDefines"></param>
        /// <returns></returns>
        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            // The statement text is the same as in the single-row insert; only the parameter
            // binding differs.
            StringBuilder sql = new StringBuilder();
            sql.Append(" INSERT INTO ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append("(");
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(false, null));
            sql.Append(") VALUES (");
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(true, null));
            sql.Append(")");

            IDao snpDao = Context.Dao;

            // Goes through the DAO returned by ForBulkOps, with one BulkValuesParameter per
            // column. Each array holds one value per element of the input, for example three
            // defines give nine arrays of length three.
            bool doResult = snpDao.ForBulkOps().ExecuteNonQuery(sql.ToString(),
                GetTaskPeriodDurDefineParas(snpDao, taskPeriodDurDefines.ToList())) > 0;

            return doResult;
        }


        /// <summary>
        /// 删除任务时期定义
        /// </summary>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" DELETE FROM ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append(" WHERE ");
            // Format argument {0} is the parameter token and {1} the column, so with a token of
            // "@" this gives " TASK_ID=@TASK_ID ", and the parameter created below carries the
            // same name.
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TASK_ID");
            sql.Append(" AND ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PERIOD_CODE");

            IDao snpDao = Context.Dao;

            IDaParameter paraTaskId = snpDao.CreateParameter("TASK_ID", DbType.Int32, taskPeriodDurDefine.TaskId);
            IDaParameter paraPeriodCode = snpDao.CreateParameter("PERIOD_CODE", DbType.String, taskPeriodDurDefine.PeriodCode);

            // Removes only the row that matches both key parts; the other fields of the passed
            // object are not used.
            return (snpDao.ExecuteNonQuery(sql.ToString(), new IDaParameter[] { paraTaskId, paraPeriodCode }) > 0);
        }




        /// <summary>
        /// 删除一个任务的所有时期时间点定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" DELETE FROM ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append(" WHERE ");
            // Only TASK_ID is filtered, so every period row of the task is deleted; false means
            // the task had no rows.
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TASK_ID");

            IDao snpDao = Context.Dao;

            IDaParameter paraTaskId = snpDao.CreateParameter("TASK_ID", DbType.Int32, taskId);

            return (snpDao.ExecuteNonQuery(sql.ToString(), new IDaParameter[] { paraTaskId }) > 0);
        }

        #region

        /// <summary>
        /// 获取所有的任务时期定义
        /// </summary>
        /// <returns></returns>
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT ");
            // The insert column helper doubles as the SELECT list, which keeps the read columns
            // the same as the names DataReader2TaskPeriodDurDefine looks up.
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(false,null));
            sql.Append(" FROM ");
            sql.Append(TaskPeriodDurationTableName);

            IDao snpDao = Context.Dao;

            List<TaskPeriodDurDefine> resultList = new List<TaskPeriodDurDefine>();

            // No WHERE and no ORDER BY, so every row of the table comes back in whatever order the
            // database returns it; an empty table gives an empty list, not null.
            using (IDataReader dataReader = snpDao.ExecuteReader(sql.ToString()))
            {
                while (dataReader.Read())
                {
                    TaskPeriodDurDefine make = new TaskPeriodDurDefine();
                    // Each row gets a fresh object, so a column that is DBNull keeps that object's
                    // default value.
                    DataReader2TaskPeriodDurDefine(dataReader, ref make);
                    resultList.Add(make);
                }
            }
            return resultList;
        }


        /// <summary>
        /// 获取一个任务的所有时期时间定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefinesByTaskId(int taskId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT ");
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(false, null));
            sql.Append(" FROM ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append(" WHERE ");
            // The rows of one task are returned sorted by PERIOD_CODE.
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TASK_ID");
            sql.Append(" ORDER BY ");
            sql.Append("PERIOD_CODE");

            IDao snpDao = Context.Dao;

            IDaParameter paraTaskId = snpDao.CreateParameter("TASK_ID", DbType.Int32, taskId);

            List<TaskPeriodDurDefine> resultList = new List<TaskPeriodDurDefine>();

            using (IDataReader dataReader = snpDao.ExecuteReader(sql.ToString(), new IDaParameter[] { paraTaskId }))
            {
                while (dataReader.Read())
                {
                    TaskPeriodDurDefine durDefine = new TaskPeriodDurDefine();
                    DataReader2TaskPeriodDurDefine(dataReader, ref durDefine);
                    resultList.Add(durDefine);
                }
            }
            return resultList;
        }

        #endregion

        #region

        /// <summary>
        /// 返回一个任务对应的时期时间定义
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="periodCode"></param>
        /// <returns></returns>
        public TaskPeriodDurDefine GetTaskPeriodDurationDefine(int taskID, string periodCode)
        {
            // Task ids below 1 (0 or negative) are rejected before any query runs.
            if (taskID < 1)
            {
                throw new Exception("任务Id为空！");
            }
            // A null or empty period code is also rejected with a plain Exception.
            if (String.IsNullOrEmpty(periodCode))
            {
                throw new Exception("时期CODE为空！");
            }

            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT ");
            sql.Append(GetTaskPeriodDurDefineSqlStrOfInsert(false, null));
            sql.Append(" FROM ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append(" WHERE ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TASK_ID");
            sql.Append(" AND ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PERIOD_CODE");

            IDao snpDao = Context.Dao;
            IDaParameter paraTaskId = snpDao.CreateParameter("TASK_ID", DbType.Int32, taskID);
            IDaParameter paraPeriodCode = snpDao.CreateParameter("PERIOD_CODE", DbType.String, periodCode);

            // Both key parts are bound, so at most the first matching row is read here.
            using (IDataReader dataReader = snpDao.ExecuteReader(sql.ToString(), new IDaParameter[] { paraTaskId,paraPeriodCode }))
            {
                // Only the first row is mapped; any further matching rows are ignored.
                if (dataReader.Read())
                {
                    TaskPeriodDurDefine durDefine = new TaskPeriodDurDefine();
                    DataReader2TaskPeriodDurDefine(dataReader, ref durDefine);
                    return durDefine;
                }
            }
            // Returns null, not an empty object, when no row matches.
            return null;
        }

        #endregion

        #region

        /// <summary>
        /// 更新任务时期时间定义
        /// </summary>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" UPDATE ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append(" SET ");
            // The SET list writes all nine columns, including the two key columns that the WHERE
            // clause matches on.
            sql.Append(GetTaskPeriodDurDefineSqlStrOfUpdate(null));
            sql.Append(" WHERE ");
            // The WHERE clause reuses the TASK_ID and PERIOD_CODE parameter names from the SET
            // list, so no extra parameters are added below.
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TASK_ID");
            sql.Append(" AND ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PERIOD_CODE");

            IDao snpDao = Context.Dao;

            // Uses the same nine-parameter set as the single insert; the key values of the passed
            // object choose the row and are also written back into it.
            return (snpDao.ExecuteNonQuery(sql.ToString(), GetTaskPeriodDurDefineParas(snpDao,taskPeriodDurDefine)) > 0);
        }

        #endregion

        #region

        /// <summary>
        /// 根据任务和时期CODE删除时期时间定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="periodCode"></param>
        /// <returns></returns>
        public bool DelTaskPeriodDurDefineByTaskNPeriodCode(int taskId, string periodCode)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" DELETE FROM ");
            sql.Append(TaskPeriodDurationTableName);
            sql.Append(" WHERE ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TASK_ID");
            sql.Append(" AND ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PERIOD_CODE");

            IDao snpDao = Context.Dao;

            IDaParameter paraTaskId = snpDao.CreateParameter("TASK_ID", DbType.Int32, taskId);
            IDaParameter paraPeriodCode = snpDao.CreateParameter("PERIOD_CODE", DbType.String, periodCode);

            return (snpDao.ExecuteNonQuery(sql.ToString(), new IDaParameter[] { paraTaskId, paraPeriodCode }) > 0);
        }

        #endregion

        #endregion

        #region PrivatePart

        /// <summary>
        /// 获取表对应的数据库表名
        /// </summary>
        private string TaskPeriodDurationTableName
        {
            get
            {
                // Looks up the name on each access; the table type is fixed, and only _paramType
                // varies between instances.
                return ParamTableProvider.GetTableName(ParamTableType.TaskPeriodDurDef, _paramType);
            }
        }

        #region

        /// <summary>
        /// 获取任务时期定义的修改SQL语句
        /// </summary>
        /// <param name="tableNamePre"></param>
        /// <returns></returns>
        private static string GetTaskPeriodDurDefineSqlStrOfUpdate(string tableNamePre)
        {
            StringBuilder updSql = new StringBuilder();
            // Fetches the token through a new helper on the current context, because this static
            // method has no access to the instance Helper.
            string paramToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            // A non-empty prefix such as "T" qualifies each column as "T.TASK_ID"; null or empty
            // leaves the names bare.
            string tableDot = String.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            // Format arguments are {0} the qualifier, {1} the token and {2} the column, giving "
            // TASK_ID=<token>TASK_ID, " with a bare name.
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "TASK_ID");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "PERIOD_CODE");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "START_DATE");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "END_DATE");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "WRITE_TYPE");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "WRITE_START_DATE");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "WRITE_END_DATE");
            updSql.AppendFormat(" {0}{2}={1}{2}, ", tableDot, paramToken, "SERVERCODE");
            // The last assignment has no trailing comma, so the text can be followed directly by
            // the WHERE clause.
            updSql.AppendFormat(" {0}{2}={1}{2} ", tableDot, paramToken, "UPDATETIME");
            return updSql.ToString();
        }

        /// <summary>
        /// 获取任务时期定义的增加SQL语句
        /// </summary>
        /// <param name="paramMode">是否参数化对象名</param>
        /// <param name="tableNamePre"></param>
        /// <returns></returns>
        private static string GetTaskPeriodDurDefineSqlStrOfInsert(bool paramMode, string tableNamePre)
        {
            StringBuilder addSql = new StringBuilder();
            // In parameter mode the table qualifier is ignored and the token becomes the prefix;
            // otherwise the prefix is the optional "table." qualifier or nothing.
            string prefix = paramMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : (String.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            // The column order here must match the parameter arrays built below and the order of
            // the reader fields.
            addSql.Append(prefix).Append("TASK_ID").Append(",");
            addSql.Append(prefix).Append("PERIOD_CODE").Append(",");
            addSql.Append(prefix).Append("START_DATE").Append(",");
            addSql.Append(prefix).Append("END_DATE").Append(",");
            addSql.Append(prefix).Append("WRITE_TYPE").Append(",");
            addSql.Append(prefix).Append("WRITE_START_DATE").Append(",");
            addSql.Append(prefix).Append("WRITE_END_DATE").Append(",");
            addSql.Append(prefix).Append("SERVERCODE").Append(",");
            // No comma after the last column, so callers can close the list with ")" or follow it
            // with FROM.
            addSql.Append(prefix).Append("UPDATETIME");
            return addSql.ToString();
        }

        /// <summary>
        /// 获取任务时期定义的SQL参数
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskPeriodDurDefine"></param>
        /// <returns></returns>
        private static IDaParameter[] GetTaskPeriodDurDefineParas(IDao dao, TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // The parameter names carry no token; the SQL text adds the token in front of the same
            // names. WriteType is bound as its underlying integer value.
            IEnumerable<IDaParameter> sqlParas = new IDaParameter[] 
            {
                dao.CreateParameter("TASK_ID", DbType.Int32, taskPeriodDurDefine.TaskId),
                dao.CreateParameter("PERIOD_CODE", DbType.String, taskPeriodDurDefine.PeriodCode),
                dao.CreateParameter("START_DATE", DbType.DateTime, taskPeriodDurDefine.StartDate),
                dao.CreateParameter("END_DATE", DbType.DateTime, taskPeriodDurDefine.EndDate),
                dao.CreateParameter("WRITE_TYPE", DbType.Int32, (int)taskPeriodDurDefine.WriteType),
                dao.CreateParameter("WRITE_START_DATE", DbType.DateTime, taskPeriodDurDefine.WriteStartDate),
                dao.CreateParameter("WRITE_END_DATE", DbType.DateTime, taskPeriodDurDefine.WriteEndDate),
                dao.CreateParameter("SERVERCODE", DbType.String, taskPeriodDurDefine.ServerCode),
                dao.CreateParameter("UPDATETIME", DbType.DateTime, taskPeriodDurDefine.UpdateTime)
            };
            // ToArray copies the sequence into a new array, which is the type the DAO call
            // expects.
            return sqlParas.ToArray();
        }

        /// <summary>
        /// 获取任务时期定义的SQL批定义参数
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskPeriodDurDefines"></param>
        /// <returns></returns>
        private static BulkValuesParameter[] GetTaskPeriodDurDefineParas(IDao dao, List<TaskPeriodDurDefine> taskPeriodDurDefines)
        {
            // Each of the nine arrays below has one slot per define, and index i in every array
            // refers to the same define.
            int length = taskPeriodDurDefines.Count;
            int[] taskIds = new int[length];
            string[] periodCodes = new string[length];
            DateTime[] startDates = new DateTime[length];
            DateTime[] endDates = new DateTime[length];
            int[] writeTypes = new int[length];
            // The two write dates are nullable arrays, so a define without write dates is passed
            // as null in that slot.
            DateTime?[] writeStartDates = new DateTime?[length];
            DateTime?[] writeEndDates = new DateTime?[length];
            string[] severCodes = new string[length];
            DateTime[] updateTimes = new DateTime[length];
            // Splits the list column by column, turning row-wise objects into the column-wise
            // arrays that BulkValuesParameter takes.
            for (int i = 0; i < length; i++)
            {
                taskIds[i] = taskPeriodDurDefines[i].TaskId;
                periodCodes[i] = taskPeriodDurDefines[i].PeriodCode;
                startDates[i] = taskPeriodDurDefines[i].StartDate;
                endDates[i] = taskPeriodDurDefines[i].EndDate;
                writeTypes[i] = (int)taskPeriodDurDefines[i].WriteType;
                writeStartDates[i] = taskPeriodDurDefines[i].WriteStartDate;
                writeEndDates[i] = taskPeriodDurDefines[i].WriteEndDate;
                severCodes[i] = taskPeriodDurDefines[i].ServerCode;
                updateTimes[i] = taskPeriodDurDefines[i].UpdateTime;
            }

            // Names and DbTypes match the single-row parameters, so the same INSERT text works for
            // both paths.
            BulkValuesParameter[] bulkValuesParameter = new BulkValuesParameter[] 
            {
                new BulkValuesParameter("TASK_ID", DbType.Int32, taskIds),
                new BulkValuesParameter("PERIOD_CODE", DbType.String, periodCodes),
                new BulkValuesParameter("START_DATE", DbType.DateTime, startDates),
                new BulkValuesParameter("END_DATE", DbType.DateTime, endDates),
                new BulkValuesParameter("WRITE_TYPE", DbType.Int32, writeTypes),
                new BulkValuesParameter("WRITE_START_DATE", DbType.DateTime, writeStartDates),
                new BulkValuesParameter("WRITE_END_DATE", DbType.DateTime, writeEndDates),
                new BulkValuesParameter("SERVERCODE", DbType.String, severCodes),
                new BulkValuesParameter("UPDATETIME", DbType.DateTime, updateTimes)
            };
            return bulkValuesParameter;
        }

        #endregion
        /// <summary>
        /// 将数据库查询出的数据赋予任务时期定义对象
        /// </summary>
        /// <param name="dataReader"></param>
        /// <param name="taskPeriodDurDefine"></param>
        private static void DataReader2TaskPeriodDurDefine(IDataReader dataReader, ref TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // Each column is copied only when it is not DBNull; otherwise the target property
            // keeps the value it already had.
            if (dataReader["TASK_ID"] != DBNull.Value)
            {
                // Values are converted through their string form, so any numeric database type
                // whose text parses as an Int32 is accepted.
                taskPeriodDurDefine.TaskId = Convert.ToInt32(dataReader["TASK_ID"].ToString());
            }
            if (dataReader["PERIOD_CODE"] != DBNull.Value)
            {
                taskPeriodDurDefine.PeriodCode = dataReader["PERIOD_CODE"].ToString();
            }
            if (dataReader["START_DATE"] != DBNull.Value)
            {
                // DateTime.Parse on the value's string form uses the current culture, as it has no
                // format argument.
                taskPeriodDurDefine.StartDate = DateTime.Parse(dataReader["START_DATE"].ToString());
            }
            if (dataReader["END_DATE"] != DBNull.Value)
            {
                taskPeriodDurDefine.EndDate = DateTime.Parse(dataReader["END_DATE"].ToString());
            }
            if (dataReader["WRITE_TYPE"] != DBNull.Value)
            {
                // The stored write type is read as text and mapped to the enum by
                // String2WriteType.
                taskPeriodDurDefine.WriteType = String2WriteType(dataReader["WRITE_TYPE"].ToString());
            }
            if (dataReader["WRITE_START_DATE"] != DBNull.Value)
            {
                // Assigns a nullable date; when the column is DBNull the property is left as it
                // was, which is null on a fresh object.
                taskPeriodDurDefine.WriteStartDate = (DateTime?)DateTime.Parse(dataReader["WRITE_START_DATE"].ToString());
            }
            if (dataReader["WRITE_END_DATE"] != DBNull.Value)
            {
                taskPeriodDurDefine.WriteEndDate = (DateTime?)DateTime.Parse(dataReader["WRITE_END_DATE"].ToString());
            }
            if (dataReader["SERVERCODE"] != DBNull.Value)
            {
                taskPeriodDurDefine.ServerCode = dataReader["SERVERCODE"].ToString();
            }
            if (dataReader["UPDATETIME"] != DBNull.Value)
            {
                taskPeriodDurDefine.UpdateTime = DateTime.Parse(dataReader["UPDATETIME"].ToString());
            }
        }

        /// <summary>
        /// 数据库类型转换
        /// </summary>
        /// <param name="writeType"></param>
        /// <returns></returns>
        private static TaskPeriodWriteType String2WriteType(string writeType)
        {
            // Maps "0" to EVERYDAY, "1" to INWRITE and "2" to CYCLE, the same pairs that
            // WriteType2String gives back.
            switch (writeType)
            {
                case "0":
                    {
                        return TaskPeriodWriteType.EVERYDAY;
                    }
                case "1":
                    {
                        return TaskPeriodWriteType.INWRITE;
                    }
                case "2":
                    {
                        return TaskPeriodWriteType.CYCLE;
                    }
                // Any other text, for example "3" or "", falls back to EVERYDAY rather than
                // failing.
                default:
                    return TaskPeriodWriteType.EVERYDAY;
            }
        }

        /// <summary>
        /// Reverse of String2WriteType: turns the enum back into its stored code, "0", "1" or "2".
        /// </summary>
        private static string WriteType2String(TaskPeriodWriteType writeType)
        {
            switch (writeType)
            {
                case TaskPeriodWriteType.EVERYDAY:
                    return "0";
                case TaskPeriodWriteType.INWRITE:
                    return "1";
                case TaskPeriodWriteType.CYCLE:
                    return "2";
                // An enum value outside the three listed cases gives null, not a code.
                default:
                    return null;
            }
        }
        #endregion

    }
}
