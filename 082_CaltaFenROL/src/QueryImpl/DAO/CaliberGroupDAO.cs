/*
 * Stores and reads caliber groups in one table resolved by QueryTableProvider; each row points to
 * its parent through qcg_parentid. Every method takes the query DAO, builds its SQL with the DAO's
 * parameter token before each column name, and binds values through the private parameter builders
 * at the end. Insert and update share GetAllParams, so their placeholders must carry its four
 * names. The three readers map rows identically, parsing ID and parent ID as Int32, and the list
 * queries sort by qcg_order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.Query.DAO;
using com.miletra.util;

namespace CaltaFen.ROL.QueryImpl.DAO
{
	/// <summary>
	/// 口径分组DAO实现类
	/// </summary>
	/// <date>2013-11-19 下午06:18:25</date>
	public class CaliberGroupDAO:ICaliberGroupDAO
	{
		/// <summary>
		/// Set to QueryParamType.Both by the constructor and read only by GetTableName.
		/// </summary>
		private readonly QueryParamType _paramType;

		private string GetTableName()
		{
			return QueryTableProvider.GetTableName(QueryTableType.qt_CaliberGroup, _paramType);
		}

		public CaliberGroupDAO()
		{
			_paramType = QueryParamType.Both;
		}

		#region 插入口径分组

		/// <summary>
		/// 插入口径分组
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberGroup">要插入的口径分组对象</param> 
		/// <returns>插入数据的id</returns>
		public int InsertCaliberGroup(CaliberGroup caliberGroup)
		{
			// The insert uses the query DAO, the same one the reads use, for both the sequence
			// lookup and the statement.
			IDao dao = QueryTableProvider.GetQueryDAO();
			String prefix = dao.DatabaseParameterToken;
            // ID and Order on the caller's object are overwritten before the SQL runs, so after
            // the call the object holds the stored values.
            caliberGroup.ID = QueryTableProvider.GetSeqValueForNext(dao, QueryTableType.qt_CaliberGroup);
            caliberGroup.Order = OrderGenerator.NewStringOrder();
            StringBuilder sb = new StringBuilder();
			sb.Append(" insert into ");
			sb.Append(GetTableName());
			sb.Append("(");
			sb.Append("qcg_id").Append(",");
			sb.Append("qcg_title").Append(",");
			sb.Append("qcg_order").Append(",");
			sb.Append("qcg_parentid");
			sb.Append(")");
			sb.Append(" values ");
			sb.Append("(");
			sb.Append(prefix).Append("qcg_id").Append(",");
			sb.Append(prefix).Append("qcg_title").Append(",");
			sb.Append(prefix).Append("qcg_order").Append(",");
			sb.Append(prefix).Append("qcg_parentid");
			sb.Append(")");

			// A non-positive next-sequence value triggers a second lookup with the
			// current-sequence SQL. Its scalar text must parse as an Int32, or the method throws
			// before inserting.
			if (caliberGroup.ID <= 0)
			{
                Object scalar = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_CaliberGroup));
				caliberGroup.ID = Int32.Parse(scalar.ToString());
			}
			// qcg_parentid is written from the object as given, and nothing here checks that the
			// parent group exists.
			dao.ExecuteNonQuery(sb.ToString(), GetAllParams(dao, caliberGroup));
			return caliberGroup.ID;
		}

		#endregion

		#region 更新口径分组

		/// <summary>
		/// 更新口径分组
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberGroup">要更新的口径分组对象</param> 
		public void UpdateCaliberGroup(CaliberGroup caliberGroup)
		{
			IDao dao = QueryTableProvider.GetQueryDAO();
			String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" update ");
			sb.Append(GetTableName());
			sb.Append(" set ");
			// The single qcg_id parameter feeds both the SET and WHERE parts, so the key never
			// changes while title, order and parent ID are all overwritten.
			sb.Append("qcg_id").Append("=");
			sb.Append(prefix).Append("qcg_id").Append(",");
			sb.Append("qcg_title").Append("=");
			sb.Append(prefix).Append("qcg_title").Append(",");
			sb.Append("qcg_order").Append("=");
			sb.Append(prefix).Append("qcg_order").Append(",");
			sb.Append("qcg_parentid").Append("=");
			sb.Append(prefix).Append("qcg_parentid");
			sb.Append(" where ");
			sb.Append("qcg_id").Append("=");
			sb.Append(prefix).Append("qcg_id");
			// A null Order is written as a freshly generated value by GetAllParams rather than as
			// null.
			dao.ExecuteNonQuery(sb.ToString(), GetAllParams(dao, caliberGroup));
		}

		#endregion

		#region 根据ID删除口径分组

		/// <summary>
		/// 根据ID删除口径分组
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberGroupId">要删除的口径分组ID</param> 
		public void DeleteCaliberGroupById(int caliberGroupId)
		{
			IDao dao = QueryTableProvider.GetQueryDAO();
			String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" delete from ");
			sb.Append(GetTableName());
			sb.Append(" where ");
			sb.Append("qcg_id").Append("=");
			sb.Append(prefix).Append("qcg_id");
			// Deletes only the row with this ID; rows whose qcg_parentid points to it are not
			// touched here.
			dao.ExecuteNonQuery(sb.ToString(), GetIdParams(dao, caliberGroupId));
		}

		#endregion

		#region 根据ID查询口径分组

		/// <summary>
		/// 根据ID查询口径分组
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberGroupId">口径分组ID</param>
		/// <returns>口径分组对象</returns>
		public CaliberGroup QueryCaliberGroupById(int caliberGroupId)
		{
			IDao dao = QueryTableProvider.GetQueryDAO();
			String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append("*");
			sb.Append(" from ");
			sb.Append(GetTableName());
			sb.Append(" where ");
			sb.Append("qcg_id").Append("=");
			sb.Append(prefix).Append("qcg_id");

			// The using block disposes the reader, including on the return from inside the loop.
			using (IDataReader reader = dao.ExecuteReader(sb.ToString(), GetIdParams(dao, caliberGroupId)))
			{
				// At most one row is mapped; when no row matches, the method returns null.
				while (reader.Read())
				{
					CaliberGroup caliberGroup = new CaliberGroup();
					// The ID and parent ID columns are parsed from text, so they must hold whole
					// numbers within Int32 range.
					caliberGroup.ID = Int32.Parse(reader["qcg_id"].ToString());
					if (reader["qcg_title"] != null)
					{
						caliberGroup.Title = reader["qcg_title"].ToString();
					}
					if (reader["qcg_order"] != null)
					{
						caliberGroup.Order = reader["qcg_order"].ToString();
					}
					if (reader["qcg_parentid"] != null)
					{
						caliberGroup.ParentID = Int32.Parse(reader["qcg_parentid"].ToString());
					}
					return caliberGroup;
				}
			}
			return null;
		}

		#endregion

		#region 查询所有口径分组

		/// <summary>
		/// 查询所有口径分组
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <returns>口径分组集合</returns>
		public List<CaliberGroup> QueryAllCaliberGroups()
		{
			List<CaliberGroup> list = new List<CaliberGroup>();
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append("*");
			sb.Append(" from ");
			sb.Append(GetTableName());
            // Sorted by qcg_order, the column filled from OrderGenerator on insert.
            sb.Append(" order by ").Append("qcg_order");
			IDao dao = QueryTableProvider.GetQueryDAO();
			// No parameters are bound here; an empty table gives an empty list.
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					CaliberGroup caliberGroup = new CaliberGroup();
					caliberGroup.ID = Int32.Parse(reader["qcg_id"].ToString());
					if (reader["qcg_title"] != null)
					{
						caliberGroup.Title = reader["qcg_title"].ToString();
					}
					if (reader["qcg_order"] != null)
					{
						caliberGroup.Order = reader["qcg_order"].ToString();
					}
					if (reader["qcg_parentid"] != null)
					{
						caliberGroup.ParentID = Int32.Parse(reader["qcg_parentid"].ToString());
					}
					list.Add(caliberGroup);
				}
			}
			return list;
		}

		#endregion

		#region 根据父分组id查询口径分组

		/// <summary>
		/// 根据父分组id查询口径分组
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <returns>口径分组集合</returns>
		public List<CaliberGroup> QueryCaliberGroupsByParentId(int parentId)
		{
			List<CaliberGroup> list = new List<CaliberGroup>();
			IDao dao = QueryTableProvider.GetQueryDAO();
            String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append("*");
			sb.Append(" from ");
			sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("qcg_parentid").Append("=");
            sb.Append(prefix).Append("qcg_parentid");
            sb.Append(" order by ").Append("qcg_order");
            // The parent ID is bound through GetParentIdParams, which declares a String type while
            // passing the int value.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), GetParentIdParams(dao, parentId)))
			{
				while (reader.Read())
				{
					CaliberGroup caliberGroup = new CaliberGroup();
					caliberGroup.ID = Int32.Parse(reader["qcg_id"].ToString());
					if (reader["qcg_title"] != null)
					{
						caliberGroup.Title = reader["qcg_title"].ToString();
					}
					if (reader["qcg_order"] != null)
					{
						caliberGroup.Order = reader["qcg_order"].ToString();
					}
					if (reader["qcg_parentid"] != null)
					{
						caliberGroup.ParentID = Int32.Parse(reader["qcg_parentid"].ToString());
					}
					list.Add(caliberGroup);
				}
			}
			return list;
		}

		#endregion

		#region 构造参数

		/// <summary>
		/// Builds the four parameters shared by InsertCaliberGroup and UpdateCaliberGroup; their
		/// names must match the placeholders built in both statements.
		/// </summary>
		private IDaParameter[] GetAllParams(IDao dao, CaliberGroup caliberGroup)
        {
            IDaParameter[] prams = new IDaParameter[4];
            IDaParameter param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qcg_id";
            param.Value = caliberGroup.ID;
            prams[0] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qcg_title";
            param.Value = caliberGroup.Title;
            prams[1] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qcg_order";
            // A null Order falls back to a newly generated string. Insert always sets Order first,
            // so the fallback only acts on updates.
            param.Value = (caliberGroup.Order ?? OrderGenerator.NewStringOrder());
            prams[2] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qcg_parentid";
            param.Value = caliberGroup.ParentID;
            prams[3] = param;
            return prams;
        }

        /// <summary>
        /// Used by the delete and the by-ID query, whose only placeholder is qcg_id.
        /// </summary>
        private IDaParameter[] GetIdParams(IDao dao, int id)
        {
            IDaParameter[] prams = new IDaParameter[1];
            IDaParameter param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qcg_id";
            param.Value = id;
            prams[0] = param;
            return prams;
        }

        /// <summary>
        /// Named qcg_parentid to match the placeholder in QueryCaliberGroupsByParentId.
        /// </summary>
        private IDaParameter[] GetParentIdParams(IDao dao, int parentId)
        {
            IDaParameter[] prams = new IDaParameter[1];
            IDaParameter param;
            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qcg_parentid";
            param.Value = parentId;
            prams[0] = param;
            return prams;
        }

        #endregion
    }
}
