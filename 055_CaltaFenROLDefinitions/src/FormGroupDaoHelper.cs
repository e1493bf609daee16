/*
 * Turns form group rows into SQL text and parameter arrays, and reads query rows back into
 * FormGroup objects. GetSqlStrOfUpdate writes the SET assignments, and GetSqlStrOfInsert writes
 * either a column list or a list of parameter placeholders. GetFieldParas builds the matching
 * parameters in the same column order, each named after its column, so a placeholder made from the
 * parameter token plus the column name binds to it. DataReader2Field reads by ordinal, so any
 * SELECT it consumes must list its columns in GetSqlStrOfInsert(false, true, ...) order.
 */
using System;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 窗体分组DAO助手方法
	/// </summary>
	/// <since>3.5</since>
	public class FormGroupDaoHelper
	{
		/// <summary>
		/// Each entry has the form "prefix column = token column"; with tableNamePre "t" and a ":"
		/// token, the title entry is " t.fmgp_title=:fmgp_title, ". fmgp_order is not among the
		/// assigned columns here.
		/// </summary>
		public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
		{
			StringBuilder sb = new StringBuilder();
			DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
			string tokePre = helper.ParameterToken;
			// A null or empty prefix leaves column names bare; otherwise the prefix gets a dot, as
			// in "t.".
			string columPre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
			if (includeId)
			{
				sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "fmgp_id");
			}
			sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "fmgp_title");
			sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "fmgp_parentid");
			sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "fmgp_desc");
			sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "FMGP_TaskId");
			sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "SERVERCODE");
			sb.AppendFormat(" {0}{2}={1}{2}, ", columPre, tokePre, "UPDATETIME");
			// Only the last assignment has no trailing comma, so a WHERE clause can follow
			// directly.
			sb.AppendFormat(" {0}{2}={1}{2} ", columPre, tokePre, "fmgp_fetchcondition");

			return sb.ToString();
		}

		/// <summary>
		/// With paraMode true, every name is preceded by the parameter token and tableNamePre is
		/// ignored, which gives a VALUES list. With paraMode false, it gives a column list that
		/// also serves as a SELECT list, in the nine-column order DataReader2Field expects when
		/// includeId is true.
		/// </summary>
		public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
		{
			StringBuilder sb = new StringBuilder();

			string columPre = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
			if (includeId)
			{
				sb.Append(columPre).Append("fmgp_id").Append(",");
			}
			sb.Append(columPre).Append("fmgp_title").Append(",");
			sb.Append(columPre).Append("fmgp_parentid").Append(",");
			sb.Append(columPre).Append("fmgp_desc").Append(",");
			sb.Append(columPre).Append("fmgp_order").Append(",");
			sb.Append(columPre).Append("FMGP_TaskId").Append(",");
			sb.Append(columPre).Append("SERVERCODE").Append(",");
			sb.Append(columPre).Append("UPDATETIME").Append(",");
			sb.Append(columPre).Append("fmgp_fetchcondition");
			return sb.ToString();
		}

		/// <summary>
		/// The parameters come out in GetSqlStrOfInsert order, with fmgp_id and fmgp_order each
		/// added or dropped. The four branches give arrays of 9, 8, 8 or 7 parameters.
		/// </summary>
		public static IDaParameter[] GetFieldParas(IDao dao, FormGroup formGroup, bool includeId, bool includeOrder)
		{
			IDaParameter p_id = null;
			if (includeId)
			{
				p_id = dao.CreateParameter("fmgp_id", DbType.Int32, formGroup.ID);
			}
			IDaParameter p_title = dao.CreateParameter("fmgp_title", DbType.String, formGroup.Title);
			IDaParameter p_parentId = dao.CreateParameter("fmgp_parentid", DbType.Int32, formGroup.ParentID);
			IDaParameter p_desc = dao.CreateParameter("fmgp_desc", DbType.String, formGroup.Description);
			IDaParameter p_order = null;
			if (includeOrder)
			{
				// When Order is empty, this writes a newly generated order string back into the
				// caller's formGroup, so the caller sees the value that was stored.
				if (string.IsNullOrEmpty(formGroup.Order))
				{
					formGroup.Order = com.miletra.util.OrderGenerator.NewStringOrder();
				}
				p_order = dao.CreateParameter("fmgp_order", DbType.String, formGroup.Order);
			}
			IDaParameter p_TaskId = dao.CreateParameter("FMGP_TaskId", DbType.Int32, formGroup.TaskId);
			IDaParameter p_ServerCode = dao.CreateParameter("SERVERCODE", DbType.String, formGroup.ServerCode);
			IDaParameter p_UpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, formGroup.UpdateTime);
			IDaParameter p_fetchCondition = dao.CreateParameter("fmgp_fetchcondition", DbType.String, formGroup.FetchCondition);

			IDaParameter[] paras;
			if (includeId && includeOrder)
			{
				paras = new IDaParameter[] { p_id, p_title, p_parentId, p_desc, p_order, p_TaskId, p_ServerCode, p_UpdateTime, p_fetchCondition };
			}
			else if (includeId)
			{
				paras = new IDaParameter[] { p_id, p_title, p_parentId, p_desc, p_TaskId, p_ServerCode, p_UpdateTime, p_fetchCondition };
			}
			else if (includeOrder)
			{
				paras = new IDaParameter[] { p_title, p_parentId, p_desc, p_order, p_TaskId, p_ServerCode, p_UpdateTime, p_fetchCondition };
			}
			else
			{
				paras = new IDaParameter[] { p_title, p_parentId, p_desc, p_TaskId, p_ServerCode, p_UpdateTime, p_fetchCondition };
			}

			return paras;
		}

		/// <summary>
		/// Ordinals 0–8 follow the column order of GetSqlStrOfInsert(false, true, ...). A NULL
		/// column leaves its property unchanged. Numeric columns are read as decimal and then
		/// converted to int.
		/// </summary>
		public static void DataReader2Field(IDataReader dataReader, ref FormGroup formGroup)
		{
			if (!dataReader.IsDBNull(0))
			{
				formGroup.ID = Convert.ToInt32(dataReader.GetDecimal(0));
			}
			if (!dataReader.IsDBNull(1))
			{
				formGroup.Title = dataReader.GetString(1);
			}
			if (!dataReader.IsDBNull(2))
			{
				formGroup.ParentID = Convert.ToInt32(dataReader.GetDecimal(2));
			}
			if (!dataReader.IsDBNull(3))
			{
				formGroup.Description = dataReader.GetString(3);
			}
			if (!dataReader.IsDBNull(4))
			{
				formGroup.Order = dataReader.GetString(4);
			}
			if (!dataReader.IsDBNull(5))
			{
				formGroup.TaskId = Convert.ToInt32(dataReader.GetDecimal(5));
			}
			if (!dataReader.IsDBNull(6))
			{
				formGroup.ServerCode = dataReader.GetString(6);
			}
			if (!dataReader.IsDBNull(7))
			{
				formGroup.UpdateTime = dataReader.GetDateTime(7);
			}
			if (!dataReader.IsDBNull(8))
			{
				formGroup.FetchCondition = dataReader.GetString(8);
			}
		}
	}
}
