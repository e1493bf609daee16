/*
 * Reads and writes the link rows that tie topics to topic groups, using table names that
 * TopicTableProvider resolves from the TopicParamType fixed when the instance is built. Each
 * method takes the IDao from the current application context at call time, builds a SQL string
 * with colon-prefixed named parameters, and runs it straight away. Writes add a link only when the
 * same pair is absent, or delete links by pair, by topic, by group or all at once. Reads go from a
 * topic to its groups or from a group to its topics, and can walk the group tree downward with an
 * Oracle-style start with / connect by query. Rows are mapped to TopicGroupDefine or TopicDefine
 * through helper classes, and numeric results arrive as decimals that are converted to int.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Survey.DAO
{
	/// <summary>
	/// TopicGroupLinkDAO的实现类，封装主题分组关联基本原子的所有操作。
	/// </summary>
	public class TopicGroupLinkDAO : ITopicGroupLinkDAO
	{
		/// <summary>
		/// Picks which set of physical tables every query of this instance uses. It is assigned
		/// only in the constructors, so the link, group and topic tables named by one instance
		/// always belong to the same set.
		/// </summary>
		private readonly TopicParamType _paramType;

		/// <summary>
		/// 获取当前的Context数据上下文对象
		/// </summary>
		private IContext Context
		{
			// Looked up on each access and never cached, so each call uses the Dao of whatever
			// context is current at that moment.
			get { return AppUtils.CurrentContext; }
		}

		/// <summary>
		/// Without an argument, the instance works on the pt_Runtime table set.
		/// </summary>
		public TopicGroupLinkDAO()
		{
			_paramType = TopicParamType.pt_Runtime;
		}

		/// <summary>
		/// Lets callers aim the same queries at another table set, for example a non-runtime copy
		/// of the topic tables.
		/// </summary>
		public TopicGroupLinkDAO(TopicParamType paramType)
		{
			_paramType = paramType;
		}

		#region 辅助方法区

		/// <summary>
		/// 取主题分组关联表名
		/// </summary>
		private string GetTopicGroupLinkTableName()
		{
			// Every statement that touches the link table takes its name from here, so the table
			// set chosen in the constructor decides which physical table is read or changed.
			return TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType);
		}

		/// <summary>
		/// 取主题分组表名
		/// </summary>
		private string GetTopicGroupTableName()
		{
			// Used only by the recursive queries, which walk this table through tpgp_id and
			// tpgp_parentid.
			return TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroup, _paramType);
		}

		#endregion

		#region ITopicGroupLinkDAO 成员

		/// <summary>
		/// 将主题放入主题组
		/// </summary>
		/// <param name="topicId">主题id</param>
		/// <param name="topicGroupId">主题组id</param>
		public void AddTopicToGroup(int topicId, int topicGroupId)
		{
			// Checks first and inserts second: a count over the exact (topic, group) pair decides
			// whether to write, so adding the same pair twice still leaves one link row.
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" select count(1) from ");
			strSql.Append(GetTopicGroupLinkTableName());
			strSql.Append(" where ");
			// The format places the ":" prefix between two copies of the name, so this appends "
			// tpgl_topicid=:tpgl_topicid and ", and the parameter names below must match the text
			// after the colon.
			strSql.Append(string.Format(" {1}={0}{1} and ", ":", "tpgl_topicid"));
			strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_groupid"));
			IDao dao = this.Context.Dao;
			IDaParameter[] parameters = new IDaParameter[] {
					dao.CreateParameter("tpgl_topicid",DbType.Int32, topicId),
					dao.CreateParameter("tpgl_groupid",DbType.Int32, topicGroupId),
			};
			object obj = dao.ExecuteScalar(strSql.ToString(), parameters);
			// The count comes back as an object and is parsed through its string form. Any value
			// above zero means the pair is already linked, so nothing is written.
			if (int.Parse(obj.ToString()) > 0)
			{
				return;
			}
			// Clears the builder so that it can be reused for the insert statement.
			strSql.Length = 0;
			strSql.Append(" insert into ");
			strSql.Append(GetTopicGroupLinkTableName());
			strSql.Append("(");
			strSql.Append("tpgl_topicid").Append(",");
			strSql.Append("tpgl_groupid").Append(",");
			// Besides the two ids, each new link row records the code of the local server taken
			// from the multi-stage deploy data manager.
			strSql.Append("SERVERCODE");
			strSql.Append(") values (");
			strSql.Append(":").Append("tpgl_topicid").Append(",");
			strSql.Append(":").Append("tpgl_groupid").Append(",");
			strSql.Append(":").Append("SERVERCODE");
			strSql.Append(")");
			// A new parameter array is built because the insert needs a third value, SERVERCODE,
			// that the count query did not have.
			parameters = new IDaParameter[] {
					dao.CreateParameter("tpgl_topicid",DbType.Int32, topicId),
					dao.CreateParameter("tpgl_groupid",DbType.Int32, topicGroupId),
					dao.CreateParameter("SERVERCODE",DbType.String, MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString()),
			};
			dao.ExecuteNonQuery(strSql.ToString(), parameters);
		}

		/// <summary>
		/// 将主题从主题组中移除
		/// </summary>
		/// <param name="topicId">主题id</param>
		/// <param name="topicGroupId">主题组id</param>
		public void RemoveTopicFromGroup(int topicId, int topicGroupId)
		{
			//删除关联表的数据
			StringBuilder strSql = new StringBuilder();
			// Removes only the row for this exact pair. If the pair is not linked, no row matches
			// and the statement changes nothing.
			strSql.Append(" delete from ");
			strSql.Append(GetTopicGroupLinkTableName());
			strSql.Append(" where ");
			strSql.Append("tpgl_topicid").Append("=");
			strSql.Append(":").Append("tpgl_topicid");
			strSql.Append(" and ");
			strSql.Append("tpgl_groupid").Append("=");
			strSql.Append(":").Append("tpgl_groupid");
			IDao dao = this.Context.Dao;
			// The group id is bound through TopicGroupDAO.GetGroupIdParam, which takes no dao,
			// while the topic id goes through this class's GetTopicIdParam.
			IDaParameter[] parameters = new IDaParameter[] {
					GetTopicIdParam(dao,"tpgl_topicid",topicId),
					TopicGroupDAO.GetGroupIdParam("tpgl_groupid",topicGroupId),
			};
			dao.ExecuteNonQuery(strSql.ToString(), parameters);
		}

		/// <summary>
		/// 将主题从主题组中移除
		/// </summary>
		/// <param name="topicId">主题id</param>
		public void RemoveWholeTopicFromGroup(int topicId)
		{
			// Deletes every link of the topic, so it leaves all of its groups. The topic and group
			// rows themselves are not touched.
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" delete from ");
			strSql.Append(GetTopicGroupLinkTableName());
			strSql.Append(" where ");
			strSql.Append("tpgl_topicid").Append("=");
			strSql.Append(":").Append("tpgl_topicid");
			IDao dao = this.Context.Dao;
			IDaParameter[] parameters = new IDaParameter[] {
					GetTopicIdParam(dao,"tpgl_topicid",topicId),
			};
			dao.ExecuteNonQuery(strSql.ToString(), parameters);
		}

		/// <summary>
		/// 将组从主题组中移除
		/// </summary>
		/// <param name="topicGroupId">主题组id</param>
		public void RemoveWholeGroupFromGroup(int topicGroupId)
		{
			// Deletes every link whose group is the given one, so all topics leave that group.
			// Links of its child groups stay, because no tree walk is done here.
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" delete from ");
			strSql.Append(GetTopicGroupLinkTableName());
			strSql.Append(" where ");
			strSql.Append("tpgl_groupid").Append("=");
			strSql.Append(":").Append("tpgl_groupid");
			IDao dao = this.Context.Dao;
			IDaParameter[] parameters = new IDaParameter[] {
					GetTopicIdParam(dao,"tpgl_groupid",topicGroupId),
			};
			dao.ExecuteNonQuery(strSql.ToString(), parameters);
		}

		/// <summary>
		/// 删除全部的关联
		/// </summary>
		public void RemoveAllTopicGroupLinks()
		{
			// There is no where clause, so every link row in the table of the chosen set is
			// deleted.
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" delete from ");
			strSql.Append(GetTopicGroupLinkTableName());
			IDao dao = this.Context.Dao;
			dao.ExecuteNonQuery(strSql.ToString());
		}

		/// <summary>
		/// 获取全部包含指定主题的主题组ID列表
		/// </summary>
		/// <param name="topicId">主题Id</param>
		/// <returns>主题组ID列表</returns>
		public List<int> GetAllGroupIdsByTopic(int topicId)
		{
			// Selects from the group table and filters through a subquery on the links. Only ids
			// of groups that exist there come back, and they are ordered by tpgp_order, not by the
			// order of the links.
			List<int> res = new List<int>();
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" select ");
			strSql.Append("tpgp_id");
			strSql.Append(" from ");
			strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroup, _paramType));
			strSql.Append(" where ");
			strSql.Append("tpgp_id").Append(" in (");
			strSql.Append(" select ");
			strSql.Append("tpgl_groupid");
			strSql.Append(" from ");
			strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
			strSql.Append(" where ");
			strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_topicid"));
			strSql.Append(")");
			strSql.Append(" order by ").Append("tpgp_order");
			IDao dao = this.Context.Dao;
			IDaParameter paramInGroupId = dao.CreateParameter("tpgl_topicid",
			System.Data.DbType.Int32, topicId);
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramInGroupId }))
			{
				while (reader.Read())
				{
					// The provider returns the numeric column as a decimal, so each value is read
					// with GetDecimal and narrowed to int.
					res.Add(Convert.ToInt32(reader.GetDecimal(0)));
				}
			}
			return res;
		}

		/// <summary>
		/// 一个主题相关的组列表（直接通过）
		/// </summary>
		/// <param name="topicId">主题编号</param>
		/// <returns>组列表</returns>
		public List<TopicGroupDefine> GetGroupsByTopicId(int topicId)
		{
			// Has the same filter and ordering as GetAllGroupIdsByTopic but selects the group
			// columns listed by TopicGroupDaoHelper, so that DataReader2Field can fill complete
			// TopicGroupDefine objects.
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" select ");
			strSql.Append(TopicGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			strSql.Append(" from ");
			strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroup, _paramType));
			strSql.Append(" where ");
			strSql.Append("tpgp_id").Append(" in (");
			strSql.Append(" select ");
			strSql.Append("tpgl_groupid");
			strSql.Append(" from ");
			strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
			strSql.Append(" where ");
			strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_topicid"));
			strSql.Append(")");
			strSql.Append(" order by ").Append("tpgp_order");
			IDao dao = this.Context.Dao;
			IDaParameter paramInGroupId = dao.CreateParameter("tpgl_topicid",
			System.Data.DbType.Int32, topicId);
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramInGroupId }))
			{
				List<TopicGroupDefine> res = new List<TopicGroupDefine>();
				while (reader.Read())
				{
					TopicGroupDefine node = new TopicGroupDefine();
					// DataReader2Field fills the new object in place from the current row, so a
					// new node is created for each row before it is added.
					TopicGroupDaoHelper.DataReader2Field(reader, ref node);
					res.Add(node);
				}
				return res;
			}
		}

		/// <summary>
		/// 取主题节点定义集合列表（默认根据主题顺序(tp_order)排序）
		/// </summary>
		/// <param name="topicGroupId">主题组ID号</param>
		/// <returns>主题节点定义集合</returns>
		public List<TopicDefine> GetTopicsInGroup(int topicGroupId, bool isRecursive)
		{
			// The two branches build different SQL and bind different parameter names, tpgp_id or
			// tpgl_groupid. Each name must match the placeholder its own branch writes. Both
			// branches order by tp_order.
			StringBuilder strSql = new StringBuilder();
			IDao dao = this.Context.Dao;
			IDaParameter paramInGroupId;
			if (isRecursive)
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_id").Append(" in ");
				// Takes distinct topic ids because in recursive mode a topic can be linked to
				// several groups in the subtree. For example, topic 7 linked to child groups 2 and
				// 3 of group 1 still comes back once.
				strSql.Append("(select distinct(t2.").Append("tpgl_topicid").Append(" ) from ")
			.Append(GetTopicGroupLinkTableName()).Append(" t2 ");
				strSql.Append(" where t2. ").Append("tpgl_groupid").Append(" in ( select t.").Append("tpgp_id")
			.Append(" from ").Append(GetTopicGroupTableName()).Append(" t ");
				// The walk starts at the given group, and each following row has tpgp_parentid
				// equal to the prior row's tpgp_id, so it collects that group and all groups below
				// it, at any depth.
				strSql.Append(" start with t.").Append("tpgp_id").Append(" =:").Append("tpgp_id")
			.Append(" connect by prior t.").Append("tpgp_id").Append(" = t.").Append("tpgp_parentid").Append(" )) ");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgp_id",
				System.Data.DbType.Int32, topicGroupId);
			}
			else
			{
				// In non-recursive mode only topics linked directly to this group are returned;
				// topics in its child groups are left out.
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_id").Append(" in (");
				strSql.Append(" select ");
				strSql.Append("tpgl_topicid");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
				strSql.Append(" where ");
				strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_groupid"));
				strSql.Append(")");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgl_groupid",
				System.Data.DbType.Int32, topicGroupId);
			}
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramInGroupId }))
			{
				List<TopicDefine> res = new List<TopicDefine>();
				while (reader.Read())
				{
					TopicDefine node = new TopicDefine();
					TopicDefineDaoHelper.DataReader2Field(reader, ref node);
					res.Add(node);
				}
				return res;
			}
		}

		/// <summary>
		/// 取主题节点定义集合列表（默认根据主题顺序(tp_order)排序）-不复制二进制数据
		/// 说明：在验收页面取数据时如果取出了Attachment可能会导致验收状态不正确
		/// </summary>
		/// <param name="topicGroupId">主题组ID号</param>
		/// <returns>主题节点定义集合</returns>
		public List<TopicDefine> GetTopicsInGroupWithoutBinaryData(int topicGroupId, bool isRecursive,
		bool needVerify)
		{
			// Has the same structure as GetTopicsInGroup, with one more filter on the topic's
			// VERIFYSTATUS compared with 0, and a different mapping flag.
			StringBuilder strSql = new StringBuilder();
			IDao dao = this.Context.Dao;
			IDaParameter verifyParam, paramInGroupId;
			if (isRecursive)
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_id").Append(" in ");
				strSql.Append("(select distinct(t2.").Append("tpgl_topicid").Append(" ) from ")
			.Append(GetTopicGroupLinkTableName()).Append(" t2 ");
				strSql.Append(" where t2. ").Append("tpgl_groupid").Append(" in ( select t.").Append("tpgp_id")
			.Append(" from ").Append(GetTopicGroupTableName()).Append(" t ");
				strSql.Append(" start with t.").Append("tpgp_id").Append(" =:").Append("tpgp_id")
			.Append(" connect by prior t.").Append("tpgp_id").Append(" = t.").Append("tpgp_parentid").Append(" )) ");
				// This condition follows the closing parenthesis of the tp_id subquery, so it
				// filters topic rows, not link rows.
				strSql.Append(" and ");
				// If needVerify is true, only topics whose VERIFYSTATUS is not 0 are kept. If it
				// is false, only topics whose VERIFYSTATUS equals 0 are kept.
				if (needVerify)
					strSql.Append(string.Format(" {1}!={0}{1} ", ":", "VERIFYSTATUS"));
				else
					strSql.Append(string.Format(" {1}={0}{1} ", ":", "VERIFYSTATUS"));
				strSql.Append(" order by ").Append("tp_order");
				verifyParam = dao.CreateParameter("VERIFYSTATUS",
				System.Data.DbType.Int32, 0);
				paramInGroupId = dao.CreateParameter("tpgp_id",
				System.Data.DbType.Int32, topicGroupId);
			}
			else
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_id").Append(" in (");
				strSql.Append(" select ");
				strSql.Append("tpgl_topicid");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
				strSql.Append(" where ");
				strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_groupid"));
				strSql.Append(")");
				strSql.Append(" and ");
				if (needVerify)
					strSql.Append(string.Format(" {1}!={0}{1} ", ":", "VERIFYSTATUS"));
				else
					strSql.Append(string.Format(" {1}={0}{1} ", ":", "VERIFYSTATUS"));
				strSql.Append(" order by ").Append("tp_order");
				verifyParam = dao.CreateParameter("VERIFYSTATUS",
				System.Data.DbType.Int32, 0);
				paramInGroupId = dao.CreateParameter("tpgl_groupid",
				System.Data.DbType.Int32, topicGroupId);
			}
			// The parameters are listed in the order their placeholders appear in the SQL: the
			// group id comes first and VERIFYSTATUS second.
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramInGroupId, verifyParam }))
			{
				List<TopicDefine> res = new List<TopicDefine>();
				while (reader.Read())
				{
					TopicDefine node = new TopicDefine();
					//此处传入的参数是true表示屏蔽多媒体数据的输出
					TopicDefineDaoHelper.DataReader2Field(reader, ref node, true);
					res.Add(node);
				}
				return res;
			}
		}

		/// <summary>
		/// 取组内的节点定义集合列表（根据tp_order排序）
		/// </summary>
		/// <param name="topicGroupId">主题组ID号</param>
		/// <returns>主题节点定义集合列表</returns>
		public List<int> GetTopicIdsInGroup(int topicGroupId, bool isRecursive)
		{
			// Runs the same two queries as GetTopicsInGroup but selects only tp_id. Because it
			// reads from the topic table, a link to a topic id that has no topic row is not
			// returned.
			StringBuilder strSql = new StringBuilder();
			IDao dao = this.Context.Dao;
			IDaParameter paramInGroupId;
			if (isRecursive)
			{
				strSql.Append(" select ");
				strSql.Append("tp_id");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_id").Append(" in ");
				strSql.Append("(select distinct(t2.").Append("tpgl_topicid").Append(" ) from ")
			.Append(GetTopicGroupLinkTableName()).Append(" t2 ");
				strSql.Append(" where t2. ").Append("tpgl_groupid").Append(" in ( select t.").Append("tpgp_id")
			.Append(" from ").Append(GetTopicGroupTableName()).Append(" t ");
				strSql.Append(" start with t.").Append("tpgp_id").Append(" =:").Append("tpgp_id")
			.Append(" connect by prior t.").Append("tpgp_id").Append(" = t.").Append("tpgp_parentid").Append(" )) ");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgp_id", DbType.Int32, topicGroupId);
			}
			else
			{
				strSql.Append(" select ");
				strSql.Append("tp_id");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_id").Append(" in (");
				strSql.Append(" select ");
				strSql.Append("tpgl_topicid");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
				strSql.Append(" where ");
				strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_groupid"));
				strSql.Append(")");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgl_groupid",
				DbType.Int32, topicGroupId);
			}
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramInGroupId }))
			{
				List<int> res = new List<int>();
				while (reader.Read())
				{
					// As in GetAllGroupIdsByTopic, the id comes back as a decimal and is converted
					// to int.
					res.Add(Convert.ToInt32(reader.GetDecimal(0)));
				}
				return res;
			}
		}

		/// <summary>
		/// 取组里主题个数
		/// </summary>
		/// <param name="topicGroupId">组id</param>
		/// <param name="isRecursion">是否递归统计子主题个数</param>
		/// <returns>主题个数</returns>
		public int GetTopicsCountInGroup(int topicGroupId, bool isRecursion)
		{
			// Counts distinct topic ids in the link table itself, without consulting the topic
			// table. In recursive mode a topic linked to several groups of the subtree is counted
			// once.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select count(distinct(t2.").Append("tpgl_topicid").Append(" )) from ")
			.Append(GetTopicGroupLinkTableName()).Append(" t2 ");
			strSql.Append(" where t2. ").Append("tpgl_groupid");
			// The non-recursive branch compares against the one group. The recursive branch
			// compares against the set of ids produced by the tree walk that starts at that group.
			if (!isRecursion)
				strSql.Append(" =:").Append("tpgl_groupid");
			else
			{
				strSql.Append(" in ( select t.").Append("tpgp_id").Append(" from ").Append(GetTopicGroupTableName())
				.Append(" t ");
				strSql.Append(" start with t.").Append("tpgp_id").Append(" =:").Append("tpgp_id").Append(" connect by prior t.")
			.Append("tpgp_id").Append(" = t.").Append("tpgp_parentid").Append(" ) ");
			}
			IDao dao = this.Context.Dao;
			// The parameter name has to follow the branch above, because the two SQL texts use
			// different placeholders for the same group id.
			string fieldName = isRecursion ? "tpgp_id" : "tpgl_groupid";
			object obj = dao.ExecuteScalar(strSql.ToString(), new IDaParameter[] {
					GetTopicIdParam(dao,fieldName,topicGroupId)});
			// The scalar is unboxed as decimal before narrowing to int, which depends on the
			// provider returning the count as a decimal.
			return (int)((decimal)obj);
		}

		/// <summary>
		/// 取全部主题分组关联
		/// </summary>
		/// <returns>节点列表</returns>
		public List<GroupDefine> GetAllTopicGroupLink()
		{
			// Returns every link row as a GroupDefine, with the topic id in ID and the group id in
			// ParentID, in the order the database returns them.
			List<GroupDefine> res = new List<GroupDefine>();
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" select ");
			strSql.Append("*");
			strSql.Append(" from ");
			strSql.Append(GetTopicGroupLinkTableName());
			IDao dao = this.Context.Dao;
			// Uses select *, so each column is read by name and not by position.
			using (IDataReader reader = dao.ExecuteReader(strSql.ToString()))
			{
				while (reader.Read())
				{
					GroupDefine node = new GroupDefine();
					// Each id is copied only when the indexer gives a non-null object, and it is
					// parsed from its string form.
					if (reader["tpgl_topicid"] != null)
					{
						node.ID = int.Parse(reader["tpgl_topicid"].ToString());
					}
					if (reader["tpgl_groupid"] != null)
					{
						node.ParentID = int.Parse(reader["tpgl_groupid"].ToString());
					}
					res.Add(node);
				}
			}
			return res;
		}

		/// <summary>
		/// 根据ID查询主题（包含子类的查询条件）
		/// </summary>
		/// <param name="condition">查询条件</param>
		/// <param name="groupId">主题组ID</param>
		/// <param name="isRecursive">是否递归包含子类</param>
		/// <returns>主题列表</returns>
		public List<TopicDefine> QueryTopicByTitleInGroup(string condition, int groupId, bool isRecursive)
		{
			// Combines a title search with the same group filter as GetTopicsInGroup, using the
			// tree walk or only direct links depending on isRecursive.
			StringBuilder strSql = new StringBuilder();
			IDao dao = this.Context.Dao;
			IDaParameter paramInGroupId;
			if (isRecursive)
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_title").Append(" like ");
				// The bound value is wrapped as '%'||:tp_title||'%', so a condition of "abc"
				// matches any title that contains "abc". Any % or _ inside the condition still
				// acts as a LIKE wildcard.
				strSql.Append("'%'||:").Append("tp_title").Append("||'%' and ");
				strSql.Append("tp_id").Append(" in ");
				strSql.Append("(select distinct(t2.").Append("tpgl_topicid").Append(" ) from ")
			.Append(GetTopicGroupLinkTableName()).Append(" t2 ");
				strSql.Append(" where t2. ").Append("tpgl_groupid").Append(" in ( select t.").Append("tpgp_id")
			.Append(" from ").Append(GetTopicGroupTableName()).Append(" t ");
				strSql.Append(" start with t.").Append("tpgp_id").Append(" =:").Append("tpgp_id")
			.Append(" connect by prior t.").Append("tpgp_id").Append(" = t.").Append("tpgp_parentid").Append(" )) ");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgp_id",
				DbType.Int32, groupId);
			}
			else
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_title").Append(" like ");
				strSql.Append("'%'||:").Append("tp_title").Append("||'%' and ");
				strSql.Append("tp_id").Append(" in (");
				strSql.Append(" select ");
				strSql.Append("tpgl_topicid");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
				strSql.Append(" where ");
				strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_groupid"));
				strSql.Append(")");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgl_groupid",
				DbType.Int32, groupId);
			}
			// The title parameter is created after the branch, because both branches bind it under
			// the same name.
			IDaParameter paramTitle = dao.CreateParameter("tp_title", DbType.String, condition);
			// The title placeholder comes before the group placeholder in both SQL texts, so
			// paramTitle is listed first.
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramTitle, paramInGroupId }))
			{
				List<TopicDefine> res = new List<TopicDefine>();
				while (reader.Read())
				{
					TopicDefine node = new TopicDefine();
					// Passes true as the third argument of DataReader2Field, the same value
					// GetTopicsInGroupWithoutBinaryData passes.
					TopicDefineDaoHelper.DataReader2Field(reader, ref node, true);
					res.Add(node);
				}
				return res;
			}
		}

		/// <summary>
		/// 根据ID查询主题（包含子类的查询条件）-不复制二进制数据
		/// 说明：在验收页面取数据时如果取出了Attachment可能会导致验收状态不正确
		/// </summary>
		/// <param name="condition">查询条件</param>
		/// <param name="groupId">主题组ID</param>
		/// <param name="isRecursive">是否递归包含子类</param>
		/// <returns>主题列表</returns>
		public List<TopicDefine> QueryTopicByTitleInGroupWithoutBinaryData(string condition,
		int groupId, bool isRecursive)
		{
			// Builds the same SQL and parameters as QueryTopicByTitleInGroup. It differs only in
			// the flag given to DataReader2Field when rows are mapped.
			StringBuilder strSql = new StringBuilder();
			IDao dao = this.Context.Dao;
			IDaParameter paramInGroupId;
			if (isRecursive)
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_title").Append(" like ");
				strSql.Append("'%'||:").Append("tp_title").Append("||'%' and ");
				strSql.Append("tp_id").Append(" in ");
				strSql.Append("(select distinct(t2.").Append("tpgl_topicid").Append(" ) from ")
			.Append(GetTopicGroupLinkTableName()).Append(" t2 ");
				strSql.Append(" where t2. ").Append("tpgl_groupid").Append(" in ( select t.").Append("tpgp_id")
			.Append(" from ").Append(GetTopicGroupTableName()).Append(" t ");
				strSql.Append(" start with t.").Append("tpgp_id").Append(" =:").Append("tpgp_id")
			.Append(" connect by prior t.").Append("tpgp_id").Append(" = t.").Append("tpgp_parentid").Append(" )) ");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgp_id", DbType.Int32, groupId);
			}
			else
			{
				strSql.Append(" select ");
				strSql.Append(TopicDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicDefine, _paramType));
				strSql.Append(" where ");
				strSql.Append("tp_title").Append(" like ");
				strSql.Append("'%'||:").Append("tp_title").Append("||'%' and ");
				strSql.Append("tp_id").Append(" in (");
				strSql.Append(" select ");
				strSql.Append("tpgl_topicid");
				strSql.Append(" from ");
				strSql.Append(TopicTableProvider.GetTableName(TopicTableType.pt_TopicGroupLink, _paramType));
				strSql.Append(" where ");
				strSql.Append(string.Format(" {1}={0}{1} ", ":", "tpgl_groupid"));
				strSql.Append(")");
				strSql.Append(" order by ").Append("tp_order");
				paramInGroupId = dao.CreateParameter("tpgl_groupid", DbType.Int32, groupId);
			}
			IDaParameter paramTitle = dao.CreateParameter("tp_title", DbType.String, condition);
			using (IDaReader reader = dao.ExecuteReader(strSql.ToString(),
			new IDaParameter[] { paramTitle, paramInGroupId }))
			{
				List<TopicDefine> res = new List<TopicDefine>();
				while (reader.Read())
				{
					TopicDefine node = new TopicDefine();
					//此处传入的参数是false表示不屏蔽多媒体数据的输出，但是数据为Null
					TopicDefineDaoHelper.DataReader2Field(reader, ref node, false);
					res.Add(node);
				}
				return res;
			}
		}

		/// <summary>
		/// 获取Topic的主键参数
		/// </summary>
		/// <param name="dao">数据操作实例</param>
		/// <param name="fieldName">参数名</param>
		/// <param name="topicId">参数值</param>
		/// <returns>参数实例</returns>
		public static IDaParameter GetTopicIdParam(IDao dao, string fieldName, int topicId)
		{
			// Builds an empty parameter and sets its type, name and value one by one. The name
			// must equal the placeholder text after the colon for the value to bind.
			IDaParameter paramNodeId = dao.CreateParameter();
			paramNodeId.DbType = DbType.Int32;
			paramNodeId.ParameterName = fieldName;
			paramNodeId.Value = topicId;
			return paramNodeId;
		}

		#endregion
	}
}
