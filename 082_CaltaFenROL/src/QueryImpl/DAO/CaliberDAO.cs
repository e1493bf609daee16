/*
 * Stores and reads caliber definitions in a single table whose name QueryTableProvider resolves.
 * Insert, update and delete take the write DAO from QueryTableProvider.GetDAO, and the three reads
 * take the query DAO. Each method builds its SQL as text, putting the DAO's parameter token before
 * each column name, and binds values through the private parameter builders at the end. Insert and
 * update share GetAllParams, so both statements must use exactly its five parameter names. All
 * three readers map a row the same way, turning qc_mutual into a bool by comparing its text with
 * "1".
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
	/// 口径DAO实现类
	/// </summary>
	/// <date>2013-11-19 下午06:18:25</date>
	public class CaliberDAO:ICaliberDAO
	{
		/// <summary>
		/// Fixed to QueryParamType.Both by the constructor and only passed on to the table-name
		/// lookup, so every statement here targets the same table.
		/// </summary>
		private readonly QueryParamType _paramType;

		/// <summary>
		/// Resolved on every call rather than cached, so whatever QueryTableProvider returns for
		/// the caliber table type at call time is used.
		/// </summary>
		private string GetTableName()
		{
			return QueryTableProvider.GetTableName(QueryTableType.qt_Caliber, _paramType);
		}

		public CaliberDAO()
		{
			_paramType = QueryParamType.Both;
		}

		#region 插入口径

		/// <summary>
		/// 插入口径
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberDefine">要插入的口径对象</param> 
		/// <returns>插入数据的id</returns>
		public int InsertCaliber(CaliberDefine caliberDefine)
		{
			IDao dao = QueryTableProvider.GetDAO();
			String prefix = dao.DatabaseParameterToken;
			// The ID is taken from the table's sequence before the SQL is built and overwrites any
			// ID the caller set. Order is likewise replaced with a newly generated string, so
			// after the call the caller's object holds the values that get stored.
			caliberDefine.ID = QueryTableProvider.GetSeqValueForNext(dao, QueryTableType.qt_Caliber);
			caliberDefine.Order = OrderGenerator.NewStringOrder();
			StringBuilder sb = new StringBuilder();
			sb.Append(" insert into ");
			sb.Append(GetTableName());
			sb.Append("(");
			sb.Append("qc_id").Append(",");
			sb.Append("qc_title").Append(",");
			sb.Append("qc_order").Append(",");
			sb.Append("qc_mutual").Append(",");
			sb.Append("qc_groupid");
			sb.Append(")");
			sb.Append(" values ");
			sb.Append("(");
			// Each placeholder is the DAO's parameter token followed by the column name, which
			// must match a ParameterName set in GetAllParams.
			sb.Append(prefix).Append("qc_id").Append(",");
			sb.Append(prefix).Append("qc_title").Append(",");
			sb.Append(prefix).Append("qc_order").Append(",");
			sb.Append(prefix).Append("qc_mutual").Append(",");
			sb.Append(prefix).Append("qc_groupid");
			sb.Append(")");

			// If the next-value call yields zero or a negative number, the ID is read back instead
			// with the current-sequence SQL. That scalar must be text that parses as an Int32, or
			// Int32.Parse throws before any insert runs.
			if (caliberDefine.ID <= 0)
			{
				Object scalar = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_Caliber));
				caliberDefine.ID = Int32.Parse(scalar.ToString());
			}
			// The returned ID is the same value bound as qc_id, e.g. a sequence value of 42 is
			// both written to the row and returned.
			dao.ExecuteNonQuery(sb.ToString(), GetAllParams(dao, caliberDefine));
			return caliberDefine.ID;
		}

		#endregion

		#region 更新口径

		/// <summary>
		/// 更新口径
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberDefine">要更新的口径对象</param> 
		public void UpdateCaliber(CaliberDefine caliberDefine)
		{
			IDao dao = QueryTableProvider.GetDAO();
			String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" update ");
			sb.Append(GetTableName());
			sb.Append(" set ");
			// The single qc_id parameter fills both the SET list and the WHERE clause, so the row
			// keeps its key. An ID that matches no row updates nothing, and the affected-row count
			// is discarded.
			sb.Append("qc_id").Append("=");
			sb.Append(prefix).Append("qc_id").Append(",");
			sb.Append("qc_title").Append("=");
			sb.Append(prefix).Append("qc_title").Append(",");
			sb.Append("qc_order").Append("=");
			sb.Append(prefix).Append("qc_order").Append(",");
			sb.Append("qc_mutual").Append("=");
			sb.Append(prefix).Append("qc_mutual").Append(",");
			sb.Append("qc_groupid").Append("=");
			sb.Append(prefix).Append("qc_groupid");
			sb.Append(" where ");
			sb.Append("qc_id").Append("=");
			sb.Append(prefix).Append("qc_id");
			// Because GetAllParams falls back to a newly generated order when Order is null, an
			// update with no Order writes a fresh order value rather than a null.
			dao.ExecuteNonQuery(sb.ToString(), GetAllParams(dao, caliberDefine));
		}

		#endregion

		#region 根据ID删除口径

		/// <summary>
		/// 根据ID删除口径
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberDefineId">要删除的口径ID</param> 
		public void DeleteCaliberById(int caliberDefineId)
		{
			IDao dao = QueryTableProvider.GetDAO();
			String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" delete from ");
			sb.Append(GetTableName());
			sb.Append(" where ");
			sb.Append("qc_id").Append("=");
			sb.Append(prefix).Append("qc_id");
			// Only the qc_id parameter is bound, and the affected-row count is not checked, so
			// deleting an absent ID passes silently here.
			dao.ExecuteNonQuery(sb.ToString(), GetIdParams(dao, caliberDefineId));
		}

		#endregion

		#region 根据ID查询口径

		/// <summary>
		/// 根据ID查询口径
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <param name="caliberDefineId">口径ID</param>
		/// <returns>口径对象</returns>
		public CaliberDefine QueryCaliberById(int caliberDefineId)
		{
			// Reads go through the query DAO rather than the write DAO used by insert, update and
			// delete.
			IDao dao = QueryTableProvider.GetQueryDAO();
			String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append("*");
			sb.Append(" from ");
			sb.Append(GetTableName());
			sb.Append(" where ");
			sb.Append("qc_id").Append("=");
			sb.Append(prefix).Append("qc_id");

			// The using block disposes the reader even when mapping throws, and also on the early
			// return inside the loop.
			using (IDataReader reader = dao.ExecuteReader(sb.ToString(), GetIdParams(dao, caliberDefineId)))
			{
				// Only the first row is mapped and returned; if qc_id matches nothing the loop
				// never runs and the method returns null.
				while (reader.Read())
				{
					CaliberDefine caliberDefine = new CaliberDefine();
					// qc_id is parsed from its text form, so the column must hold a whole number
					// within Int32 range.
					caliberDefine.ID = Int32.Parse(reader["qc_id"].ToString());
					if (reader["qc_title"] != null)
					{
						caliberDefine.Title = reader["qc_title"].ToString();
					}
					if (reader["qc_order"] != null)
					{
						caliberDefine.Order = reader["qc_order"].ToString();
					}
					if (reader["qc_groupid"] != null)
					{
						caliberDefine.GroupId = Int32.Parse(reader["qc_groupid"].ToString());
					}
					if (reader["qc_mutual"] != null)
					{
						// Only the exact text "1" maps to true; "0", "true" or any other text
						// gives false.
						caliberDefine.Mutual = reader["qc_mutual"].ToString() == "1";
					}
					return caliberDefine;
				}
			}
			return null;
		}

		#endregion

		#region 查询所有口径

		/// <summary>
		/// 查询所有口径
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <returns>口径集合</returns>
		public List<CaliberDefine> QueryAllCalibers()
		{
			List<CaliberDefine> list = new List<CaliberDefine>();
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append("*");
			sb.Append(" from ");
			sb.Append(GetTableName());
            // Rows come back sorted by qc_order, the column filled from OrderGenerator on insert,
            // so the list follows that column rather than ID.
            sb.Append(" order by ").Append("qc_order");
			IDao dao = QueryTableProvider.GetQueryDAO();
			// No parameters are bound because this SQL has no placeholders; an empty table yields
			// an empty list, not null.
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					CaliberDefine caliberDefine = new CaliberDefine();
					caliberDefine.ID = Int32.Parse(reader["qc_id"].ToString());
					if (reader["qc_title"] != null)
					{
						caliberDefine.Title = reader["qc_title"].ToString();
					}
					if (reader["qc_order"] != null)
					{
						caliberDefine.Order = reader["qc_order"].ToString();
					}
					if (reader["qc_groupid"] != null)
					{
						caliberDefine.GroupId = Int32.Parse(reader["qc_groupid"].ToString());
					}
					if (reader["qc_mutual"] != null)
					{
						caliberDefine.Mutual = reader["qc_mutual"].ToString() == "1";
					}
					list.Add(caliberDefine);
				}
			}
			return list;
		}

		#endregion

		#region 根据分组id查询口径

		/// <summary>
		/// 根据分组id查询口径
		/// </summary>
		/// <date>2020-04-03 17:28:16</date>
		/// <returns>口径集合</returns>
		public List<CaliberDefine> QueryCalibersByGroupId(int groupId)
		{
			List<CaliberDefine> list = new List<CaliberDefine>();
			IDao dao = QueryTableProvider.GetQueryDAO();
            String prefix = dao.DatabaseParameterToken;
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append("*");
			sb.Append(" from ");
			sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("qc_groupid").Append("=");
            sb.Append(prefix).Append("qc_groupid");
            sb.Append(" order by ").Append("qc_order");
            // The group ID is bound as an Int32 through GetGroupIdParams; when no rows match, the
            // empty list is returned.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), GetGroupIdParams(dao, groupId)))
			{
				while (reader.Read())
				{
					CaliberDefine caliberDefine = new CaliberDefine();
					caliberDefine.ID = Int32.Parse(reader["qc_id"].ToString());
					if (reader["qc_title"] != null)
					{
						caliberDefine.Title = reader["qc_title"].ToString();
					}
					if (reader["qc_order"] != null)
					{
						caliberDefine.Order = reader["qc_order"].ToString();
					}
					if (reader["qc_groupid"] != null)
					{
						caliberDefine.GroupId = Int32.Parse(reader["qc_groupid"].ToString());
					}
					if (reader["qc_mutual"] != null)
					{
						caliberDefine.Mutual = reader["qc_mutual"].ToString() == "1";
					}
					list.Add(caliberDefine);
				}
			}
			return list;
		}

		#endregion

		#region 构造参数

		/// <summary>
		/// Builds the five parameters shared by InsertCaliber and UpdateCaliber, each named after
		/// its column so it pairs with the matching placeholder in both statements.
		/// </summary>
		private IDaParameter[] GetAllParams(IDao dao, CaliberDefine caliberDefine)
        {
            IDaParameter[] prams = new IDaParameter[5];
            IDaParameter param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qc_id";
            param.Value = caliberDefine.ID;
            prams[0] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qc_title";
            param.Value = caliberDefine.Title;
            prams[1] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qc_order";
            // A null Order is replaced by a newly generated string. Insert always sets Order
            // first, so this fallback only takes effect on updates.
            param.Value = (caliberDefine.Order ?? OrderGenerator.NewStringOrder());
            prams[2] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qc_groupid";
            param.Value = caliberDefine.GroupId;
            prams[3] = param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qc_mutual";
            // The readers treat this column as true only when it reads back as the text "1".
            param.Value = caliberDefine.Mutual;
            prams[4] = param;
            return prams;
        }

        /// <summary>
        /// A one-element array for statements whose only placeholder is qc_id, used by the delete
        /// and the by-ID query.
        /// </summary>
        private IDaParameter[] GetIdParams(IDao dao, int id)
        {
            IDaParameter[] prams = new IDaParameter[1];
            IDaParameter param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qc_id";
            param.Value = id;
            prams[0] = param;
            return prams;
        }

        /// <summary>
        /// Same shape as GetIdParams but named qc_groupid, to match the placeholder in
        /// QueryCalibersByGroupId.
        /// </summary>
        private IDaParameter[] GetGroupIdParams(IDao dao, int groupId)
        {
            IDaParameter[] prams = new IDaParameter[1];
            IDaParameter param;
            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qc_groupid";
            param.Value = groupId;
            prams[0] = param;
            return prams;
        }

        #endregion
    }
}
