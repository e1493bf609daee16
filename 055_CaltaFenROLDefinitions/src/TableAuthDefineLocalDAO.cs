/*
 * Stores and reads table authority definitions in a parameter table whose name is resolved from
 * the ParamType given at construction. Each operation builds its SQL text by hand, takes column
 * lists, placeholders and parameters from TableAuthDaoHelper, and runs the statement on the
 * current context's DAO. The helper keeps the four columns in one fixed order: table id, auth
 * mode, derive fields, server code. Select lists, insert values, parameter arrays and the
 * ordinal-based reader mapping all depend on that order and must stay aligned. The instance itself
 * keeps only the parameter type; the context is fetched again on every access.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    class TableAuthDefineLocalDAO : ITableAuthDefineDAO
    {
        /// <summary>
        /// Read from AppUtils.CurrentContext on each access, so every statement runs against
        /// whatever context is current at call time.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }
        /// <summary>
        /// A new DatabaseHelper is built on each access. Here it only supplies ParameterToken for
        /// where clauses.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        /// <summary>
        /// 参数表的类型
        /// </summary>
        private ParamType _ParmType;
        /// <summary>
        /// The parameter type decides which physical table GetTableName resolves for every
        /// statement.
        /// </summary>
        public TableAuthDefineLocalDAO(ParamType paramType)
        {
            _ParmType = paramType;
        }


        /// <summary>
        /// The column list and the value list come from the same helper method, so they line up.
        /// With paramMode true, each value is the column name prefixed by the parameter token,
        /// matching the parameter names from GetParas.
        /// </summary>
        public void InsertTableAuthDefine(TableAuthorityDefine tableAuthDefine)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" insert into ");
            sbSql.Append(GetTableName());
            sbSql.Append("(");
            sbSql.Append(TableAuthDaoHelper.GetSqlStrOfInsert(false,null));
            sbSql.Append(") values (");
            sbSql.Append(TableAuthDaoHelper.GetSqlStrOfInsert(true, null));
            sbSql.Append(")");
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sbSql.ToString(), TableAuthDaoHelper.GetParas(dao, tableAuthDefine));
        }

        /// <summary>
        /// All four columns are set, including the table id. The where clause reuses the parameter
        /// named after the table id column, so the row is located by the definition's own TableID.
        /// </summary>
        public void UpdateTableAuthDefine(TableAuthorityDefine tableAuthDefine)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" update ");
            sbSql.Append(GetTableName());
            sbSql.Append(" set ");
            sbSql.Append(TableAuthDaoHelper.GetSqlStrOfUpdate(null));
            sbSql.Append(" where ");
            // With token T and column C, the format " {1}={0}{1} " yields " C=TC ", which matches
            // the parameter named C.
            sbSql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, TableAuthConstraints.TA_TABLEID);

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sbSql.ToString(),TableAuthDaoHelper.GetParas(dao, tableAuthDefine));
        }

        /// <summary>
        /// Binds the id as an Int32 parameter named after the table id column, matching the
        /// placeholder built just above.
        /// </summary>
        public void DelTableAuthDefine(int tableAuthDefineId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" delete from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, TableAuthConstraints.TA_TABLEID);

            IDao dao = Context.Dao;
            IDaParameter dataParameter = dao.CreateParameter(TableAuthConstraints.TA_TABLEID, DbType.Int32, tableAuthDefineId);
            dao.ExecuteNonQuery(sbSql.ToString(), new IDaParameter[] { dataParameter });
        }

        /// <summary>
        /// Only the first matching row is mapped; null is returned when no row matches.
        /// </summary>
        public TableAuthorityDefine GetTableAuthDefine(int tableAuthDefineId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(TableAuthDaoHelper.GetSqlStrOfInsert(false, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, TableAuthConstraints.TA_TABLEID);

            IDao dao = Context.Dao;
            IDaParameter dataParameter = dao.CreateParameter(TableAuthConstraints.TA_TABLEID, DbType.Int32, tableAuthDefineId);

            // The using block disposes the reader even when the method returns from inside it.
            using (IDataReader datareader = dao.ExecuteReader(sbSql.ToString(), new IDaParameter[] { dataParameter }))
            {
                if (datareader.Read())
                {
                    TableAuthorityDefine tadef = new TableAuthorityDefine();
                    TableAuthDaoHelper.DataReader2TableAuthDefine(datareader,ref tadef);
                    return tadef;
                }
            }

            return null;
        }

        /// <summary>
        /// No filter is applied. An empty table gives an empty list, not null.
        /// </summary>
        public List<TableAuthorityDefine> GetAllTableAuthDefine()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(TableAuthDaoHelper.GetSqlStrOfInsert(false, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());

            IDao dao = Context.Dao;
            List<TableAuthorityDefine> list = new List<TableAuthorityDefine>();

            using (IDataReader datareader = dao.ExecuteReader(sbSql.ToString()))
            {
                while (datareader.Read())
                {
                    TableAuthorityDefine tadef = new TableAuthorityDefine();
                    TableAuthDaoHelper.DataReader2TableAuthDefine(datareader,ref tadef);
                    list.Add(tadef);
                }
            }
            return list;
        }

        /// <summary>
        /// Throws when the server list is null or empty. That check lets the do-while below assume
        /// at least one server.
        /// </summary>
        public List<TableAuthorityDefine> GetAllTableAuthByServer(List<Server> servers)
        {
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select ");
            sbSql.Append(TableAuthDaoHelper.GetSqlStrOfInsert(false, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");

            // i is both the loop index and the suffix that keeps parameter names unique. For two
            // servers the condition is " C=TC0 or C=TC1 ", with parameters C0 and C1 bound to
            // servers[0].Code and servers[1].Code.
            int i = 0;

            List<IDaParameter> paramDaoList = new List<IDaParameter>();

            IDao dao = Context.Dao;
            do
            {
                if (i != 0)
                {
                    sbSql.Append(" or ");
                }
                // Here the argument order is the opposite of the update and delete conditions: {0}
                // is the column name, {1} the token and {2} the number.
                sbSql.AppendFormat(" {0}={1}{0}{2} ", TableAuthConstraints.SERVERCODE, Helper.ParameterToken, i);
                paramDaoList.Add(dao.CreateParameter(TableAuthConstraints.SERVERCODE + i, DbType.String, servers[i].Code));

                i++;
            }
            while (servers.Count > i);
            // Rows matching any of the listed server codes are collected. With no match, the list
            // is empty.
            List<TableAuthorityDefine> taList = new List<TableAuthorityDefine>();
            using (IDataReader datareader = dao.ExecuteReader(sbSql.ToString(), paramDaoList.ToArray()))
            {
                while (datareader.Read())
                {
                    TableAuthorityDefine tadef = new TableAuthorityDefine();
                    TableAuthDaoHelper.DataReader2TableAuthDefine(datareader,ref tadef);
                    taList.Add(tadef);
                }
            }

            return taList;

        }

        /// <summary>
        /// Resolved on every call from the table type for table authority and the stored parameter
        /// type.
        /// </summary>
        private string GetTableName()
        {
           return ParamTableProvider.GetTableName(ParamTableType.TableAuth, _ParmType);
        }
    }

    /// <summary>
    /// Central place for the four-column order shared by the SQL builders, the parameter array and
    /// the reader mapping.
    /// </summary>
    class TableAuthDaoHelper
    {

        /// <summary>
        /// Produces comma-separated "prefix.column=tokencolumn" pairs. With prefix "t" the first
        /// pair is " t.C=TC, ". A null or empty prefix leaves bare column names, and parameter
        /// names never carry the prefix.
        /// </summary>
        public static string GetSqlStrOfUpdate(string tableNamePre)
        {
            StringBuilder tableSql = new StringBuilder();
            string parToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            string tablePre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            tableSql.AppendFormat(" {0}{2}={1}{2}, ", tablePre, parToken, TableAuthConstraints.TA_TABLEID);
            tableSql.AppendFormat(" {0}{2}={1}{2}, ", tablePre, parToken, TableAuthConstraints.TA_AUTH_MODE);
            tableSql.AppendFormat(" {0}{2}={1}{2}, ", tablePre, parToken, TableAuthConstraints.TA_DRIVE_FDS);
            tableSql.AppendFormat(" {0}{2}={1}{2} ", tablePre, parToken, TableAuthConstraints.SERVERCODE);
            return tableSql.ToString();
        }

        /// <summary>
        /// When paramMode is true, each column is prefixed with the parameter token and
        /// tableNamePre is ignored, giving insert placeholders. When it is false, a plain or
        /// table-qualified column list is returned, which select statements also use.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paramMode, string tableNamePre)
        {
            StringBuilder tableSql = new StringBuilder();

            string tablePre = paramMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken
                :(string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            tableSql.Append(tablePre).Append(TableAuthConstraints.TA_TABLEID).Append(",");
            tableSql.Append(tablePre).Append(TableAuthConstraints.TA_AUTH_MODE).Append(",");
            tableSql.Append(tablePre).Append(TableAuthConstraints.TA_DRIVE_FDS).Append(",");
            tableSql.Append(tablePre).Append(TableAuthConstraints.SERVERCODE);
            return tableSql.ToString();
        }

        /// <summary>
        /// The four parameters are named after their columns and follow the same order as the
        /// column lists.
        /// </summary>
        public static IDaParameter[] GetParas(IDao dao, TableAuthorityDefine authDefine)
        {
            IDaParameter[] paras =
            {
                dao.CreateParameter(TableAuthConstraints.TA_TABLEID, DbType.Int32, authDefine.TableID),
                dao.CreateParameter(TableAuthConstraints.TA_AUTH_MODE, DbType.Int32, authDefine.AuthMode),
                dao.CreateParameter(TableAuthConstraints.TA_DRIVE_FDS, DbType.String, authDefine.AuthDeriveFieldsStr),
                dao.CreateParameter(TableAuthConstraints.SERVERCODE, DbType.String, authDefine.ServerCode)
            };
            return paras;
        }

        /// <summary>
        /// Reads by ordinal 0 to 3, so the select must list columns in GetSqlStrOfInsert order. A
        /// null column leaves the object's existing value unchanged.
        /// </summary>
        public static void DataReader2TableAuthDefine(IDataReader dataReader, ref TableAuthorityDefine authDefine)
        {
            if (!dataReader.IsDBNull(0))
            {
                // Numeric columns are read as decimal and converted. Convert.ToInt32 rounds to the
                // nearest even integer (3.5 becomes 4) and throws OverflowException outside the
                // Int32 range.
                authDefine.TableID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                authDefine.AuthMode = (TableAuthMode)Convert.ToInt32(dataReader.GetDecimal(1));
            }
            if (!dataReader.IsDBNull(2))
            {
                authDefine.AuthDeriveFieldsStr = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                authDefine.ServerCode = dataReader.GetString(3);
            }
        }
    }
}
