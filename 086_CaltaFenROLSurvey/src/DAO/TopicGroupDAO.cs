/*
 * Stores and reads topic group records in a table whose name TopicTableProvider picks from the
 * parameter type given at construction. Insert, update and single-row delete build SQL with
 * colon-prefixed named parameters, and the static CreateParameter fills every parameter. Most
 * reads map each row to a TopicGroupDefine field by field, while GetAllTopicGroups leaves both the
 * column list and the mapping to TopicGroupDaoHelper. Most methods run on the Dao of
 * AppUtils.CurrentContext, but GetAllTopicGroups and GetGroupIdParam take one from
 * TopicTableProvider.GetDAO. Root groups are the rows whose parent id is 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using com.miletra.util;

namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    /// Data access for topic groups behind ITopicGroupDAO; the only instance state is the parameter
    /// type, which is fixed once the object is built.
    /// </summary>
    public class TopicGroupDAO : ITopicGroupDAO
    {
        /// <summary>
        /// Selects which physical table every statement targets, through TopicTableProvider, so two
        /// instances built with different types work on different tables.
        /// </summary>
        private readonly TopicParamType _paramType;

        /// <summary>
        /// Read again on each access, so every call uses the Dao of whatever context is current at
        /// that moment rather than one captured when the object was built.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Without an argument the instance works on the pt_Runtime table.
        /// </summary>
        public TopicGroupDAO()
            : this(TopicParamType.pt_Runtime)
        { }

        public TopicGroupDAO(TopicParamType paramType)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// Resolves the topic group table for this instance's parameter type; GetAllTopicGroups
        /// asks the provider directly with the same two arguments.
        /// </summary>
        private string GetTableName()
        {
            return TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroup, _paramType);
        }

        /// <summary>
        /// 插入主题分类
        /// </summary>
        /// <param name="topicGroup"></param>
        /// <returns></returns>
        public int InsertTopicGroup(TopicGroupDefine topicGroup)
        {
            // Validation and completion run before the ID is assigned, so CheckAndComplete sees
            // the ID exactly as the caller passed it.
            topicGroup.CheckAndComplete();
            IDao dao = this.Context.Dao;
            // Only a non-positive ID draws a new sequence value: ID 0 becomes the next value of
            // the topic group sequence, while ID 15 is inserted as 15 unchanged.
            if (topicGroup.ID <= 0)
            {
                topicGroup.ID = TopicTableProvider.GetSeqValueForNext(TopicTableType.pt_TopicGroup);
            }
            // Each :name placeholder here must match a parameter name produced by GetInsertParams.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" insert into ");
            strSql.Append(GetTableName());
            strSql.Append("(");
            strSql.Append("tpgp_id").Append(",");
            strSql.Append("tpgp_order").Append(",");
            strSql.Append("tpgp_title").Append(",");
            strSql.Append("tpgp_desc").Append(",");
            strSql.Append("tpgp_parentid").Append(",");
            strSql.Append("SERVERCODE").Append(",");
            strSql.Append("UPDATETIME");
            strSql.Append(")");
            strSql.Append(" values ");
            strSql.Append("(");
            strSql.Append(":").Append("tpgp_id").Append(",");
            strSql.Append(":").Append("tpgp_order").Append(",");
            strSql.Append(":").Append("tpgp_title").Append(",");
            strSql.Append(":").Append("tpgp_desc").Append(",");
            strSql.Append(":").Append("tpgp_parentid").Append(",");
            strSql.Append(":").Append("SERVERCODE").Append(",");
            strSql.Append(":").Append("UPDATETIME");
            strSql.Append(")");
            dao.ExecuteNonQuery(strSql.ToString(), GetInsertParams(dao, topicGroup));
            // The same ID was written back onto the caller's object, so both the return value and
            // topicGroup.ID hold the stored key.
            return topicGroup.ID;
        }
        /// <summary>
        /// 修改主题分类
        /// </summary>
        /// <param name="topicGroup"></param>
        public void UpdateTopicGroup(TopicGroupDefine topicGroup)
        {
            // The ID is not checked here; the statement's result is not inspected, so an ID that
            // matches no row simply changes nothing.
            topicGroup.CheckAndComplete();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" update ");
            strSql.Append(GetTableName());
            strSql.Append(" set ");
            strSql.Append("tpgp_order").Append("=");
            strSql.Append(":").Append("tpgp_order").Append(",");
            strSql.Append("tpgp_title").Append("=");
            strSql.Append(":").Append("tpgp_title").Append(",");
            strSql.Append("tpgp_desc").Append("=");
            strSql.Append(":").Append("tpgp_desc").Append(",");
            strSql.Append("tpgp_parentid").Append("=");
            strSql.Append(":").Append("tpgp_parentid").Append(",");
            strSql.Append("SERVERCODE").Append("=");
            strSql.Append(":").Append("SERVERCODE").Append(",");
            strSql.Append("UPDATETIME").Append("=");
            strSql.Append(":").Append("UPDATETIME");
            // Rows are matched on tpgp_id, which GetUpdateParams supplies alongside the SET
            // values.
            strSql.Append(" where ");
            strSql.Append("tpgp_id").Append("=");
            strSql.Append(":").Append("tpgp_id");
            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(strSql.ToString(), GetUpdateParams(dao, topicGroup));
        }
        /// <summary>
        /// 删除主题分类
        /// </summary>
        /// <param name="topicGroupId"></param>
        public void DeleteTopicGroup(int topicGroupId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("tpgp_id").Append("=");
            strSql.Append(":").Append("tpgp_id");
            IDao dao = this.Context.Dao;
            // The id parameter is built on a Dao from TopicTableProvider, while the statement runs
            // on the context's Dao.
            dao.ExecuteNonQuery(strSql.ToString(), new IDaParameter[] { GetGroupIdParam("tpgp_id", topicGroupId) });
        }

        /// <summary>
        /// 删除所有主题分类
        /// </summary>
        public void DeleteAllTopicGroup()
        {
            IDao idao = this.Context.Dao;
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(GetTableName());
            // No WHERE clause, so every row in this parameter type's table is removed.
            idao.ExecuteNonQuery(strSql.ToString());
        }
        /// <summary>
        /// 查询主题分类
        /// </summary>
        /// <param name="topicGroupId"></param>
        /// <returns></returns>
        public TopicGroupDefine QueryTopicGroup(int topicGroupId)
        {
            // Stays null when no row has this id, and null is what the caller then receives.
            TopicGroupDefine model = null;
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("tpgp_id").Append("=");
            strSql.Append(":").Append("tpgp_id");
            // If several rows shared the id, each pass of the loop replaces model, so the row that
            // comes last in tpgp_order would be returned.
            strSql.Append(" order by ").Append("tpgp_order");
            IDao dao = this.Context.Dao;
            using (IDataReader dataReader = dao.ExecuteReader(strSql.ToString(), new IDaParameter[] { GetGroupIdParam("tpgp_id", topicGroupId) }))
            {
                while (dataReader.Read())
                {
                    model = new TopicGroupDefine();
                    model.Description = dataReader["tpgp_desc"].ToString();
                    model.Order = dataReader["tpgp_order"].ToString();
                    model.Title = dataReader["tpgp_title"].ToString();
                    if (dataReader["tpgp_id"] != null)
                    {
                        model.ID = int.Parse(dataReader["tpgp_id"].ToString());
                    }

                    if (dataReader["tpgp_parentid"] != null)
                    {
                        model.ParentID = int.Parse(dataReader["tpgp_parentid"].ToString());
                    }
                    if (dataReader["SERVERCODE"] != null)
                    {
                        model.ServerCode = dataReader["SERVERCODE"].ToString();
                    }
                    if (dataReader["UPDATETIME"] != null)
                    {
                        string dtStr = dataReader["UPDATETIME"].ToString();
                        // A database null in UPDATETIME turns into an empty string here, so
                        // UpdateTime keeps whatever value a new TopicGroupDefine starts with.
                        if (!string.IsNullOrEmpty(dtStr))
                        {
                            model.UpdateTime = DateTime.Parse(dtStr);
                        }
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// 按标题查询
        /// </summary>
        /// <param name="topicGroupTitle"></param>
        /// <returns></returns>
        public List<TopicGroupDefine> QueryTopicGroupByTitle(string topicGroupTitle)
        {
            // Returned empty, never null, when no title matches.
            List<TopicGroupDefine> lstTopicGroup = new List<TopicGroupDefine>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("tpgp_title").Append("=");
            // Plain equality, so only titles that match exactly are returned, with no wildcard
            // matching.
            strSql.Append(":").Append("tpgp_title");
            strSql.Append(" order by ").Append("tpgp_order");
            IDao dao = this.Context.Dao;
            IDaParameter param = dao.CreateParameter("tpgp_title", DbType.String, topicGroupTitle);
            using (IDataReader dataReader = dao.ExecuteReader(strSql.ToString(), new IDaParameter[] { param }))
            {
                while (dataReader.Read())
                {
                    TopicGroupDefine model = new TopicGroupDefine();
                    model.Description = dataReader["tpgp_desc"].ToString();
                    model.Order = dataReader["tpgp_order"].ToString();
                    model.Title = dataReader["tpgp_title"].ToString();
                    if (dataReader["tpgp_id"] != null)
                    {
                        model.ID = int.Parse(dataReader["tpgp_id"].ToString());
                    }

                    if (dataReader["tpgp_parentid"] != null)
                    {
                        model.ParentID = int.Parse(dataReader["tpgp_parentid"].ToString());
                    }
                    if (dataReader["SERVERCODE"] != null)
                    {
                        model.ServerCode = dataReader["SERVERCODE"].ToString();
                    }
                    if (dataReader["UPDATETIME"] != null)
                    {
                        string dtStr = dataReader["UPDATETIME"].ToString();
                        if (!string.IsNullOrEmpty(dtStr))
                        {
                            model.UpdateTime = DateTime.Parse(dtStr);
                        }
                    }
                    lstTopicGroup.Add(model);
                }
            }
            return lstTopicGroup;
        }

        /// <summary>
        /// 获取根目录下的所有主题分类
        /// </summary>
        /// <returns></returns>
        public List<TopicGroupDefine> GetRootTopicGroups()
        {
            // Parent id 0 is what marks a group as sitting at the root.
            int parentIdValue = 0;
            List<TopicGroupDefine> lstTopicGroup = new List<TopicGroupDefine>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("tpgp_parentid").Append("=");
            strSql.Append(":").Append("tpgp_parentid");
            strSql.Append(" order by ").Append("tpgp_order");
            IDao dao = this.Context.Dao;
            IDaParameter param = this.GetParentIdParam(dao, parentIdValue);
            // The try/finally disposes the reader just as the using blocks in the other readers
            // do, even if Read or a parse throws.
            IDataReader dataReader = null;
            try
            {
                dataReader = dao.ExecuteReader(strSql.ToString(), new IDaParameter[] { param });
                while (dataReader.Read())
                {
                    TopicGroupDefine model = new TopicGroupDefine();
                    model.Description = dataReader["tpgp_desc"].ToString();
                    model.Order = dataReader["tpgp_order"].ToString();
                    model.Title = dataReader["tpgp_title"].ToString();
                    if (dataReader["tpgp_parentid"] != null)
                    {
                        model.ParentID = int.Parse(dataReader["tpgp_parentid"].ToString());
                    }
                    if (dataReader["tpgp_id"] != null)
                    {
                        model.ID = int.Parse(dataReader["tpgp_id"].ToString());
                    }
                    if (dataReader["SERVERCODE"] != null)
                    {
                        model.ServerCode = dataReader["SERVERCODE"].ToString();
                    }
                    if (dataReader["UPDATETIME"] != null)
                    {
                        // Unlike the other readers, an empty UPDATETIME sets DateTime.MinValue
                        // explicitly instead of leaving the property untouched.
                        model.UpdateTime = string.IsNullOrEmpty(dataReader["UPDATETIME"].ToString()) ? DateTime.MinValue : DateTime.Parse(dataReader["UPDATETIME"].ToString());
                    }
                    lstTopicGroup.Add(model);
                }
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Dispose();
                }
            }
            return lstTopicGroup;
        }
        /// <summary>
        /// 获取直属的子主题分类
        /// </summary>
        /// <param name="topicGroupId"></param>
        /// <returns></returns>
        public List<TopicGroupDefine> GetChildTopicGroups(int topicGroupId)
        {
            // Only direct children are returned; walking the whole subtree takes one call per
            // child group.
            List<TopicGroupDefine> lstTopicGroup = new List<TopicGroupDefine>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("tpgp_parentid").Append("=");
            strSql.Append(":").Append("tpgp_parentid");
            strSql.Append(" order by ").Append("tpgp_order");
            IDao dao = this.Context.Dao;
            // The parent id is bound as Int32 here, while the insert and update parameters bind
            // tpgp_parentid as String.
            IDaParameter param = this.GetParentIdParam(dao, topicGroupId);
            using (IDataReader dataReader = dao.ExecuteReader(strSql.ToString(), new IDaParameter[] { param }))
            {
                while (dataReader.Read())
                {
                    TopicGroupDefine model = new TopicGroupDefine();
                    model.Description = dataReader["tpgp_desc"].ToString();
                    model.Order = dataReader["tpgp_order"].ToString();
                    model.Title = dataReader["tpgp_title"].ToString();
                    if (dataReader["tpgp_parentid"] != null)
                    {
                        model.ParentID = int.Parse(dataReader["tpgp_parentid"].ToString());
                    }
                    if (dataReader["tpgp_id"] != null)
                    {
                        model.ID = int.Parse(dataReader["tpgp_id"].ToString());
                    }
                    if (dataReader["SERVERCODE"] != null)
                    {
                        model.ServerCode = dataReader["SERVERCODE"].ToString();
                    }
                    if (dataReader["UPDATETIME"] != null)
                    {
                        string dtStr = dataReader["UPDATETIME"].ToString();
                        if (!string.IsNullOrEmpty(dtStr))
                        {
                            model.UpdateTime = DateTime.Parse(dtStr);
                        }
                    }
                    lstTopicGroup.Add(model);
                }
            }
            return lstTopicGroup;
        }
        /// <summary>
        /// 获取所有的主题分类
        /// </summary>
        /// <returns></returns>
        public List<TopicGroupDefine> GetAllTopicGroups()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            // The select list comes from TopicGroupDaoHelper rather than "*", and DataReader2Field
            // below does the mapping, so a change to the columns belongs in that helper.
            strSql.Append(TopicGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            strSql.Append(" from ");
            strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroup, this._paramType));
            // Unlike the other queries, this one runs on the Dao from TopicTableProvider, not the
            // context's Dao.
            IDao dao = TopicTableProvider.GetDAO();
            using (IDaReader dataReader = dao.ExecuteReader(strSql.ToString()))
            {
                List<TopicGroupDefine> resultList = new List<TopicGroupDefine>();
                while (dataReader.Read())
                {
                    TopicGroupDefine model = new TopicGroupDefine();
                    // The helper receives the freshly created model by ref and fills its fields
                    // from the current row.
                    TopicGroupDaoHelper.DataReader2Field(dataReader, ref model);
                    resultList.Add(model);
                }
                // Returning inside the using block still disposes the reader after the list is
                // complete.
                return resultList;
            }
        }
        /// <summary>
        /// An empty Order gets a value from OrderGenerator.NewStringOrder, so a new row always has
        /// an order string even when the caller left it blank.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, TopicGroupDefine topicGroup)
        {
            IDaParameter[] daParameters = new IDaParameter[]
			{
				TopicGroupDAO.CreateParameter(dao, "tpgp_id", DbType.Int32, topicGroup.ID),
				TopicGroupDAO.CreateParameter(dao, "tpgp_order", DbType.String, string.IsNullOrEmpty(topicGroup.Order) ? OrderGenerator.NewStringOrder() : topicGroup.Order),
				TopicGroupDAO.CreateParameter(dao, "tpgp_title", DbType.String, topicGroup.Title),
				TopicGroupDAO.CreateParameter(dao, "tpgp_desc", DbType.String, topicGroup.Description),
				TopicGroupDAO.CreateParameter(dao, "tpgp_parentid", DbType.String, topicGroup.ParentID),
				TopicGroupDAO.CreateParameter(dao, "SERVERCODE", DbType.String, topicGroup.ServerCode),
				TopicGroupDAO.CreateParameter(dao, "UPDATETIME", DbType.DateTime, topicGroup.UpdateTime)
			};
            return daParameters;
        }
        /// <summary>
        /// Order is passed as the caller set it, with no generated fallback, so an update can store
        /// an empty order.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, TopicGroupDefine topicGroup)
        {
            IDaParameter[] daParameters = new IDaParameter[]
			{
				TopicGroupDAO.CreateParameter(dao, "tpgp_order", DbType.String, topicGroup.Order),
				TopicGroupDAO.CreateParameter(dao, "tpgp_title", DbType.String, topicGroup.Title),
				TopicGroupDAO.CreateParameter(dao, "tpgp_desc", DbType.String, topicGroup.Description),
				TopicGroupDAO.CreateParameter(dao, "tpgp_parentid", DbType.String, topicGroup.ParentID),
				TopicGroupDAO.CreateParameter(dao, "tpgp_id", DbType.Int32, topicGroup.ID),
				TopicGroupDAO.CreateParameter(dao, "SERVERCODE", DbType.String, topicGroup.ServerCode),
				TopicGroupDAO.CreateParameter(dao, "UPDATETIME", DbType.DateTime, topicGroup.UpdateTime)
			};
            return daParameters;
        }

        /// <summary>
        /// Public and static so that code without an instance can build an Int32 id parameter; it
        /// takes its own Dao from TopicTableProvider.
        /// </summary>
        public static IDaParameter GetGroupIdParam(string fieldName, int topicGroupId)
        {
            IDao dao = TopicTableProvider.GetDAO();
            return TopicGroupDAO.CreateParameter(dao, fieldName, DbType.Int32, topicGroupId);
        }

        /// <summary>
        /// Binds the parent id as Int32 under the name tpgp_parentid, the name the parent queries
        /// use.
        /// </summary>
        private IDaParameter GetParentIdParam(IDao dao, int topicGroupId)
        {
            return TopicGroupDAO.CreateParameter(dao, "tpgp_parentid", DbType.Int32, topicGroupId);
        }

        /// <summary>
        /// The assignment below compiles only because IDaParameter is an IDataParameter, so setting
        /// DbType, name and value through that view sets them on the same object that is returned.
        /// </summary>
        private static IDaParameter CreateParameter(IDao dao, string parameterName, DbType dbType, object value)
        {
            IDaParameter param = dao.CreateParameter();
            IDataParameter dataParam = param;
            dataParam.DbType = dbType;
            dataParam.ParameterName = parameterName;
            dataParam.Value = value;
            return param;
        }
    }
}
