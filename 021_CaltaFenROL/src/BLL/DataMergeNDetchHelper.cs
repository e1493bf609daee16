/*
 * Builds Oracle-style SQL text and bind parameters for copying, merging, updating and deleting
 * rows between a source table and a target table, and fills domain objects from data reader rows.
 * Builders that take a list of FieldItem choose columns by ColumnDbName and IsKey and put table
 * and column names straight into the text. Code and period values go through ToSqlLiteral, which
 * quotes them. Several code-list builders quote the codes, split them with GetSplitedDWSet and
 * join one IN clause per chunk with OR. The class keeps no state: each call works on its
 * arguments, and GetSplitedDWSet empties the list it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using com.miletra.util;
using com.miletra.rol.domain;
using com.miletra.rol.model;
using System.Linq;
using CaltaFen.Framework.CommonLib;
using CaltaFen.Framework.Exception;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.SystemOption;
namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Static helpers only, with no fields. A caller can run any builder on its own in any order.
    /// The text is assembled by concatenation, so the resulting statement is only as valid as the
    /// table and column names passed in.
    /// </summary>
    class DataMergeNDetchHelper
    {
        #region 执行Insert语句

        /// <summary>
        /// GetSqlStrOfInsert，获取SQL的Insert字符串。
        /// </summary>
        /// <param name="paraMode">是否用参数的方式获
        /// ，true表示：用参数的方式获取，false表示：不用参数的方式获取。</param>
        /// <param name="includeId">是否包含ID</param>
        /// <param name="tableNamePre">表名前缀</param>
        /// <returns>SQL的Insert字符串。</returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            // The list ends with DA_ORDER and has no trailing comma, so the caller wraps it as
            // either the column list or the VALUES list of an INSERT.
            StringBuilder sbSql = new StringBuilder();
            // In parameter mode every column becomes a bind name with a colon prefix and
            // tableNamePre is ignored. Otherwise the columns get an optional table prefix.
            // Example: (true, true, "t") yields ":DA_ID,:DA_CODE,...,:DA_ORDER", while (false,
            // false, "t") yields "t.DA_CODE,t.DA_TITLE,...,t.DA_ORDER". With false and an empty or
            // null prefix the bare column names come out.
            string paraPre = paraMode ? ":" : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            if (includeId)
            {
                // DA_ID is first and DA_ORDER last. The names and their order match the parameters
                // from GetDataAreaParas when that method gets includeId and withOrder as true, so
                // a column list and its value list line up position by position.
                sbSql.Append(paraPre).Append("DA_ID").Append(",");
            }
            sbSql.Append(paraPre).Append("DA_CODE").Append(",");
            sbSql.Append(paraPre).Append("DA_TITLE").Append(",");
            sbSql.Append(paraPre).Append("DA_DESC").Append(",");
            sbSql.Append(paraPre).Append("DA_ACTIVE").Append(",");
            sbSql.Append(paraPre).Append("DA_ISTEMP").Append(",");
            sbSql.Append(paraPre).Append("DA_AREATYPE").Append(",");
            sbSql.Append(paraPre).Append("DA_KEEP_SYNC").Append(",");
            sbSql.Append(paraPre).Append("DA_TABLESPACE").Append(",");
            sbSql.Append(paraPre).Append("SERVERCODE").Append(",");
            sbSql.Append(paraPre).Append("UPDATETIME").Append(",");
            sbSql.Append(paraPre).Append("DA_ORDER");
            return sbSql.ToString();
        }



        #endregion

        /// <summary>
        /// DataReader2DataArea，从DataReader中提取数据到DataArea里。
        /// </summary>
        /// <param name="dataReader">来自外部的DataReader。</param>
        /// <param name="dataAreaDefine">DataArea的实例。</param>
        public static void DataReader2DataArea(IDataReader dataReader, ref DataAreaDefine dataAreaDefine)
        {
            // Columns are read by ordinal, so the query must select them in the order
            // GetSqlStrOfInsert writes them with includeId true: 0 DA_ID through 11 DA_ORDER. A
            // DBNull column is skipped and leaves the matching property at whatever value the
            // object already had.
            if (!dataReader.IsDBNull(0))
            {
                // The ID is read as a decimal, as a numeric database column arrives, and narrowed
                // with Convert.ToInt32. That rounds a fraction to the nearest even integer (2.5
                // gives 2) and throws OverflowException outside the Int32 range.
                dataAreaDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                dataAreaDefine.Code = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                dataAreaDefine.Title = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                dataAreaDefine.Description = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                // Active is set through InteralSetActive rather than a property setter, so
                // whatever that method does beyond storing the flag also runs while loading.
                dataAreaDefine.InteralSetActive(dataReader.GetBoolean(4));
            }
            if (!dataReader.IsDBNull(5))
            {
                dataAreaDefine.IsTemporary = dataReader.GetBoolean(5);
            }
            if (!dataReader.IsDBNull(6))
            {
                // The stored number is cast straight to DataAreaType. A value with no matching
                // enum member still produces an enum value, without an error.
                dataAreaDefine.AreaType = (DataAreaType)Convert.ToInt32(dataReader.GetDecimal(6));
            }
            if (!dataReader.IsDBNull(7))
            {
                dataAreaDefine.KeepSynchronized = dataReader.GetBoolean(7);
            }
            if (!dataReader.IsDBNull(8))
            {
                dataAreaDefine.TableSpace = dataReader.GetString(8);
            }
            if (!dataReader.IsDBNull(9))
            {
                dataAreaDefine.ServerCode = dataReader.GetString(9);
            }
            if (!dataReader.IsDBNull(10))
            {
                dataAreaDefine.UpdateTime = dataReader.GetDateTime(10);
            }
            if (!dataReader.IsDBNull(11))
            {
                // Order is read as a string, the same type GetDataAreaParas binds for DA_ORDER.
                dataAreaDefine.Order = dataReader.GetString(11);
            }
        }


        #region 生成SQL语句

        /// <summary>
        /// InsertNonDuplicacyDataSql，生成插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        public static string InsertNonDuplicacyDataSql(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            // A null or empty field list gives null rather than an empty string, so a caller must
            // check before executing the result.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            // One column string is reused in the INSERT list and in both SELECTs, so the positions
            // line up. MINUS compares whole rows column by column.
            string groupStr = GetFieldsStrWithSeperator(fields);

            // Example: fields A,B with source S and target T give "insert into T (A,B ) Select A,B
            // From S minus  Select A,B From T". MINUS is a set operator, so a source row equal on
            // every listed column to a target row is left out, and identical source rows are
            // inserted once.
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into ");
            sql.Append(targetTable);
            sql.Append(" (");
            sql.Append(groupStr);
            sql.Append(" )");
            sql.Append(" Select ");
            sql.Append(groupStr);
            sql.Append(" From ");
            sql.Append(originalTable);
            sql.Append(" minus ");
            sql.Append(" Select ");
            sql.Append(groupStr);
            sql.Append(" From ");
            sql.Append(targetTable);
            return sql.ToString();
        }



        /// <summary>
        /// 获取储存过程合并的SQL语句
        /// </summary>
        /// <param name="fields">字段集合</param>
        /// <param name="originalTable">原始表名</param>
        /// <param name="targetTable">目标表名</param>
        /// <returns>合并的SQL语句</returns>
        public static string GetMergeSql(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            // Null or no fields gives null. A list where every field is a key gives an empty
            // string (see below), so the two outcomes can be told apart.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            StringBuilder Sql = new StringBuilder();
            // The target gets the alias a and the source the alias b. Both aliases are used again
            // by the key join built below.
            Sql.Append("update " + targetTable + "  a set (");
            StringBuilder fieldSql = new StringBuilder();
            bool flg = false;
            //除主键外的其他字段
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsKey == false)
                {
                    flg = true;
                    fieldSql.Append("b." + fields[i].ColumnDbName + ",");
                    Sql.Append("a." + fields[i].ColumnDbName + ",");
                }

            }
            // The trailing comma is removed, and the SET list's closing parenthesis added, only
            // when at least one non-key column was written.
            if (flg == true)
            {
                fieldSql.Remove(fieldSql.Length - 1, 1);
                Sql.Remove(Sql.Length - 1, 1);
                Sql.Append(")");//此括号是紧随出入的字段语句的括号
            }

            // Example with fields ID (key), NAME and QTY, source S and target T: "update T  a set
            // (a.NAME,a.QTY) = (select b.NAME,b.QTY from S b  where ((a.ID=b.ID) )) where exists
            // (select null from S b  where ((a.ID=b.ID) ))".
            Sql.Append(string.Format(" = (select {0} from " + originalTable + " b ", fieldSql.ToString()));
            //获取连接条件
            int flag = 0;
            StringBuilder connectCondition = new StringBuilder(200);
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsKey == true)
                {
                    // The " where (" opener is written only before the first key, so several keys
                    // join as " where ((a.K1=b.K1) and (a.K2=b.K2) )".
                    if (flag == 0)
                    {
                        connectCondition.Append(" where (");
                    }
                    connectCondition.Append("(a." + fields[i].ColumnDbName + "=" + "b." + fields[i].ColumnDbName + ") and ");
                    flag++;
                }

            }

            //所有列都是主键列的情况
            if (flag == fields.Count)
            {
                // When every field is a key there is nothing to set, so an empty string comes back
                // instead of a statement.
                return string.Empty;
            }

            //移除最后的AND
            if (flag > 0)
            {
                // Four characters are removed: "and " after the last key condition. The space in
                // front of it stays, and the closing parenthesis follows. With no key at all,
                // nothing is removed and no WHERE is written.
                connectCondition.Remove(connectCondition.Length - 4, 4);
                connectCondition.Append(")");
            }
            Sql.Append(connectCondition);

            Sql.Append(")");

            // The same key condition correlates the EXISTS test, so only target rows that have a
            // source row with equal keys are updated. Without it, unmatched target rows would have
            // their columns set from an empty subquery.
            Sql.Append(" where exists (select null from ").Append(originalTable).Append(" b ").Append(connectCondition);

            Sql.Append(")");

            return Sql.ToString();
        }

        /// <summary>
        /// 获取以逗号作分隔符的字段字符串[带表名前缀]
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="tableName">表名</param>
        /// <returns>以逗号作分隔符的字段字符串[带表名前缀]</returns>
        public static string GetFieldsStrWithSeperatorWithTableName(IList<FieldItem> fields, string tableName)
        {
            // Null or an empty list gives null. Otherwise every column is prefixed with the given
            // table name: fields A,B and table T give "T.A,T.B".
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            List<string> fieldList = new List<string>();
            foreach (FieldItem field in fields)
            {
                fieldList.Add(string.Format("{0}.{1}", tableName, field.ColumnDbName));
            }
            return string.Join(",", fieldList.ToArray());
        }

        /// <summary>
        /// 获取以逗号作分隔符的字段字符串
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <returns>以逗号作分隔符的字段字符串</returns>
        public static string GetFieldsStrWithSeperator(IList<FieldItem> fields)
        {
            // Same as the prefixed form but with bare names: fields A,B give "A,B". Null or an
            // empty list gives null.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            List<string> fieldList = new List<string>();
            foreach (FieldItem field in fields)
            {
                fieldList.Add(field.ColumnDbName);
            }
            return string.Join(",", fieldList.ToArray());
        }

        /// <summary>
        /// 获取以逗号作分隔符的字段字符串[带表名前缀],并过滤类型代码字段
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="tableName">表名</param>
        /// <param name="SJDWCODE">要过滤的字段名</param>
        /// <returns>以逗号作分隔符的字段字符串[带表名前缀]</returns>
        public static string GetFieldsStrWithSeperatorWithTableName(IList<FieldItem> fields, string tableName, string SJDWCODE)
        {
            // As the two-argument overload, but drops columns named SJDWCODE. If every column is
            // dropped, string.Join returns an empty string, not null.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            List<string> fieldList = new List<string>();
            foreach (FieldItem field in fields)
            {
                // The column is matched with an exact, case-sensitive Equals on the whole name.
                // The column searches elsewhere in this class use ToUpper().Contains instead.
                if (!field.ColumnDbName.Equals(SJDWCODE))
                {
                    fieldList.Add(string.Format("{0}.{1}", tableName, field.ColumnDbName));
                }
            }
            return string.Join(",", fieldList.ToArray());
        }

        /// <summary>
        /// 获取以逗号作分隔符的字段字符串,并过滤类型代码字段
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="SJDWCODE">要过滤的字段名</param>
        /// <returns>以逗号作分隔符的字段字符串</returns>
        public static string GetFieldsStrWithSeperator(IList<FieldItem> fields, string SJDWCODE)
        {
            // Bare-name version of the filtered list. Fields A,P,B with SJDWCODE "P" give "A,B". A
            // filter value that matches nothing leaves the list whole.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            List<string> fieldList = new List<string>();
            foreach (FieldItem field in fields)
            {
                if (!field.ColumnDbName.Equals(SJDWCODE))
                {
                    fieldList.Add(field.ColumnDbName);
                }
            }
            return string.Join(",", fieldList.ToArray());
        }



        /// <summary>
        /// GetDetachDataSql，生成分离重复数据的SQL语句
        /// </summary>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        public static string GetDetachDataSql(string originalTable, string targetTable)
        {
            // No column list is given, so select * from both tables must yield the same columns in
            // the same order. Example: source S and target T give " insert into T ( select * from
            // S minus select * from T ) ", which adds source rows not already present as whole
            // rows in T.
            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ");
            sql.Append(targetTable);
            sql.Append(" ( select * from ");
            sql.Append(originalTable);
            sql.Append(" minus select * from ");
            sql.Append(targetTable);
            sql.Append(" ) ");
            return sql.ToString();
        }

        /// <summary>
        /// IDataReader转DataRedundantDefine
        /// </summary>
        /// <param name="dataReader">IDataReader</param>
        /// <param name="dataRedundantDefine">DataRedundantDefine</param>
        public static void DataReader2DataRedundantDefine(IDataReader dataReader, ref DuplicateDataDefine dataRedundantDefine)
        {
            // Columns are read by name, so the query behind this reader must return columns named
            // DWZDM and DWMC. A DBNull becomes an empty string, so Code and Name are never left as
            // null.
            if (!dataReader["DWZDM"].Equals(DBNull.Value))
            {
                dataRedundantDefine.Code = dataReader["DWZDM"].ToString();
            }
            else
            {
                dataRedundantDefine.Code = string.Empty;
            }

            if (!dataReader["DWMC"].Equals(DBNull.Value))
            {
                dataRedundantDefine.Name = dataReader["DWMC"].ToString();
            }
            else
            {
                dataRedundantDefine.Name = string.Empty;
            }

            // DataType is set to Entity no matter what the row holds.
            dataRedundantDefine.DataType = DataObjectType.Entity;
        }

        /// <summary>
        /// IDataReader转CodeNameSet
        /// </summary>
        /// <param name="dataReader">IDataReader</param>
        /// <param name="codeNameSet">CodeNameSet</param>
        public static void DataReader2CodeNameSet(IDataReader dataReader, ref CodeNameSet codeNameSet)
        {
            // Reads three columns by position: 0 gives Code, 1 OriginalName, 2 TargetName. That is
            // the three-column shape (code, source name, then target name, source name again or an
            // empty literal) that the GetDuplicacyDWDataFormFMDMSql and
            // GetNonDuplicacyDWDataFromFMDMSql builders select.
            if (!dataReader[0].Equals(DBNull.Value))
            {
                codeNameSet.Code = dataReader.GetString(0);
            }
            else
            {
                codeNameSet.Code = string.Empty;
            }

            if (!dataReader[1].Equals(DBNull.Value))
            {
                codeNameSet.OriginalName = dataReader.GetString(1);
            }
            else
            {
                codeNameSet.OriginalName = string.Empty;
            }

            if (!dataReader[2].Equals(DBNull.Value))
            {
                // A DBNull here, for example the third column of a row from the non-duplicate
                // query, gives an empty TargetName. GetString needs the column to be a string
                // type.
                codeNameSet.TargetName = dataReader.GetString(2);
            }
            else
            {
                codeNameSet.TargetName = string.Empty;
            }
        }

        /// <summary>
        /// GetUpdateOfDataAreaSql，生成更新数据域的SQL语句。
        /// </summary>
        /// <param name="includeId">是否包含ID</param>
        /// <param name="tableNamePre">表名前缀</param>
        /// <returns>更新数据域的SQL语句。</returns>
        public static string GetUpdateOfDataAreaSql(bool includeId, string tableNamePre)
        {
            // Builds only the assignments of an UPDATE SET clause. The caller supplies the "update
            // ... set" prefix and any WHERE. The values are always colon-prefixed bind names,
            // whatever tableNamePre is.
            StringBuilder sbSql = new StringBuilder();
            string paraPre = ":";
            // The prefix goes on the column side only. With includeId false and prefix "t" the
            // text is " t.DA_CODE=:DA_CODE,  t.DA_TITLE=:DA_TITLE, ... t.UPDATETIME=:UPDATETIME ".
            // DA_ORDER is not assigned here.
            string fieldPre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_ID");
            }
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_CODE");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_TITLE");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_DESC");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_ACTIVE");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_ISTEMP");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_AREATYPE");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_KEEP_SYNC");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "DA_TABLESPACE");
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", fieldPre, paraPre, "SERVERCODE");
            // UPDATETIME is the last assignment and carries no comma, so the clause ends cleanly.
            sbSql.AppendFormat(" {0}{2}={1}{2} ", fieldPre, paraPre, "UPDATETIME");
            return sbSql.ToString();
        }

        /// <summary>
        /// GetDataAreaParas,获取数据域参数。
        /// </summary>
        /// <param name="dao">参数所属的DAO。</param>
        /// <param name="dataAreaDefine">对应的数据域定义。</param>
        /// <param name="includeId">是否包含ID。</param>
        /// <param name="withOrder">是否包含序号。</param>
        /// <returns>参数集合。</returns>
        public static IDaParameter[] GetDataAreaParas(IDao dao, DataAreaDefine dataAreaDefine, bool includeId, bool withOrder)
        {
            // Parameter names match the bind names from GetSqlStrOfInsert and
            // GetUpdateOfDataAreaSql, without the colon. They are added in the same column order,
            // so positional binding also lines up.
            List<IDaParameter> paraList = new List<IDaParameter>();
            if (includeId)
            {
                paraList.Add(dao.CreateParameter("DA_ID", DbType.Int32, dataAreaDefine.ID));
            }
            paraList.Add(dao.CreateParameter("DA_CODE", DbType.String, dataAreaDefine.Code));
            paraList.Add(dao.CreateParameter("DA_TITLE", DbType.String, dataAreaDefine.Title));
            paraList.Add(dao.CreateParameter("DA_DESC", DbType.String, dataAreaDefine.Description));
            // The three boolean flags are bound as Int32 1 or 0, the same stored values that
            // DataReader2DataArea reads back with GetBoolean.
            paraList.Add(dao.CreateParameter("DA_ACTIVE", DbType.Int32, dataAreaDefine.Active ? 1 : 0));
            paraList.Add(dao.CreateParameter("DA_ISTEMP", DbType.Int32, dataAreaDefine.IsTemporary ? 1 : 0));
            // The area type is bound as its underlying integer, the number that
            // DataReader2DataArea casts back to DataAreaType.
            paraList.Add(dao.CreateParameter("DA_AREATYPE", DbType.Int32, (int)dataAreaDefine.AreaType));
            paraList.Add(dao.CreateParameter("DA_KEEP_SYNC", DbType.Int32, dataAreaDefine.KeepSynchronized ? 1 : 0));
            paraList.Add(dao.CreateParameter("DA_TABLESPACE", DbType.String, dataAreaDefine.TableSpace));
            paraList.Add(dao.CreateParameter("SERVERCODE", DbType.String, dataAreaDefine.ServerCode));
            paraList.Add(dao.CreateParameter("UPDATETIME", DbType.DateTime, dataAreaDefine.UpdateTime));
            if (withOrder)
            {
                // Before DA_ORDER is bound, an empty or null Order is replaced by
                // OrderGenerator.NewStringOrder and written to dataAreaDefine.Order. Building the
                // parameters can therefore change the object passed in.
                if (string.IsNullOrEmpty(dataAreaDefine.Order))
                {
                    dataAreaDefine.Order = OrderGenerator.NewStringOrder();
                }
                paraList.Add(dao.CreateParameter("DA_ORDER", DbType.String, dataAreaDefine.Order));
            }
            return paraList.ToArray();
        }
        #endregion


        #region 系统分表sql生成

        /// <summary>
        /// 生成FMDM[单位类型]表的插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        public static string GetFMDMInsertSql(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            // Both column lists are qualified, target names with the target table and select names
            // with the source table, in the same field order. Example with fields A,B: "INSERT
            // INTO T ( T.A,T.B )  SELECT S.A,S.B FROM S". Every source row is copied and no
            // existing row is checked.
            string insertField = GetFieldsStrWithSeperatorWithTableName(fields, targetTable);
            string selectField = GetFieldsStrWithSeperatorWithTableName(fields, originalTable);
            StringBuilder strInsert = new StringBuilder();
            strInsert.Append("INSERT INTO ");
            strInsert.Append(targetTable);
            strInsert.Append(" ( ");
            strInsert.Append(insertField);
            strInsert.Append(" ) ");

            strInsert.Append(" SELECT ");
            strInsert.Append(selectField);
            strInsert.Append(" FROM ");
            strInsert.Append(originalTable);
            return strInsert.ToString();
        }

        /// <summary>
        /// 生成FMDM[单位类型]表的插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZDMCODEName">单位代码字段</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="Temp_TableName">临时表</param>
        public static string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            string insertField = GetFieldsStrWithSeperatorWithTableName(fields, targetTable);
            string selectField = GetFieldsStrWithSeperatorWithTableName(fields, originalTable);
            StringBuilder strInsert = new StringBuilder();

            // Picks the first field whose upper-cased name contains DWZDMCODEName, then stops. The
            // upper-casing is applied to the column name only, so a lower-case DWZDMCODEName never
            // matches. If nothing matches, dwzdmStr stays empty.
            string dwzdmStr = string.Empty;
            foreach (FieldItem item in fields)
            {
                if (item.ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }

            strInsert.Append("INSERT INTO ");
            strInsert.Append(targetTable);
            strInsert.Append(" ( ");
            strInsert.Append(insertField);
            strInsert.Append(" ) ");

            strInsert.Append(" SELECT ");
            strInsert.Append(selectField);
            strInsert.Append(" FROM ");
            strInsert.Append(originalTable);
            strInsert.Append(" , ");
            strInsert.Append(Temp_TableName);
            strInsert.Append(" WHERE ");
            // The comma join with the temporary table and the equality on its CODE column limit
            // the copy to source rows whose code is listed there. Example: "... FROM S , TMP WHERE
            // S.DWZDM = TMP.CODE".
            strInsert.Append(string.Format("{0}.{1} = {2}.CODE", originalTable, dwzdmStr, Temp_TableName));
            return strInsert.ToString();
        }
        /// <summary>
        /// 生成FMDM[单位类型]表的插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZMDCODE">单位代码字段</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODEList">单位代码集合</param>
        public static string GetFMDMInsertSql(IList<FieldItem> fields, string DWZMDCODE, string originalTable, string targetTable, IList<string> DWCODEList)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            string insertField = GetFieldsStrWithSeperatorWithTableName(fields, targetTable);
            string selectField = GetFieldsStrWithSeperatorWithTableName(fields, originalTable);
            StringBuilder strInsert = new StringBuilder();
            string dwzdmStr = string.Empty;

            foreach (FieldItem item in fields)
            {
                // First match wins, as in the temporary-table overload. The matched column names
                // the IN filter below.
                if (item.ColumnDbName.ToUpper().Contains(DWZMDCODE))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }

            // Each code is quoted before chunking, so a code containing a quote stays one literal:
            // a'b becomes 'a''b'. Chunking runs on this new local list, and GetSplitedDWSet
            // empties that list, so the caller's DWCODEList is left unchanged.
            List<string> dwcodeStrList = new List<string>();
            foreach (string str in DWCODEList)
            {
                dwcodeStrList.Add(ToSqlLiteral(str));
            }
            List<List<string>> DWCodeCollection = new List<List<string>>();
            DWCodeCollection = GetSplitedDWSet(dwcodeStrList);

            List<string> whereCondition = new List<string>();
            foreach (IEnumerable<string> list in DWCodeCollection)
            {
                // The column appears unqualified in the IN clause and resolves against the single
                // source table in FROM. Example: 1500 codes give two chunks, 999 and 501, so the
                // filter is "DWZDM IN (...999 values...) OR DWZDM IN (...501 values...)".
                whereCondition.Add(dwzdmStr + " IN (" + string.Join(",", list.ToArray()) + " ) ");
            }
            string whereConditionStr = string.Join(" OR ", whereCondition.ToArray());

            strInsert.Append("INSERT INTO ");
            strInsert.Append(targetTable);
            strInsert.Append(" ( ");
            strInsert.Append(insertField);
            strInsert.Append(" ) ");

            strInsert.Append(" SELECT ");
            strInsert.Append(selectField);
            strInsert.Append(" FROM ");
            strInsert.Append(originalTable);
            // An empty code list yields no chunks and so no WHERE. The statement then copies every
            // source row.
            if (!string.IsNullOrEmpty(whereConditionStr))
            {
                strInsert.Append(" WHERE ");
                strInsert.Append(whereConditionStr);
            }

            return strInsert.ToString();
        }


        /// <summary>
        /// 生成FMDM[单位类型]表的更新数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODE">单位代码</param>
        public static string GetFMDMUpdateSql(IList<FieldItem> fields, string originalTable, string targetTable, string DWCODE)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            string updateField = GetFieldsStrWithSeperatorWithTableName(fields, targetTable);
            string selectField = GetFieldsStrWithSeperatorWithTableName(fields, originalTable);
            string dwzdmStr = string.Empty;

            // Unlike the overloads that take a column-name argument, this one searches for the
            // fixed text "DWZDM", first match.
            foreach (FieldItem item in fields)
            {
                if (item.ColumnDbName.ToUpper().Contains("DWZDM"))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }
            StringBuilder strUpdate = new StringBuilder();
            // Example with fields A,DWZDM and code X: "Update T Set  ( T.A,T.DWZDM )  =  (  Select
            // S.A,S.DWZDM From S Where  S.DWZDM = T.DWZDM )  Where  T.DWZDM  = 'X'". The row-value
            // SET needs the subquery to return one row per target row.
            strUpdate.Append("Update ");
            strUpdate.Append(targetTable);
            strUpdate.Append(" Set ");
            strUpdate.Append(" ( ");
            strUpdate.Append(updateField);
            strUpdate.Append(" ) ");

            strUpdate.Append(" = ( ");
            strUpdate.Append(" Select ");
            strUpdate.Append(selectField);
            strUpdate.Append(" From ");
            strUpdate.Append(originalTable);
            strUpdate.Append(" Where ");
            // The subquery takes the source row with the same unit code as the target row, and
            // the outer WHERE limits the update to the given code.
            strUpdate.Append(string.Format(" {0}.{1} = {2}.{1} ) ", originalTable, dwzdmStr, targetTable));
            strUpdate.Append(" Where ");
            strUpdate.Append(string.Format(" {0}.{1} ", targetTable, dwzdmStr));
            strUpdate.Append(" = ");
            // The code is quoted through ToSqlLiteral, so a null DWCODE becomes '' rather than the
            // text null.
            strUpdate.Append(ToSqlLiteral(DWCODE));

            return strUpdate.ToString();
        }


        /// <summary>
        /// 生成FMDM[单位类型]表的更新数据的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODEName">单位代码字段名称</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="Temp_TableName">临时表</param>
        /// <param name="SJDMCODE">上级代码字段名称</param>
        public static string GetFMDMUpdateKeepTreeStruceSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName, string SJDMCODE)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            // The column named SJDMCODE is dropped from both lists by exact name. It is left out
            // of the update and keeps its target value, while every other listed column is
            // overwritten from the source.
            string updateField = GetFieldsStrWithSeperatorWithTableName(fields, targetTable, SJDMCODE);
            string selectField = GetFieldsStrWithSeperatorWithTableName(fields, originalTable, SJDMCODE);

            StringBuilder strUpdate = new StringBuilder();

            string dwzdmStr = string.Empty;
            foreach (FieldItem item in fields)
            {
                // First field whose upper-cased name contains DWZDMCODEName. The match is used in
                // both the subquery join and the EXISTS test.
                if (item.ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }

            // Example with fields A, K (the code column) and P (the SJDMCODE column): "UPDATE T
            // SET (T.A,T.K) = ( SELECT S.A,S.K FROM S , TMP WHERE S.K = TMP.CODE AND S.K = T.K )
            // WHERE EXISTS ( SELECT 1 FROM TMP t WHERE t.CODE = T.K) ".
            strUpdate.Append("UPDATE ");
            strUpdate.Append(targetTable);
            strUpdate.Append(" SET (");
            strUpdate.Append(updateField);
            strUpdate.Append(") = ( SELECT ");
            strUpdate.Append(selectField);
            strUpdate.Append(" FROM ");
            strUpdate.Append(originalTable);
            strUpdate.Append(" , ");
            strUpdate.Append(Temp_TableName);
            strUpdate.Append(" WHERE ");
            // The subquery selects the source row whose code is listed in the temporary table and
            // matches the target row. The outer EXISTS limits the update to target rows whose code
            // is listed there.
            strUpdate.Append(string.Format("{0}.{1} = {2}.{3}", originalTable, dwzdmStr, Temp_TableName, "CODE"));
            strUpdate.Append(string.Format(" AND {0}.{1} = {2}.{1}", originalTable, dwzdmStr, targetTable));
            strUpdate.Append(" ) ");

            strUpdate.Append(" WHERE EXISTS ");
            strUpdate.Append(string.Format("( SELECT 1 FROM {0} t WHERE t.{1} = {2}.{3}) ", Temp_TableName, "CODE", targetTable, dwzdmStr));

            return strUpdate.ToString();
        }

        /// <summary>
        /// 生成FMDM[单位类型]表的更新数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODEList">单位代码集合</param>
        public static string GetFMDMUpdateSql(IList<FieldItem> fields, string originalTable, string targetTable, List<string> DWCODEList)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            string updateField = GetFieldsStrWithSeperatorWithTableName(fields, targetTable);
            string selectField = GetFieldsStrWithSeperatorWithTableName(fields, originalTable);
            string dwzdmStr = string.Empty;

            // The code column is found by the fixed text "DWZDM", first match, as in the
            // single-code overload.
            foreach (FieldItem item in fields)
            {
                if (item.ColumnDbName.ToUpper().Contains("DWZDM"))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }
            // Codes are quoted but not chunked here: the whole list goes into one IN list after
            // the target's code column.
            List<string> dwcodeStrList = new List<string>();
            foreach (string str in DWCODEList)
            {
                dwcodeStrList.Add(ToSqlLiteral(str));
            }
            string whereConditionStr = string.Join(",", dwcodeStrList.ToArray());
            StringBuilder strUpdate = new StringBuilder();
            // Example with codes X and Y: "Update T Set  ( T.A,T.DWZDM )  =  (  Select S.A,S.DWZDM
            // From S Where  S.DWZDM = T.DWZDM )  Where T.DWZDM in ('X','Y')".
            strUpdate.Append("Update ");
            strUpdate.Append(targetTable);
            strUpdate.Append(" Set ");
            strUpdate.Append(" ( ");
            strUpdate.Append(updateField);
            strUpdate.Append(" ) ");

            strUpdate.Append(" = ( ");
            strUpdate.Append(" Select ");
            strUpdate.Append(selectField);
            strUpdate.Append(" From ");
            strUpdate.Append(originalTable);
            strUpdate.Append(" Where ");
            strUpdate.Append(string.Format(" {0}.{1} = {2}.{1} ) ", originalTable, dwzdmStr, targetTable));
            strUpdate.Append(" Where ");
            strUpdate.Append(targetTable);
            strUpdate.Append(".");
            strUpdate.Append(dwzdmStr);
            strUpdate.Append(" in ");
            strUpdate.Append("(" + whereConditionStr + ")");
            return strUpdate.ToString();
        }

        /// <summary>
        /// 生成FMDM[单位类型]表的删除数据的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="targetTable">目标表</param>
        public static string GetFMDMDeleteSql(IList<FieldItem> fields, string targetTable)
        {
            // The field list is used only for the null or empty check. The statement is "delete
            // from T" and removes every target row.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            StringBuilder sql = new StringBuilder();
            sql.Append("delete from ");
            sql.Append(targetTable);
            return sql.ToString();
        }


        /// <summary>
        /// 生成FMDM[单位类型]表的删除数据的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODE">单位代码</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="Temp_TableName">临时表</param>
        public static string GetFMDMDeleteSql(IList<FieldItem> fields, string DWZDMCODE, string targetTable, string Temp_TableName)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            StringBuilder strDelete = new StringBuilder();
            string dwzdmStr = string.Empty;
            foreach (FieldItem item in fields)
            {
                // First field whose upper-cased name contains DWZDMCODE. If none matches, the
                // WHERE below is left out.
                if (item.ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }
            strDelete.Append("DELETE FROM ");
            strDelete.Append(targetTable);

            // With no code column found, the statement is a bare "DELETE FROM T" that clears the
            // table. Otherwise it deletes rows whose code is listed in the temporary table's CODE
            // column, as in "DELETE FROM T WHERE EXISTS  ( select 1 from TMP t where t.CODE=
            // T.DWZDM) ".
            if (!string.IsNullOrEmpty(dwzdmStr))
            {
                strDelete.Append(" WHERE EXISTS ");
                strDelete.Append(string.Format(" ( select 1 from {0} t where t.{1}= {2}.{3}) ", Temp_TableName, "CODE", targetTable, dwzdmStr));
            }

            return strDelete.ToString();
        }

        /// <summary>
        /// 生成FMDM[单位类型]表的删除数据的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODE">单位代码</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODEList">单位代码集合</param>
        public static string GetFMDMDeleteSql(IList<FieldItem> fields, string DWZDMCODE, string targetTable, IList<string> DWCODEList)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            StringBuilder strDelete = new StringBuilder();
            string dwzdmStr = string.Empty;
            foreach (FieldItem item in fields)
            {
                if (item.ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    dwzdmStr = item.ColumnDbName;
                    break;
                }
            }

            // Quoting happens before chunking on this local list, so the caller's DWCODEList is
            // not emptied by GetSplitedDWSet.
            List<string> dwcodeStrList = new List<string>();
            foreach (string str in DWCODEList)
            {
                dwcodeStrList.Add(ToSqlLiteral(str));
            }

            List<List<string>> DWCodeCollection = new List<List<string>>();
            DWCodeCollection = GetSplitedDWSet(dwcodeStrList);

            List<string> whereCondition = new List<string>();
            foreach (IEnumerable<string> list in DWCodeCollection)
            {
                // Example: 1000 codes give two chunks, 999 and 1, producing "DELETE FROM T WHERE
                // DWZDM IN (...) OR DWZDM IN ('Z')".
                whereCondition.Add(dwzdmStr + " IN (" + string.Join(",", list.ToArray()) + " ) ");
            }
            string whereConditionStr = string.Join(" OR ", whereCondition.ToArray());

            strDelete.Append("DELETE FROM ");
            strDelete.Append(targetTable);

            // An empty code list produces no IN clause, so the statement falls back to "DELETE
            // FROM T" and deletes every row.
            if (!string.IsNullOrEmpty(whereConditionStr))
            {
                strDelete.Append(" WHERE ");
                strDelete.Append(whereConditionStr);
            }

            return strDelete.ToString();
        }

        /// <summary> 
        /// 生成获取重复单位数据列表的SQL语句
        /// </summary>
        /// <param name="fieldItems">插入字段字符</param>
        /// <param name="DWZDMCODE">单位代码字段名称</param>
        /// <param name="DWMCCODE">单位名称字段名称</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        public static string GetDuplicacyDWDataFormFMDMSql(IList<FieldItem> fieldItems, string DWZDMCODE, string DWMCCODE, string originalTableName, string targetTableName)
        {
            if (fieldItems == null || fieldItems.Count < 1)
            {
                return null;
            }

            // Every key column becomes an equality between source and target, including the code
            // column if it is a key. Code and name columns are picked by substring with no break,
            // so the last matching field wins.
            List<string> conditionList = new List<string>();
            string dwzdmStr = string.Empty;
            string dwmcStr = string.Empty;
            for (int i = 0; i < fieldItems.Count; i++)
            {
                if (fieldItems[i].IsKey)
                {
                    conditionList.Add(string.Format("{0}.{2}={1}.{2}", originalTableName, targetTableName, fieldItems[i].ColumnDbName));
                }
                if (fieldItems[i].ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    dwzdmStr = fieldItems[i].ColumnDbName;
                }
                if (fieldItems[i].ColumnDbName.ToUpper().Contains(DWMCCODE))
                {
                    dwmcStr = fieldItems[i].ColumnDbName;
                }
            }
            string conditionStr = string.Join(" AND ", conditionList.ToArray());

            StringBuilder strSelect = new StringBuilder();
            // Columns come out as source code, source name, target name, the order
            // DataReader2CodeNameSet reads. Example with key K, code DWZDM and name DWMC: "SELECT
            // S.DWZDM , S.DWMC , T.DWMC FROM S , T WHERE S.DWZDM=T.DWZDM AND S.K=T.K" when both
            // are keys in that field order.
            strSelect.Append("SELECT ");
            strSelect.Append(string.Format("{0}.{1}", originalTableName, dwzdmStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", originalTableName, dwmcStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", targetTableName, dwmcStr));
            strSelect.Append(" FROM ");
            strSelect.Append(originalTableName);
            strSelect.Append(" , ");
            strSelect.Append(targetTableName);

            // With no key columns no WHERE is written, so the comma join pairs every source row
            // with every target row.
            if (!string.IsNullOrEmpty(conditionStr))
            {
                strSelect.Append(" WHERE ");
                strSelect.Append(conditionStr);
            }
            return strSelect.ToString();
        }

        /// <summary> 
        /// 生成获取重复单位数据列表的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODEName">单位代码字段名称</param>
        /// <param name="DWMCCODEName">单位名称字段名称</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="SlittedDWCODEList">分割后的单位代码集合</param>
        public static string GetDuplicacyDWDataFormFMDMSql(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, IList<IEnumerable<string>> SlittedDWCODEList)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            // Code and name columns are picked by substring with no break, so the last match wins.
            // Two fields both containing DWZDMCODEName make the later one the code column.
            string dwzdmStr = string.Empty;
            string dwmcStr = string.Empty;
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = fields[i].ColumnDbName;
                }
                if (fields[i].ColumnDbName.ToUpper().Contains(DWMCCODEName))
                {
                    dwmcStr = fields[i].ColumnDbName;
                }
            }

            List<string> FinalWhereCondition = new List<string>();
            // The chunks are put in as given, with no ToSqlLiteral, so each entry must already be
            // a SQL literal. Each chunk becomes " S.DWZDM  IN (...) " and the chunks are joined
            // with " or ".
            foreach (IEnumerable<string> list in SlittedDWCODEList)
            {
                FinalWhereCondition.Add(string.Format(" {0}.{1} ", originalTable, dwzdmStr) + " IN (" + string.Join(",", list.ToArray()) + " ) ");
            }
            string FinalWhereConditionStr = string.Join(" or ", FinalWhereCondition.ToArray());

            StringBuilder strSelect = new StringBuilder();
            strSelect.Append("SELECT ");
            strSelect.Append(string.Format(" {0}.{1} ", originalTable, dwzdmStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format(" {0}.{1} ", originalTable, dwmcStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format(" {0}.{1} ", targetTable, dwmcStr));
            strSelect.Append(" FROM ");
            strSelect.Append(originalTable);
            strSelect.Append(" , ");
            strSelect.Append(targetTable);
            // The IN subquery joins source and target on code and applies the chunk filter. The
            // outer join on code then pairs each selected source row with its target row. Result
            // example: "SELECT S.DWZDM, S.DWMC, T.DWMC FROM S , T WHERE S.DWZDM IN (SELECT S.DWZDM
            // FROM S , T WHERE S.DWZDM = T.DWZDM AND S.DWZDM IN ('A','B')) AND S.DWZDM = T.DWZDM",
            // spacing trimmed.
            strSelect.Append(" WHERE ");
            strSelect.Append(string.Format(" {0}.{1} ", originalTable, dwzdmStr));
            strSelect.Append(" IN ( ");
            strSelect.Append("SELECT ");
            strSelect.Append(string.Format(" {0}.{1} ", originalTable, dwzdmStr));
            strSelect.Append(" FROM ");
            strSelect.Append(originalTable);
            strSelect.Append(" , ");
            strSelect.Append(targetTable);
            strSelect.Append(" WHERE ");
            strSelect.Append(string.Format(" {0}.{1} = {2}.{1} ", originalTable, dwzdmStr, targetTable));
            strSelect.Append(" AND ");
            strSelect.Append(FinalWhereConditionStr);
            strSelect.Append(" ) AND ");
            strSelect.Append(string.Format(" {0}.{1} = {2}.{1} ", originalTable, dwzdmStr, targetTable));

            return strSelect.ToString();
        }


        /// <summary>
        /// 生成获取重复单位数据列表的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODEName">单位代码字段名称</param>
        /// <param name="DWMCCODEName">单位名称字段名称</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="Temp_TableName">临时表</param>
        public static string GetDuplicacyDWDataFormFMDMSql(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, string Temp_TableName)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }
            string dwzdmStr = string.Empty;
            string dwmcStr = string.Empty;
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = fields[i].ColumnDbName;
                }
                if (fields[i].ColumnDbName.ToUpper().Contains(DWMCCODEName))
                {
                    dwmcStr = fields[i].ColumnDbName;
                }
            }

            // A three-way comma join. Source and target rows must share the code, and the source
            // code must be listed in the temporary table's CODE column. The result has the same
            // three columns as the other duplicate queries.
            StringBuilder strSelect = new StringBuilder();
            strSelect.Append("SELECT ");
            strSelect.Append(string.Format(" {0}.{1} ", originalTable, dwzdmStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format(" {0}.{1} ", originalTable, dwmcStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format(" {0}.{1} ", targetTable, dwmcStr));
            strSelect.Append(" FROM ");
            strSelect.Append(originalTable);
            strSelect.Append(" , ");
            strSelect.Append(targetTable);
            strSelect.Append(" , ");
            strSelect.Append(Temp_TableName);
            strSelect.Append(" WHERE ");
            strSelect.Append(string.Format(" {0}.{1} = {2}.{1} ", originalTable, dwzdmStr, targetTable));
            strSelect.Append(" AND ");
            strSelect.Append(string.Format(" {0}.{1} = {2}.CODE ", originalTable, dwzdmStr, Temp_TableName));
            return strSelect.ToString();
        }
        /// <summary>
        /// 生成获取不重复单位数据列表的SQL语句
        /// </summary>
        /// <param name="fieldItems">插入字段字符</param>
        /// <param name="DWZDMCODE">单位代码字段名称</param>
        /// <param name="DWMCCODE">单位名称字段名称</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        public static string GetNonDuplicacyDWDataFromFMDMSql(IList<FieldItem> fieldItems, string DWZDMCODE, string DWMCCODE, string originalTableName, string targetTableName)
        {
            if (fieldItems == null || fieldItems.Count < 1)
            {
                return null;
            }

            List<string> conditionList = new List<string>();
            string dwzdmStr = string.Empty;
            string dwmcStr = string.Empty;
            for (int i = 0; i < fieldItems.Count; i++)
            {
                // Key columns that are not the code column go into the correlation list. The code
                // column is appended later and separately, so it takes part in the match even when
                // it is not a key.
                if (fieldItems[i].IsKey && !fieldItems[i].ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    conditionList.Add(string.Format("{1}.{0} = {2}.{0}", fieldItems[i].ColumnDbName, originalTableName, targetTableName));
                }
                if (fieldItems[i].ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    dwzdmStr = fieldItems[i].ColumnDbName;
                }
                if (fieldItems[i].ColumnDbName.ToUpper().Contains(DWMCCODE))
                {
                    dwmcStr = fieldItems[i].ColumnDbName;
                }
            }
            string conditionStr = string.Join(" AND ", conditionList.ToArray());

            //生成查询SQL语句
            StringBuilder strSelect = new StringBuilder();
            // The third column is the literal '' so the row shape matches the duplicate queries,
            // whose third column is the target name. These rows have no target counterpart.
            strSelect.Append("SELECT ");
            strSelect.Append(string.Format("{0}.{1}", originalTableName, dwzdmStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", originalTableName, dwmcStr));
            strSelect.Append(" , ");
            strSelect.Append(" '' ");
            strSelect.Append(" FROM ");
            strSelect.Append(originalTableName);
            strSelect.Append(" WHERE NOT EXISTS ");
            strSelect.Append(" ( SELECT 1 FROM ");
            strSelect.Append(targetTableName);
            // flg records whether a WHERE was already written, so the code condition gets AND or
            // WHERE as needed. Example with key K and code DWZDM: "SELECT S.DWZDM , S.DWMC ,  ''
            // FROM S WHERE NOT EXISTS  ( SELECT 1 FROM T WHERE S.K = T.K AND  S.DWZDM = T.DWZDM  )
            // ".
            bool flg = false;
            if (!string.IsNullOrEmpty(conditionStr))
            {
                flg = true;
                strSelect.Append(" WHERE ");
                strSelect.Append(conditionStr);
            }
            // When neither key columns nor a unit code column are found, the subquery has no
            // WHERE. NOT EXISTS then depends only on whether the target table is empty.
            if (!string.IsNullOrEmpty(dwzdmStr))
            {
                if (flg)
                {
                    strSelect.Append(" AND ");
                }
                else
                {
                    strSelect.Append(" WHERE ");
                }
                strSelect.Append(string.Format(" {1}.{0} = {2}.{0} ", dwzdmStr, originalTableName, targetTableName));
            }
            strSelect.Append(" ) ");

            return strSelect.ToString();
        }


        /// <summary>
        /// 生成获取不重复单位数据列表的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODEName">单位代码字段名称</param>
        /// <param name="DWMCCODEName">单位名称字段名称</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="SlittedDWCODEList">分割后的单位代码集合</param>
        public static string GetNonDuplicacyDWDataFromFMDMSql(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, IList<IEnumerable<string>> SlittedDWCODEList)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            string dwzdmStr = string.Empty;
            string dwmcStr = string.Empty;
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = fields[i].ColumnDbName;
                }
                if (fields[i].ColumnDbName.ToUpper().Contains(DWMCCODEName))
                {
                    dwmcStr = fields[i].ColumnDbName;
                }
            }

            // Chunks are used as given: the entries must already be quoted literals, and the
            // column is unqualified, so it resolves against the single source table.
            List<string> BlockedDWCodeCondition = new List<string>();
            foreach (IEnumerable<string> list in SlittedDWCODEList)
            {
                BlockedDWCodeCondition.Add(dwzdmStr + " IN (" + string.Join(",", list.ToArray()) + " ) ");
            }
            string BlockedDWCodeConditionStr = string.Join(" OR ", BlockedDWCodeCondition.ToArray());

            StringBuilder strSelect = new StringBuilder();
            // The third column repeats the source name rather than an empty literal, so TargetName
            // read by DataReader2CodeNameSet equals OriginalName for these rows.
            strSelect.Append("SELECT ");
            strSelect.Append(string.Format("{0}.{1}", originalTable, dwzdmStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", originalTable, dwmcStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", originalTable, dwmcStr));
            strSelect.Append(" FROM ");
            strSelect.Append(originalTable);
            // With chunks the text is "... FROM S WHERE ( DWZDM IN (...) OR DWZDM IN (...) ) AND
            // NOT EXISTS ( SELECT 1 FROM T WHERE T.DWZDM = S.DWZDM ) ". With none, only the NOT
            // EXISTS remains and every source code missing from the target is returned.
            if (!string.IsNullOrEmpty(BlockedDWCodeConditionStr))
            {
                strSelect.Append(" WHERE ( ");
                strSelect.Append(BlockedDWCodeConditionStr);
                strSelect.Append(" ) AND ");
            }
            else
            {
                strSelect.Append(" WHERE ");
            }
            strSelect.Append(string.Format(" NOT EXISTS ( SELECT 1 FROM {0} WHERE {0}.{1} = {2}.{1} ) ", targetTable, dwzdmStr, originalTable));

            return strSelect.ToString();
        }



        /// <summary>
        /// 生成获取不重复单位数据列表的SQL语句
        /// </summary>
        /// <param name="fields">插入字段字符</param>
        /// <param name="DWZDMCODEName">单位代码字段名称</param>
        /// <param name="DWMCCODEName">单位名称字段名称</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="Temp_TableName">临时表</param>
        public static string GetNonDuplicacyDWDataFromFMDMSql(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, string Temp_TableName)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            string dwzdmStr = string.Empty;
            string dwmcStr = string.Empty;
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = fields[i].ColumnDbName;
                }
                if (fields[i].ColumnDbName.ToUpper().Contains(DWMCCODEName))
                {
                    dwmcStr = fields[i].ColumnDbName;
                }
            }

            StringBuilder strSelect = new StringBuilder();
            strSelect.Append("SELECT ");
            // Returns source rows whose code is listed in the temporary table's CODE column and
            // absent from the target. Matching is on the code column only, with no key columns
            // involved. As in the chunked overload, the source name fills both name positions.
            strSelect.Append(string.Format("{0}.{1}", originalTable, dwzdmStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", originalTable, dwmcStr));
            strSelect.Append(" , ");
            strSelect.Append(string.Format("{0}.{1}", originalTable, dwmcStr));
            strSelect.Append(" FROM ");
            strSelect.Append(originalTable);
            strSelect.Append(" , ");
            strSelect.Append(Temp_TableName);
            strSelect.Append(" WHERE ");
            strSelect.Append(string.Format(" {1}.{0} = {2}.CODE ", dwzdmStr, originalTable, Temp_TableName));
            strSelect.Append(" AND NOT EXISTS ( ");
            strSelect.Append(string.Format(" SELECT 1 FROM {0}", targetTable));
            strSelect.Append(" WHERE ");
            strSelect.Append(string.Format(" {1}.{0} = {2}.{0} ", dwzdmStr, originalTable, targetTable));
            strSelect.Append(" ) ");
            return strSelect.ToString();

        }

        /// <summary>
        /// GetTableInsertSql，生成表插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        public static string GetTableInsertSql(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();

            //"AAA.ASSNAME, AAA.ASSCODE"
            List<string> aList = new List<string>();
            //"BBBB.ASSNAME, BBB.ASSCODE"
            List<string> bList = new List<string>();
            //"TARGETTABLE.ASSNAME, TARGETTABLE.ASSCODE
            List<string> tList = new List<string>();
            // Aliases: a is the insert target, b the source, c the target inside NOT EXISTS. oList
            // collects the key equalities that correlate c with b.
            List<string> oList = new List<string>();
            foreach (FieldItem field in fields)
            {
                aList.Add(string.Format("{0}.{1}", "a", field.ColumnDbName));
                bList.Add(string.Format("{0}.{1}", "b", field.ColumnDbName));
                tList.Add(string.Format("{0}.{1}", "c", field.ColumnDbName));
                if (field.IsKey == true)
                {
                    oList.Add("( c." + field.ColumnDbName + " = b." + field.ColumnDbName + " ) ");
                }
            }
            string aFieldStr = string.Join(",", aList.ToArray());
            string bFieldStr = string.Join(",", bList.ToArray());
            string tFieldStr = string.Join(",", tList.ToArray());
            string oFiledStr = string.Join(" AND ", oList.ToArray());
            // Example with fields K (key) and V: "INSERT INTO T a (a.K,a.V)(SELECT b.K,b.V FROM S
            // b WHERE NOT EXISTS (SELECT c.K,c.V FROM T c  WHERE ( ( c.K = b.K )  ) ))". Only
            // source rows whose key has no target row are inserted.
            sql.Append("INSERT INTO " + targetTable + " a (" + aFieldStr + ")").Append(string.Format("(SELECT {0} FROM " + originalTable + " b " + "WHERE NOT EXISTS ", bFieldStr)).Append(string.Format("(SELECT {0} FROM " + targetTable + " c ", tFieldStr));
            // Without key columns the subquery is not correlated. The insert then copies every
            // source row if the target is empty and none otherwise.
            if (!string.IsNullOrEmpty(oFiledStr))
            {
                sql.Append(" WHERE ( ");
                sql.Append(oFiledStr);
                sql.Append(" ) ");
            }

            sql.Append("))");
            return sql.ToString();
        }

        /// <summary>
        /// GetTableInsertSql，生成表插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZDMCODEName">单位代码字段名</param>
        /// <param name="SQCODEName">时期字段名</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="TEMP_TableName">临时表名</param>
        /// <param name="period">时期</param>
        public static string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string TEMP_TableName, string period)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();

            string dwzdmStr = string.Empty;
            string sqStr = string.Empty;

            //"AAA.ASSNAME, AAA.ASSCODE"
            List<string> aList = new List<string>();
            //"BBBB.ASSNAME, BBB.ASSCODE"
            List<string> bList = new List<string>();
            //"TARGETTABLE.ASSNAME, TARGETTABLE.ASSCODE
            List<string> tList = new List<string>();
            List<string> oList = new List<string>();
            foreach (FieldItem field in fields)
            {
                aList.Add(string.Format("{0}.{1}", "a", field.ColumnDbName));
                bList.Add(string.Format("{0}.{1}", "b", field.ColumnDbName));
                tList.Add(string.Format("{0}.{1}", "c", field.ColumnDbName));

                // Code and period columns are picked by substring with no break, so the last
                // matching field wins for each.
                if (field.ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = field.ColumnDbName;
                }
                if (field.ColumnDbName.ToUpper().Contains(SQCODEName))
                {
                    sqStr = field.ColumnDbName;
                }
                // Keys that are the code or period column are left out of oList, because the code
                // is matched through the temporary table and b, and the period against the literal
                // period.
                if (field.IsKey == true && !field.ColumnDbName.ToUpper().Contains(DWZDMCODEName) && !field.ColumnDbName.ToUpper().Contains(SQCODEName))
                {
                    oList.Add(string.Format(" c.{0} = b.{0} ", field.ColumnDbName));
                }
            }
            string aFieldStr = string.Join(",", aList.ToArray());
            string bFieldStr = string.Join(",", bList.ToArray());
            string tFieldStr = string.Join(",", tList.ToArray());
            string oFiledStr = string.Join(" AND ", oList.ToArray());

            sql.Append("INSERT INTO " + targetTable + " a (" + aFieldStr + ")");
            // Example with fields DWZDM, SQ and V, codes in TMP and period P1: "INSERT INTO T a
            // (a.DWZDM,a.SQ,a.V)(SELECT b.DWZDM,b.SQ,b.V FROM S b ,TMP WHERE  b.DWZDM = TMP.CODE
            // AND b.SQ = 'P1' AND  NOT EXISTS (SELECT c.DWZDM,c.SQ,c.V FROM T c ,TMP WHERE
            // c.DWZDM = TMP.CODE  AND c.DWZDM = b.DWZDM AND c.SQ = 'P1'))".
            sql.Append(string.Format("(SELECT {0} FROM " + originalTable + " b ," + TEMP_TableName, bFieldStr));
            sql.Append(" WHERE ");
            sql.Append(string.Format(" b.{0} = {1}.{2} ", dwzdmStr, TEMP_TableName, "CODE"));
            // Without a period column, no period filter is applied to either the source rows or
            // the NOT EXISTS test.
            if (!string.IsNullOrEmpty(sqStr))
            {
                sql.Append(string.Format(" AND b.{0} = {1}", sqStr, ToSqlLiteral(period)));
            }
            // Inside NOT EXISTS the target is matched on code, period and any other keys. A source
            // row is skipped once a target row with the same code, period and keys exists.
            sql.Append(string.Format(" AND  NOT EXISTS (SELECT {0} FROM " + targetTable + " c ," + TEMP_TableName, tFieldStr));
            sql.Append(" WHERE ");
            sql.Append(string.Format(" c.{0} = {1}.{2} ", dwzdmStr, TEMP_TableName, "CODE"));
            if (!string.IsNullOrEmpty(dwzdmStr))
            {
                sql.Append(string.Format(" AND c.{0} = b.{0}", dwzdmStr));
            }
            if (!string.IsNullOrEmpty(sqStr))
            {
                sql.Append(string.Format(" AND c.{0} = {1}", sqStr, ToSqlLiteral(period)));
            }
            if (!string.IsNullOrEmpty(oFiledStr))
            {
                sql.Append(" AND " + oFiledStr);
            }
            sql.Append("))");
            return sql.ToString();
        }

        /// <summary>
        /// GetTableInsertSql，生成表插入数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZDMCODE">单位代码字段名</param>
        /// <param name="SQCODE">时期字段名</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODEList">单位代码集合</param>
        /// <param name="period">时期</param>
        public static string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string originalTable, string targetTable, IList<string> DWCODEList, string period)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();

            string dwzdmStr = string.Empty;
            string sqStr = string.Empty;
            //"AAA.ASSNAME, AAA.ASSCODE"
            List<string> aList = new List<string>();
            //"BBBB.ASSNAME, BBB.ASSCODE"
            List<string> bList = new List<string>();
            //"TARGETTABLE.ASSNAME, TARGETTABLE.ASSCODE
            List<string> tList = new List<string>();
            foreach (FieldItem field in fields)
            {
                aList.Add(string.Format("{0}.{1}", "a", field.ColumnDbName));
                bList.Add(string.Format("{0}.{1}", "b", field.ColumnDbName));
                tList.Add(string.Format("{0}.{1}", "c", field.ColumnDbName));

                if (field.ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    dwzdmStr = field.ColumnDbName;
                }
                if (field.ColumnDbName.ToUpper().Contains(SQCODE))
                {
                    sqStr = field.ColumnDbName;
                }
            }

            // Codes are quoted into a local list that GetSplitedDWSet then empties. The caller's
            // DWCODEList is only read.
            List<string> dwcodeList = new List<string>();
            foreach (string str in DWCODEList)
            {
                dwcodeList.Add(ToSqlLiteral(str));
            }
            List<List<string>> DWCodeCollection = new List<List<string>>();
            DWCodeCollection = GetSplitedDWSet(dwcodeList);

            List<string> whereCondition = new List<string>();
            foreach (IEnumerable<string> list in DWCodeCollection)
            {
                whereCondition.Add(dwzdmStr + " IN ( " + string.Join(",", list.ToArray()) + " ) ");
            }
            string whereConditionStr = string.Join(" OR ", whereCondition.ToArray());

            // The OR of IN clauses is wrapped in parentheses so that the following AND with the
            // period binds to the whole unit filter. An empty code list leaves no unit filter.
            whereConditionStr = string.IsNullOrEmpty(whereConditionStr) ? " ( 1 = 1 ) " : " ( " + whereConditionStr + " ) ";

            string aFieldStr = string.Join(",", aList.ToArray());
            string bFieldStr = string.Join(",", bList.ToArray());
            string tFieldStr = string.Join(",", tList.ToArray());

            sql.Append("INSERT INTO " + targetTable + " a (" + aFieldStr + ")");
            sql.Append(string.Format("(SELECT {0} FROM " + originalTable + " b " + "WHERE NOT EXISTS ", bFieldStr)).Append(string.Format("(SELECT {0} FROM " + targetTable + " c ", tFieldStr));
            List<string> whereConditionLeft = new List<string>();
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsKey == true)
                {
                    // Every key column, including code or period when they are keys, correlates c
                    // with b inside NOT EXISTS.
                    whereConditionLeft.Add("( c." + fields[i].ColumnDbName + " = b." + fields[i].ColumnDbName + " ) ");
                }
            }
            sql.Append(" WHERE  ");
            string whereConditionLeftStr = string.Join(" AND ", whereConditionLeft.ToArray());
            // With key columns, the ")" after them closes the NOT EXISTS subquery. The unit and
            // period filters that follow then apply to the source rows b, where the unqualified
            // names resolve. Example with key K, codes A and B, period P1: "... NOT EXISTS (SELECT
            // ... FROM T c  WHERE  ( c.K = b.K ) ) AND  ( DWZDM IN ( 'A','B' )  )  AND ( SQ =
            // 'P1' ) ) ".
            if (!string.IsNullOrEmpty(whereConditionLeftStr))
            {
                sql.Append(whereConditionLeftStr);
                sql.Append(")");
                sql.Append(" AND ");
            }

            sql.Append(whereConditionStr);
            if (!string.IsNullOrEmpty(sqStr))
            {
                sql.Append(" AND ( ");
                sql.Append(sqStr);
                sql.Append(" = ");
                sql.Append(" " + ToSqlLiteral(period) + " )");
            }
            // This final parenthesis closes the "(SELECT" opened after the INSERT column list.
            sql.Append(" ) ");

            return sql.ToString();
        }





        /// <summary>
        /// GetTableMergeSql，生成表合并的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        public static string GetTableMergeSql(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            // For the same input this builds the same text as the three-argument
            // GetTableInsertSql: insert source rows whose key equalities find no target row, and
            // leave existing target rows untouched.
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();

            //"AAA.ASSNAME, AAA.ASSCODE"
            List<string> aList = new List<string>();
            //"BBBB.ASSNAME, BBB.ASSCODE"
            List<string> bList = new List<string>();
            //"TARGETTABLE.ASSNAME, TARGETTABLE.ASSCODE
            List<string> tList = new List<string>();
            foreach (FieldItem field in fields)
            {
                aList.Add(string.Format("{0}.{1}", "a", field.ColumnDbName));
                bList.Add(string.Format("{0}.{1}", "b", field.ColumnDbName));
                tList.Add(string.Format("{0}.{1}", "c", field.ColumnDbName));
            }
            string aFieldStr = string.Join(",", aList.ToArray());
            string bFieldStr = string.Join(",", bList.ToArray());
            string tFieldStr = string.Join(",", tList.ToArray());
            sql.Append("INSERT INTO " + targetTable + " a (" + aFieldStr + ")");
            sql.Append(string.Format("(SELECT {0} FROM " + originalTable + " b " + "WHERE NOT EXISTS ", bFieldStr)).Append(string.Format("(SELECT {0} FROM " + targetTable + " c ", tFieldStr));
            // Key columns correlate the NOT EXISTS subquery, and are ANDed inside one pair of
            // parentheses.
            List<string> whereCondition = new List<string>();
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsKey == true)
                {
                    whereCondition.Add("( c." + fields[i].ColumnDbName + " = b." + fields[i].ColumnDbName + " ) ");
                }
            }

            string whereConditionStr = string.Join(" AND ", whereCondition.ToArray());
            if (!string.IsNullOrEmpty(whereConditionStr))
            {
                sql.Append(" WHERE ( ");
                sql.Append(whereConditionStr);
                sql.Append(" ) ");
            }
            sql.Append("))");
            return sql.ToString();
        }

        /// <summary>
        /// GetTableMergeSql，生成表合并的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZDMCODEName">单位代码字段名</param>
        /// <param name="SQCODEName">时期字段名</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODE">单位代码</param>
        /// <param name="period">时期</param>
        public static string GetTableMergeSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string DWCODE, string period)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();

            string dwzdmStr = string.Empty;
            string sqStr = string.Empty;

            //"AAA.ASSNAME, AAA.ASSCODE"
            List<string> aList = new List<string>();
            //"BBBB.ASSNAME, BBB.ASSCODE"
            List<string> bList = new List<string>();
            //"TARGETTABLE.ASSNAME, TARGETTABLE.ASSCODE
            List<string> tList = new List<string>();
            // Last matching field wins for the code and period columns, as in the insert builders.
            foreach (FieldItem field in fields)
            {
                aList.Add(string.Format("{0}.{1}", "a", field.ColumnDbName));
                bList.Add(string.Format("{0}.{1}", "b", field.ColumnDbName));
                tList.Add(string.Format("{0}.{1}", "c", field.ColumnDbName));

                if (field.ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = field.ColumnDbName;
                }
                if (field.ColumnDbName.ToUpper().Contains(SQCODEName))
                {
                    sqStr = field.ColumnDbName;
                }
            }
            string aFieldStr = string.Join(",", aList.ToArray());
            string bFieldStr = string.Join(",", bList.ToArray());
            string tFieldStr = string.Join(",", tList.ToArray());

            sql.Append("INSERT INTO " + targetTable + " a (" + aFieldStr + ")");
            sql.Append(string.Format("(SELECT {0} FROM " + originalTable + " b " + "WHERE NOT EXISTS ", bFieldStr)).Append(string.Format("(SELECT {0} FROM " + targetTable + " c ", tFieldStr));
            List<string> whereCondition = new List<string>();
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsKey == true)
                {
                    whereCondition.Add("( c." + fields[i].ColumnDbName + " = b." + fields[i].ColumnDbName + " ) ");
                }
            }
            // The unit code and period conditions are placed inside the NOT EXISTS subquery and
            // again on the source rows b, and the period is written as a quoted literal.
            sql.Append(" WHERE ( ");
            string whereConditionStr = string.Join(" AND ", whereCondition.ToArray());
            if (!string.IsNullOrEmpty(whereConditionStr))
            {
                sql.Append(whereConditionStr);
            }
            // The bare column names after the key conditions are inside the subquery, so they
            // resolve to the target alias c. Example with key K, code X and period P1: "... FROM T
            // c  WHERE ( ( c.K = b.K )  AND DWZDM = 'X' AND SQ =  'P1' ) ) AND b.DWZDM = 'X' AND
            // b.SQ = 'P1')".
            sql.Append(" AND ");
            sql.Append(dwzdmStr);
            sql.Append(" = ");
            sql.Append(ToSqlLiteral(DWCODE));
            sql.Append(" AND ");
            sql.Append(sqStr);
            sql.Append(" = ");
            sql.Append(" " + ToSqlLiteral(period));
            sql.Append(" ) ");
            sql.Append(")");
            // The same code and period are applied to the source rows b, so only that unit and
            // period is copied. Both values are quoted through ToSqlLiteral.
            sql.Append(string.Format(" AND b.{0} = {1} AND b.{2} = {3}", dwzdmStr, ToSqlLiteral(DWCODE), sqStr, ToSqlLiteral(period)));
            sql.Append(")");
            return sql.ToString();
        }


        /// <summary>
        /// GetTableMergeSql，生成表合并的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZDMCODE">单位代码字段名</param>
        /// <param name="SQCODE">时期字段名</param>
        /// <param name="originalTable">原始表</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="DWCODEList">单位代码集合</param>
        /// <param name="period">时期</param>
        public static string GetTableMergeSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string originalTable, string targetTable, IList<string> DWCODEList, string period)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();

            string dwzdmStr = string.Empty;
            string sqStr = string.Empty;

            List<string> aList = new List<string>();
            //"BBBB.ASSNAME, BBB.ASSCODE"
            List<string> bList = new List<string>();
            //"TARGETTABLE.ASSNAME, TARGETTABLE.ASSCODE
            List<string> tList = new List<string>();
            foreach (FieldItem field in fields)
            {
                aList.Add(string.Format("{0}.{1}", "a", field.ColumnDbName));
                bList.Add(string.Format("{0}.{1}", "b", field.ColumnDbName));
                tList.Add(string.Format("{0}.{1}", "c", field.ColumnDbName));

                if (field.ColumnDbName.ToUpper().Contains(DWZDMCODE))
                {
                    dwzdmStr = field.ColumnDbName;
                }
                if (field.ColumnDbName.ToUpper().Contains(SQCODE))
                {
                    sqStr = field.ColumnDbName;
                }
            }

            // Apart from its name, this overload builds the same text as the list-and-period
            // GetTableInsertSql. Codes are quoted into a local list that chunking empties.
            List<string> dwcodeList = new List<string>();
            foreach (string str in DWCODEList)
            {
                dwcodeList.Add(ToSqlLiteral(str));
            }
            List<List<string>> DWCodeCollection = new List<List<string>>();
            DWCodeCollection = GetSplitedDWSet(dwcodeList);

            List<string> whereCondition = new List<string>();
            foreach (IEnumerable<string> list in DWCodeCollection)
            {
                whereCondition.Add(dwzdmStr + " IN ( " + string.Join(",", list.ToArray()) + " ) ");
            }
            string whereConditionStr = string.Join(" OR ", whereCondition.ToArray());

            // The parentheses keep the OR chain of chunks together before it is ANDed with the
            // period filter. An empty code list leaves no unit filter.
            whereConditionStr = string.IsNullOrEmpty(whereConditionStr) ? " ( 1 = 1 ) " : " ( " + whereConditionStr + " ) ";
            string aFieldStr = string.Join(",", aList.ToArray());
            string bFieldStr = string.Join(",", bList.ToArray());
            string tFieldStr = string.Join(",", tList.ToArray());

            sql.Append("INSERT INTO " + targetTable + " a (" + aFieldStr + ")");
            sql.Append(string.Format("(SELECT {0} FROM " + originalTable + " b " + "WHERE NOT EXISTS ", bFieldStr)).Append(string.Format("(SELECT {0} FROM " + targetTable + " c ", tFieldStr));
            List<string> whereConditionLeft = new List<string>();
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsKey == true)
                {
                    whereConditionLeft.Add("( c." + fields[i].ColumnDbName + " = b." + fields[i].ColumnDbName + " ) ");
                }
            }

            sql.Append(" WHERE  ");

            string whereConditionLeftStr = string.Join(" AND ", whereConditionLeft.ToArray());
            // As in the matching insert builder, with key columns the ")" closes NOT EXISTS, and
            // the unit filter and period filter then restrict the source rows.
            if (!string.IsNullOrEmpty(whereConditionLeftStr))
            {
                sql.Append(whereConditionLeftStr);
                sql.Append(")");
                sql.Append(" AND ");
            }

            sql.Append(whereConditionStr);
            if (!string.IsNullOrEmpty(sqStr))
            {
                sql.Append(" AND ( ");
                sql.Append(sqStr);
                sql.Append(" = ");
                sql.Append(" " + ToSqlLiteral(period) + " )");
            }

            sql.Append(" ) ");
            return sql.ToString();
        }

        /// <summary>
        /// GetTableDeleteSql，生成表删除数据的SQL语句
        /// </summary>
        /// <param name="fields">字段集</param>
        /// <param name="DWZDMCODEName">单位代码字段名称</param>
        /// <param name="SQCODEName">时期字段名称</param>
        /// <param name="targetTable">目标表</param>
        /// <param name="Temp_TableName">辅助表</param>
        /// <param name="period">时期</param>
        public static string GetTableDeleteSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string targetTable, string Temp_TableName, string period)
        {
            if (fields == null || fields.Count < 1)
            {
                return null;
            }

            string dwzdmStr = string.Empty;
            string sqStr = string.Empty;
            // Code and period columns are picked by substring with no break, so the last match
            // wins for each.
            foreach (FieldItem field in fields)
            {
                if (field.ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwzdmStr = field.ColumnDbName;
                }
                if (field.ColumnDbName.ToUpper().Contains(SQCODEName))
                {
                    sqStr = field.ColumnDbName;
                }
            }

            StringBuilder sql = new StringBuilder();
            sql.Append("DELETE FROM " + targetTable);
            bool flg = false;
            // Four outcomes. Code and period: "DELETE FROM T WHERE EXISTS ( SELECT 1 FROM TMP t
            // WHERE t.CODE = T.DWZDM)  AND SQ = 'P1'". Code only: the EXISTS test alone. Period
            // only: "DELETE FROM T WHERE SQ = 'P1'". Neither: "DELETE FROM T", which removes every
            // row.
            if (!string.IsNullOrEmpty(dwzdmStr))
            {
                flg = true;
                sql.Append(" WHERE EXISTS ");
                sql.Append(string.Format("( SELECT 1 FROM {0} t WHERE t.{1} = {2}.{3}) ", Temp_TableName, "CODE", targetTable, dwzdmStr));
            }
            if (!string.IsNullOrEmpty(sqStr))
            {
                if (!flg)
                {
                    sql.Append(" WHERE ");
                }
                if (flg)
                {
                    sql.Append(" AND ");
                }
                sql.Append(sqStr);
                sql.Append(" = ");
                sql.Append(ToSqlLiteral(period));
            }

            return sql.ToString();
        }

        /// <summary> 
        /// 根据单位代码集合得到分割后的符合查询要求的单位代码集合
        /// </summary>
        /// <param name="DWCodeSet">原始代码集合</param>
        /// <returns>分割后的符合查询要求的单位代码集合</returns>
        private static List<List<string>> GetSplitedDWSet(List<string> DWCodeSet)
        {
            // A null or empty input gives an empty list. The code-list builders then write no IN
            // filter.
            List<List<string>> returnSetCollection = new List<List<string>>();
            if (DWCodeSet == null || DWCodeSet.Count == 0)
            {
                return returnSetCollection;
            }

            // Takes 999 items at a time from the front and removes them from the input, which is
            // changed in place. Example: 2500 codes give chunks of 999, 999 and 502. Exactly 999
            // codes skip the loop and give one chunk.
            while (DWCodeSet.Count > 999)
            {
                List<string> list = DWCodeSet.Take(999).ToList();
                returnSetCollection.Add(list);
                DWCodeSet.RemoveRange(0, 999);
            }
            if (DWCodeSet.Count > 0)
            {
                // The last chunk is the input list object itself, not a copy. The callers pass
                // lists they built locally, so sharing it does not affect their own arguments.
                returnSetCollection.Add(DWCodeSet);
            }
            return returnSetCollection;
        }

        /// <summary>
        /// 将值转为带引号的SQL字符串常量
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>SQL字符串常量</returns>
        private static string ToSqlLiteral(string value)
        {
            // Wraps the value in single quotes and doubles any quote inside it, so a'b becomes
            // 'a''b'. A null value becomes '' instead of an exception or the text null.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
        #endregion
    }
}
