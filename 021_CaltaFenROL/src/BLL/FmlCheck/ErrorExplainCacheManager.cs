/*
 * Loads error explanations for a set of entities and one period in a single query, keeps them in
 * the context's key-value store, and answers later lookups from memory. BuildCache constructs an
 * ErrorExplainCache. Its constructor runs one SELECT, filtering entities through an inline IN list
 * or a temporary table of keys. It groups the rows under a composite key of data key info, formula
 * id and wildcard info. Both lookup methods read that same context entry, so BuildCache must run
 * first on the same context; until then they return null. Each grouped list keeps the query's
 * ADDTIME DESC order, and the lookups rely on that order to pick the newest rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using com.miletra.util;
using CaltaFen.Library.Log;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.FmlCheck;

namespace CaltaFen.ROL.BLL.FmlCheck
{
    class ErrorExplainCacheManager
    {
        /// <summary>
        /// Name of the context entry shared by BuildCache and both lookups; calling BuildCache
        /// again on the same context replaces the earlier cache.
        /// </summary>
        private const string CacheKey = "ErrorExplainCache";

        /// <summary>
        /// The database query runs inside the ErrorExplainCache constructor, so the whole result
        /// for entityKeys and period is already grouped in memory when this returns.
        /// </summary>
        public static void BuildCache(IContext context, IList<string> entityKeys, string period)
        {
            ((IKeyValue)context)[CacheKey] = new ErrorExplainCache(entityKeys, period, context);
        }

        /// <summary>
        /// Returns at most one explanation: the first row of the key's list, which is the newest by
        /// ADDTIME whichever user wrote it. Null means no cache was built on this context. An empty
        /// dictionary means the cache exists but holds nothing for this formula, data key info and
        /// wildcard combination.
        /// </summary>
        public static Dictionary<string, CheckErrorExplainInfo> GetErrorExplainLatest(IContext context, int fmlId, string dataKeyInfo, string wildCardNumInfo)
        {
            if (((IKeyValue)context).ContainsKey(CacheKey))
            {
                var cache = ((ErrorExplainCache)((IKeyValue)context)[CacheKey]);
                var key = new ErrorExplainCache.ErrorExplainKey(dataKeyInfo, fmlId, wildCardNumInfo);

                List<CheckErrorExplainInfo> ret;
                if (cache.TryGetErrorExpainInfo(key, out ret) && ret.Count > 0)
                {
                    var item = ret[0];
                    return new Dictionary<string, CheckErrorExplainInfo>(1) { { item.UserCode, item } };
                }
                return new Dictionary<string, CheckErrorExplainInfo>(0);
            }
            return null;
        }

        /// <summary>
        /// Keeps one explanation per user code instead of only the newest overall. For example,
        /// rows from U1 (newer), U2 and U1 (older) give the map {U1: newer row, U2: its row}. The
        /// null and empty results mean the same as in GetErrorExplainLatest.
        /// </summary>
        public static Dictionary<string, CheckErrorExplainInfo> GetErrorExplain(IContext context, string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo)
        {
            if (((IKeyValue)context).ContainsKey(CacheKey))
            {
                var cache = ((ErrorExplainCache)((IKeyValue)context)[CacheKey]);
                var key = new ErrorExplainCache.ErrorExplainKey(dataKeyInfo, fmlId, wildcardNumInfo);

                List<CheckErrorExplainInfo> ret;
                if (cache.TryGetErrorExpainInfo(key, out ret) && ret.Count > 0)
                {
                    var dic = new Dictionary<string, CheckErrorExplainInfo>(1);
                    foreach (var item in ret)
                    {
                        // Rows are ordered by ADDTIME DESC, so the first item kept per user code
                        // is that user's most recent explanation.
                        if (!dic.ContainsKey(item.UserCode))
                        {
                            dic.Add(item.UserCode, item);
                        }
                    }
                    return dic;
                }
                return new Dictionary<string, CheckErrorExplainInfo>(0);
            }
            return null;
        }
    }

    class ErrorExplainCache
    {
        /// <summary>
        /// Query template: {0} receives the entity filter beginning with IN, and {1} receives the
        /// escaped period, placed inside LIKE '%...%'; ADDTIME DESC gives each grouped list its
        /// newest-first order.
        /// </summary>
        private static readonly string _SqlFormat;
        
        /// <summary>
        /// Rows grouped by composite key, each list in query order; filled only by the constructor.
        /// </summary>
        private Dictionary<ErrorExplainKey, List<CheckErrorExplainInfo>> _cache = new Dictionary<ErrorExplainKey, List<CheckErrorExplainInfo>>();


        static ErrorExplainCache() {
            _SqlFormat = "SELECT * FROM SYS_CHECK_ERROREXPLAIN WHERE ENTITY_KEY {0} " +
                "AND DATAKEYINFO LIKE '%{1}%' ORDER BY ADDTIME DESC";
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' literal, e.g. a'b becomes
        /// a''b; null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Values containing a backslash are kept out of SQL literals: such entity keys go through
        /// the temporary table, and such a period is matched in memory instead of by LIKE.
        /// </summary>
        private static bool HasBackslash(string value)
        {
            return value != null && value.IndexOf('\\') >= 0;
        }

        /// <summary>
        /// Returns false with values null for a key never seen; a list that is found always holds
        /// at least one row, because lists are created only together with their first row.
        /// </summary>
        public bool TryGetErrorExpainInfo(ErrorExplainKey key, out List<CheckErrorExplainInfo> values)
        {
            return _cache.TryGetValue(key, out values);
        }

        /// <summary>
        /// Builds the entity filter, runs the query and groups every row into _cache; DBNull
        /// columns become empty strings, 0 or DateTime.MinValue, so no key or item holds DBNull.
        /// </summary>
        internal ErrorExplainCache(IList<string> entityKeys, string period, IContext context)
        {
            var entityKeyString = new StringBuilder();
            // Fewer than 1000 keys, none with a backslash, are written inline as a quoted list;
            // otherwise the keys are inserted into a temporary table and matched by subquery.
            if (entityKeys.Count < 1000 && !entityKeys.Any(HasBackslash))
            {
                entityKeyString.Append(" IN (");
                foreach (var key in entityKeys)
                {
                    entityKeyString.Append("'").Append(EscapeSqlValue(key)).Append("',");
                }
                // Drops the trailing comma: keys A and B build IN ('A','B', and after trimming and
                // the closing bracket this reads IN ('A','B').
                entityKeyString.Length -= ",".Length;
                entityKeyString.Append(")");
            }
            else
            {
                var tmpTable = CreateTempTable(context, entityKeys);
                entityKeyString.Append(" IN (SELECT DWZDM FROM ").Append(tmpTable).Append(")");
            }
            
            // For a period with a backslash, {1} stays empty, so LIKE '%%' keeps every row with
            // non-null DATAKEYINFO, and the loop below applies an ordinal substring test instead.
            var filterPeriodInSql = !HasBackslash(period);
            var sql = string.Format(_SqlFormat, entityKeyString, filterPeriodInSql ? EscapeSqlValue(period) : string.Empty);
            using (var reader = context.Dao.ExecuteReader(sql))
            {
                while (reader.Read())
                {
                    var userCode = reader["UCODE"] is DBNull ? string.Empty : reader["UCODE"].ToString();
                    var time = reader["ADDTIME"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["ADDTIME"]);
                    var desc = reader["ERROR_DESC"] is DBNull ? string.Empty : reader["ERROR_DESC"].ToString();
                    var entityKey = reader["ENTITY_KEY"] is DBNull ? string.Empty : reader["ENTITY_KEY"].ToString();
                    var datakeyinfo = reader["DATAKEYINFO"] is DBNull ? string.Empty : reader["DATAKEYINFO"].ToString();
                    // Reached only for a backslash period: rows whose data key info does not
                    // contain the period are skipped before grouping.
                    if (!filterPeriodInSql && datakeyinfo.IndexOf(period, StringComparison.Ordinal) < 0)
                    {
                        continue;
                    }
                    var fmlId = reader["FML_ID"] is DBNull ? 0 : Convert.ToInt32(reader["FML_ID"]);
                    var wildCardNumInfo = reader["WILDCARDNUMINFO"] is DBNull ? string.Empty : reader["WILDCARDNUMINFO"].ToString();

                    var key = new ErrorExplainKey(datakeyinfo, fmlId,wildCardNumInfo);

                    var item = new CheckErrorExplainInfo(datakeyinfo, fmlId, desc, entityKey, wildCardNumInfo, time, userCode);
                    List<CheckErrorExplainInfo> list;
                    // The first row for a key creates its list and later rows append, so list
                    // order follows ADDTIME DESC.
                    if (!_cache.TryGetValue(key, out list))
                    {
                        list = new List<CheckErrorExplainInfo>();
                        _cache.Add(key, list);
                    }
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// Creates an empty table with DW's DWZDM column; the 1=0 condition copies the structure
        /// but no rows. The name gets a fresh suffix from OrderGenerator and is handed to
        /// TempTableDropper with the DAO. InsertTempValue fills the table through AsyncDo and is
        /// joined before the name is returned for the IN subquery.
        /// </summary>
        private string CreateTempTable(IContext context, IList<string> entityKeys)
        {
            var ddls = context.Dao.ForDdlOps();

            var newGuid = OrderGenerator.NewStringOrder();
            var tempTableName = "TmpEntity_" + newGuid;

            ddls.DoCreate("Create Table  " + tempTableName + " as select DWZDM from DW where 1=0 ");

            var sessionRemover = new TempTableDropper(tempTableName);
            sessionRemover.DropTempTablesOnTransactionCompleted(context.Dao);

            var bulkInsertEntityAsync = context.AsyncDo(InsertTempValue, tempTableName, entityKeys);
            context.Join(bulkInsertEntityAsync);

            return tempTableName;

        }

        /// <summary>
        /// Inserts all keys with one bulk statement whose :DWZDM parameter carries the whole array,
        /// so key text, backslashes included, is never written into the SQL string.
        /// </summary>
        private void InsertTempValue(IContext context, string tempTableName, IList<string> entityKeys)
        {
            var insertSEntityIdBuilder = new StringBuilder();
            insertSEntityIdBuilder.Append(" insert into ");
            insertSEntityIdBuilder.Append(tempTableName);
            insertSEntityIdBuilder.Append("( DWZDM ) values( :DWZDM )");
            var updateArray = new string[entityKeys.Count];
            updateArray = entityKeys.ToArray();
            var entityNameParams = new BulkValuesParameter(":DWZDM", DbType.String, updateArray);
            var bulkInsertSEntityIds = context.Dao.ForBulkOps();
            bulkInsertSEntityIds.ExecuteNonQuery(insertSEntityIdBuilder.ToString(), new BulkValuesParameter[] { entityNameParams });
        }


        /// <summary>
        /// Composite lookup key: the three parts are joined with underscores into one string, e.g.
        /// data key info K1, formula 12 and wildcard W give K1_12_W. Equality and hashing both use
        /// that string, so keys built separately by the manager and by the constructor match.
        /// </summary>
        internal class ErrorExplainKey
        {
            public readonly string Key;

            public ErrorExplainKey(string dataKeyInfo, int fmlId, string wildCardInfo)
            {
                Key = string.Format("{0}_{1}_{2}", dataKeyInfo, fmlId, wildCardInfo);

            }

            public override bool Equals(object obj)
            {
                var key = obj as ErrorExplainKey;
                if (key == null)
                {
                    return false;
                }
                return this.Key == ((ErrorExplainKey)obj).Key;
            }

            public override int GetHashCode()
            {
                return Key.GetHashCode();
            }

            public override string ToString()
            {
                return Key;
            }
        }
    }
}
