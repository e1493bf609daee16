/*
 * Reads and writes rows of the query modal definition table. It inserts, updates and deletes
 * single definitions, deletes all definitions of one fun type, lists definitions by fun type,
 * group, title or a combined condition, and swaps the order values of two definitions. Every
 * method builds its SQL text in a StringBuilder, prefixes each placeholder with the DAO's
 * DatabaseParameterToken and fills the values through IDaParameter objects made by the helpers in
 * the Params region. Writes go through QueryTableProvider.GetDAO, lookups and lists through
 * GetQueryDAO, and the table name comes from QueryTableProvider according to ParamType. The lookup
 * and list methods repeat the same row-to-object mapping, so a column change must be made in each
 * copy.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;

using CaltaFen.Nep.Log;
using CaltaFen.Nep.DA;
using static CaltaFen.Nep.AppUtils;
using com.miletra.util;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DAO;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// Implements IQueryModalDAO. Its only state is ParamType, which selects the table name each
    /// call resolves, so one instance can be reused across calls.
    /// </summary>
    public class QueryModalDAO : IQueryModalDAO
    {
        /// <summary>
        /// 参数化类型
        /// </summary>
        public QueryParamType ParamType { get; set; }

        /// <summary>
        /// Defaults ParamType to QueryParamType.Sql, so this constructor resolves the same table
        /// name as passing Sql explicitly.
        /// </summary>
        public QueryModalDAO()
        {
            this.ParamType = QueryParamType.Sql;
        }

        /// <summary>
        /// Lets the caller choose the QueryParamType up front. It can still be changed later
        /// through the ParamType setter, because GetTableName reads it on each call.
        /// </summary>
        public QueryModalDAO(QueryParamType paramType)
        {
            this.ParamType = paramType;
        }

        private String GetTableName()
        {
            // Resolved on every call and not cached, so a change to ParamType between calls takes
            // effect on the next statement.
            return QueryTableProvider.GetTableName(QueryTableType.qt_QueryModalDefine, this.ParamType);
        }

        /// <summary>
        /// Writes the new row's ID and Order onto the passed object before inserting, so the
        /// caller's instance is changed in place and the ID is also returned. Any Order the caller
        /// set is overwritten.
        /// </summary>
        public int InsertQueryModalDefine(QueryModalDefine modalDefine)
        {
            // Inserts use the DAO from GetDAO, while the lookup and list methods use GetQueryDAO.
            IDao dao = QueryTableProvider.GetDAO();
            String tagToken = dao.DatabaseParameterToken;
            // The ID must be known before the insert because it is sent as the qmd_id parameter,
            // so the next sequence value is taken through the same DAO first.
            modalDefine.ID = QueryTableProvider.GetSeqValueForNext(dao, QueryTableType.qt_QueryModalDefine);
            // New definitions get a fresh string order from OrderGenerator. The list queries sort
            // by this column, so where a new row lands depends on how these strings compare.
            modalDefine.Order = OrderGenerator.NewStringOrder();

            StringBuilder sql = new StringBuilder();
            // The column list and the values list name the same nine columns in the same order.
            // Each value is a named placeholder, the token followed by the column name, which is
            // matched to the parameter of that name from GetInsertParams.
            sql.Append(" insert into ").Append(GetTableName());
            sql.Append("(");
            sql.Append("qmd_id").Append(",");
            sql.Append("qmd_title").Append(",");
            sql.Append("qmd_order").Append(",");
            sql.Append("qmd_IsShare").Append(",");
            sql.Append("qmd_Description").Append(",");
            sql.Append("qmd_GroupId").Append(",");
            sql.Append("qmd_UserId").Append(",");
            sql.Append("qmd_canedit").Append(",");
            sql.Append("qmd_funtype");
            sql.Append(")");
            sql.Append(" values ");
            sql.Append("(");
            sql.Append(tagToken).Append("qmd_id").Append(",");
            sql.Append(tagToken).Append("qmd_title").Append(",");
            sql.Append(tagToken).Append("qmd_order").Append(",");
            sql.Append(tagToken).Append("qmd_IsShare").Append(",");
            sql.Append(tagToken).Append("qmd_Description").Append(",");
            sql.Append(tagToken).Append("qmd_GroupId").Append(",");
            sql.Append(tagToken).Append("qmd_UserId").Append(",");
            sql.Append(tagToken).Append("qmd_canedit").Append(",");
            sql.Append(tagToken).Append("qmd_funtype");
            sql.Append(")");

            // Runs when the next-value call gave zero or less: the current sequence value is read
            // instead and parsed as an int. Example: if GetSeqValueForNext returned 0 and the
            // current-sequence SQL returns 57, the row is inserted with ID 57. A non-numeric
            // scalar makes int.Parse throw before anything is inserted.
            if (modalDefine.ID <= 0)
            {
                object objProcedureId = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_QueryModalDefine));
                modalDefine.ID = int.Parse(objProcedureId.ToString());
            }

            // Runs on the same DAO that produced the ID.
            dao.ExecuteNonQuery(sql.ToString(), GetInsertParams(dao, modalDefine));

            // Returns the ID used for the row, which is also stored in modalDefine.ID.
            return modalDefine.ID;
        }

        /// <summary>
        /// Overwrites all nine columns of the row whose qmd_id equals modalDefine.ID, and fields
        /// left at their defaults on the object are written as those defaults. The same parameter
        /// both sets qmd_id and matches it, so the ID itself never changes. An ID with no row
        /// updates nothing.
        /// </summary>
        public void UpdateQueryModalDefine(QueryModalDefine modalDefine)
        {
            StringBuilder sql = new StringBuilder();
            IDao dao = QueryTableProvider.GetDAO();
            String tagToken = dao.DatabaseParameterToken;

            sql.Append(" update ").Append(GetTableName());
            sql.Append(" set ");
            sql.Append("qmd_id").Append("=");
            sql.Append(tagToken).Append("qmd_id").Append(",");
            sql.Append("qmd_title").Append("=");
            sql.Append(tagToken).Append("qmd_title").Append(",");
            sql.Append("qmd_order").Append("=");
            sql.Append(tagToken).Append("qmd_order").Append(",");
            sql.Append("qmd_IsShare").Append("=");
            sql.Append(tagToken).Append("qmd_IsShare").Append(",");
            sql.Append("qmd_Description").Append("=");
            sql.Append(tagToken).Append("qmd_Description").Append(",");
            sql.Append("qmd_GroupId").Append("=");
            sql.Append(tagToken).Append("qmd_GroupId").Append(",");
            sql.Append("qmd_UserId").Append("=");
            sql.Append(tagToken).Append("qmd_UserId").Append(",");
            sql.Append("qmd_canedit").Append("=");
            sql.Append(tagToken).Append("qmd_canedit").Append(",");
            sql.Append("qmd_funtype").Append("=");
            sql.Append(tagToken).Append("qmd_funtype");
            // The where clause reuses the qmd_id placeholder already in the set list, so one
            // parameter serves both places.
            sql.Append(" where ");
            sql.Append("qmd_id").Append("=");
            sql.Append(tagToken).Append("qmd_id");

            dao.ExecuteNonQuery(sql.ToString(), GetUpdateParams(dao, modalDefine));
        }

        /// <summary>
        /// Removes the single row with the given id. An id with no row deletes nothing.
        /// </summary>
        public void DeleteQeuryModalDefine(int modalId)
        {
            StringBuilder sql = new StringBuilder();
            IDao dao = QueryTableProvider.GetDAO();
            String tagToken = dao.DatabaseParameterToken;

            sql.Append(" delete from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_id").Append("=");
            sql.Append(tagToken).Append("qmd_id");

            // The id parameter comes from GetModalIdParam, which builds it from CurrentContext.Dao
            // rather than from the dao used here.
            dao.ExecuteNonQuery(sql.ToString(),
                new IDaParameter[]{
                    GetModalIdParam("qmd_id", modalId)
                });
        }

        /// <summary>
        /// Returns null when no row matches. If several rows shared the id, each pass of the loop
        /// would replace retDefine, so the last row in qmd_order order would be returned.
        /// </summary>
        public QueryModalDefine FindQueryModalById(int modalId)
        {
            QueryModalDefine retDefine = null;
            IDao dao = QueryTableProvider.GetQueryDAO();
            String tagToken = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_id").Append("=");
            sql.Append(tagToken).Append("qmd_id");
            sql.Append(" order by ").Append("qmd_order");

            // The using block disposes the reader even if the mapping throws partway through a
            // row.
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(),
                new IDaParameter[] {
                    GetModalIdParam("qmd_id", modalId)
                }))
            {
                while (reader.Read())
                {
                    retDefine = new QueryModalDefine();
                    retDefine.Title = reader["qmd_title"].ToString();
                    retDefine.Order = reader["qmd_order"].ToString();
                    retDefine.Description = reader["qmd_Description"].ToString();
                    // Enum.Parse accepts either a member name or a numeric string, so a stored
                    // value such as 1 maps to the QueryModalShareType member with that value. Text
                    // that matches neither throws.
                    retDefine.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), reader["qmd_IsShare"].ToString());
                    // These checks compare the column value with null. The value is then turned
                    // into text and parsed with int.Parse, which throws on text that is not an
                    // integer.
                    if (reader["qmd_id"] != null)
                    {
                        retDefine.ID = int.Parse(reader["qmd_id"].ToString());
                    }
                    if (reader["qmd_GroupId"] != null)
                    {
                        retDefine.GroupId = int.Parse(reader["qmd_GroupId"].ToString());
                    }
                    if (reader["qmd_UserId"] != null)
                    {
                        retDefine.UserId = int.Parse(reader["qmd_UserId"].ToString());
                    }
                    if (reader["qmd_canedit"] != null)
                    {
                        // CanEdit is true only when the column text is exactly 1. A value of 0, an
                        // empty value or any other text gives false.
                        retDefine.CanEdit = !string.IsNullOrEmpty(reader["qmd_canedit"].ToString()) && reader["qmd_canedit"].ToString().Equals("1");
                    }
                    if (reader["qmd_funtype"] != null)
                    {
                        retDefine.FunType = int.Parse(reader["qmd_funtype"].ToString());
                    }
                }
            }
            return retDefine;
        }

        /// <summary>
        /// Lists every definition of one fun type across all groups. Unlike the other list methods,
        /// this SQL has no order by clause, so rows come back in whatever order the database
        /// returns. An unmatched fun type gives an empty list, not null.
        /// </summary>
        public List<QueryModalDefine> GetAllQueryModalDefines(int funType)
        {
            List<QueryModalDefine> retListDefine = new List<QueryModalDefine>();
            IDao dao = QueryTableProvider.GetQueryDAO();
            String tagToken = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_funtype").Append("=");
            sql.Append(tagToken).Append("qmd_funtype");
            // GetFunTypeParam supplies the single qmd_funtype parameter that the where clause
            // names.
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetFunTypeParam(dao, funType)))
            {
                while (reader.Read())
                {
                    // The mapping below is the same as in FindQueryModalById and the other list
                    // methods.
                    QueryModalDefine modalDefine = null;
                    modalDefine = new QueryModalDefine();
                    modalDefine.Title = reader["qmd_title"].ToString();
                    modalDefine.Order = reader["qmd_order"].ToString();
                    modalDefine.Description = reader["qmd_Description"].ToString();
                    modalDefine.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), reader["qmd_IsShare"].ToString());
                    if (reader["qmd_id"] != null)
                    {
                        modalDefine.ID = int.Parse(reader["qmd_id"].ToString());
                    }
                    if (reader["qmd_GroupId"] != null)
                    {
                        modalDefine.GroupId = int.Parse(reader["qmd_GroupId"].ToString());
                    }
                    if (reader["qmd_UserId"] != null)
                    {
                        modalDefine.UserId = int.Parse(reader["qmd_UserId"].ToString());
                    }
                    if (reader["qmd_canedit"] != null)
                    {
                        modalDefine.CanEdit = !string.IsNullOrEmpty(reader["qmd_canedit"].ToString()) && reader["qmd_canedit"].ToString().Equals("1");
                    }
                    if (reader["qmd_funtype"] != null)
                    {
                        modalDefine.FunType = int.Parse(reader["qmd_funtype"].ToString());
                    }
                    retListDefine.Add(modalDefine);
                }
            }
            return retListDefine;
        }

        /// <summary>
        /// Lists the definitions of one group and fun type, sorted by qmd_order. GetRootQueryModals
        /// calls it with group 0.
        /// </summary>
        public List<QueryModalDefine> GetQueryModalByGroupID(int QueryModalGroupID, int funType)
        {
            List<QueryModalDefine> retListDefine = new List<QueryModalDefine>();
            IDao dao = QueryTableProvider.GetQueryDAO();
            String tagToken = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_funtype").Append("=");
            sql.Append(tagToken).Append("qmd_funtype");
            sql.Append(" and ");
            sql.Append("qmd_GroupId").Append("=");
            sql.Append(tagToken).Append("qmd_GroupId");
            sql.Append(" order by ").Append("qmd_order");
            // GetGetChildrenParams builds the fun type and group parameters in the order their
            // placeholders appear in this SQL.
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetGetChildrenParams(dao, QueryModalGroupID, funType)))
            {
                while (reader.Read())
                {
                    QueryModalDefine modalDefine = null;
                    modalDefine = new QueryModalDefine();
                    modalDefine.Title = reader["qmd_title"].ToString();
                    modalDefine.Order = reader["qmd_order"].ToString();
                    modalDefine.Description = reader["qmd_Description"].ToString();
                    modalDefine.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), reader["qmd_IsShare"].ToString());
                    if (reader["qmd_id"] != null)
                    {
                        modalDefine.ID = int.Parse(reader["qmd_id"].ToString());
                    }
                    if (reader["qmd_GroupId"] != null)
                    {
                        modalDefine.GroupId = int.Parse(reader["qmd_GroupId"].ToString());
                    }
                    if (reader["qmd_UserId"] != null)
                    {
                        modalDefine.UserId = int.Parse(reader["qmd_UserId"].ToString());
                    }
                    if (reader["qmd_canedit"] != null)
                    {
                        modalDefine.CanEdit = !string.IsNullOrEmpty(reader["qmd_canedit"].ToString()) && reader["qmd_canedit"].ToString().Equals("1");
                    }
                    if (reader["qmd_funtype"] != null)
                    {
                        modalDefine.FunType = int.Parse(reader["qmd_funtype"].ToString());
                    }
                    retListDefine.Add(modalDefine);
                }
            }
            return retListDefine;
        }

        /// <summary>
        /// Finds the definitions in one group and fun type whose title equals title exactly, sorted
        /// by qmd_order. The list is empty when none match.
        /// </summary>
        public List<QueryModalDefine> GetQueryModalByModalTitle(string title, int groupid, int funType)
        {
            List<QueryModalDefine> retListDefine = new List<QueryModalDefine>();
            IDao dao = QueryTableProvider.GetQueryDAO();
            String tagToken = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_funtype").Append("=");
            sql.Append(tagToken).Append("qmd_funtype");
            sql.Append(" and ");
            sql.Append("qmd_title").Append("=");
            sql.Append(tagToken).Append("qmd_title");
            sql.Append(" and ");
            sql.Append("qmd_GroupId").Append("=");
            // groupid is an int, so it is appended as its decimal text, and only the title and fun
            // type go through parameters. Example: groupid 12 adds qmd_GroupId=12 to the SQL.
            sql.Append(groupid);
            sql.Append(" order by ").Append("qmd_order");
            // GetModalTitleParams returns two parameters, title and fun type, one for each
            // placeholder in this statement.
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetModalTitleParams(dao, title, funType)))
            {
                while (reader.Read())
                {
                    QueryModalDefine modalDefine = null;
                    modalDefine = new QueryModalDefine();
                    modalDefine.Title = reader["qmd_title"].ToString();
                    modalDefine.Order = reader["qmd_order"].ToString();
                    modalDefine.Description = reader["qmd_Description"].ToString();
                    modalDefine.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), reader["qmd_IsShare"].ToString());
                    if (reader["qmd_id"] != null)
                    {
                        modalDefine.ID = int.Parse(reader["qmd_id"].ToString());
                    }
                    if (reader["qmd_GroupId"] != null)
                    {
                        modalDefine.GroupId = int.Parse(reader["qmd_GroupId"].ToString());
                    }
                    if (reader["qmd_UserId"] != null)
                    {
                        modalDefine.UserId = int.Parse(reader["qmd_UserId"].ToString());
                    }
                    if (reader["qmd_canedit"] != null)
                    {
                        modalDefine.CanEdit = !string.IsNullOrEmpty(reader["qmd_canedit"].ToString()) && reader["qmd_canedit"].ToString().Equals("1");
                    }
                    if (reader["qmd_funtype"] != null)
                    {
                        modalDefine.FunType = int.Parse(reader["qmd_funtype"].ToString());
                    }
                    retListDefine.Add(modalDefine);
                }
            }
            return retListDefine;
        }

        /// <summary>
        /// Combines filters. Fun type always applies, the group filter applies only when
        /// QueryModalGroupID is zero or more, and the title filter is a substring match applied
        /// only when title is not the empty string. Results are sorted by qmd_order.
        /// </summary>
        public List<QueryModalDefine> GetQueryModalByCondition(int QueryModalGroupID, string title, int funType)
        {
            List<QueryModalDefine> retListDefine = new List<QueryModalDefine>();
            IDao dao = QueryTableProvider.GetQueryDAO();
            String tagToken = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_funtype").Append("=");
            sql.Append(tagToken).Append("qmd_funtype");
            // A negative group id drops the group filter, so every group of that fun type is
            // searched. Example: -1 searches all groups, while 0 limits the search to group 0.
            if (QueryModalGroupID >= 0)
            {
                sql.Append(" and ");
                sql.Append("qmd_GroupId").Append("=");
                sql.Append(tagToken).Append("qmd_GroupId");
            }
            // The list always starts with the group and fun type parameters from
            // GetQueryModalByConditionParams, whether or not the group clause was added. It is a
            // List so that the title parameter can be appended below.
            List<IDaParameter> parameters = new List<IDaParameter>(GetQueryModalByConditionParams(dao, QueryModalGroupID, funType));
            // Only the empty string skips the title filter. A null title passes this check, and
            // because string concatenation treats null as empty, it produces the pattern %%.
            if (title != "")
            {
                sql.Append(" and ").Append("qmd_title").Append(" like ");
                sql.Append(tagToken).Append("qmd_title");
                IDaParameter titleParameter = dao.CreateParameter();
                titleParameter.DbType = DbType.String;
                titleParameter.ParameterName = "qmd_title";
                // The title is wrapped in % on both sides for a contains match. Example: sales
                // becomes %sales%, which matches the title Monthly sales report. Any % or _ inside
                // title keeps its like meaning.
                titleParameter.Value = "%" + title + "%";
                parameters.Add(titleParameter);
            }
            sql.Append(" order by ").Append("qmd_order");
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), parameters.ToArray()))
            {
                while (reader.Read())
                {
                    QueryModalDefine modalDefine = null;
                    modalDefine = new QueryModalDefine();
                    modalDefine.Title = reader["qmd_title"].ToString();
                    modalDefine.Order = reader["qmd_order"].ToString();
                    modalDefine.Description = reader["qmd_Description"].ToString();
                    modalDefine.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), reader["qmd_IsShare"].ToString());
                    if (reader["qmd_id"] != null)
                    {
                        modalDefine.ID = int.Parse(reader["qmd_id"].ToString());
                    }
                    if (reader["qmd_GroupId"] != null)
                    {
                        modalDefine.GroupId = int.Parse(reader["qmd_GroupId"].ToString());
                    }
                    if (reader["qmd_UserId"] != null)
                    {
                        modalDefine.UserId = int.Parse(reader["qmd_UserId"].ToString());
                    }
                    if (reader["qmd_canedit"] != null)
                    {
                        modalDefine.CanEdit = !string.IsNullOrEmpty(reader["qmd_canedit"].ToString()) && reader["qmd_canedit"].ToString().Equals("1");
                    }
                    if (reader["qmd_funtype"] != null)
                    {
                        modalDefine.FunType = int.Parse(reader["qmd_funtype"].ToString());
                    }
                    retListDefine.Add(modalDefine);
                }
            }
            return retListDefine;
        }

        /// <summary>
        /// Swaps the qmd_order values of two definitions, so their places trade in any listing
        /// sorted by qmd_order. Example: if modal 5 has order A and modal 9 has order B, afterwards
        /// 5 has B and 9 has A. Both orders are read before either update, so each update writes
        /// the other row's original value.
        /// </summary>
        public void ExchangeQueryModal(int modalId1, int modalId2)
        {
            List<IDaParameter> parameterPre = new List<IDaParameter>();
            List<IDaParameter> parameterNext = new List<IDaParameter>();
            IDao dao = QueryTableProvider.GetDAO();
            String tagToken = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append("qmd_order");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_id").Append("=");
            sql.Append(tagToken).Append("qmd_id");

            parameterPre.Add(GetModalIdParam("qmd_id", modalId1));
            // The scalar result is turned into text with ToString, so the order is handled as a
            // string, matching how InsertQueryModalDefine stores it.
            string preOrder = dao.ExecuteScalar(sql.ToString(), parameterPre.ToArray()).ToString();

            parameterNext.Add(GetModalIdParam("qmd_id", modalId2));
            string nextOrder = dao.ExecuteScalar(sql.ToString(), parameterNext.ToArray()).ToString();

            // Clears the builder so the select text is replaced by the update statement, and one
            // update text serves both rows.
            sql.Length = 0;
            sql.Append(" update ").Append(GetTableName());
            sql.Append(" set ");
            sql.Append("qmd_order").Append("=");
            sql.Append(tagToken).Append("qmd_order");
            sql.Append(" where ");
            sql.Append("qmd_id").Append("=");
            sql.Append(tagToken).Append("qmd_id");

            // parameterPre still holds modalId1's id parameter from the select. Adding the order
            // parameter completes the first row's update with the second row's original order.
            parameterPre.Add(GetModalOrderParam(dao, nextOrder));
            dao.ExecuteNonQuery(sql.ToString(), parameterPre.ToArray());

            // The second row likewise reuses its id parameter from the select and receives the
            // first row's original order.
            parameterNext.Add(GetModalOrderParam(dao, preOrder));
            dao.ExecuteNonQuery(sql.ToString(), parameterNext.ToArray());
        }

        /// <summary>
        /// Deletes every definition of the given fun type, across all groups, in one statement.
        /// </summary>
        public void DeleteAllQueryModalDefine(int funType)
        {
            StringBuilder sql = new StringBuilder();
            IDao dao = QueryTableProvider.GetDAO();
            String tagToken = dao.DatabaseParameterToken;

            sql.Append(" delete from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmd_funtype").Append("=");
            sql.Append(tagToken).Append("qmd_funtype");
            dao.ExecuteNonQuery(sql.ToString(), GetFunTypeParam(dao, funType));
        }

        /// <summary>
        /// Root definitions are those stored with group id 0.
        /// </summary>
        public List<QueryModalDefine> GetRootQueryModals(int funType)
        {
            return GetQueryModalByGroupID(0, funType);
        }

        #region Params

        /// <summary>
        /// Builds the nine named parameters for InsertQueryModalDefine, one for each column and in
        /// the same order as the insert text. Each name must equal the placeholder name that
        /// follows the token.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, QueryModalDefine modalDefine)
        {
            IDaParameter[] parameters = new IDaParameter[9];

            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_id";
            _parameter.Value = modalDefine.ID;
            parameters[0] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_title";
            _parameter.Value = modalDefine.Title;
            parameters[1] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_order";
            _parameter.Value = modalDefine.Order;
            parameters[2] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_IsShare";
            // ShareType is passed as its enum value with DbType.Int32, and the read methods turn
            // the stored value back through Enum.Parse.
            _parameter.Value = modalDefine.ShareType;
            parameters[3] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_Description";
            _parameter.Value = modalDefine.Description;
            parameters[4] = _parameter;

            // In this insert set the group and user ids are declared as DbType.String, while
            // GetUpdateParams declares them as Int32. In both cases the values come from the same
            // int properties.
            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_GroupId";
            _parameter.Value = modalDefine.GroupId;
            parameters[5] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_UserId";
            _parameter.Value = modalDefine.UserId;
            parameters[6] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_canedit";
            // The CanEdit bool is the value here, with DbType.Int32. The read methods later treat
            // the column as true only when its text is 1.
            _parameter.Value = modalDefine.CanEdit;
            parameters[7] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_funtype";
            _parameter.Value = modalDefine.FunType;
            parameters[8] = _parameter;

            return parameters;
        }

        /// <summary>
        /// Builds the nine parameters for UpdateQueryModalDefine. The single qmd_id parameter
        /// serves both the set list and the where clause.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, QueryModalDefine modalDefine)
        {
            IDaParameter[] parameters = new IDaParameter[9];

            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_id";
            _parameter.Value = modalDefine.ID;
            parameters[0] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_title";
            _parameter.Value = modalDefine.Title;
            parameters[1] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_order";
            _parameter.Value = modalDefine.Order;
            parameters[2] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_IsShare";
            _parameter.Value = modalDefine.ShareType;
            parameters[3] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_Description";
            _parameter.Value = modalDefine.Description;
            parameters[4] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_GroupId";
            _parameter.Value = modalDefine.GroupId;
            parameters[5] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_UserId";
            _parameter.Value = modalDefine.UserId;
            parameters[6] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_canedit";
            _parameter.Value = modalDefine.CanEdit;
            parameters[7] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_funtype";
            _parameter.Value = modalDefine.FunType;
            parameters[8] = _parameter;

            return parameters;
        }

        /// <summary>
        /// Public and static, so it needs no instance or dao argument: it creates the parameter
        /// from CurrentContext.Dao. The column name is an argument, and every call in this class
        /// passes qmd_id.
        /// </summary>
        public static IDaParameter GetModalIdParam(string fieldName, int ModalId)
        {
            IDaParameter _parameter = CurrentContext.Dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = fieldName;
            _parameter.Value = ModalId;
            return _parameter;
        }

        /// <summary>
        /// Public and static, it returns fun type first and group second for
        /// GetQueryModalByGroupID.
        /// </summary>
        public static IDaParameter[] GetGetChildrenParams(IDao dao, int groupId, int funType)
        {
            IDaParameter[] parameters = new IDaParameter[2];

            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_funtype";
            _parameter.Value = funType;
            parameters[0] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_GroupId";
            _parameter.Value = groupId;
            parameters[1] = _parameter;

            return parameters;
        }

        /// <summary>
        /// Used only by ExchangeQueryModal, once for each row, to carry the order string being
        /// written.
        /// </summary>
        private IDaParameter GetModalOrderParam(IDao dao, string order)
        {
            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_order";
            _parameter.Value = order;
            return _parameter;
        }

        /// <summary>
        /// Returns the exact-match title and the fun type for GetQueryModalByModalTitle. The group
        /// id is not among them because that method writes it directly into the SQL text.
        /// </summary>
        private IDaParameter[] GetModalTitleParams(IDao dao, string title, int funType)
        {
            IDaParameter[] parameters = new IDaParameter[2];

            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.String;
            _parameter.ParameterName = "qmd_title";
            _parameter.Value = title;
            parameters[0] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_funtype";
            _parameter.Value = funType;
            parameters[1] = _parameter;

            return parameters;
        }
        /// <summary>
        /// Shared by GetAllQueryModalDefines and DeleteAllQueryModalDefine, which both filter on
        /// qmd_funtype alone.
        /// </summary>
        private IDaParameter[] GetFunTypeParam(IDao dao, int funType)
        {
            IDaParameter[] parameters = new IDaParameter[1];

            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_funtype";
            _parameter.Value = funType;
            parameters[0] = _parameter;

            return parameters;
        }
        /// <summary>
        /// Holds the same two values as GetGetChildrenParams but with the group first.
        /// GetQueryModalByCondition uses it as its starting parameter list and may append the title
        /// parameter to it.
        /// </summary>
        private IDaParameter[] GetQueryModalByConditionParams(IDao dao, int groupId, int funType)
        {
            IDaParameter[] parameters = new IDaParameter[2];

            IDaParameter _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_GroupId";
            _parameter.Value = groupId;
            parameters[0] = _parameter;

            _parameter = dao.CreateParameter();
            _parameter.DbType = DbType.Int32;
            _parameter.ParameterName = "qmd_funtype";
            _parameter.Value = funType;
            parameters[1] = _parameter;

            return parameters;
        }

        #endregion
    }
}
