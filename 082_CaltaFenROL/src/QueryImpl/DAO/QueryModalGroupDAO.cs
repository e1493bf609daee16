/*
 * Stores and reads query modal groups, a tree of titled entries kept in one table, where each row
 * points to its parent through qmg_ParentID and is filtered by qmg_funtype. The table name comes
 * from QueryTableProvider for the chosen ParamType. Every statement is built as SQL text with
 * named placeholders that start with the DAO's parameter token, and the values are bound through
 * helper methods that create parameters of matching names. Writes go through GetDAO and reads
 * through GetQueryDAO. The dictionary in qmg_reportproperty is serialized with BinaryFormatter on
 * write and read back through a binder that accepts a fixed set of types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DAO;
using static CaltaFen.Nep.AppUtils;
using System.IO;
using CaltaFen.ROL.Definitions;
using com.miletra.util;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// Implements IQueryModalGroupDAO. Apart from ParamType, which decides the table for every
    /// call, it holds no state, so each method opens its own DAO and builds its own SQL.
    /// </summary>
    public class QueryModalGroupDAO : IQueryModalGroupDAO
    {
        /// <summary>
        /// Passed with qt_QueryModalGroup to QueryTableProvider.GetTableName, so the same class can
        /// address a different physical table per parameter type.
        /// </summary>
        public QueryParamType ParamType { get; set; }

        /// <summary>
        /// Defaults to QueryParamType.Query by chaining to the other constructor.
        /// </summary>
        public QueryModalGroupDAO()
            : this(QueryParamType.Query)
         {
         }

        public QueryModalGroupDAO(QueryParamType paramType)
        {
            ParamType = paramType;
        }

        /// <summary>
        /// Resolved again on every call, so a change to ParamType after construction applies to the
        /// next statement.
        /// </summary>
        private string GetTableName()
        {
            return QueryTableProvider.GetTableName(QueryTableType.qt_QueryModalGroup, ParamType);
        }

        /// <summary>
        /// Assigns the new group its ID and a fresh Order before building the insert, writes all
        /// eight columns and returns the ID. The caller's object is changed in place, so after the
        /// call it carries the values that were stored.
        /// </summary>
        public int InsertQueryModalGroup(QueryModalGroup queryModalGroup)
        {
            IDao dao = QueryTableProvider.GetDAO();
            string token = dao.DatabaseParameterToken;
            // Takes the next sequence value for the group table; any Order or ID the caller set
            // beforehand is overwritten here and on the next line.
            queryModalGroup.ID = QueryTableProvider.GetSeqValueForNext(dao, QueryTableType.qt_QueryModalGroup);
            // A new string order key from OrderGenerator; list queries sort on qmg_order, so this
            // sets where the group appears among its siblings.
            queryModalGroup.Order = OrderGenerator.NewStringOrder();
            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ");
            sql.Append(GetTableName());
            sql.Append("(");
            sql.Append("qmg_id").Append(",");
            sql.Append("qmg_ParentID").Append(",");
            sql.Append("qmg_title").Append(",");           
            sql.Append("qmg_IsShare").Append(",");
            sql.Append("qmg_Description").Append(",");
            sql.Append("qmg_funtype").Append(",");
            sql.Append("qmg_order").Append(",");
            sql.Append("qmg_reportproperty");
            sql.Append(")");
            sql.Append(" values ");
            sql.Append("(");
            sql.Append(token).Append("qmg_id").Append(",");
            sql.Append(token).Append("qmg_ParentID").Append(",");
            sql.Append(token).Append("qmg_title").Append(",");
            sql.Append(token).Append("qmg_IsShare").Append(",");
            sql.Append(token).Append("qmg_Description").Append(",");
            sql.Append(token).Append("qmg_funtype").Append(",");
            sql.Append(token).Append("qmg_order").Append(",");
            sql.Append(token).Append("qmg_reportproperty");
            sql.Append(")");

            // If the sequence call gave zero or less, the current sequence value is read with a
            // separate scalar query and parsed as an int, so a non-numeric result throws
            // FormatException before anything is inserted.
            if (queryModalGroup.ID <= 0)
            {
                object modelID = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_QueryModalGroup));
                queryModalGroup.ID = int.Parse(modelID.ToString());
            }

            // The parameter names from GetInsertParams match the placeholders above, so the order
            // of the array need not follow the column list.
            dao.ExecuteNonQuery(sql.ToString(), GetInsertParams(dao, queryModalGroup));
            return queryModalGroup.ID;
        }

        /// <summary>
        /// Overwrites every column of the row whose qmg_id equals the group's ID; the title,
        /// description, order and report property are all taken from the object, so fields left
        /// unset on it are written as they stand.
        /// </summary>
        public void UpdateQueryModalGroup(QueryModalGroup queryModalGroup)
        { 
            IDao dao = QueryTableProvider.GetDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            // qmg_id is set from the same parameter the where clause uses, so the key value does
            // not change.
            sql.Append("qmg_id").Append("=");
            sql.Append(token).Append("qmg_id").Append(",");
            sql.Append("qmg_ParentID").Append("=");
            sql.Append(token).Append("qmg_ParentID").Append(",");
            sql.Append("qmg_title").Append("=");
            sql.Append(token).Append("qmg_title").Append(",");
            sql.Append("qmg_IsShare").Append("=");
            sql.Append(token).Append("qmg_IsShare").Append(",");
            sql.Append("qmg_Description").Append("=");
            sql.Append(token).Append("qmg_Description").Append(",");
            sql.Append("qmg_funtype").Append("=");
            sql.Append(token).Append("qmg_funtype").Append(",");
            sql.Append("qmg_order").Append("=");
            sql.Append(token).Append("qmg_order").Append(",");
            sql.Append("qmg_reportproperty").Append("=");
            sql.Append(token).Append("qmg_reportproperty");
            // A group ID with no matching row updates nothing and raises no error from this code.
            sql.Append(" where ");
            sql.Append("qmg_id").Append("=");
            sql.Append(token).Append("qmg_id");
            dao.ExecuteNonQuery(sql.ToString(), GetUpdateParams(dao, queryModalGroup));
        }

        /// <summary>
        /// Removes one row by ID; rows whose qmg_ParentID points to it are left in the table by
        /// this statement.
        /// </summary>
        public void DeleteQuerModalGroup(int queryModalGroupID)
        {
            IDao dao = QueryTableProvider.GetDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmg_id").Append("=");
            sql.Append(token).Append("qmg_id");
            dao.ExecuteNonQuery(sql.ToString(), new IDaParameter[] { GetQueryModalGroupIdParam("qmg_id", queryModalGroupID) });
        }

        /// <summary>
        /// Returns the group with the given ID, or null when no row matches. Because each row read
        /// replaces the variable, a duplicate ID would yield the last row in qmg_order order.
        /// </summary>
        public QueryModalGroup FindModalGroupById(int modalGroupID)
        {
            QueryModalGroup queryModalGroup = null;
            IDao dao = QueryTableProvider.GetQueryDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmg_id").Append("=");
            sql.Append(token).Append("qmg_id");
            sql.Append(" order by ").Append("qmg_order");

            using (IDataReader queryModalGroupsReader = dao.ExecuteReader(sql.ToString(), new IDaParameter[] { GetQueryModalGroupIdParam("qmg_id", modalGroupID) }))
            {
                // Each loop builds a new object; see the comment on the method for which row
                // survives.
                while (queryModalGroupsReader.Read())
                {
                    queryModalGroup = new QueryModalGroup();
                    queryModalGroup.Description = queryModalGroupsReader["qmg_Description"].ToString();
                    queryModalGroup.Order = queryModalGroupsReader["qmg_order"].ToString();
                    queryModalGroup.Title = queryModalGroupsReader["qmg_title"].ToString();
                    // Enum.Parse accepts the stored number as text, for example "1" maps to the
                    // share type whose value is 1, and it throws if the text is neither a number
                    // nor a member name.
                    queryModalGroup.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), queryModalGroupsReader["qmg_IsShare"].ToString());

                    if (queryModalGroupsReader["qmg_id"] != null)
                    {
                        queryModalGroup.ID = int.Parse(queryModalGroupsReader["qmg_id"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_ParentID"] != null)
                    {
                        queryModalGroup.ParentID = int.Parse(queryModalGroupsReader["qmg_ParentID"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_funtype"] != null)
                    {
                        queryModalGroup.FunType = int.Parse(queryModalGroupsReader["qmg_funtype"].ToString());
                    }
                    // A DBNull report property is skipped, so ReportProperty keeps whatever the
                    // new QueryModalGroup starts with; stored bytes go through GetReportProperty.
                    if (queryModalGroupsReader["qmg_reportproperty"] != null && !(queryModalGroupsReader["qmg_reportproperty"] is DBNull))
                    {
                        queryModalGroup.ReportProperty = GetReportProperty((byte[])queryModalGroupsReader["qmg_reportproperty"]);
                    }
                }
            }
            return queryModalGroup;
        }



        /// <summary>
        /// Root groups are stored with qmg_ParentID 0, so this is the child query for parent 0.
        /// </summary>
        public List<QueryModalGroup> GetRootQueryModalGroups(int funType)
        {           
            return GetChildQueryModalGroups(0, funType);            
        }

        /// <summary>
        /// Lists the direct children of one group for one fun type, sorted by qmg_order; the list
        /// is empty, not null, when nothing matches. Each row is mapped the same way as in
        /// FindModalGroupById.
        /// </summary>
        public List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType)
        {
            List<QueryModalGroup> queryModalGroups = new List<QueryModalGroup>();
            IDao dao = QueryTableProvider.GetQueryDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmg_ParentID").Append("=");
            sql.Append(token).Append("qmg_ParentID");
            sql.Append(" and ");
            sql.Append("qmg_funtype").Append("=");
            sql.Append(token).Append("qmg_funtype");
            sql.Append(" order by ").Append("qmg_order");

            // GetParentIdParam binds both qmg_ParentID and qmg_funtype by name.
            using (IDataReader queryModalGroupsReader = dao.ExecuteReader(sql.ToString(),GetParentIdParam(dao,modalGroupId,funType)))
            {
                while (queryModalGroupsReader.Read())
                {
                    QueryModalGroup queryModalGroup = new QueryModalGroup();
                    queryModalGroup.Description = queryModalGroupsReader["qmg_Description"].ToString();

                    queryModalGroup.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), queryModalGroupsReader["qmg_IsShare"].ToString());

                    queryModalGroup.Order = queryModalGroupsReader["qmg_order"].ToString();
                    queryModalGroup.Title = queryModalGroupsReader["qmg_title"].ToString();
                    if (queryModalGroupsReader["qmg_ParentID"] != null)
                    {
                        queryModalGroup.ParentID = int.Parse(queryModalGroupsReader["qmg_ParentID"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_id"] != null)
                    {
                        queryModalGroup.ID = int.Parse(queryModalGroupsReader["qmg_id"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_funtype"] != null)
                    {
                        queryModalGroup.FunType = int.Parse(queryModalGroupsReader["qmg_funtype"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_reportproperty"] != null && !(queryModalGroupsReader["qmg_reportproperty"] is DBNull))
                    {
                        queryModalGroup.ReportProperty = GetReportProperty((byte[])queryModalGroupsReader["qmg_reportproperty"]);
                    }
                    queryModalGroups.Add(queryModalGroup);
                }
            }
            return queryModalGroups;
        }

        /// <summary>
        /// Turns stored bytes back into the report property dictionary. Any exception, including a
        /// type refused by ReportPropertyBinder, and any result that is not a Dictionary&lt;string,
        /// object&gt; give a new empty dictionary, so callers never receive null from this method.
        /// </summary>
        private Dictionary<string, object> GetReportProperty(byte[] bytes)
        {
            try
            {
                MemoryStream ms = null;
                ms = new MemoryStream(bytes);
                ms.Flush();
                BinaryFormatter bf = new BinaryFormatter();
                // With this binder, every type named in the stream is checked before an instance
                // is made; a refused type throws SerializationException, which the catch below
                // turns into an empty dictionary.
                bf.Binder = new ReportPropertyBinder();
                object obj = bf.Deserialize(ms);
                if (obj is Dictionary<string, object>)
                    return (Dictionary<string, object>)obj;
            }
            catch
            {
                return new Dictionary<string, object>();
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Limits what BinaryFormatter may bind to plain values, strings, common structs, arrays of
        /// allowed types and a few generic collections from the core library.
        /// </summary>
        private sealed class ReportPropertyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The name is resolved without throwing; a type that cannot be found comes back as
                // null and is refused the same way as a type that is not allowed.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type in report property: " + typeName);
            }

            /// <summary>
            /// Decides by recursion over array element types and generic arguments. Example:
            /// Dictionary&lt;string, List&lt;int&gt;&gt; passes because Dictionary&lt;,&gt; is
            /// known, string is allowed, List&lt;&gt; is known and int is primitive;
            /// Dictionary&lt;string, Uri&gt; fails because Uri is neither generic nor in the plain
            /// list.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so string[][] reduces to string[] and
                // then to string.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                    return true;
                // Generic types count only if they come from the same assembly as object, so a
                // type of the same name from another assembly is refused.
                if (type.IsGenericType && type.Assembly == typeof(object).Assembly)
                {
                    Type def = type.GetGenericTypeDefinition();
                    // The EqualityComparer`1 names in System.Collections.Generic let the comparer
                    // that a Dictionary writes with its entries be bound, for example the default
                    // comparer of Dictionary<string, object>.
                    bool known = def == typeof(Dictionary<,>) || def == typeof(List<>) || def == typeof(KeyValuePair<,>)
                        || (def.Namespace == "System.Collections.Generic" && def.Name.EndsWith("EqualityComparer`1"));
                    if (!known)
                        return false;
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Swaps the qmg_order values of two groups, which swaps their places in every list sorted
        /// by qmg_order. Example: group 5 with order "A" and group 7 with order "B" end with 5 at
        /// "B" and 7 at "A". Both orders are read before either update runs.
        /// </summary>
        public void ExchangeQueryModalGroup(int modalGroupId1, int modalGroupId2)
        {
            IDaParameter[] paras = new IDaParameter[1];
            IDaParameter[] paras2 = new IDaParameter[1];
            IDaParameter[] paras3 = new IDaParameter[2];
            IDaParameter[] paras4 = new IDaParameter[2];
            IDao dao = QueryTableProvider.GetDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("qmg_order");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmg_id").Append("=");
            sql.Append(token).Append("qmg_id");

            // One ID parameter per group is shared by its select array and its update array; each
            // is created from CurrentContext.Dao through GetQueryModalGroupIdParam, not from the
            // dao above.
            IDaParameter para1 = GetQueryModalGroupIdParam("qmg_id", modalGroupId1);
            IDaParameter para2 = GetQueryModalGroupIdParam("qmg_id", modalGroupId2);
            paras[0] = para1;
            paras2[0] = para2;
            paras3[0] = para1;
            paras4[0] = para2;
            // ToString is called on each scalar result, so the order values are compared and
            // written back as strings.
            string order1 = dao.ExecuteScalar(sql.ToString(),paras).ToString();
            string order2 = dao.ExecuteScalar(sql.ToString(), paras2).ToString();
            sql.Length = 0;
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            sql.Append("qmg_order").Append("=");
            sql.Append(token).Append("qmg_order");
            sql.Append(" where ");
            sql.Append("qmg_id").Append("=");
            sql.Append(token).Append("qmg_id");          

            // Assigning para1 here does not change paras3[0], which still holds the ID of the
            // first group, so the first update gives group one the order read from group two.
            para1 = GetModalOrderParam(dao,order2);
            paras3[1] = para1;
            dao.ExecuteNonQuery(sql.ToString(), paras3);

            // Same pattern for the second group, which takes the order read from the first.
            para2 = GetModalOrderParam(dao, order1);
            paras4[1] = para2;
            dao.ExecuteNonQuery(sql.ToString(), paras4);
        }

        /// <summary>
        /// Finds groups with the given title and fun type under the parent groupid, sorted by
        /// qmg_order. Unlike the other readers, it does not map qmg_funtype onto the result.
        /// </summary>
        public List<QueryModalGroup> GetQueryModalGroupByGroupName(string groupname,int groupid, int funType)
        {

            List<QueryModalGroup> queryModalGroups = new List<QueryModalGroup>();
            IDao dao = QueryTableProvider.GetQueryDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ");
            builder.Append("*");
            builder.Append(" from ");
            builder.Append(GetTableName());
            builder.Append(" where ");
            builder.Append("qmg_title").Append("=");
            builder.Append(token).Append("qmg_title");
            builder.Append(" and ");
            builder.Append("qmg_funtype").Append("=");
            builder.Append(token).Append("qmg_funtype");
            builder.Append(" and ");
            builder.Append("qmg_ParentID").Append("=");
            // groupid is an int and is written into the SQL text as a number; title and fun type
            // are bound through GetQueryModalGroupParam.
            builder.Append(groupid);
            builder.Append(" order by ").Append("qmg_order");

            using (IDataReader modalGroupReader = dao.ExecuteReader(builder.ToString(), GetQueryModalGroupParam(dao,groupname, funType)))
            {
                while (modalGroupReader.Read())
                {
                    QueryModalGroup queryModalGroup = new QueryModalGroup();
                    queryModalGroup.Description = modalGroupReader["qmg_Description"].ToString();
                    queryModalGroup.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), modalGroupReader["qmg_IsShare"].ToString());
                    queryModalGroup.Order = modalGroupReader["qmg_order"].ToString();
                    queryModalGroup.Title = modalGroupReader["qmg_title"].ToString();
                    if (modalGroupReader["qmg_ParentID"] != null)
                    {
                        queryModalGroup.ParentID = int.Parse(modalGroupReader["qmg_ParentID"].ToString());
                    }
                    if (modalGroupReader["qmg_id"] != null)
                    {
                        queryModalGroup.ID = int.Parse(modalGroupReader["qmg_id"].ToString());
                    }

                    if (modalGroupReader["qmg_reportproperty"] != null && !(modalGroupReader["qmg_reportproperty"] is DBNull))
                    {
                        queryModalGroup.ReportProperty = GetReportProperty((byte[])modalGroupReader["qmg_reportproperty"]);
                    }
                    queryModalGroups.Add(queryModalGroup);
                }
            }
            return queryModalGroups;
        }

        /// <summary>
        /// Returns the group that a modal definition belongs to, found through that definition's
        /// qmd_GroupId in sys_querymodaldefine, or null when the definition or its group does not
        /// exist.
        /// </summary>
        public QueryModalGroup GetQuerylGroupByModal(int modalId)
        {
            IDao dao = QueryTableProvider.GetQueryDAO();
            string token = dao.DatabaseParameterToken;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qmg_id").Append("=");
            // The subquery compares qmg_id with a single value, so it expects at most one
            // definition row per qmd_id.
            sql.Append("(");
            sql.Append(" select ");
            sql.Append("qmd_GroupId");
            sql.Append(" from ");
            sql.Append(" sys_querymodaldefine ");
            sql.Append(" where ");
            sql.Append("qmd_id").Append("=");
            sql.Append(token).Append("qmd_id");
            sql.Append(")");
            sql.Append(" order by ").Append("qmg_order");

            using (IDataReader queryModalGroupsReader = dao.ExecuteReader(sql.ToString(), new IDaParameter[] { GetModalIdParam(dao, modalId) }))
            {
                while (queryModalGroupsReader.Read())
                {
                    QueryModalGroup queryModalGroup = new QueryModalGroup();
                    queryModalGroup.Description = queryModalGroupsReader["qmg_Description"].ToString();
                    queryModalGroup.ShareType = (QueryModalShareType)Enum.Parse(typeof(QueryModalShareType), queryModalGroupsReader["qmg_IsShare"].ToString());
                    queryModalGroup.Order = queryModalGroupsReader["qmg_order"].ToString();
                    queryModalGroup.Title = queryModalGroupsReader["qmg_title"].ToString();
                    if (queryModalGroupsReader["qmg_ParentID"] != null)
                    {
                        queryModalGroup.ParentID = int.Parse(queryModalGroupsReader["qmg_ParentID"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_id"] != null)
                    {
                        queryModalGroup.ID = int.Parse(queryModalGroupsReader["qmg_id"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_funtype"] != null)
                    {
                        queryModalGroup.FunType = int.Parse(queryModalGroupsReader["qmg_funtype"].ToString());
                    }
                    if (queryModalGroupsReader["qmg_reportproperty"] != null && !(queryModalGroupsReader["qmg_reportproperty"] is DBNull))
                    {
                        queryModalGroup.ReportProperty = GetReportProperty((byte[])queryModalGroupsReader["qmg_reportproperty"]);
                    }
                    // Returning inside the loop ends the read after the first row; the using block
                    // still disposes the reader.
                    return queryModalGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the eight named parameters for InsertQueryModalGroup; names must match the
        /// placeholders there and GetUpdateParams must be kept in step with it.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, QueryModalGroup queryModalGroup)
        {
            IDaParameter[] paras = new IDaParameter[8];
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_id";
            para.Value = queryModalGroup.ID;
            paras[0] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_ParentID";
            para.Value = queryModalGroup.ParentID;
            paras[1] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_title";
            para.Value = queryModalGroup.Title;
            paras[2] = para;        
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_IsShare";
            // ShareType is passed as the enum value with DbType Int32, which the read side parses
            // back with Enum.Parse.
            para.Value = queryModalGroup.ShareType;
            paras[3] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_Description";
            para.Value = queryModalGroup.Description;
            paras[4] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_order";
            para.Value = queryModalGroup.Order;
            paras[5] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_funtype";
            para.Value = queryModalGroup.FunType;
            paras[6] = para;
            // ReportProperty is serialized with BinaryFormatter into the bytes GetReportProperty
            // later reads; any type in the dictionary that ReportPropertyBinder refuses will come
            // back as an empty dictionary on the next read.
            para = dao.CreateParameter();
            para.DbType = DbType.Binary;
            para.ParameterName = "qmg_reportproperty";
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, queryModalGroup.ReportProperty);
            ms.Flush();
            para.Value =ms.GetBuffer();
            ms.Close();
            paras[7] = para;
            return paras;
        }

        /// <summary>
        /// Same eight parameters as GetInsertParams, used by UpdateQueryModalGroup, where qmg_id
        /// serves both the set list and the where clause.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, QueryModalGroup queryModalGroup)
        {
            IDaParameter[] paras = new IDaParameter[8];
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_id";
            para.Value = queryModalGroup.ID;
            paras[0] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_ParentID";
            para.Value = queryModalGroup.ParentID;
            paras[1] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_title";
            para.Value = queryModalGroup.Title;
            paras[2] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_IsShare";
            para.Value = queryModalGroup.ShareType;
            paras[3] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_Description";
            para.Value = queryModalGroup.Description;
            paras[4] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_order";
            para.Value = queryModalGroup.Order;
            paras[5] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_funtype";
            para.Value = queryModalGroup.FunType;
            paras[6] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.Binary;
            para.ParameterName = "qmg_reportproperty";
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, queryModalGroup.ReportProperty);
            ms.Flush();
            para.Value = ms.GetBuffer();
            ms.Close();
            paras[7] = para;
            return paras;
        }

        /// <summary>
        /// Static and built from CurrentContext.Dao instead of a passed DAO, so it can be called
        /// without one; the field name lets the same helper match different placeholders.
        /// </summary>
        public static  IDaParameter GetQueryModalGroupIdParam(string fieldName, int queryModalGroupID)
        {
            IDaParameter para = CurrentContext.Dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = fieldName;
            para.Value = queryModalGroupID;
            return para;
        }



        /// <summary>
        /// Binds title and fun type by name for GetQueryModalGroupByGroupName; the array order
        /// differs from the order in the SQL text.
        /// </summary>
        public static IDaParameter[] GetQueryModalGroupParam(IDao dao, string groupTitle, int funType)
        {
            IDaParameter[] paras = new IDaParameter[2];
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_funtype";
            para.Value = funType;
            paras[0] = para;
            para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_title";
            para.Value = groupTitle;
            paras[1] = para;
            return paras;
        }

        /// <summary>
        /// Binds the parent ID and fun type used by GetChildQueryModalGroups; parent 0 selects root
        /// groups.
        /// </summary>
        private IDaParameter[] GetParentIdParam(IDao dao, int parentID, int funType)
        {
            IDaParameter[] paras = new IDaParameter[2];
            
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_funtype";
            para.Value = funType;
            paras[0] = para;


            para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmg_ParentID";
            para.Value = parentID;
            paras[1] = para;

            return paras;
        }

        /// <summary>
        /// Binds a qmg_order value as a string for the update statement in ExchangeQueryModalGroup.
        /// </summary>
        private IDaParameter GetModalOrderParam(IDao dao, string order)
        {
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.String;
            para.ParameterName = "qmg_order";          
            para.Value = order;
            return para;
        }

        /// <summary>
        /// Binds qmd_id, the placeholder inside the sys_querymodaldefine subquery of
        /// GetQuerylGroupByModal.
        /// </summary>
        private IDaParameter GetModalIdParam(IDao dao, int modalId)
        {
            IDaParameter para = dao.CreateParameter();
            para.DbType = DbType.Int32;
            para.ParameterName = "qmd_id";
            para.Value = modalId;
            return para;
        }
    }
}
