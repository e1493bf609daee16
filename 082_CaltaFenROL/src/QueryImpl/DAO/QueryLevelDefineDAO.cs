/*
 * Stores and loads query level definitions that belong to a drag id. The table name comes from
 * QueryTableProvider, using the level table type and the QueryParamType this instance holds. The
 * insert path builds parameterized SQL in which each placeholder is the DAO's parameter token
 * followed by a column constant, and GetInsertParams supplies parameters named by those same
 * constants. When the entity has no positive ID, the current sequence value is read first and
 * written back into the entity. Writes run through QueryTableProvider.GetDAO and reads through
 * GetQueryDAO; select and delete both filter only by drag id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using com.miletra.util;
using CaltaFen.ROL.Query;
using CoreDbType = System.Data.DbType;

using CaltaFen.Nep.DA;
using CaltaFen.ROL.Query.DAO;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// 联机查询使用的级次定义DAO
    /// </summary>
    public class QueryLevelDefineDAO : IQueryLevelDefineDAO
    {
        /// <summary>
        /// Fixed at construction. GetTableName passes it together with the table type, so one DAO
        /// class can address a different physical table for each parameter type.
        /// </summary>
        private readonly QueryParamType _paramType;//表名称类型参数
        #region 构造函数
        /// <summary>
        /// 不带查询模式的构造函数
        /// </summary>
        public QueryLevelDefineDAO()
        {
            // With no argument, the DAO works against the default table.
            _paramType = QueryParamType.Default;
        }
        #endregion 构造函数

        #region IQueryLevelDefineDAO 成员
        /// <summary>
        /// 增加级次定义（插入）
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, QueryLevelDefine levelDefine)
        {
            // Builds the eight insert values. The array order (id, title, order, ...) differs from
            // the column order in InserQueryLevelDefine (id, order, title, ...), so each
            // ParameterName must stay equal to the column constant used in its placeholder.
            var paramArr = new IDaParameter[8];
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QueryLevelDefineDbConst.qld_id;
            param.Value = levelDefine.ID;

            paramArr[0] = param;
            var param1 = dao.CreateParameter();
            param1.DbType = CoreDbType.String;
            param1.ParameterName = QueryLevelDefineDbConst.qld_title;
            param1.Value = levelDefine.Title;
            paramArr[1] = param1;
            var param2 = dao.CreateParameter();
            param2.DbType = CoreDbType.String;
            param2.ParameterName = QueryLevelDefineDbConst.qld_order;
            // The sort key is newly generated on every call rather than taken from levelDefine, so
            // each inserted row gets its own order value.
            param2.Value = OrderGenerator.NewStringOrder();
            paramArr[2] = param2;

            var param3 = dao.CreateParameter();
            param3.DbType = CoreDbType.Int32;
            param3.ParameterName = QueryLevelDefineDbConst.qld_Dragid;
            param3.Value = levelDefine.DragId;
            paramArr[3] = param3;

            var param4 = dao.CreateParameter();
            param4.DbType = CoreDbType.Int32;
            param4.ParameterName = QueryLevelDefineDbConst.qld_Level;
            param4.Value = levelDefine.Level;
            paramArr[4] = param4;

            var param5 = dao.CreateParameter();
            param5.DbType = CoreDbType.String;
            param5.ParameterName = QueryLevelDefineDbConst.qld_Visible;
            // Visible is stored as the text of the bool ("True" or "False"), which
            // GetQueryLevelDefineInDrag turns back into a bool with Convert.ToBoolean.
            param5.Value = levelDefine.Visible.ToString();
            paramArr[5] = param5;

            var param6 = dao.CreateParameter();
            param6.DbType = CoreDbType.String;
            param6.ParameterName = QueryLevelDefineDbConst.qld_FieldId;
            // FieldId is written as text, and the reader parses it back with int.Parse.
            param6.Value = levelDefine.FieldId.ToString();
            paramArr[6] = param6;

            var param7 = dao.CreateParameter();
            param7.DbType = CoreDbType.Int32;
            param7.ParameterName = QueryLevelDefineDbConst.qld_width;
            param7.Value = levelDefine.Width;
            paramArr[7] = param7;
            return paramArr;
        }
        /// <summary>
        /// 联机查询条件类型参数构造函数
        /// </summary>
        /// <param name="paramType">联机查询条件类型参数</param>
        public QueryLevelDefineDAO(QueryParamType paramType)
        {
            // Lets callers choose which table variant GetTableName resolves for every statement
            // this instance runs.
            _paramType = paramType;
        }
        private string GetTableName()
        {
            // Every statement in this class gets its table name here, so all of them follow
            // _paramType.
            return QueryTableProvider.GetTableName(QueryTableType.qt_QueryLevel, _paramType);
        }
        private IDaParameter GetLevelDefineIDParam(IDao dao, int levelDefineID)
        {
            // Builds an Int32 parameter named after the id column, carrying the given id.
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QueryLevelDefineDbConst.qld_id;
            param.Value = levelDefineID;
            return param;
        }
        private IDaParameter[] GetUpdateParams(IDao dao, QueryLevelDefine queryLevelDefine)
        {
            var paramArr = new IDaParameter[8];
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QueryLevelDefineDbConst.qld_id;
            param.Value = queryLevelDefine.ID;

            paramArr[0] = param;
            var param1 = dao.CreateParameter();
            param1.DbType = CoreDbType.String;
            param1.ParameterName = QueryLevelDefineDbConst.qld_title;
            param1.Value = queryLevelDefine.Title;
            paramArr[1] = param1;
            var param2 = dao.CreateParameter();
            param2.DbType = CoreDbType.String;
            param2.ParameterName = QueryLevelDefineDbConst.qld_order;
            param2.Value = OrderGenerator.NewStringOrder();
            paramArr[2] = param2;

            var param3 = dao.CreateParameter();
            param3.DbType = CoreDbType.Int32;
            param3.ParameterName = QueryLevelDefineDbConst.qld_Dragid;
            param3.Value = queryLevelDefine.DragId;
            paramArr[3] = param3;

            var param4 = dao.CreateParameter();
            param4.DbType = CoreDbType.String;
            param4.ParameterName = QueryLevelDefineDbConst.qld_Level;
            param4.Value = queryLevelDefine.Level;
            paramArr[4] = param4;

            var param5 = dao.CreateParameter();
            param5.DbType = CoreDbType.String;
            param5.ParameterName = QueryLevelDefineDbConst.qld_Visible;
            param5.Value = queryLevelDefine.Visible;
            paramArr[5] = param5;

            var param6 = dao.CreateParameter();
            param6.DbType = CoreDbType.String;
            param6.ParameterName = QueryLevelDefineDbConst.qld_FieldId;
            param6.Value = queryLevelDefine.FieldId.ToString();
            paramArr[6] = param6;
            var param7 = dao.CreateParameter();
            param7.DbType = CoreDbType.Int32;
            param7.ParameterName = QueryLevelDefineDbConst.qld_width;
            param7.Value = queryLevelDefine.Width;
            paramArr[7] = param7;
            return paramArr;
        }
        private IDaParameter GetLevelDefineIdParam(IDao dao, int levelDefineID)
        {
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QueryLevelDefineDbConst.qld_id;
            param.Value = levelDefineID;
            return param;
        }
        private IDaParameter GetLevelDefineDrag(IDao dao, int dragID)
        {
            // Binds the drag id under the drag id column name. This is the only filter used by the
            // select and delete below, and their placeholders use the same constant.
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QueryLevelDefineDbConst.qld_Dragid;
            param.Value = dragID;
            return param;
        }

       public int InserQueryLevelDefine(QueryLevelDefine enumlevel)
        {
            // Inserts use the write DAO; its parameter token is prefixed to each column constant,
            // so token T and column C give the placeholder TC, which matches the parameter named
            // C.
            var dao=QueryTableProvider.GetDAO();
            string daoName = dao.DatabaseParameterToken;
            var sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            sb.Append("(");
            sb.Append(QueryLevelDefineDbConst.qld_id).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_order).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_title).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_Dragid).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_Level).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_Visible).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_width).Append(",");
            sb.Append(QueryLevelDefineDbConst.qld_FieldId);
            sb.Append(")");
            sb.Append(" values ");
            sb.Append("(");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_id).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_order).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_title).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_Dragid).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_Level).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_Visible).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_width).Append(",");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_FieldId);
            sb.Append(")");
            // An ID of zero or less counts as unassigned. For example, ID 0 with a sequence result
            // of 57 sets the entity's ID to 57, inserts 57 and returns 57. A positive ID is
            // inserted unchanged.
            if (enumlevel.ID <= 0)
            {
                object seq = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_QueryLevel));

                // A null scalar throws before anything is inserted, and so does text that is not
                // an integer.
                enumlevel.ID = int.Parse(seq.ToString());
            }

            // GetInsertParams runs after the ID step, so the id parameter carries the sequence
            // value when one was fetched.
            dao.ExecuteNonQuery(sb.ToString(), GetInsertParams(dao, enumlevel));
            return enumlevel.ID;

        }

        public IList<QueryLevelDefine> GetQueryLevelDefineInDrag(int dragid)
        {
            // Starts empty, so a drag id with no rows yields an empty list rather than null.
            IList<QueryLevelDefine> queryLevelDefine = new List<QueryLevelDefine>();
            // Reads use the query DAO, while the insert and delete in this class use GetDAO.
            Nep.DA.IDao dao = QueryTableProvider.GetQueryDAO();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append(QueryLevelDefineDbConst.qld_Dragid).Append("=");
            sb.Append(dao.DatabaseParameterToken).Append(QueryLevelDefineDbConst.qld_Dragid);
            // The using block disposes the reader even if a conversion below throws partway
            // through the rows.
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(), new[] {GetLevelDefineDrag(dao, dragid)}))
            {
                while (dr.Read())
                {
                    // Only title, level, visibility, drag id, field id and width are copied from
                    // each row into the item.
                    var item = new QueryLevelDefine();
                    item.Title = dr[QueryLevelDefineDbConst.qld_title].ToString();
                    // The null checks do not catch DBNull: its ToString is empty, and int.Parse
                    // then throws FormatException.
                    if (dr[QueryLevelDefineDbConst.qld_Level] != null)
                    {
                        item.Level = int.Parse(dr[QueryLevelDefineDbConst.qld_Level].ToString());
                    }
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; any other
                    // text, including the empty text of DBNull, throws.
                    item.Visible = Convert.ToBoolean(dr[QueryLevelDefineDbConst.qld_Visible].ToString());
                    if (dr[QueryLevelDefineDbConst.qld_Dragid] != null)
                    {
                        item.DragId = int.Parse(dr[QueryLevelDefineDbConst.qld_Dragid].ToString());
                    }
                    if (dr[QueryLevelDefineDbConst.qld_FieldId] != null)
                    {
                        item.FieldId = int.Parse(dr[QueryLevelDefineDbConst.qld_FieldId].ToString());
                    }
                    if (dr[QueryLevelDefineDbConst.qld_width] != null)
                    {
                        item.Width = int.Parse(dr[QueryLevelDefineDbConst.qld_width].ToString());
                    }
                    queryLevelDefine.Add(item);
                }
            }
            return queryLevelDefine;
        }

        public void DeleteQueryLevelbyDrag(int dragid)
        {

            // Removes every level row that has this drag id through the write DAO.
            IDao dao = QueryTableProvider.GetDAO();
            string daoName = dao.DatabaseParameterToken;
            var sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append(QueryLevelDefineDbConst.qld_Dragid).Append("=");
            sb.Append(daoName).Append(QueryLevelDefineDbConst.qld_Dragid);
            dao.ExecuteNonQuery(sb.ToString(), new[] {GetLevelDefineDrag(dao, dragid)});

        }
        #endregion IQueryLevelDefineDAO 成员
    }
}
