/*
 * Records deletions in the SYS_DeletedDataLog table and reads them back, using an IDao.
 * LogDeletedData inserts one row with a table name, a key string serialized from master and row
 * keys, and an optional version begin date. The three ExecuteReader overloads select rows by table
 * name, after a time, or between two times. The SQL text is built once per database type using the
 * DAO's parameter token and is cached in SqlInfoManager. Query results are wrapped in
 * DeletedDataLogReader, which hands out rows one at a time and parses a row's key string back into
 * a NameValueSet only when Keys is first read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using com.miletra.expression.common;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.DeletedDataLog;
using CaltaFen.ROL.DataAccess.DeletedDataLog.Misc;

namespace CaltaFen.ROL.DataAccess.Impl.DeletedDataLog
{
    /// <summary>
    /// 已删除数据日志管理器实现
    /// </summary>
    internal class DeletedDataLogManager : IDeletedDataLogManager
    {
        private readonly IDao _dao;

        /// <summary>
        /// 构造函数
        /// </summary>
        internal DeletedDataLogManager(IDao dao)
        {
            // Fails at construction on a null DAO, so the ExecuteReader overloads never see a
            // null.
            if (dao == null)
                throw new ArgumentNullException("dao");
            _dao = dao;
        }

        #region IDeletedDataLogManager 成员

        /// <summary>
        /// Returns the entries for one table, ordered by deletion time. The caller owns the reader
        /// and must close or dispose it to release the underlying data reader.
        /// </summary>
        public IDeletedDataLogReader ExecuteReader(string tableName)
        {
            return new DeletedDataLogReader(ExecuteReaderByTable(_dao, tableName));
        }

        /// <summary>
        /// Returns entries deleted strictly after laterThan, ordered by table name and then by
        /// deletion time.
        /// </summary>
        public IDeletedDataLogReader ExecuteReader(DateTime laterThan)
        {
            return new DeletedDataLogReader(ExecuteReaderByTime(_dao, laterThan));
        }

        /// <summary>
        /// Both bounds are exclusive: only entries with laterThan &lt; deleted time &lt;
        /// earlierThan are returned.
        /// </summary>
        public IDeletedDataLogReader ExecuteReader(DateTime laterThan, DateTime earlierThan)
        {
            return new DeletedDataLogReader(ExecuteReaderByPeriod(_dao, laterThan, earlierThan));
        }

        #endregion

        /// <summary>
        /// Static, so it can be called with any IDao without a manager instance. Parameters are
        /// declared first and then filled by name, so each name must match a placeholder in
        /// Deleted_data_logging_sql.
        /// </summary>
        internal static void LogDeletedData(IDao dao, string tableName, INameValueProvider masterKeys, INameValueProvider rowKeys, DateTime? verBeginDate = null)
        {
            using (IDaCommand logCmd = dao.CreateCommand(SqlInfoManager.GetSqlInfo(dao).Deleted_data_logging_sql))
            {
                IDaParameter param;
                #region 参数初始化
                param = dao.CreateParameter();
                param.ParameterName = "dd_tablename";
                param.DbType = DbType.String;
                logCmd.Parameters.Add(param);
                param = dao.CreateParameter();
                param.ParameterName = "dd_rowidinfo";
                param.DbType = DbType.String;
                logCmd.Parameters.Add(param);
                param = dao.CreateParameter();
                param.ParameterName = "dd_verbegindate";
                param.DbType = DbType.Date;
                logCmd.Parameters.Add(param);
                #endregion
                IDaParameterCollection parameters = logCmd.Parameters;
                parameters["dd_tablename"].Value = tableName;
                // Throws ArgumentNullException if either key set is null, before the insert runs.
                parameters["dd_rowidinfo"].Value = DeletedDataLogHelper.SerializeRowIdInfo(masterKeys, rowKeys);
                // A missing version date is passed as null; on the read side ReadRowData maps a DB
                // null in this column back to null.
                parameters["dd_verbegindate"].Value = verBeginDate;
                dao.ExecuteNonQuery(logCmd);
            }
        }

        private static IDataReader ExecuteReaderByTable(IDao dao, string tableName)
        {
            using (IDaCommand queryCmd = dao.CreateCommand(SqlInfoManager.GetSqlInfo(dao).Deleted_data_log_query_bytable))
            {
                IDaParameter param;
                #region 参数初始化
                param = dao.CreateParameter();
                param.ParameterName = "dd_tablename";
                param.DbType = DbType.String;
                queryCmd.Parameters.Add(param);
                #endregion
                queryCmd.Parameters["dd_tablename"].Value = tableName;
                // The command is disposed when this method returns. The reader it produced goes to
                // the caller, wrapped by the public overloads in DeletedDataLogReader.
                return dao.ExecuteReader(queryCmd);
            }
        }

        private static IDataReader ExecuteReaderByTime(IDao dao, DateTime laterThan)
        {
            using (IDaCommand queryCmd = dao.CreateCommand(SqlInfoManager.GetSqlInfo(dao).Deleted_data_log_query_bytime))
            {
                IDaParameter param;
                #region 参数初始化
                param = dao.CreateParameter();
                param.ParameterName = "laterThan";
                param.DbType = DbType.DateTime;
                queryCmd.Parameters.Add(param);
                #endregion
                queryCmd.Parameters["laterThan"].Value = laterThan;
                return dao.ExecuteReader(queryCmd);
            }
        }

        private static IDataReader ExecuteReaderByPeriod(IDao dao, DateTime laterThan, DateTime earlierThan)
        {
            using (IDaCommand queryCmd = dao.CreateCommand(SqlInfoManager.GetSqlInfo(dao).Deleted_data_log_query_byperiod))
            {
                IDaParameter param;
                #region 参数初始化
                param = dao.CreateParameter();
                param.ParameterName = "laterThan";
                param.DbType = DbType.DateTime;
                queryCmd.Parameters.Add(param);
                param = dao.CreateParameter();
                param.ParameterName = "earlierThan";
                param.DbType = DbType.DateTime;
                queryCmd.Parameters.Add(param);
                #endregion
                IDaParameterCollection parameters = queryCmd.Parameters;
                parameters["laterThan"].Value = laterThan;
                parameters["earlierThan"].Value = earlierThan;
                return dao.ExecuteReader(queryCmd);
            }
        }

        #region Private Classes

        private class SqlInfo
        {
            internal readonly string Deleted_data_logging_sql;
            internal readonly string Deleted_data_log_query_bytable;
            internal readonly string Deleted_data_log_query_bytime;
            internal readonly string Deleted_data_log_query_byperiod;

            public SqlInfo(IDao dao)
            {
                string databaseParameterToken = dao.DatabaseParameterToken;
                #region sql语句初始化
                Deleted_data_logging_sql = string.Format("insert into {0}({1}, {2}, {3}) values({4}{1}, {4}{2}, {4}{3})",
                    "SYS_DeletedDataLog",
                    "dd_tablename",
                    "dd_rowidinfo",
                    "dd_verbegindate",
                    databaseParameterToken);
                // All three queries select table name, row id info, version begin date and deleted
                // time in that order. ReadRowData depends on this order through its fixed ordinals
                // 0 to 3.
                Deleted_data_log_query_bytable = string.Format("select t.{1}, t.{2}, t.{3}, t.{4} from {0} t where t.{1}={5}{1} order by t.{4}",
                    "SYS_DeletedDataLog",
                    "dd_tablename",
                    "dd_rowidinfo",
                    "dd_verbegindate",
                    "dd_deletedtime",
                    databaseParameterToken);
                // Here the placeholders are laterThan and earlierThan rather than column names,
                // matching the parameter names set in ExecuteReaderByTime and
                // ExecuteReaderByPeriod.
                Deleted_data_log_query_bytime = string.Format("select t.{1}, t.{2}, t.{3}, t.{4} from {0} t where t.{4}>{5}laterThan order by t.{1}, t.{4}",
                    "SYS_DeletedDataLog",
                    "dd_tablename",
                    "dd_rowidinfo",
                    "dd_verbegindate",
                    "dd_deletedtime",
                    databaseParameterToken);
                Deleted_data_log_query_byperiod = string.Format("select t.{1}, t.{2}, t.{3}, t.{4} from {0} t where t.{4}>{5}laterThan and t.{4}<{5}earlierThan order by t.{1}, t.{4}",
                    "SYS_DeletedDataLog",
                    "dd_tablename",
                    "dd_rowidinfo",
                    "dd_verbegindate",
                    "dd_deletedtime",
                    databaseParameterToken);
                #endregion
            }
        }

        private class SqlInfoManager
        {
            /// <summary>
            /// Process-wide cache keyed only by DatabaseType, so the first DAO seen for a type
            /// supplies the parameter token used for every later DAO of that type.
            /// </summary>
            private static Dictionary<DatabaseType, SqlInfo> _allSqlInfo = new Dictionary<DatabaseType, SqlInfo>();

            public static SqlInfo GetSqlInfo(IDao dao)
            {
                DatabaseType databaseType = dao.DatabaseType;
                SqlInfo sqlInfo;
                // Fast path without the lock for an entry that is already built.
                if (_allSqlInfo.TryGetValue(databaseType, out sqlInfo))
                    return sqlInfo;
                lock (_allSqlInfo)
                {
                    // A second lookup under the lock stops two threads that both missed from
                    // adding the same key, which would make Dictionary.Add throw.
                    if (_allSqlInfo.TryGetValue(databaseType, out sqlInfo))
                        return sqlInfo;
                    sqlInfo = new SqlInfo(dao);
                    _allSqlInfo.Add(databaseType, sqlInfo);
                    return sqlInfo;
                }
            }
        }

        /// <summary>
        /// 已删除数据日志读取成员
        /// </summary>
        private class DeletedDataLogReader : IDeletedDataLogReader, IDisposable
        {
            private readonly IDataReader _dataReader;
            /// <summary>
            /// Volatile so that a Close on one thread is seen by IsClosed on another. Close sets
            /// the flag before closing the data reader, so repeated Close or Dispose calls do
            /// nothing.
            /// </summary>
            private volatile bool _closed = false;

            internal DeletedDataLogReader(IDataReader dataReader)
            {
                if (dataReader == null)
                    throw new ArgumentNullException("dataReader");
                _dataReader = dataReader;
            }

            #region IDeletedDataLogReader 成员

            public void Dispose()
            {
                if (!_closed)
                    this.Close();
            }

            public bool IsClosed
            {
                get
                {
                    return _closed;
                }
            }

            public void Close()
            {
                if (!_closed)
                {
                    _closed = true;
                    _dataReader.Close();
                }
            }

            /// <summary>
            /// Returns null once the underlying reader is exhausted, so callers loop until they get
            /// null; each call builds a new row object from the current record.
            /// </summary>
            public IDeletedDataLogRow Read()
            {
                if (_dataReader.Read())
                    return DeletedDataLogRow.ReadRowData(_dataReader);
                else
                    return null;
            }

            #endregion

            private class DeletedDataLogRow : IDeletedDataLogRow
            {
                private string _tableName;
                private INameValueProvider _keys;
                private string _keysString;
                private DateTime? _verBeginDate;
                private DateTime _deletedTime;

                private DeletedDataLogRow()
                {
                }

                /// <summary>
                /// Copies the four columns out at once so the row stays usable after the reader
                /// moves on; the key string is kept raw and parsed only later.
                /// </summary>
                internal static DeletedDataLogRow ReadRowData(IDataRecord dataRecord)
                {
                    #region 序号常量
                    const int TableName_Ordinal = 0;
                    const int RowIdInfo_Ordinal = 1;
                    const int VerBeginDate_Ordinal = 2;
                    const int DeletedTime_Ordinal = 3;
                    #endregion
                    DeletedDataLogRow row = new DeletedDataLogRow();
                    row._tableName = dataRecord.GetString(TableName_Ordinal);
                    row._keysString = dataRecord.GetString(RowIdInfo_Ordinal);
                    // A DB null version date becomes null, while deleted time is read without any
                    // null check.
                    if (dataRecord.IsDBNull(VerBeginDate_Ordinal))
                        row._verBeginDate = null;
                    else
                        row._verBeginDate = dataRecord.GetDateTime(VerBeginDate_Ordinal);
                    row._deletedTime = dataRecord.GetDateTime(DeletedTime_Ordinal);
                    return row;
                }

                #region IDeletedDataLogRow 成员

                public string TableName
                {
                    get { return _tableName; }
                }

                public INameValueProvider Keys
                {
                    get
                    {
                        // Parses on first access and caches the result. A string not wrapped in
                        // braces makes DeserializeRowIdInfo throw InvalidDataException here,
                        // rather than when the row was read.
                        INameValueProvider nameValueProvider = _keys;
                        if (nameValueProvider == null)
                        {
                            DeletedDataLogHelper.DeserializeRowIdInfo(_keysString, out nameValueProvider);
                            _keys = nameValueProvider;
                        }
                        return nameValueProvider;
                    }
                }

                public string KeysString
                {
                    get { return _keysString; }
                }

                public DateTime? VerBeginDate
                {
                    get { return _verBeginDate; }
                }

                public DateTime DeletedTime
                {
                    get { return _deletedTime; }
                }

                #endregion
            }
        }
        #endregion

        #region DeletedDataLogHelper

        private static class DeletedDataLogHelper
        {
            /// <summary>
            /// Writes '{', then the master keys, then a comma only if the master keys wrote
            /// something and rowKeys has entries, then the row keys and '}'. With empty master keys
            /// the result is '{', the row key text and '}'; with both sets empty it is '{}'.
            /// </summary>
            internal static string SerializeRowIdInfo(INameValueProvider masterKeys, INameValueProvider rowKeys)
            {
                if (masterKeys == null)
                    throw new ArgumentNullException("masterKeys");
                if (rowKeys == null)
                    throw new ArgumentNullException("rowKeys");
                StringBuilder sb = new StringBuilder(128);
                sb.Append('{');
                SerializeNameValueProvider(sb, masterKeys);
                if (sb.Length > 1 && rowKeys.Count > 0)
                    sb.Append(',');
                SerializeNameValueProvider(sb, rowKeys);
                sb.Append('}');
                return sb.ToString();
            }

            internal static bool TryDeserializeRowIdInfo(string rowIdInfo, out INameValueProvider keys)
            {
                // Checks only the outer braces and leaves the content to NameValueSet.ParseString.
                if (rowIdInfo.StartsWith("{") && rowIdInfo.EndsWith("}"))
                {
                    DeserializeNameValueProvider(rowIdInfo, out keys);
                    return true;
                }
                else
                {
                    #region 无法识别的数据格式!
                    keys = null;
                    return false;
                    #endregion
                }
            }

            internal static void DeserializeRowIdInfo(string rowIdInfo, out INameValueProvider keys)
            {
                if (!TryDeserializeRowIdInfo(rowIdInfo, out keys))
                    throw new System.IO.InvalidDataException("无法识别的行标识信息：" + rowIdInfo);
            }

            private static void SerializeNameValueProvider(StringBuilder to, INameValueProvider nameValueProvider)
            {
                // Only DimValueSet and NameValueSet are accepted, and both are written with the
                // ':' argument. Any other implementation throws InvalidDataException.
                if (nameValueProvider is DimValueSet)
                {
                    ((DimValueSet)nameValueProvider).ToString(to, ':', false);
                }
                else if (nameValueProvider is NameValueSet)
                {
                    ((NameValueSet)nameValueProvider).ToString(to, ':', false);
                }
                else
                {
                    throw new System.IO.InvalidDataException("无法识别的键值集: " + nameValueProvider.GetType().FullName);
                }
            }

            private static void DeserializeNameValueProvider(string info, out INameValueProvider nameValueProvider)
            {
                NameValueSet nameValueSet = new NameValueSet();
                // Strips the first and last characters, the braces, so a string of n characters
                // passes the n-2 in between. Whichever set type was serialized, the result is a
                // NameValueSet.
                nameValueSet.ParseString(info.Substring(1, info.Length - 2));
                nameValueProvider = nameValueSet;
            }
        }

        /// <summary>
        /// Exposes the private parser through the public DeletedDataLogHelper base class, so code
        /// outside this class can turn a KeysString back into keys and get false, not an exception,
        /// for a string without the outer braces.
        /// </summary>
        internal class DeletedDataLogHelperImpl : CaltaFen.ROL.DataAccess.DeletedDataLog.Misc.DeletedDataLogHelper
        {
            public override bool TryParseKeys(string keysString, out INameValueProvider keys)
            {
                return DeletedDataLogManager.DeletedDataLogHelper.TryDeserializeRowIdInfo(keysString, out keys);
            }
        }
        #endregion
    }
}
