/*
 * Stores, removes and counts per-form check states in SYS_CHECK_STATE, taking its rows from a
 * CheckStateInfo. InsertDb and DeleteDb flatten the info's item set into parallel lists and pass
 * them in batches of up to 5000 to private helpers that pick SQL by the database type read from
 * the DAO. ODBC and MySQL are handled and other types throw DatabaseException. A null or empty
 * data area is stored and matched as "0" in every path, so inserts, deletes and counts agree.
 * GetCheckedPassFormCount builds a grouped SELECT with GetSql filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckResultStateDb
    {
        /// <summary>
        /// Stands in for a null or empty data area in inserts, deletes and queries.
        /// </summary>
        private const string DefDataArea = "0";
        private const string TableName = "SYS_CHECK_STATE";
        private const string TaskId = "TASKID";
        private const string Period = "PERIOD";
        private const string DataArea = "DATAAREA";
        private const string CheckTime = "CHECK_TIME";
        private const string EntityKey = "ENTITYKEY";
        private const string FmlScheme = "FML_SCHEME";
        private const string FormId = "FORMID";
        private const string IsPass = "ISPASS";

        /// <summary>
        /// Parameter names equal column names and are picked by index: 3 is CHECK_TIME, 4
        /// ENTITYKEY, 5 FML_SCHEME, 6 FORMID and 7 ISPASS.
        /// </summary>
        private static readonly string[] ParameterNameSql = new[]
            {TaskId, Period, DataArea, CheckTime, EntityKey, FmlScheme, FormId, IsPass};

        private static readonly string InsertSql;
        private static readonly string InsertSqlMysql;

        /// <summary>
        /// Fully parameterized ODBC delete, matching on task, period, data area, entity, scheme and
        /// form id.
        /// </summary>
        private static readonly string DeleteSql;
        private const int Number = 5000;
        private readonly IDao _dao;
        private readonly DatabaseType _databaseType;

        public CheckResultStateDb(IDao dao)
        {
            if (dao == null)
                throw new ArgumentNullException("dao");
            _dao = dao;
            _databaseType = _dao.DatabaseType;
        }

        /// <summary>
        /// Returns false for null or empty input; otherwise returns true when the batches together
        /// report more than zero affected rows.
        /// </summary>
        public bool InsertDb(CheckStateInfo checkStateInfo)
        {
            if (checkStateInfo == null)
                return false;
            var checkStateInfos = checkStateInfo.GetValue();
            if (checkStateInfos.Count == 0)
                return false;
            var taskIds = new List<int>();
            var period = new List<string>();
            var dataAreas = new List<string>();
            var checkTime = new List<DateTime>();
            var entityKeys = new List<string>();
            var formulaSchemes = new List<int>();
            var formIds = new List<int>();
            var isPass = new List<int>();
            var sqlNum = 0;
            var count = 0;
            // Writes one row per item. The container's Period and CheckTime are copied to every
            // row, so an item's own period only affects its identity in the set; ISPASS is written
            // as 1 or 0.
            foreach (var item in checkStateInfos)
            {

                taskIds.Add(checkStateInfo.TaskId);
                period.Add(checkStateInfo.Period);
                dataAreas.Add(string.IsNullOrEmpty(checkStateInfo.DataArea) ? DefDataArea : checkStateInfo.DataArea);
                checkTime.Add(checkStateInfo.CheckTime);
                entityKeys.Add(item.EntityKey);
                formulaSchemes.Add(item.FormulaScheme);
                formIds.Add(item.FormId);
                isPass.Add(item.GetIsPass());
                sqlNum++;
                // A full batch of 5000 is sent, and all eight lists are cleared together so their
                // indexes stay aligned.
                if (sqlNum >= Number)
                {
                    count += InsertDb(taskIds, period, dataAreas, checkTime, entityKeys, formulaSchemes, formIds, isPass);
                    taskIds.Clear();
                    period.Clear();
                    dataAreas.Clear();
                    checkTime.Clear();
                    entityKeys.Clear();
                    formulaSchemes.Clear();
                    formIds.Clear();
                    isPass.Clear();
                    sqlNum = 0;
                }
            }
            // Sends the leftover rows; this is skipped when the total was an exact multiple of
            // 5000.
            if (taskIds.Count != 0)
            {
                count += InsertDb(taskIds, period, dataAreas, checkTime, entityKeys, formulaSchemes, formIds, isPass);
            }
            return count > 0;
        }

        /// <summary>
        /// Binds the eight lists as typed bulk parameters named after their columns and runs the
        /// ODBC ':' or MySQL '?' insert text.
        /// </summary>
        private int InsertDb(List<int> taskIds,
                             List<string> period,
                             List<string> dataAreas,
                             List<DateTime> checkTime,
                             List<string> entityKeys,
                             List<int> formulaSchemes,
                             List<int> formIds,
                             List<int> isPass)
        {
            var connectionInfo = _dao.ForBulkOps();
            var valuesParameters = new[]
            {
                new BulkValuesParameter(ParameterNameSql[0], DbType.Int32, taskIds.ToArray()),
                new BulkValuesParameter(ParameterNameSql[1], DbType.String, period.ToArray()),
                new BulkValuesParameter(ParameterNameSql[2], DbType.String, dataAreas.ToArray()),
                new BulkValuesParameter(ParameterNameSql[3], DbType.DateTime, checkTime.ToArray()),
                new BulkValuesParameter(ParameterNameSql[4], DbType.String, entityKeys.ToArray()),
                new BulkValuesParameter(ParameterNameSql[5], DbType.Int32, formulaSchemes.ToArray()),
                new BulkValuesParameter(ParameterNameSql[6], DbType.Int32, formIds.ToArray()),
                new BulkValuesParameter(ParameterNameSql[7], DbType.Int32, isPass.ToArray())
            };
            switch (_databaseType)
            {
                case DatabaseType.Odbc:
                    return connectionInfo.ExecuteNonQuery(InsertSql, valuesParameters);
                case DatabaseType.MySql:
                    return connectionInfo.ExecuteNonQuery(InsertSqlMysql, valuesParameters);
                default:
                    throw new DatabaseException(String.Format("不支持的数据库类型{0}", _databaseType));
            }
        }

        /// <summary>
        /// Deletes the rows for this task, period and data area that match an item by entity,
        /// scheme and form id; check time and pass flag play no part.
        /// </summary>
        public bool DeleteDb(CheckStateInfo checkStateInfo)
        {
            if (checkStateInfo == null)
                return false;
            var checkStateInfos = checkStateInfo.GetValue();
            if (checkStateInfos.Count == 0)
                return false;
            var taskId = checkStateInfo.TaskId;
            var period = checkStateInfo.Period;
            var dataArea = string.IsNullOrEmpty(checkStateInfo.DataArea) ? DefDataArea : checkStateInfo.DataArea;
            var entityKeys = new List<string>();
            var formulaIdSchemes = new List<int>();
            var formIds = new List<int>();
            var sqlNum = 0;
            var count = 0;
            // Uses batches of up to 5000 items, the same size as inserts.
            foreach (var checkStateItem in checkStateInfos)
            {
                entityKeys.Add(checkStateItem.EntityKey);
                formulaIdSchemes.Add(checkStateItem.FormulaScheme);
                formIds.Add(checkStateItem.FormId);
                sqlNum++;
                if (sqlNum >= Number)
                {
                    count += DeleteDb(taskId, period, dataArea, entityKeys, formulaIdSchemes, formIds);
                    entityKeys.Clear();
                    formulaIdSchemes.Clear();
                    formIds.Clear();
                    sqlNum = 0;
                }
            }
            if (entityKeys.Count != 0)
            {
                count += DeleteDb(taskId, period, dataArea, entityKeys, formulaIdSchemes, formIds);
            }
            return count > 0;
        }

        /// <summary>
        /// Applies the data area default again here, so the helper keeps the "0" rule even if a
        /// caller passes an empty value.
        /// </summary>
        private int DeleteDb(int taskId, string period, string dataArea, List<string> entityKeys,
            List<int> formulaIdSchemes, List<int> formIds)
        {
            var da = string.IsNullOrEmpty(dataArea) ? DefDataArea : dataArea;
            switch (_databaseType)
            {
                case DatabaseType.Odbc:
                    var bulkOps = _dao.ForBulkOps();
                    var id = new List<int>();
                    var periods = new List<string>();
                    var dataAres = new List<string>();
                    // The ODBC statement takes every column as a parameter, so the scalar task,
                    // period and data area are repeated once per entity to give all six arrays the
                    // same length.
                    for (int i = 0; i < entityKeys.Count; i++)
                    {
                        id.Add(taskId);
                        periods.Add(period);
                        dataAres.Add(da);
                    }
                    // CHECK_TIME and ISPASS are left out, matching the placeholders in DeleteSql.
                    var parameters = new[]
                    {
                        new BulkValuesParameter(ParameterNameSql[0], DbType.Int32, id.ToArray()),
                        new BulkValuesParameter(ParameterNameSql[1], DbType.String, periods.ToArray()),
                        new BulkValuesParameter(ParameterNameSql[2], DbType.String, dataAres.ToArray()),
                        new BulkValuesParameter(ParameterNameSql[4], DbType.String, entityKeys.ToArray()),
                        new BulkValuesParameter(ParameterNameSql[5], DbType.Int32, formulaIdSchemes.ToArray()),
                        new BulkValuesParameter(ParameterNameSql[6], DbType.Int32, formIds.ToArray())
                    };
                    return bulkOps.ExecuteNonQuery(DeleteSql, parameters);
                case DatabaseType.MySql:
                    var sql = new StringBuilder("DELETE FROM ").Append(TableName).Append(" WHERE ");
                    sql.Append(TaskId).Append("='").Append(taskId).Append("' AND ").Append(Period).Append("='")
                        .Append(EscapeSql(period)).Append("' AND ").Append(DataArea).Append("='").Append(EscapeSql(da)).Append("' AND ");
                    // MySQL matches the three key columns as one joined string; for example,
                    // entity E1, scheme 2 and form 5 give 'E1_2_5' in the IN list. Task, period
                    // and data area are escaped literals.
                    sql.Append("concat(sys_check_state.entitykey,'_',sys_check_state.FML_SCHEME,'_',sys_check_state.FORMID) in (");
                    for (var i = 0; i < entityKeys.Count; i++)
                    {
                        var sb = new StringBuilder();
                        sb.Append("'");
                        sb.Append(EscapeSql(entityKeys[i])).Append("_").Append(formulaIdSchemes[i]).Append("_").Append(formIds[i]).Append("'");
                        sql.Append(sb).Append(",");
                    }
                    // Removes the trailing comma after the last entry; callers only invoke this
                    // with at least one item.
                    if (formIds.Count > 0)
                        sql.Length = sql.Length - 1;
                    sql.Append(")");
                    return _dao.ExecuteNonQuery(sql.ToString());
                default:
                    throw new DatabaseException(String.Format("不支持的数据库类型{0}", _databaseType));
            }
        }

        /// <summary>
        /// Builds a parenthesized IN filter on ENTITYKEY or FML_SCHEME from the items, taking one
        /// value per distinct entity-scheme-period key; values are quoted even for the numeric
        /// scheme. Lists are split into OR-joined IN groups: the split runs when num reaches 1000,
        /// so the first group holds 999 values and later ones up to 1000.
        /// </summary>
        private string GetSql(HashSet<CheckStateItem> checkStateInfos, string entity)
        {
            var sqlEq = new StringBuilder("(" + entity + " IN (");
            var hashSet = new HashSet<string>();
            var num = 1;
            foreach (var one in checkStateInfos)
            {
                // Skipping repeated entity-scheme keys drops items that differ only by form id,
                // but the same entity can still appear twice when it has several schemes.
                if (hashSet.Contains(one.GetEntitySchemeKey()))
                    continue;
                hashSet.Add(one.GetEntitySchemeKey());
                if (num % 1000 == 0)
                {
                    // Replaces the trailing comma with the close of this group and opens the next,
                    // e.g. (ENTITYKEY IN ('a',...) OR ENTITYKEY IN ('b',...)).
                    sqlEq.Length -= 1;
                    sqlEq.Append(" ) OR ").Append(entity).Append(" IN (");
                }
                sqlEq.Append("'");
                if (entity == EntityKey)
                {
                    sqlEq.Append(EscapeSql(one.EntityKey));
                }
                else
                {
                    sqlEq.Append(one.FormulaScheme);
                }
                sqlEq.Append("',");
                num++;
            }
            // Trims the last comma; the callers' empty check means at least one value was
            // appended.
            sqlEq.Length -= 1;
            sqlEq.Append("))");
            return sqlEq.ToString();
        }

        /// <summary>
        /// Uses the same escaping as the insert path: quotes are doubled, and on MySQL backslashes
        /// are doubled first, because there a backslash escapes inside quotes by default.
        /// </summary>
        private string EscapeSql(string value)
        {
            if (value == null)
                return null;
            if (_databaseType == DatabaseType.MySql)
                value = value.Replace("\\", "\\\\");
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Counts passing rows (ISPASS = 1) per entity and scheme for this task, period and data
        /// area, limited to the entities and schemes listed in the info. Returns null for null or
        /// empty input and an empty dictionary when nothing matches. The two IN filters are applied
        /// separately, so a listed entity combined with any listed scheme is counted, not only the
        /// pairs held together by one item.
        /// </summary>
        public Dictionary<string, int> GetCheckedPassFormCount(CheckStateInfo checkStateInfo)
        {
            if (checkStateInfo == null)
                return null;
            var checkStateInfos = checkStateInfo.GetValue();
            if (checkStateInfos.Count == 0)
                return null;
            var result = new Dictionary<string, int>();
            var taskId = checkStateInfo.TaskId;
            var period = checkStateInfo.Period;
            var dataArea = string.IsNullOrEmpty(checkStateInfo.DataArea) ? DefDataArea : checkStateInfo.DataArea;
            var entityEq = GetSql(checkStateInfos, EntityKey);
            var schemeEq = GetSql(checkStateInfos, FmlScheme);
            // Task, period and data area are fixed in the WHERE clause, so grouping by all five
            // columns yields one row per entity and scheme, and the keys added below do not
            // repeat.
            var sql = new StringBuilder("SELECT COUNT(*) ,ENTITYKEY,FML_SCHEME,TASKID,PERIOD,DATAAREA,MAX(CHECK_TIME) FROM ");
            sql.Append(TableName).Append(" WHERE ").Append(TaskId).Append("='").Append(taskId).Append("' AND ")
                .Append(Period).Append("='").Append(EscapeSql(period)).Append("' AND ").Append(DataArea).Append("='").Append(EscapeSql(dataArea)).Append("' AND ")
                .Append(IsPass).Append("='1' AND ").Append(entityEq).Append(" AND ").Append(schemeEq).Append(" GROUP BY ENTITYKEY,FML_SCHEME,TASKID,PERIOD,DATAAREA");
            using (var reader = _dao.ExecuteReader(sql.ToString()))
            {
                if (reader != null)
                {
                    var key = new StringBuilder();
                    while (reader.Read())
                    {
                        // Column 0 is COUNT(*), 1 is ENTITYKEY and 2 is FML_SCHEME;
                        // MAX(CHECK_TIME) is selected but not read.
                        var count = reader[0] == null ? 0 : Convert.ToInt32(reader[0]);
                        var entityKey = reader[1].ToString();
                        var scheme = Convert.ToInt32(reader[2]);
                        // Builds entity,scheme,period, e.g. E1,3,P1. This is the same form as
                        // CheckStateItem.GetEntitySchemeKey, so callers can look items up
                        // directly; the builder is reset after each row.
                        key.Append(entityKey).Append(",").Append(scheme).Append(",").Append(reader[Period]);
                        result.Add(key.ToString(), count);
                        key.Length = 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs after the static field initializers, so ParameterNameSql is already filled. The
        /// ODBC text uses ':' placeholders and the MySQL text uses '?', each named after its
        /// column.
        /// </summary>
        static CheckResultStateDb()
        {
            InsertSql = string.Format(
                "INSERT INTO {0}({1},{2},{3},{4},{5},{6},{7},{8}) VALUES(:{9},:{10},:{11},:{12},:{13},:{14},:{15},:{16})",
                TableName,
                TaskId,
                Period,
                DataArea,
                CheckTime,
                EntityKey,
                FmlScheme,
                FormId,
                IsPass,
                ParameterNameSql[0],
                ParameterNameSql[1],
                ParameterNameSql[2],
                ParameterNameSql[3],
                ParameterNameSql[4],
                ParameterNameSql[5],
                ParameterNameSql[6],
                ParameterNameSql[7]);
            InsertSqlMysql = string.Format(
                "INSERT INTO {0}({1},{2},{3},{4},{5},{6},{7},{8}) VALUES(?{9},?{10},?{11},?{12},?{13},?{14},?{15},?{16})",
                TableName,
                TaskId,
                Period,
                DataArea,
                CheckTime,
                EntityKey,
                FmlScheme,
                FormId,
                IsPass,
                ParameterNameSql[0],
                ParameterNameSql[1],
                ParameterNameSql[2],
                ParameterNameSql[3],
                ParameterNameSql[4],
                ParameterNameSql[5],
                ParameterNameSql[6],
                ParameterNameSql[7]);

            DeleteSql = string.Format("DELETE FROM {0} WHERE {1}=:{2} AND {3}=:{4} AND {5}=:{6} AND {7}=:{8} AND {9}=:{10} AND {11} =:{12}","SYS_CHECK_STATE", TaskId,
                ParameterNameSql[0], Period, ParameterNameSql[1], DataArea, ParameterNameSql[2], EntityKey,
                ParameterNameSql[4], FmlScheme, ParameterNameSql[5], FormId, ParameterNameSql[6]);
        
        }
    }
}
