/*
 * Writes and removes rows of SYS_CHECK_DETAIL from the map held by a CheckDetailInfo, choosing SQL
 * by the database type read from the DAO at construction. The public InsertDb flattens the map
 * into one row per entity, formula and wildcard and hands parallel column lists to the private
 * InsertDb in batches of up to 5000. The public DeleteDb batches entity and formula pairs the same
 * way. Only ODBC and MySQL are handled and other types throw DatabaseException; insert texts are
 * built once in the static constructor, while delete texts are built per batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckResultDetailDb
    {
        private const string TableName = "SYS_CHECK_DETAIL";

        private const string TaskId = "TASKID";

        private const string Period = "PERIOD";

        private const string DataArea = "DATAAREA";

        private const string EntityKey = "ENTITYKEY";

        private const string FormulaId = "FORMULAID";

        private const string WildCardNumInfo = "WILDCARDNUMINFO";

        /// <summary>
        /// Parameter names equal the column names, and their order matters because other code picks
        /// them by index, e.g. [3] is ENTITYKEY and [4] FORMULAID.
        /// </summary>
        private static readonly string[] ParameterNameSql =
            new[] {TaskId, Period, DataArea, EntityKey, FormulaId, WildCardNumInfo};

        private static readonly string InsertSql;
        private static readonly string InsertSqlMysql;

        /// <summary>
        /// Batch size, counted in rows gathered before one database call; for example 12000 rows go
        /// out as 5000, 5000 and 2000.
        /// </summary>
        private const int Number = 5000;
        private readonly IDao _dao;
        private readonly DatabaseType _databaseType;

        public CheckResultDetailDb(IDao dao)
        {
            if (dao == null)
                throw new ArgumentNullException("dao");
            _dao = dao;
            _databaseType = _dao.DatabaseType;
        }

        /// <summary>
        /// Returns false for a null or empty input without touching the database; otherwise returns
        /// true only if the summed affected-row counts of all batches exceed zero.
        /// </summary>
        public bool InsertDb(CheckDetailInfo checkDetailInfo)
        {
            if (checkDetailInfo == null)
                return false;
            var details = checkDetailInfo.GetCheckDetails();
            if (details.Count == 0)
                return false;
            var taskIds = new List<int>();
            var periods = new List<string>();
            var dataAreas = new List<string>();
            var entityKeys = new List<string>();
            var formulaIds = new List<int>();
            var num = new List<string>();
            var sqlNum = 0;
            var count = 0;
            // Each wildcard becomes one row, and task, period and data area are repeated per row
            // so all six lists keep the same length and index i describes one row.
            foreach (var one in details)
            {
                foreach (var two in one.Value)
                {
                    foreach (var wildcard in two.Value)
                    {
                        taskIds.Add(checkDetailInfo.TaskId);
                        periods.Add(checkDetailInfo.Period);
                        dataAreas.Add(checkDetailInfo.DataArea);
                        entityKeys.Add(one.Key);
                        formulaIds.Add(two.Key);
                        num.Add(wildcard);
                        sqlNum++;
                        // Once a batch is full it is sent and the lists are cleared for reuse; the
                        // counter restarts at zero.
                        if (sqlNum >= Number)
                        {
                            count += InsertDb(taskIds, periods, dataAreas, entityKeys, formulaIds, num);
                            taskIds.Clear();
                            periods.Clear();
                            dataAreas.Clear();
                            entityKeys.Clear();
                            formulaIds.Clear();
                            num.Clear();
                            sqlNum = 0;
                        }
                    }
                }
            }
            // Sends the remainder left after the last full batch; this is skipped when the row
            // count was an exact multiple of 5000.
            if (taskIds.Count != 0)
            {
                count += InsertDb(taskIds, periods, dataAreas, entityKeys, formulaIds, num);
            }
            return count > 0;
        }

        /// <summary>
        /// Binds each list as a typed bulk parameter named after its column and runs the insert
        /// text matching the database type.
        /// </summary>
        private int InsertDb(List<int> taskIds, List<string> periods, List<string> dataArea, List<string> entityKeys,
            List<int> formulaIds, List<string> wildcards)
        {
            var connectionInfo = _dao.ForBulkOps();
            var valuesParameters = new[]
            {
                new BulkValuesParameter(ParameterNameSql[0], DbType.Int32, taskIds.ToArray()),
                new BulkValuesParameter(ParameterNameSql[1], DbType.String, periods.ToArray()),
                new BulkValuesParameter(ParameterNameSql[2], DbType.String, dataArea.ToArray()),
                new BulkValuesParameter(ParameterNameSql[3], DbType.String, entityKeys.ToArray()),
                new BulkValuesParameter(ParameterNameSql[4], DbType.Int32, formulaIds.ToArray()),
                new BulkValuesParameter(ParameterNameSql[5], DbType.String, wildcards.ToArray()),
            };

            // The ODBC text uses ':' placeholders and the MySQL text uses '?'; both are built in
            // the static constructor.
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
        /// Deletes every row of this task, period and data area whose entity and formula appear in
        /// the map. Wildcards are not part of the match, so one pair removes all of its wildcard
        /// rows.
        /// </summary>
        public bool DeleteDb(CheckDetailInfo checkDetailInfo)
        {
            if (checkDetailInfo == null)
                return false;
            var details = checkDetailInfo.GetCheckDetails();
            if (details.Count == 0)
                return false;
            var taskId = checkDetailInfo.TaskId;
            var period = checkDetailInfo.Period;
            string dataArea;
            // For ODBC an empty data area is turned into null, so the delete matches it with IS
            // NULL. MySQL keeps the value as it is, so an empty string is matched as ''.
            switch (_databaseType)
            {
                case DatabaseType.Odbc:
                    dataArea = string.IsNullOrEmpty(checkDetailInfo.DataArea) ? null : checkDetailInfo.DataArea;
                    break;
                case DatabaseType.MySql:
                    dataArea = checkDetailInfo.DataArea;
                    break;
                default:
                    throw new DatabaseException("不支持的数据库类型！");
            }
            var entityKeys = new List<string>();
            var formulaIds = new List<int>();
            var sqlNum = 0;
            var count = 0;
            // Batches count entity and formula pairs, not wildcard rows, again up to 5000 per
            // call.
            foreach (var one in details)
            {
                foreach (var two in one.Value)
                {
                    entityKeys.Add(one.Key);
                    formulaIds.Add(two.Key);
                    sqlNum++;
                    if (sqlNum >= Number)
                    {
                        count += DeleteDb(taskId, period, dataArea, entityKeys, formulaIds);
                        entityKeys.Clear();
                        formulaIds.Clear();
                        sqlNum = 0;
                    }
                }
            }
            if (entityKeys.Count != 0)
            {
                count += DeleteDb(taskId, period, dataArea, entityKeys, formulaIds);
            }
            return count > 0;
        }

        /// <summary>
        /// Task, period and data area are written as escaped literals into the WHERE text; how the
        /// entity and formula pairs are matched depends on the database.
        /// </summary>
        private int DeleteDb(int taskId, string period, string dataArea, List<string> entityKeys, List<int> formulaIds)
        {
            var valuesParameters = new BulkValuesParameter[2];
            var connectionInfo = _dao.ForBulkOps();
            var sql = new StringBuilder("DELETE FROM ").Append(TableName).Append(" WHERE ").Append(TaskId).Append("='")
                .Append(taskId).Append("' AND ").Append(Period).Append("='").Append(EscapeSql(period)).Append("' AND ")
                .Append(DataArea);
            if (dataArea == null)
                sql.Append(" IS NULL AND ");
            else
                sql.Append("='").Append(EscapeSql(dataArea)).Append("' AND ");

            switch (_databaseType)
            {
                case DatabaseType.Odbc:
                    // ODBC: entity and formula become named placeholders, filled afterwards from
                    // the two lists as bulk parameters.
                    sql.Append(EntityKey).Append("=:").Append(ParameterNameSql[3]).Append(" AND ").Append(FormulaId)
                        .Append("=:").Append(ParameterNameSql[4]);
                    break;
                case DatabaseType.MySql:
                    // MySQL: each pair is matched as one string entitykey_formulaid inside a
                    // literal IN list; for example, entity E1 with formula 7 becomes 'E1_7'.
                    sql.Append("concat(sys_check_detail.entitykey,'_',sys_check_detail.formulaid) in (");
                    for (var i = 0; i < entityKeys.Count; i++)
                    {
                        var sb = new StringBuilder();
                        sb.Append("'").Append(EscapeSql(entityKeys[i])).Append("_").Append(formulaIds[i]).Append("'");
                        sb.Append(",");
                        sql.Append(sb);
                    }
                    // Drops the trailing comma after the last entry; the guard keeps the opening
                    // parenthesis when the batch is empty.
                    if (entityKeys.Count > 0)
                        sql.Length = sql.Length - 1;
                    sql.Append(")");
                    // MySQL returns here through the plain DAO, so the bulk parameters below are
                    // built only for ODBC.
                    return _dao.ExecuteNonQuery(sql.ToString());
                default:
                    throw new DatabaseException(String.Format("不支持的数据库类型{0}", _databaseType));
            }
            valuesParameters[0] = new BulkValuesParameter(ParameterNameSql[3], DbType.String, entityKeys.ToArray());
            valuesParameters[1] = new BulkValuesParameter(ParameterNameSql[4], DbType.Int32, formulaIds.ToArray());

            return connectionInfo.ExecuteNonQuery(sql.ToString(), valuesParameters);
        }

        /// <summary>
        /// Doubles single quotes for string literals. For MySQL, backslashes are doubled first,
        /// because MySQL treats a backslash as an escape inside quotes by default. Null stays null
        /// and is then appended as nothing.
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
        /// Static field initializers run before this body, so ParameterNameSql is already filled.
        /// With the current constants the ODBC text reads INSERT INTO
        /// SYS_CHECK_DETAIL(TASKID,...,WILDCARDNUMINFO) VALUES(:TASKID,...,:WILDCARDNUMINFO).
        /// </summary>
        static CheckResultDetailDb()
        {
            InsertSql = string.Format(
                "INSERT INTO {0}({1},{2},{3},{4},{5},{6}) VALUES(:{7},:{8},:{9},:{10},:{11},:{12})",
                TableName,
                TaskId,
                Period,
                DataArea,
                EntityKey,
                FormulaId,
                WildCardNumInfo,
                ParameterNameSql[0],
                ParameterNameSql[1],
                ParameterNameSql[2],
                ParameterNameSql[3],
                ParameterNameSql[4],
                ParameterNameSql[5]);
            // Builds the same statement with '?' placeholders for MySQL.
            InsertSqlMysql = string.Format(
                "INSERT INTO {0}({1},{2},{3},{4},{5},{6}) VALUES(?{7},?{8},?{9},?{10},?{11},?{12})",
                TableName,
                TaskId,
                Period,
                DataArea,
                EntityKey,
                FormulaId,
                WildCardNumInfo,
                ParameterNameSql[0],
                ParameterNameSql[1],
                ParameterNameSql[2],
                ParameterNameSql[3],
                ParameterNameSql[4],
                ParameterNameSql[5]);
        }
    }
}
