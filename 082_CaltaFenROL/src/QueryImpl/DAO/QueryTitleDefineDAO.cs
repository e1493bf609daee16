/*
 * Reads, inserts and deletes title definition rows that belong to a block, in a table whose name
 * QueryTableProvider picks from the ParamType given at construction. Each public method gets a DAO
 * from QueryTableProvider, builds SQL whose placeholders are the DAO's parameter token followed by
 * a column name, and binds parameters built by the private helpers under those same bare column
 * names. An insert takes its id from a sequence when the caller leaves it unset. A lookup turns
 * each row into a new QueryTitleDefine. Deletion works on a whole block at once, never on a single
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using static CaltaFen.Nep.AppUtils;
using CaltaFen.Nep.Core;
using CaltaFen.Nep.Core.Utils;
using CaltaFen.ROL.Query;

using CaltaFen.ROL.Query.DAO;

namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// Holds no state but ParamType, so one instance always targets the same physical table;
    /// instances with different ParamType values reach different tables through the same SQL.
    /// </summary>
    public class QueryTitleDefineDAO : IQueryTitleDefineDAO
    {
        /// <summary>
        /// Read on every call through GetTableName, so changing it between calls redirects later
        /// statements to another table.
        /// </summary>
        public QueryParamType ParamType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public QueryTitleDefineDAO()
        {
            // With no argument the normal table variant is used.
            this.ParamType = QueryParamType.Normal;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="paramType">参数类型</param>
        public QueryTitleDefineDAO(QueryParamType paramType)
        {
            this.ParamType = paramType;
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns>表名</returns>
        private string GetTableName()
        {
            // Called for every statement instead of being cached, so the table follows the current
            // value of ParamType.
            return QueryTableProvider.GetTableName(QueryTableType.qt_QueryTitleDefine, this.ParamType);
        }

        /// <summary>
        /// 插入新的QueryTitleDefine对象
        /// </summary>
        /// <param name="queryTitleDefine">插入的QueryTitleDefine对象</param>
        /// <returns>插入记录的主健</returns>
        public int InsertQueryTitleDefine(QueryTitleDefine queryTitleDefine)
        {
            // Writes go through GetDAO, while FindQueryTitleDefineByBlockID reads through
            // GetQueryDAO, so the two may be different connections.
            IDao dao = QueryTableProvider.GetDAO();
            // The token is the database-specific prefix for placeholders; it appears only in the
            // SQL text, while the parameter objects carry the bare column names.
            string token = dao.DatabaseParameterToken;
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" insert into ");
            strSql.Append(GetTableName());
            strSql.Append("(");
            strSql.Append("qtd_id").Append(",");
            strSql.Append("qtd_title").Append(",");
            strSql.Append("qtd_Context").Append(",");
            strSql.Append("qtd_Align").Append(",");
            strSql.Append("qtd_BlockId").Append(",");
            strSql.Append("qtd_FontName").Append(",");
            strSql.Append("qtd_FontSize").Append(",");
            strSql.Append("qtd_FontColor").Append(",");
            strSql.Append("qtd_PackedPropertiesStr");
            strSql.Append(")");
            strSql.Append(" values ");
            strSql.Append("(");
            // The placeholder list must stay in the same order and count as the column list above,
            // nine entries each, and each placeholder name must match a ParameterName set in
            // GetInsertParams.
            strSql.Append(token).Append("qtd_id").Append(",");
            strSql.Append(token).Append("qtd_title").Append(",");
            strSql.Append(token).Append("qtd_Context").Append(",");
            strSql.Append(token).Append("qtd_Align").Append(",");
            strSql.Append(token).Append("qtd_BlockId").Append(",");
            strSql.Append(token).Append("qtd_FontName").Append(",");
            strSql.Append(token).Append("qtd_FontSize").Append(",");
            strSql.Append(token).Append("qtd_FontColor").Append(",");
            strSql.Append(token).Append("qtd_PackedPropertiesStr");
            strSql.Append(")");
            // 创建插入参数
            if (queryTitleDefine.Id <= 0)
            {
                // Runs the provider's sequence SQL for this table type when the caller has not set
                // a positive id. For example, an incoming Id of 0 and a sequence result of 17 make
                // the row id 17.
                object value = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_QueryTitleDefine));
                // The scalar is turned to text and parsed, so it must print as a plain integer; a
                // null result would throw here before anything is inserted.
                queryTitleDefine.Id = Int32.Parse(value.ToString());
            }
            // The id is fixed before the parameters are built, so the qtd_id parameter carries
            // either the caller's id or the sequence value.
            dao.ExecuteNonQuery(strSql.ToString(), this.GetInsertParams(dao, queryTitleDefine));
            // Returns the id that was written and leaves the same value on the passed object, so
            // the caller can read it from either place.
            return queryTitleDefine.Id;
        }

        /// <summary>
        /// 通过区块ID获得QueryTitleDefine对象集合
        /// </summary>
        /// <param name="blockID">区块ID</param>
        /// <returns>QueryTitleDefine对象集合</returns>
        public List<QueryTitleDefine> FindQueryTitleDefineByBlockID(int blockID)
        {
            List<QueryTitleDefine> queryTitleDefineList = new List<QueryTitleDefine>();
            // Reads go through the query DAO, unlike insert and delete.
            IDao dao = QueryTableProvider.GetQueryDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(this.GetTableName());
            strSql.Append(" where ");
            strSql.Append("qtd_BlockId").Append("=");
            strSql.Append(token).Append("qtd_BlockId");
            // The reader is disposed by the using block even if parsing a row throws part way
            // through.
            using (IDataReader dataReader = dao.ExecuteReader(strSql.ToString(), new IDaParameter[] { this.GetBlockIDParam(dao, blockID) }))
            {
                while (dataReader.Read())
                {
                    QueryTitleDefine queryTitleDefine = new QueryTitleDefine();
                    queryTitleDefine.Title = dataReader["qtd_title"].ToString();
                    queryTitleDefine.Context = dataReader["qtd_Context"].ToString();
                    // The stored number is parsed as Int32 and then cast to byte before becoming
                    // the enum. The cast is unchecked by default, so "2" gives enum value 2 while
                    // 258 would also give 2.
                    queryTitleDefine.Align = (QueryTitleAlign)(byte)Int32.Parse(dataReader["qtd_Align"].ToString());
                    queryTitleDefine.FontName = dataReader["qtd_FontName"].ToString();                    
                    queryTitleDefine.PackedPropertiesStr = dataReader["qtd_PackedPropertiesStr"].ToString();

                    // These guards compare the column value with null before parsing; the four
                    // fields read above have no guard.
                    if (dataReader["qtd_BlockId"] != null)
                    {
                        queryTitleDefine.BlockId = Int32.Parse(dataReader["qtd_BlockId"].ToString());
                    }
                    if (dataReader["qtd_id"] != null)
                    {
                        queryTitleDefine.Id = Int32.Parse(dataReader["qtd_id"].ToString()); ;
                    }
                    if (dataReader["qtd_FontSize"] != null)
                    {
                        queryTitleDefine.FontSize = Int32.Parse(dataReader["qtd_FontSize"].ToString());
                    }
                    if (dataReader["qtd_FontColor"] != null)
                    {
                        queryTitleDefine.FontColor = dataReader["qtd_FontColor"].ToString();
                    }
                    // A new object is built per row, so the list never shares instances; the rows
                    // come in whatever order the database returns them.
                    queryTitleDefineList.Add(queryTitleDefine);
                }
            }
            // A block with no rows gives an empty list, not null.
            return queryTitleDefineList;
        }

        /// <summary>
        /// 删除QueryTitleDefine对象
        /// </summary>
        /// <param name="blockID">区块ID</param>
        public void DeleteQueryTitleDefineByBlockID(int blockID)
        {
            // Removes every title row of the block in one statement; a block with no rows simply
            // affects nothing.
            IDao dao = QueryTableProvider.GetDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(this.GetTableName());
            strSql.Append(" where ");
            strSql.Append("qtd_BlockId").Append("=");
            strSql.Append(token).Append("qtd_BlockId");
            // The same GetBlockIDParam helper serves read and delete, so its parameter name must
            // keep matching the qtd_BlockId placeholder in both.
            dao.ExecuteNonQuery(strSql.ToString(), new IDaParameter[] { this.GetBlockIDParam(dao, blockID) });
        }

        #region
        /// <summary>
        /// 获取插入的参数数组
        /// </summary>
        /// <param name="dao">IDao对象</param>
        /// <param name="queryTitleDefine">处理的QueryTitleDefine对象</param>
        /// <returns>参数数组</returns>
        private IDaParameter[] GetInsertParams(IDao dao, QueryTitleDefine queryTitleDefine)
        {
            // Builds the nine parameters in column order; each ParameterName matches a placeholder
            // in InsertQueryTitleDefine, and a rename here must be made there too.
            IDaParameter[] parms = new IDaParameter[9];
            IDaParameter param1 = dao.CreateParameter();
            param1.DbType = System.Data.DbType.Int32;
            param1.ParameterName = "qtd_id";
            param1.Value = queryTitleDefine.Id;
            parms[0] = param1;
            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = System.Data.DbType.String;
            param2.ParameterName = "qtd_title";
            param2.Value = queryTitleDefine.Title;
            parms[1] = param2;
            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = System.Data.DbType.String;
            param3.ParameterName = "qtd_Context";
            param3.Value = queryTitleDefine.Context;
            parms[2] = param3;
            IDaParameter param4 = dao.CreateParameter();
            param4.DbType = System.Data.DbType.Int32;
            param4.ParameterName = "qtd_Align";
            // Align is passed as the enum value itself under an Int32 type, leaving the data layer
            // to store its number.
            param4.Value = queryTitleDefine.Align;
            parms[3] = param4;
            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = System.Data.DbType.Int32;
            param5.ParameterName = "qtd_BlockId";
            param5.Value = queryTitleDefine.BlockId;
            parms[4] = param5;
            IDaParameter param6 = dao.CreateParameter();
            param6.DbType = System.Data.DbType.String;
            param6.ParameterName = "qtd_FontName";
            param6.Value = queryTitleDefine.FontName;
            parms[5] = param6;
            IDaParameter param7 = dao.CreateParameter();
            param7.DbType = System.Data.DbType.Int32;
            param7.ParameterName = "qtd_FontSize";
            param7.Value = queryTitleDefine.FontSize;
            parms[6] = param7;
            IDaParameter param8 = dao.CreateParameter();
            param8.DbType = System.Data.DbType.String;
            param8.ParameterName = "qtd_FontColor";
            param8.Value = queryTitleDefine.FontColor;
            parms[7] = param8;
            IDaParameter param9 = dao.CreateParameter();
            param9.DbType = System.Data.DbType.String;
            param9.ParameterName = "qtd_PackedPropertiesStr";
            param9.Value = queryTitleDefine.PackedPropertiesStr;
            parms[8] = param9;
            return parms;
        }

        /// <summary>
        /// 获取修改的参数数组
        /// </summary>
        /// <param name="dao">IDao对象</param>
        /// <param name="queryTitleDefine">处理的QueryTitleDefine对象</param>
        /// <returns>参数数组</returns>
        private IDaParameter[] GetUpdateParams(IDao dao, QueryTitleDefine queryTitleDefine)
        {
            // Carries the same nine names and order as GetInsertParams; the one difference is that
            // qtd_FontSize is typed as String here rather than Int32.
            IDaParameter[] parms = new IDaParameter[9];
            IDaParameter param1 = dao.CreateParameter();
            param1.DbType = System.Data.DbType.Int32;
            param1.ParameterName = "qtd_id";
            param1.Value = queryTitleDefine.Id;
            parms[0] = param1;
            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = System.Data.DbType.String;
            param2.ParameterName = "qtd_title";
            param2.Value = queryTitleDefine.Title;
            parms[1] = param2;
            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = System.Data.DbType.String;
            param3.ParameterName = "qtd_Context";
            param3.Value = queryTitleDefine.Context;
            parms[2] = param3;
            IDaParameter param4 = dao.CreateParameter();
            param4.DbType = System.Data.DbType.Int32;
            param4.ParameterName = "qtd_Align";
            param4.Value = queryTitleDefine.Align;
            parms[3] = param4;
            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = System.Data.DbType.Int32;
            param5.ParameterName = "qtd_BlockId";
            param5.Value = queryTitleDefine.BlockId;
            parms[4] = param5;
            IDaParameter param6 = dao.CreateParameter();
            param6.DbType = System.Data.DbType.String;
            param6.ParameterName = "qtd_FontName";
            param6.Value = queryTitleDefine.FontName;
            parms[5] = param6;
            IDaParameter param7 = dao.CreateParameter();
            // Declared as String, although FontSize is bound as Int32 in the insert parameters.
            param7.DbType = System.Data.DbType.String;
            param7.ParameterName = "qtd_FontSize";
            param7.Value = queryTitleDefine.FontSize;
            parms[6] = param7;
            IDaParameter param8 = dao.CreateParameter();
            param8.DbType = System.Data.DbType.String;
            param8.ParameterName = "qtd_FontColor";
            param8.Value = queryTitleDefine.FontColor;
            parms[7] = param8;
            IDaParameter param9 = dao.CreateParameter();
            param9.DbType = System.Data.DbType.String;
            param9.ParameterName = "qtd_PackedPropertiesStr";
            param9.Value = queryTitleDefine.PackedPropertiesStr;
            parms[8] = param9;
            return parms;
        }

        /// <summary>
        /// 获得queryTitleDefine的ID参数
        /// </summary>
        /// <param name="fieldName">字段名称</param>
        /// <param name="queryTitleDefineID">要处理的queryTitleDefineID值</param>
        /// <returns>IDaParameter接口对象</returns>
        public static IDaParameter GetqueryTitleDefineIdParam(string fieldName, int queryTitleDefineID)
        {
            // Being static, this helper takes its parameter from CurrentContext.Dao rather than
            // from a DAO passed in, and the caller supplies the parameter name.
            IDaParameter param = CurrentContext.Dao.CreateParameter();
            param.DbType = System.Data.DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = queryTitleDefineID;
            return param;
        }

        #region
        /// <summary>
        /// 获得操作参数
        /// </summary>
        /// <param name="dao">IDao对象</param>
        /// <param name="blockID">blockID值</param>
        /// <returns>用于指令的参数</returns>
        private IDaParameter GetBlockIDParam(IDao dao, int blockID)
        {
            // Binds the block id under the name used by the qtd_BlockId placeholder in the select
            // and delete statements.
            IDaParameter param = dao.CreateParameter();
            param.DbType = System.Data.DbType.Int32;
            param.ParameterName = "qtd_BlockId";
            param.Value = blockID;
            return param;
        }

        /// <summary>
        /// 获得操作参数
        /// </summary>
        /// <param name="dao">IDao对象</param>
        /// <param name="titleDefineID">titleDefineID值</param>
        /// <returns>用于指令的参数</returns>
        private IDaParameter GetQueryTitleDefineIDParam(IDao dao, int titleDefineID)
        {
            // Builds an Int32 parameter under the qtd_id name, the same name the insert statement
            // uses for the row id.
            IDaParameter param = dao.CreateParameter();
            param.DbType = System.Data.DbType.Int32;
            param.ParameterName = "qtd_id";
            param.Value = titleDefineID;
            return param;
        }
        #endregion
        #endregion
    }
}
