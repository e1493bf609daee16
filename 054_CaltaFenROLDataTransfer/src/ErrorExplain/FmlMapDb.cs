/*
 * Maintains the SYS_TRANSFER_FML table, which pairs inner formula codes and expressions with
 * formula ids. All work goes through one IDao, whose database type is read once at construction.
 * AddMapToDb bulk-inserts rows using Oracle or MySQL parameter syntax, and DeleteMapFromDb deletes
 * rows by formula id. ClearMapDbByScheme deletes the rows whose formula belongs to the given
 * schemes in SYS_FORMULA, and SelectMapFromDb reads every id and expression back. The writing
 * methods return 0 without touching the database when the table is missing or the input is null or
 * empty, and both delete methods split their id lists into IN groups of at most 1000 joined by OR.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    public class FmlMapDb
    {
        internal const string FmlTransTName = "SYS_TRANSFER_FML";  //临时表
        private const string FmlTransNbCode = "NB_FML_CODE";
        private const string FmlTransNbExpr = "NB_FML_EXPRESSION";
        private const string FmlTransFmlId = "FML_ID";
        /// <summary>
        /// Table-qualified form of the id column, used in the outer WHERE of ClearMapDbByScheme and
        /// by FmlMapService.
        /// </summary>
        internal const string Id = FmlTransTName+"."+FmlTransFmlId;

        private const string FId = "SYS_FORMULA.FML_ID";
        private const string Td = "SYS_FORMULA";

        private const string FSchemeId = "FML_SCHEMEID";

        //参数名称
        private static readonly string[] FmlTransSqlPara = new String[3] { "NBCODE", "NBEXPR", "FMLID" };
        //Oracle Insert sql 
        private static readonly string FmlInsertSql = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES(:{4},:{5},:{6})",
                               FmlTransTName, FmlTransNbCode, FmlTransNbExpr, FmlTransFmlId, FmlTransSqlPara[0], FmlTransSqlPara[1], FmlTransSqlPara[2]);
        //MYSQL Insert Sql
        private static readonly string FmLInsertMySql = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES(?{4},?{5},?{6})",
                               FmlTransTName, FmlTransNbCode, FmlTransNbExpr, FmlTransFmlId, FmlTransSqlPara[0], FmlTransSqlPara[1], FmlTransSqlPara[2]);
        //Select Sql
        private static readonly string FmlSelectSql = string.Format("SELECT * FROM {0}", FmlTransTName);
        //参数

        private const string SqlPara = "SCHEMEID";
        private readonly IDao _dao;
        /// <summary>
        /// Taken once from the dao; AddMapToDb switches on it to pick the parameter prefix of the
        /// insert statement.
        /// </summary>
        private readonly DatabaseType _dbType;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dao">dao</param>
        public FmlMapDb(IDao dao)
        {
            // A null dao is rejected here so every later member can use _dao without a check.
            if (dao == null) throw new ArgumentNullException("dao");
            _dao = dao;
            _dbType = dao.DatabaseType;
        }

        /// <summary>
        /// 新增映射信息
        /// </summary>
        /// <param name="nbCodes">内部编码集合</param>
        /// <param name="nbExpress">表达式集合</param>
        /// <param name="fmlIds">映射公式Id</param>
        /// <returns>成功返回1</returns>
        public int AddMapToDb(string[] nbCodes, string[] nbExpress, int[] fmlIds)
        {
            if (!_dao.ExistsTable(FmlTransTName))
            {
                return 0;
            }
            // Any null or empty column array means there is nothing to insert, and that is
            // reported as 0, the same as a missing table.
            if (nbCodes == null || nbExpress == null || fmlIds == null || fmlIds.Length == 0 || nbCodes.Length == 0 ||
                nbExpress.Length == 0)
            {
                return 0;
            }
            // The three arrays are parallel columns, row k being nbCodes[k], nbExpress[k],
            // fmlIds[k], so unequal lengths are refused and nothing is inserted.
            if (nbCodes.Length != nbExpress.Length || nbCodes.Length != fmlIds.Length)
            {
                return 0;
            }

            // Each bulk parameter carries a whole column, and its name must match the :NAME or
            // ?NAME placeholders in the insert statements.
            BulkValuesParameter[] bulkValuesParameters = new BulkValuesParameter[3];
            bulkValuesParameters[0] = new BulkValuesParameter(FmlTransSqlPara[0],DbType.String, nbCodes);
            bulkValuesParameters[1] = new BulkValuesParameter(FmlTransSqlPara[1],DbType.String, nbExpress);
            bulkValuesParameters[2] = new BulkValuesParameter(FmlTransSqlPara[2], DbType.Int32, fmlIds);

            var extOps = _dao.ForBulkOps();

            // Oracle binds with a colon prefix and MySQL with a question mark; any other database
            // type throws DatabaseException. The result is whatever the bulk ExecuteNonQuery
            // reports.
            switch (_dbType)
            {
                case DatabaseType.Oracle:
                    return extOps.ExecuteNonQuery(FmlInsertSql, bulkValuesParameters);
                case DatabaseType.MySql:
                    return extOps.ExecuteNonQuery(FmLInsertMySql, bulkValuesParameters);
                default:
                    throw new DatabaseException("不支持的数据库类型！");
            }
        }

        //从中间表中删除映射关系
        public int DeleteMapFromDb(int[] fmlIds)
        {
            if (!_dao.ExistsTable(FmlTransTName))
            {
                return 0;
            }
            if (fmlIds == null || fmlIds.Length == 0)
            {
                return 0;
            }
            // Builds the comma list of ids, and every 1000th id closes the current group and opens
            // a new FML_ID IN ( group, keeping each IN list within Oracle's 1000-entry limit. For
            // 2500 ids this gives ids 0–999, then ) OR FML_ID IN ( with ids 1000–1999, then the
            // same with ids 2000–2499.
            StringBuilder fidWhere = new StringBuilder();
            int i = 0;
            foreach (int fmlId in fmlIds)
            {
                if (i % 1000 == 0 && i != 0)
                {
                    // Drops the trailing comma of the group just finished before closing it.
                    fidWhere.Length = fidWhere.Length - 1;
                    fidWhere.Append(" ) OR ").Append(FmlTransFmlId).Append(" IN (");
                }
                fidWhere.Append(fmlId).Append(",");
                i++;
            }
            // Removes the final trailing comma; the list holds at least one id because empty input
            // returned above.
            fidWhere.Length = fidWhere.Length - 1;
            StringBuilder deletesql = new StringBuilder();
            // Ids are ints and are concatenated straight into the statement, so ids 1, 2, 3 give
            // DELETE FROM SYS_TRANSFER_FML WHERE FML_ID IN ( 1,2,3 ).
            deletesql.Append("DELETE FROM ").Append(FmlTransTName).Append(" WHERE ").Append(FmlTransFmlId)
                .Append(" IN ( ").Append(fidWhere).Append(" )");
            return _dao.ExecuteNonQuery(deletesql.ToString());
        }
        /// <summary>
        /// 查询所有映射信息
        /// </summary>
        /// <param name="fmlIds">映射公式Id</param>
        /// <param name="expr">表达式</param>
        public bool SelectMapFromDb(out int[] fmlIds, out string[] expr)
        {
            // Both lists grow together, one entry per accepted row, so index k of the id array
            // matches index k of the expression array.
            IList<int> idList = new List<int>();
            IList<string> exprList = new List<string>();
            using (IDaReader reader = _dao.ExecuteReader(FmlSelectSql))
            {
                while (reader.Read())
                {
                    // Rows where the reader gives null for the id or the expression are skipped;
                    // the code column is never read.
                    if (reader[FmlTransFmlId] == null || reader[FmlTransNbExpr] == null)
                    {
                        continue;
                    }
                    idList.Add(Convert.ToInt32(reader[FmlTransFmlId]));
                    exprList.Add(reader[FmlTransNbExpr].ToString());
                }
            }
            // With at least one row it returns true and the paired arrays; otherwise both outputs
            // are empty arrays, not null, and the result is false.
            if (idList.Count != 0 && exprList.Count != 0)
            {
                fmlIds = idList.ToArray();
                expr = exprList.ToArray();
                return true;
            }
            fmlIds = new int[0];
            expr = new string[0];
            return false;
        }
        /// <summary>
        /// 通过方案Id来删除映射关系
        /// </summary>
        /// <param name="schemeIds">方案ids</param>
        /// <returns>成功返回1</returns>
        public int ClearMapDbByScheme(int[] schemeIds)
        {
            if (!_dao.ExistsTable(FmlTransTName))
            {
                return 0;
            }
            if (schemeIds == null || schemeIds.Length == 0)
            {
                return 0;
            }
            // Uses the same 1000-per-group chunking as DeleteMapFromDb, here over scheme ids.
            StringBuilder fmlIdCondition = new StringBuilder();
            int i = 0;
            foreach (int schemeId in schemeIds)
            {
                if (i % 1000 == 0 && i != 0)
                {
                    fmlIdCondition.Length = fmlIdCondition.Length - 1;
                    fmlIdCondition.Append(") OR ").Append(FSchemeId).Append(" IN ( ");
                }
                fmlIdCondition.Append(schemeId).Append(",");
                i++;
            }
            fmlIdCondition.Length = fmlIdCondition.Length - 1;
            // Deletes mapping rows whose FML_ID belongs to a formula of the listed schemes. For
            // schemes 3 and 7 this gives DELETE FROM SYS_TRANSFER_FML WHERE
            // SYS_TRANSFER_FML.FML_ID IN (SELECT SYS_FORMULA.FML_ID FROM SYS_FORMULA WHERE
            // FML_SCHEMEID IN (3,7)).
            StringBuilder clearSql =
                new StringBuilder("DELETE FROM ").Append(FmlTransTName).Append(" WHERE ")
                    .Append(Id).Append(" IN (SELECT ").Append(FId)
                    .Append(" FROM ").Append(Td).Append(" WHERE ")
                    .Append(FSchemeId).Append(" IN (").Append(fmlIdCondition).Append("))");
            return _dao.ExecuteNonQuery(clearSql.ToString());
        }

        /// <summary>
        /// 判断当前数据库中是否存在内外部公式映射表
        /// </summary>
        /// <returns></returns>
        public bool IsExistFmlTransformTb()
        {
            return _dao.ExistsTable(FmlTransTName);
        }
    }
}
