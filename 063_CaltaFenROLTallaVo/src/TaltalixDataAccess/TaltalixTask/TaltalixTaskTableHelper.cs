/*
 * Generates, once, the SQL for the SYS_TRANSFERTASKCONFIG table and offers query, insert, update
 * and delete methods over it. A single instance is created by a static initializer and reached
 * through TaltalixTaskTableHelperInstance. Its constructor builds every statement from one list of
 * Field definitions and registers each as a SqlInfo in the TableHelper registry, under a
 * function-name constant. Each data method builds a Field-to-value map whose keys match the
 * colon-prefixed parameter names in those statements. It hands that map, the table name and the
 * function name to TableSingletonManager, which runs the statement; for row queries, the factory
 * it supplies turns rows into TaltalixTaskBaseInfo objects. The binary TASKZIP column is left out
 * of the row queries and is read on its own as a byte array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask
{
    /// <summary>
    /// 平台数据表访问
    /// </summary>
    internal class TaltalixTaskTableHelper : TableHelper
    {

        #region Fields

        /// <summary>
        /// Each name here is used both as a column name in the generated SQL and as the parameter
        /// name after the colon. The two GUID columns are binary and receive Guid.ToByteArray()
        /// output.
        /// </summary>
        internal static readonly Field FieldTaskGuid = new Field("JIONBTASKGUID", DbType.Binary);
        internal static readonly Field FieldServerCode = new Field("SERVERCODE", DbType.String);
        internal static readonly Field FieldTaskTitle = new Field("TASKTITLE", DbType.String);
        internal static readonly Field FieldTaskFlag = new Field("TASKFLAG", DbType.String);
        internal static readonly Field FieldPath = new Field("PATH", DbType.String);
        internal static readonly Field FieldTaskYear = new Field("TASKYEAR", DbType.Int32);
        internal static readonly Field FieldFileFlag = new Field("FILEFLAG", DbType.String);
        internal static readonly Field FieldPeriodFormat = new Field("PeriodFormat", DbType.String);
        internal static readonly Field FieldTaskZip = new Field("TASKZIP", DbType.Binary);
        internal static readonly Field FieldDefaultScheme = new Field("DEFAULTSCHEME", DbType.Binary);

        internal const string TaskTableName = "SYS_TRANSFERTASKCONFIG";
        /// <summary>
        /// The constructor adds all ten fields to this table before any SqlInfo is created from it.
        /// </summary>
        internal readonly Table TaltalixTaskTable = new Table(TaskTableName);

        #endregion

        #region Sql信息

        #region 查询方法  
        /// <summary>
        /// 查询所有的平台任务
        /// </summary>
        private const int QueryAllTaskBaseInfoParamCount = 0;
        /// <summary>
        /// Function names are the registry keys, so each must be unique. The data methods pass
        /// these constants to TableSingletonManager to pick the statement.
        /// </summary>
        internal const string QueryAllTaskBaseInfoFuncName = @"查询所有的平台任务";
        private readonly SqlInfo QueryAllTaskBaseInfo;

        /// <summary>
        /// 根据任务标识和服务器标识查询任务
        /// </summary>
        private const int QueryTaskBaseInfoByFlagServerParamCount = 2;
        internal const string QueryTaskBaseInfoByFlagServerFuncName = @"根据任务标识和服务器标识查询平台任务";
        private readonly SqlInfo QueryTaskBaseInfoByFlagServer;

        /// <summary>
        /// 根据Guid查询平台任务数据
        /// </summary>
        private const int QueryTaskByGuidParamCount = 1;
        internal const string QueryTaskByGuidFuncName = @"根据Guid查询平台任务";
        private readonly SqlInfo QueryTaskByGuid;

        /// <summary>
        /// 根据Guid查询任务
        /// </summary>
        private const int QueryTaskZipByGuidParamCount = 1;
        internal const string QueryTaskZipByGuidFuncName = @"根据Guid获取任务压缩包";
        private readonly SqlInfo QueryTaskZipByGuidSqlInfo;

        /// <summary>
        /// 根据任务标识和服务器标志查询任务
        /// </summary>
        private const int QueryTaskZipByFlagServerParamCount = 2;
        internal const string QueryTaskZipByFlagServerFuncName = @"根据任务标识和服务器标志查询获取文件包";
        private readonly SqlInfo QueryTaskZipByFlagServerSqlInfo;
        #endregion

        #region 新增方法

        /// <summary>
        /// 插入任务数据
        /// </summary>
        private const int InsertTaskInfoParamCount = 10;
        /// <summary>
        /// Ten matches the ten entries in both the insert column list and its :parameter list, all
        /// supplied by GetAllParams.
        /// </summary>
        internal const string InsertTaskInfoFuncName = @"插入平台任务";
        private readonly SqlInfo InsertTaskInfo;


        #endregion

        #region 修改方法

        /// <summary>
        /// 根据任务Guid来更新
        /// </summary>
        private const int UpdateTaskInfoByGuidParamCount = 10;
        /// <summary>
        /// The SET list names every column and the WHERE clause reuses :JIONBTASKGUID, so the ten
        /// entries from GetAllParams cover the statement.
        /// </summary>
        internal const string UpdateTaskInfoByGuidFuncName = @"根据任务Guid更新任务";
        private readonly SqlInfo UpdateTaskInfoByGuid;

        /// <summary>
        /// 根据任务标识和服务器标识来更新任务数据
        /// </summary>
        private const int UpdateTaskInfoByFlagServerParamCount = 10;
        /// <summary>
        /// The WHERE clause reuses :TASKFLAG and :SERVERCODE from the same ten-entry map that fills
        /// the SET list.
        /// </summary>
        internal const string UpdateTaskInfoByFlagServerFuncName = @"根据任务标识和服务器标识更新平台任务";
        private readonly SqlInfo UpdateTaskInfoByFlagServer;

        #endregion

        #region 删除方法
        /// <summary>
        /// 根据任务标识和服务器标识 删除任务数据
        /// </summary>
        private const int DeleteTaskInfoByFlagServerParamCount = 2;
        internal const string DeleteTaskInfoByFlagServerFuncName = @"根据任务标识和服务器标识删除平台任务";
        private readonly SqlInfo DeleteTaskInfoByFlagServer;

        /// <summary>
        /// 根据任务Guid删除任务数据
        /// </summary>
        private const int DeleteTaskInfoByGuidParamCount = 1;
        internal const string DeleteTaskInfoByGuidFuncName = @"根据任务Guid删除平台任务";
        private readonly SqlInfo DeleteTaskByGuidSqlInfo;


        #endregion

        #region 修改默认方案标识

        /// <summary>
        /// 根据Task的Skey修改默认方案key
        /// </summary>
        private readonly int UpdateDefaultSchemeParamCount = 2;
        /// <summary>
        /// Two parameters are needed: :DEFAULTSCHEME in SET and :JIONBTASKGUID in WHERE.
        /// </summary>
        internal const string UpdateDefaultSchemeFuncName = @"根据任务Guid修改默认方案";
        private readonly SqlInfo UpdateDefaultSchemeSqlInfo;

        #endregion

        #endregion

        #region 平台数据访问管理器 单例模式

        /// <summary>
        /// The static initializer creates this instance, so the constructor, and with it all SQL
        /// generation, runs once, when the type is first used.
        /// </summary>
        private static readonly TaltalixTaskTableHelper _Helper = new TaltalixTaskTableHelper();
        internal override string TableName
        {
            get { return TaskTableName; }
        }

        internal static TaltalixTaskTableHelper TaltalixTaskTableHelperInstance()
        {
            return _Helper;
        }

        private TaltalixTaskTableHelper()
        {
            TaltalixTaskTable.AddField(FieldTaskGuid, true);
            TaltalixTaskTable.AddField(FieldServerCode);
            TaltalixTaskTable.AddField(FieldTaskTitle);
            TaltalixTaskTable.AddField(FieldTaskFlag);
            TaltalixTaskTable.AddField(FieldPath);
            TaltalixTaskTable.AddField(FieldTaskYear);
            TaltalixTaskTable.AddField(FieldFileFlag);
            TaltalixTaskTable.AddField(FieldPeriodFormat);
            TaltalixTaskTable.AddField(FieldTaskZip);
            TaltalixTaskTable.AddField(FieldDefaultScheme);

            // The order here fixes the column order of the select, update and insert lists. The
            // factory reads select results by column name, not by position.
            var fieldList = new List<Field>(9)
            {
                FieldTaskGuid,
                FieldServerCode,
                FieldTaskTitle,
                FieldTaskFlag,
                FieldPath,
                FieldTaskYear,
                FieldFileFlag,
                FieldPeriodFormat,       
                FieldTaskZip,
                FieldDefaultScheme
            };

            var sb = new StringBuilder(64);
            var updatesb = new StringBuilder(64);
            var insertFieldSb = new StringBuilder(64);
            var insertParamSb = new StringBuilder(64);
            foreach (var field in fieldList)
            {
                // TASKZIP is left out of the select list so row queries do not load the archive;
                // only the two zip queries select it.
                if (field != FieldTaskZip)
                {
                    sb.Append(field.Name).Append(",");  //selectFieldStr ：  FieldTaskGuid,FieldTaskFlag,FieldPath,FieldFileFlag  --每个字段
                }
                // Each column is bound to a parameter of its own name, e.g.
                // "TASKTITLE=:TASKTITLE,".
                updatesb.Append(field.Name).Append("=:").Append(field.Name).Append(",");
                insertFieldSb.Append(field.Name).Append(",");   //FieldTaskGuid,FieldTaskFlag,FieldPath,FieldFileFlag
                insertParamSb.Append(":").Append(field.Name).Append(",");  //:FieldTaskGuid,:FieldTaskFlag,:FieldPath,:FieldFileFlag
            }
            // Drops the trailing comma from each list; every list has at least one entry, so the
            // lengths stay positive.
            sb.Length -= 1;
            updatesb.Length -= 1;
            insertFieldSb.Length -= 1;
            insertParamSb.Length -= 1;

            #region 语句部分

            string selectFieldStr = sb.ToString();
            //执行语句中的Set集合
            string updateSetStr = updatesb.ToString();
            //条件集合
            string conditionSetStr = string.Format("{0}=:{0} and {1}=:{1}", FieldTaskFlag.Name, FieldServerCode.Name);
            // Every Guid-keyed statement uses "JIONBTASKGUID=:JIONBTASKGUID". The flag/server
            // statements use "TASKFLAG=:TASKFLAG and SERVERCODE=:SERVERCODE".
            string guidconditionSetStr = string.Format("{0}=:{0}", FieldTaskGuid.Name);

            //所有任务语句
            string queryAllTaskInfoSql = string.Format("select {0} from {1} order by {2}", selectFieldStr, TaskTableName, FieldTaskFlag.Name);
            //根据任务标识和服务器标识的查询语句   
            string queryTaskInfoByFlagServerSql = string.Format("Select {0} from {1} where {2} order by {3}", selectFieldStr, TaskTableName, conditionSetStr, FieldTaskFlag.Name);
            //根据任务的Guid查询任务
            string queryTaskInfoByGuidSql = string.Format("Select {0} from {1} where {2} order by {3}", selectFieldStr, TaskTableName, guidconditionSetStr, FieldTaskFlag.Name);
            //根据任务的Guid查询文件
            string queryZipByGuidSql = string.Format("Select {0} from {1} where {2} order by {3}", FieldTaskZip.Name, TaskTableName, guidconditionSetStr, FieldTaskFlag.Name);
            //根据服务器codee和任务Flag获取Zip包
            string queryZipByFlagServerCodeSql = string.Format("Select {0} from {1} where {2} order by {3}", FieldTaskZip.Name, TaskTableName, conditionSetStr, FieldTaskFlag.Name);
            //删除任务语句
            string deleteTaskInfoByFlagServerSql = string.Format("delete from {0} where {1}", TaskTableName, conditionSetStr);
            //通过Guid来删除
            string deleteTaskInfoByGuidSql = string.Format("delete from {0} where {1}", TaskTableName, guidconditionSetStr);
            //修改语句
            string updateByFlagServerSql = string.Format("update {0} set {1} where {2}", TaskTableName, updateSetStr, conditionSetStr);
            //根据任务Guid修改默认方案标识
            string updateDefaultSchemeSql = string.Format("update {0} set {1}=:{1} where {2}", TaskTableName, FieldDefaultScheme.Name, guidconditionSetStr);
            // The SET list includes JIONBTASKGUID and the WHERE clause binds the same parameter,
            // so an update by Guid writes the key back unchanged. Likewise, the flag/server update
            // keeps TASKFLAG and SERVERCODE but may change the stored Guid.
            string updateByGuidSql = string.Format("update {0} set {1} where {2}", TaskTableName, updateSetStr, guidconditionSetStr);
            //插入语句
            string insertTaskInfoSql = string.Format("insert into {0} ({1}) values ({2})", TaskTableName, insertFieldSb, insertParamSb);

            #endregion

            #region 生成SqlInfo信息

            // Each SqlInfo pairs a function name with its SQL text, the table and a parameter
            // count. For example, the Guid queries take one parameter and the flag/server queries
            // take two.
            QueryAllTaskBaseInfo = new SqlInfo(QueryAllTaskBaseInfoFuncName, queryAllTaskInfoSql, TaltalixTaskTable, QueryAllTaskBaseInfoParamCount);
            QueryTaskByGuid = new SqlInfo(QueryTaskByGuidFuncName,queryTaskInfoByGuidSql,TaltalixTaskTable,QueryTaskByGuidParamCount);
            QueryTaskBaseInfoByFlagServer = new SqlInfo(QueryTaskBaseInfoByFlagServerFuncName, queryTaskInfoByFlagServerSql, TaltalixTaskTable, QueryTaskBaseInfoByFlagServerParamCount);
            QueryTaskZipByFlagServerSqlInfo = new SqlInfo(QueryTaskZipByFlagServerFuncName, queryZipByFlagServerCodeSql, TaltalixTaskTable, QueryTaskZipByFlagServerParamCount);
            QueryTaskZipByGuidSqlInfo = new SqlInfo(QueryTaskZipByGuidFuncName, queryZipByGuidSql, TaltalixTaskTable, QueryTaskZipByGuidParamCount);

            UpdateTaskInfoByFlagServer = new SqlInfo(UpdateTaskInfoByFlagServerFuncName, updateByFlagServerSql, TaltalixTaskTable, UpdateTaskInfoByFlagServerParamCount);
            UpdateTaskInfoByGuid = new SqlInfo(UpdateTaskInfoByGuidFuncName, updateByGuidSql, TaltalixTaskTable, UpdateTaskInfoByGuidParamCount);

            UpdateDefaultSchemeSqlInfo = new SqlInfo(UpdateDefaultSchemeFuncName, updateDefaultSchemeSql, TaltalixTaskTable, UpdateDefaultSchemeParamCount);

            DeleteTaskByGuidSqlInfo = new SqlInfo(DeleteTaskInfoByGuidFuncName, deleteTaskInfoByGuidSql, TaltalixTaskTable, DeleteTaskInfoByGuidParamCount);
            DeleteTaskInfoByFlagServer = new SqlInfo(DeleteTaskInfoByFlagServerFuncName, deleteTaskInfoByFlagServerSql, TaltalixTaskTable, DeleteTaskInfoByFlagServerParamCount);

            InsertTaskInfo = new SqlInfo(InsertTaskInfoFuncName, insertTaskInfoSql, TaltalixTaskTable, InsertTaskInfoParamCount);

            #endregion

            #region 添加到集合中

            // Registration goes through Dictionary.Add in the base class. A repeated function name
            // would throw here, inside the static initializer, and surface as a
            // TypeInitializationException.
            AddSqlInfo(QueryAllTaskBaseInfo);
            AddSqlInfo(QueryTaskBaseInfoByFlagServer);
            AddSqlInfo(QueryTaskByGuid);
            AddSqlInfo(QueryTaskZipByFlagServerSqlInfo);
            AddSqlInfo(QueryTaskZipByGuidSqlInfo);
            AddSqlInfo(UpdateTaskInfoByFlagServer);
            AddSqlInfo(UpdateTaskInfoByGuid);
            AddSqlInfo(UpdateDefaultSchemeSqlInfo);
            AddSqlInfo(DeleteTaskInfoByFlagServer);
            AddSqlInfo(DeleteTaskByGuidSqlInfo);
            AddSqlInfo(InsertTaskInfo);

            #endregion
        }

        #endregion

        #region 方法部分

        #region 获取数据方法

        /// <summary>
        /// 查询平台任务列表
        /// </summary>
        /// <param name="dao"></param>
        /// <returns></returns>
        internal IList<TaltalixTaskBaseInfo> QueryTaskBaseInfos(IDao dao)
        {
            ITableDataFactory factory = TableSingletonManager.GetInstance().GetTaltalixTaskDefineFactory();
            // This query has no parameters, so the map is null; rows come back ordered by
            // TASKFLAG.
            IList<ITableData> dataList = TableSingletonManager.GetInstance().QueryTableDatas(dao, null, TaskTableName, QueryAllTaskBaseInfoFuncName, factory);
            IList<TaltalixTaskBaseInfo> taltalixList = new List<TaltalixTaskBaseInfo>(dataList.Count);
            foreach (ITableData t in dataList)
            {
                // The factory always creates TaltalixTaskBaseInfo, so this cast does not produce null.
                taltalixList.Add(t as TaltalixTaskBaseInfo);
            }
            return taltalixList;
        }

        /// <summary>
        /// 通过任务的标识，服务器标识来查询
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskFlag"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        internal TaltalixTaskBaseInfo GetTaskBaseInfoByFlagServerCode(IDao dao, string taskFlag, string serverCode)
        {
            ITableDataFactory factory = TableSingletonManager.GetInstance().GetTaltalixTaskDefineFactory();
            Dictionary<Field, object> paramMap = GetFlagServerCodeParams(taskFlag, serverCode);
            IList<ITableData> dataList = TableSingletonManager.GetInstance().QueryTableDatas(dao, paramMap,
                TaskTableName, QueryTaskBaseInfoByFlagServerFuncName, factory);
            // An empty result raises an exception rather than returning null. The message leaves
            // out the server when serverCode is null or empty.
            if (dataList.Count == 0)
            {
                if (string.IsNullOrEmpty(serverCode))
                {
                    throw new ArgumentException(string.Format("任务标识为【{0}】的任务不存在。", taskFlag));
                }
                throw new ArgumentException(string.Format("服务器标识为【{0}】、任务标识为【{1}】的任务不存在。", serverCode, taskFlag));
            }
            // When several rows match, the first one in TASKFLAG order is returned.
            return dataList[0] as TaltalixTaskBaseInfo;
        }

        /// <summary>
        /// 根据Guid查询任务
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal TaltalixTaskBaseInfo QueryTaskInfoByGuid(IDao dao, Guid guid)
        {
            ITableDataFactory factory = TableSingletonManager.GetInstance().GetTaltalixTaskDefineFactory();
            Dictionary<Field, object> paramMap = GetGuidParams(guid);
            ITableData taskInfo = TableSingletonManager.GetInstance().QueryTableData(dao, paramMap, TaskTableName, QueryTaskByGuidFuncName, factory);
            // Unlike the flag/server lookup, this does not throw. A missing row or any other
            // result type gives null through the as cast, so callers must check for it.
            return taskInfo as TaltalixTaskBaseInfo;
        }

        /// <summary>
        /// 通过Guid获取JIO任务文件
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal byte[] QueryTaskZipByGuid(IDao dao, Guid guid)
        {
            Dictionary<Field, object> paramMap = GetGuidParams(guid);
            // The using block disposes the reader after the bytes are copied into a new array, so
            // the returned array does not depend on the reader.
            using (IDaReader dataReader = TableSingletonManager.GetInstance().QueryReader(dao, paramMap, TaskTableName, QueryTaskZipByGuidFuncName))
            {
                return GetTaskZipByReader(dataReader);
            }
        }

        /// <summary>
        /// 通过任务的标识和服务器标识获取JIO文件包
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskFlag"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        internal byte[] QueryTaskZipByFlagServerCode(IDao dao, string taskFlag, string serverCode)
        {
            Dictionary<Field, object> paramMap = GetFlagServerCodeParams(taskFlag, serverCode);
            // Same reading path as the Guid variant; only the condition and its two parameters
            // differ.
            using (IDaReader dataReader = TableSingletonManager.GetInstance().QueryReader(dao, paramMap, TaskTableName, QueryTaskZipByFlagServerFuncName))
            {
                return GetTaskZipByReader(dataReader);
            }
        }

        /// <summary>
        /// 通过读取器，得到TaskZip文件
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private byte[] GetTaskZipByReader(IDaReader reader)
        {

            // Only the first row is read. No row, a DBNull value or a zero-length value each yield
            // null.
            if (reader.Read())
            {
                if (reader[FieldTaskZip.Name] is DBNull)
                {
                    return null;
                }

                //获取字节数组
                byte[] array = null;
                // Column ordinal 0 is TASKZIP, because the zip queries select only that column.
                // The call with a null buffer is used to get the value's total length, which then
                // sizes the array.
                long total = reader.GetBytes(0, 0, array, 0, 1);
                if (total < 1)
                {
                    return null;
                }

                array = new byte[total];
                // Arrays are indexed by int, so a length of int.MaxValue or more is refused. For
                // example, a 5,000-byte archive passes and is copied with one GetBytes call.
                if (total < int.MaxValue)
                {
                    reader.GetBytes(0, 0, array, 0, (int)total);
                }
                else
                {
                    //zip不支持超大文件
                    throw new NotSupportedException("不支持超大文件！");
                }
                return array;
            }
            return null;
        }

        #endregion

        #region 数据操作方法
        /// <summary>
        /// 通过任务标识删除
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskFlag"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        internal int DeleteTaskByTitleServerCode(IDao dao, string taskFlag, string serverCode)
        {
            Dictionary<Field, object> paramMap = GetFlagServerCodeParams(taskFlag, serverCode);
            // The result of ExcuteNoQuery is passed straight back to the caller.
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, TaskTableName, paramMap,
                DeleteTaskInfoByFlagServerFuncName);
        }

        /// <summary>
        /// 根据Guid来删除
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal int DeleteTaskByGuid(IDao dao, Guid guid)
        {
            Dictionary<Field, object> paramMap = GetGuidParams(guid);
            // The single Guid parameter selects the row to remove; the ExcuteNoQuery result is
            // returned as is.
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, TaskTableName, paramMap,
                DeleteTaskInfoByGuidFuncName);
        }

        /// <summary>
        /// 更新平台任务
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="baseInfo"></param>
        /// <param name="taskZip"></param>
        /// <returns></returns>
        internal int UpdateTaskByTitleServerCode(IDao dao, TaltalixTaskBaseInfo baseInfo, byte[] taskZip)
        {
            // The full ten-entry map feeds both the SET list and the WHERE clause. The row is
            // found by baseInfo's TaskFlag and ServerCode, and all other columns, including the
            // Guid and the zip, are overwritten.
            Dictionary<Field, object> paramMap = GetAllParams(baseInfo, taskZip);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, TaskTableName, paramMap,
                UpdateTaskInfoByFlagServerFuncName);
        }

        internal int UpdateTaskByGuid(IDao dao, TaltalixTaskBaseInfo baseInfo, byte[] taskZip)
        {
            // Uses the same map, but the row is found by TaskGuid, so the flag, server code and
            // every other column may change.
            Dictionary<Field, object> paramMap = GetAllParams(baseInfo, taskZip);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, TaskTableName, paramMap,
                UpdateTaskInfoByGuidFuncName);
        }

        /// <summary>
        /// 更新任务的默认方案
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskGuid"></param>
        /// <param name="schemeGuid"></param>
        /// <returns></returns>
        internal int UpdateDefaultScheme(IDao dao, Guid taskGuid, Guid schemeGuid)
        {
            // Both Guids are converted to byte arrays to match the binary columns; only
            // DEFAULTSCHEME is changed.
            var paramMap = new Dictionary<Field, object>(2);
            paramMap.Add(FieldTaskGuid, taskGuid.ToByteArray());
            paramMap.Add(FieldDefaultScheme, schemeGuid.ToByteArray());
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, TaskTableName, paramMap, UpdateDefaultSchemeFuncName);
        }

        /// <summary>
        /// 插入平台任务
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="baseInfo"></param>
        /// <param name="taskZip"></param>
        /// <returns></returns>
        internal int InsertTask(IDao dao, TaltalixTaskBaseInfo baseInfo, byte[] taskZip)
        {
            // The insert uses the same ten-entry map as the full updates, so the new row gets
            // every column, including the zip bytes.
            Dictionary<Field, object> paramMap = GetAllParams(baseInfo, taskZip);
            return TableSingletonManager.GetInstance().ExcuteNoQuery(dao, TaskTableName, paramMap, InsertTaskInfoFuncName);
        }

        #endregion

        #region 条件集合

        private Dictionary<Field, object> GetGuidParams(Guid guid)
        {
            // One entry keyed by FieldTaskGuid serves every Guid-keyed statement: the row query,
            // the zip query and the delete.
            var paramMap = new Dictionary<Field, object>(TaltalixTaskTableHelper.QueryTaskByGuidParamCount);
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskGuid, guid.ToByteArray());
            return paramMap;
        }

        /// <summary>
        /// 获取任务标识和服务器标识的集合
        /// </summary>
        /// <param name="taskFlag"></param>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        private Dictionary<Field, object> GetFlagServerCodeParams(string taskFlag, string serverCode)
        {
            // Both entries are added even when serverCode is null or empty, so the statement
            // always receives two parameters.
            var paramMap = new Dictionary<Field, object>(TaltalixTaskTableHelper.QueryTaskBaseInfoByFlagServerParamCount);
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskFlag, taskFlag);
            paramMap.Add(TaltalixTaskTableHelper.FieldServerCode, serverCode);
            return paramMap;
        }

        /// <summary>
        /// 获取插入和修改需要用到的条件集合
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <param name="taskZip"></param>
        /// <returns></returns>
        private Dictionary<Field, object> GetAllParams(TaltalixTaskBaseInfo taskInfo, byte[] taskZip)
        {

            // The keys cover all ten fields, which lets one map serve the insert and both full
            // updates.
            var paramMap = new Dictionary<Field, object>(TaltalixTaskTableHelper.InsertTaskInfoParamCount - 1);
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskGuid, taskInfo.TaskGuid.ToByteArray());
            paramMap.Add(TaltalixTaskTableHelper.FieldServerCode, taskInfo.ServerCode);
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskTitle, taskInfo.TaskTitle);
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskFlag, taskInfo.TaskFlag);
            // Writes the raw stored path, not GetRelatedTaskDir, so a remote task's path is stored
            // without the inserted server code.
            paramMap.Add(TaltalixTaskTableHelper.FieldPath, taskInfo.GetDbRelatedTaskDir());
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskYear, taskInfo.TaskYear);
            paramMap.Add(TaltalixTaskTableHelper.FieldFileFlag, taskInfo.FileFlag);
            paramMap.Add(TaltalixTaskTableHelper.FieldPeriodFormat, taskInfo.PeriodFormat);
            // taskZip is stored as given in the binary TASKZIP column.
            paramMap.Add(TaltalixTaskTableHelper.FieldTaskZip, taskZip);
            paramMap.Add(TaltalixTaskTableHelper.FieldDefaultScheme, taskInfo.DefaultScheme.ToByteArray());
            return paramMap;
        }

        #endregion

        #endregion
    }
}
