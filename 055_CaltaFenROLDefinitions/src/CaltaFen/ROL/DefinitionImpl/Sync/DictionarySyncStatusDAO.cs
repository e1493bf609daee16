/*
 * Stores and reads sync status rows in the SYS_DICT_SYNC_STATUS table, each holding an ID, a table
 * code and a synced flag. AddSyncRecord takes an ID from a database sequence when needed and
 * inserts a row only if no row with the same table code and flag already exists. GetNeedSyncRecord
 * reads the rows whose flag is 0, UpdateRecordSynced rewrites a row matched by ID, and
 * DeleteSyncedRecord removes every row whose flag is 1. The SQL text is built by concatenation,
 * using column lists from the private helpers, while values are bound as named parameters whose
 * placeholders carry the database's parameter token. The column order produced by
 * GetSqlStrOfInsert is the order in which DataReader2TableDefine reads values back by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.DefinitionImpl.Sync
{
    /// <summary>
    /// Holds no fields; every member builds its SQL and obtains its DAO on each call.
    /// </summary>
    public class DictionarySyncStatusDAO : CaltaFen.ROL.Definitions.Sync.IDictionarySyncStatusDAO
    {
        #region 私有属性

        /// <summary>
        /// 同步表的名字
        /// </summary>
        private string SyncTableName
        {
            get
            {
                // Every statement in this class targets this single table, so changing the name
                // here moves all reads and writes together.
                return "SYS_DICT_SYNC_STATUS";
            }
        }

        /// <summary>
        /// 数据库操作类
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                // A new DatabaseHelper is built from the current context on every access, so
                // ParameterToken reflects the context that is active when the property is read.
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        #endregion

        #region IDictionarySyncStatusDAO 成员

        /// <summary>
        /// 插入同步记录
        /// </summary>
        /// <param name="record"></param>
        public void AddSyncRecord(CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord record)
        {
            IDao dao = ParamTableProvider.GetDAO();
            // An ID below 1 counts as unassigned. The sequence value is written back into the
            // caller's record before the existence check, so the record keeps the new ID even when
            // no row is inserted.
            if (record.ID < 1)
            {
                record.ID = GetSeqValueForNext();
            }

            // 判断是否已经存在该表
            StringBuilder sqlExist = new StringBuilder();
            sqlExist.Append("select count(1) from ");
            sqlExist.Append(SyncTableName);
            sqlExist.Append(" where ");
            // With a parameter token of @ this renders as " DSS_SYNCED=@DSS_SYNCED ". The column
            // name doubles as the parameter name, so it must match the name given to
            // CreateParameter.
            sqlExist.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "DSS_SYNCED");
            sqlExist.Append(" and ");
            sqlExist.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "DSS_TABLE_CODE");
            IDaParameter paraSynced = dao.CreateParameter("DSS_SYNCED", DbType.Int32, record.Synced);
            IDaParameter paraIdentify = dao.CreateParameter("DSS_TABLE_CODE", DbType.String, record.TableCode);
            // Counts rows with this table code and this flag value. A count of zero leads to the
            // insert; any other count skips it silently, so repeated calls for the same table and
            // flag add nothing.
            int existCount = Convert.ToInt32(dao.ExecuteScalar(sqlExist.ToString(), paraIdentify, paraSynced));
            if (existCount == 0)
            {
                // insert
                StringBuilder sql = new StringBuilder();
                sql.Append("insert into ");
                sql.Append(SyncTableName);
                sql.Append(" (");
                // The first call yields bare column names and the second yields the same names
                // prefixed by the token, giving for example (DSS_ID,DSS_TABLE_CODE,DSS_SYNCED)
                // values (@DSS_ID,@DSS_TABLE_CODE,@DSS_SYNCED).
                sql.Append(GetSqlStrOfInsert(false, true, true, null));
                sql.Append(") values (");
                sql.Append(GetSqlStrOfInsert(true, true, true, null));
                sql.Append(")");
                dao.ExecuteNonQuery(sql.ToString(), GetParas(dao, record, true, true));
            }

        }

        /// <summary>
        /// 删除已经同步的记录
        /// </summary>
        public void DeleteSyncedRecord()
        {
            // delete
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(SyncTableName);
            sb.Append(" where ");
            // Only rows flagged 1 are removed; rows flagged 0 remain for GetNeedSyncRecord to
            // return.
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "DSS_SYNCED");

            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter paraFlag = dao.CreateParameter("DSS_SYNCED", DbType.Int32, 1);
            dao.ExecuteNonQuery(sb.ToString(), paraFlag);
        }

        /// <summary>
        /// 修改记录为已经同步
        /// </summary>
        /// <param name="record"></param>
        public void UpdateRecordSynced(CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord record)
        {
            // update
            StringBuilder sb = new StringBuilder();
            sb.Append("update ");
            sb.Append(SyncTableName);
            sb.Append(" set ");
            // The SET list rewrites the ID, the flag and the table code from the record, and the
            // WHERE clause matches the same DSS_ID. The flag written is whatever record.Synced
            // holds, so the caller sets it before calling.
            sb.Append(GetSqlStrOfUpdate(true, null));
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "DSS_ID");
            IDao dao = ParamTableProvider.GetDAO();
            dao.ExecuteNonQuery(sb.ToString(), GetParas(dao, record, true, true));
        }

        /// <summary>
        /// 获得未同步的表
        /// </summary>
        public List<CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord> GetNeedSyncRecord()
        {
            // select
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            // Selects DSS_ID, DSS_TABLE_CODE and DSS_SYNCED in that order, which are the indexes
            // 0, 1 and 2 that DataReader2TableDefine reads.
            sb.Append(GetSqlStrOfInsert(false, true, false, null));
            sb.Append(" from ");
            sb.Append(SyncTableName);
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "DSS_SYNCED");
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter paraFlag = dao.CreateParameter("DSS_SYNCED", DbType.Int32, 0);
            List<CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord> datas = new List<CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord>();
            // The using block disposes the reader even if mapping a row throws. An empty result
            // returns an empty list, not null.
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(), paraFlag))
            {
                while (dr.Read())
                {
                    CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord record = new CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord();
                    DataReader2TableDefine(dr, ref record);
                    datas.Add(record);
                }
            }
            return datas;
        }

        #endregion

        #region 私有方法


        /// <summary>
        /// 获得插入语句
        /// </summary>
        /// <param name="includeId"></param>
        /// <returns></returns>
        private static string GetSqlStrOfInsert(bool paraMode, bool includeId, bool isInsert, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            // paraMode chooses the prefix: the parameter token for a VALUES list, otherwise an
            // optional alias plus a dot, or nothing when the alias is null or empty. For example,
            // alias t gives t.DSS_ID,t.DSS_TABLE_CODE,t.DSS_SYNCED.
            string tableNamePreStr = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sb.Append(tableNamePreStr).Append("DSS_ID").Append(",");
            }
            sb.Append(tableNamePreStr).Append("DSS_TABLE_CODE").Append(",");
            sb.Append(tableNamePreStr).Append("DSS_SYNCED");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the parameters in ID, table code, flag order. When includeId is false the first
        /// slot holds null rather than being dropped from the array.
        /// </summary>
        private static IDaParameter[] GetParas(IDao dao, CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord record, bool includeId, bool withOrder)
        {
            IDaParameter idParam = null;
            if (includeId)
            {
                idParam = dao.CreateParameter("DSS_ID", DbType.Int32, record.ID);
            }
            IDaParameter tableIdentify = dao.CreateParameter("DSS_TABLE_CODE", DbType.String, record.TableCode);
            IDaParameter syncField = dao.CreateParameter("DSS_SYNCED", DbType.Int32, record.Synced);
            IDaParameter[] paras = new IDaParameter[] { idParam, tableIdentify, syncField };
            return paras;
        }

        private static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            DatabaseHelper db = new DatabaseHelper(AppUtils.CurrentContext);
            string prmToken = db.ParameterToken;
            string tableNamePreStr = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                // Each entry renders as column=token+column, for example " DSS_ID=@DSS_ID, ". The
                // last entry has no trailing comma, so the list can be followed directly by WHERE.
                sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "DSS_ID");
            }
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "DSS_SYNCED");
            sb.AppendFormat(" {0}{2}={1}{2} ", tableNamePreStr, prmToken, "DSS_TABLE_CODE");
            return sb.ToString();
        }

        /// <summary>
        /// 获得序列号的sql
        /// </summary>
        /// <returns></returns>
        private string GetSqlForNextSeq()
        {
            // Wraps the helper's next-value expression, built from the sync table's name, in a
            // select from dual.
            return string.Format("select {0} from {1}", Helper.GetNextSequenceValueSql(SyncTableName),
                "dual");
        }

        /// <summary>
        /// 获得下一个序列号
        /// </summary>
        /// <returns></returns>
        private int GetSeqValueForNext()
        {
            // Uses the context's own DAO rather than the one from ParamTableProvider, then
            // converts the scalar result to int.
            IDao dao = AppUtils.CurrentContext.Dao;
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq()));
        }

        private static void DataReader2TableDefine(IDataReader dataReader, ref CaltaFen.ROL.Definitions.Sync.DictionarySyncRecord record)
        {
            // Reads columns by position, and a NULL column leaves the record's existing value in
            // place. The ID is read as a decimal and converted to int, and the flag is read with
            // GetBoolean.
            if (!dataReader.IsDBNull(0))
            {
                record.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                record.TableCode = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                record.Synced = dataReader.GetBoolean(2);
            }
        }

        #endregion

    }
}
