/*
 * Builds SQL text by string concatenation and runs it through an IDao to add, delete and read rows
 * that pair a TCID with DWZDM codes in SYS_TASKIDCONFIG_DW. String values pass through EscapeSql
 * before they go inside quoted literals. The column-name constants serve both as SQL column names
 * and as the keys used to read result rows. Lookups by a DWZDM list first split the quoted codes
 * into length-limited chunks with GetValueOfInForLongString, then OR together one IN clause per
 * chunk. CreateTableSYS_TASKIDCONFIG_DW creates the table through DboManager when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;

using CaltaFen.Library.DAO;
using System.Data.Common;

namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
	/// <summary>
	/// 数据访问类
	/// 模	块：SYS_TASKIDCONFIG_DW
	/// </summary>
	public class dalSYS_TASKIDCONFIG_DW
	{
   
		#region 常量

         public  const string ConstTableName = "SYS_TASKIDCONFIG_DW";
        public  const string TCID = "TCID";
        public  const string DWZDM = "DWZDM";

		#endregion
        /// <summary>
        /// Taken from the current application context at construction and used by every query
        /// method except the Delete overload that receives its own IDao.
        /// </summary>
        private CaltaFen.Nep.DA.IDao dao;

        /// <summary>
        /// 构造函数
        /// </summary>
        public dalSYS_TASKIDCONFIG_DW()
		{
             dao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
		/// becomes O''Neil; null stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region  ADD UPDATE DELETE

		/// <summary>
		/// 添加数据库记录到数据库
		/// </summary>
		internal void Add(SYS_TASKIDCONFIG_DWinfo model)
		{
			StringBuilder strSql=new StringBuilder();
            StringBuilder _func=new StringBuilder();
            StringBuilder _value = new StringBuilder();
             // Only non-null properties become columns, so a null property is left out of the
             // insert rather than written as NULL.
             if(model.TCID!=null)
            {
               _func.Append(dalSYS_TASKIDCONFIG_DW.TCID);
               _func.Append(",");
                _value.Append("'"+EscapeSql(model.TCID)+"'");
                 _value.Append(",");
             }
             if(model.DWZDM!=null)
            {
               _func.Append(dalSYS_TASKIDCONFIG_DW.DWZDM);
               _func.Append(",");
                _value.Append("'"+EscapeSql(model.DWZDM)+"'");
                 _value.Append(",");
             }
            strSql.Append(" insert into ");
            strSql.Append(dalSYS_TASKIDCONFIG_DW.ConstTableName);
                 strSql.Append("(");
                 // Remove drops the trailing comma; at least one of TCID and DWZDM must be
                 // non-null, otherwise Length - 1 is -1 and Remove throws
                 // ArgumentOutOfRangeException. Example: TCID "a'b" and DWZDM "D1" give insert
                 // into SYS_TASKIDCONFIG_DW(TCID,DWZDM) values ('a''b','D1').
                 strSql.Append(_func.ToString().Remove(_func.Length - 1));
                 strSql.Append(")");
                 strSql.Append(" values ");
                 strSql.Append("(");
                 strSql.Append(_value.ToString().Remove(_value.Length - 1));
                 strSql.Append(")");
				this.dao.ExecuteNonQuery(strSql.ToString());

		}

			/// <summary>
		/// 删除一条数据
		/// </summary>
		internal void  Delete(string TCID)
		{
			StringBuilder strSql=new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(dalSYS_TASKIDCONFIG_DW.ConstTableName);
            strSql.Append(" where "); 
           strSql.Append("   TCID='"+EscapeSql(TCID)+"'");
		    this.dao.ExecuteNonQuery(strSql.ToString());		
		}
			/// <summary>
		/// 删除一条数据
		/// </summary>
		internal void  Delete(string TCID, IDao Dao)
		{
			StringBuilder strSql=new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(dalSYS_TASKIDCONFIG_DW.ConstTableName);
            strSql.Append(" where "); 
           strSql.Append("   TCID='"+EscapeSql(TCID)+"'");
		    Dao.ExecuteNonQuery(strSql.ToString());		
		}

		internal List<SYS_TASKIDCONFIG_DWinfo> GetModelByTaskID(string taskid)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select  ");
			strSql.Append(" * ");
			strSql.Append(" from SYS_TASKIDCONFIG_DW");
         // The task id goes through Convert.ToInt64 before it is concatenated, so a non-numeric
         // taskid throws FormatException and a null one becomes 0; the subquery collects every
         // TCID configured for that task.
         strSql.Append(" where TCID in (select TCID from SYS_TASKCONFIG where taskid="+Convert.ToInt64(taskid).ToString()+")");

			List<SYS_TASKIDCONFIG_DWinfo> retList = new List<SYS_TASKIDCONFIG_DWinfo>();
			using (IDataReader _reader = dao.ExecuteReader(strSql.ToString()))
			{
				while (_reader.Read())
				{
					SYS_TASKIDCONFIG_DWinfo result = new SYS_TASKIDCONFIG_DWinfo();
					// Convert.ToString turns a DBNull column into an empty string rather than
					// null.
					result.TCID = Convert.ToString(_reader[dalSYS_TASKIDCONFIG_DW.TCID]);
					result.DWZDM = Convert.ToString(_reader[dalSYS_TASKIDCONFIG_DW.DWZDM]);
					retList.Add(result);
				}
			}
			return retList;
		}

		/// <summary>
		/// MS SQL Server In参数超过2100个时抛出错误
		/// 将传入的集合按一定长度分组并转换成字符串，以便下一步In使用
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		internal List<string> GetValueOfInForLongString(List<string> list)
		{
			// The limit counts characters of the joined text, not items; each returned chunk stays
			// under 1000 characters.
			int maxLength = 1000;
			List<string> retList = new List<string>();
			StringBuilder sb = new StringBuilder();
			for (int i = 0;i < list.Count;i++)
			{
				// Tests the length the chunk would have after appending this item and a comma;
				// that equals the real length after appending comma plus item, so a chunk never
				// reaches maxLength.
				if ((sb + list[i] + ",").Length >= maxLength)
				{
					// If the very first item is already 999 characters or longer, sb is still
					// empty here and an empty chunk is added before it.
					retList.Add(sb.ToString());
					sb = new StringBuilder();
					sb.Append(list[i]);
					// When the item that overflowed is the last one, both the flushed chunk and
					// the new one-item chunk are returned. An empty list returns an empty list.
					if (i == list.Count - 1)
					{
						retList.Add(sb.ToString());
					}
				}
				else
				{
					if (i != 0)
					{
						sb.Append(",");
					}
					sb.Append(list[i]);
					if (i == list.Count - 1)
					{
						retList.Add(sb.ToString());
					}
				}
			}
			return retList;
		}

		internal Dictionary<string, string> CheckDwByTaskConfig(List<string> dwList, string taskConfigId)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select dwzdm,SYS_TASKCONFIG.configtitle from ");
			sb.Append(ConstTableName);
			sb.Append(" inner join SYS_TASKCONFIG on SYS_TASKIDCONFIG_DW.tcid = SYS_TASKCONFIG.tcid ");
			// Each code is quoted and escaped before chunking, so the quotes count toward the
			// 1000-character limit. Three codes A, B, C give dwzdm in ('A','B','C'). dwList must
			// not be empty, or the parentheses after 'and' enclose nothing.
			sb.Append(" where SYS_TASKIDCONFIG_DW.tcid='" + EscapeSql(taskConfigId) + "' and (" + string.Join(" or ", GetValueOfInForLongString(dwList.Select(c => "'" + EscapeSql(c) + "'").ToList()).Select(a => "dwzdm in  (" + a + ")").ToArray()) + ")");
			Dictionary<string, string> retList = new Dictionary<string, string>();
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					// Dictionary.Add throws ArgumentException if the same dwzdm comes back in two
					// rows.
					retList.Add(Convert.ToString(reader[DWZDM]), Convert.ToString(reader["configtitle"]));
				}
			}
			return retList;
		}


		/// <summary>
		///按照开始结束时间查 taskid传入
		/// </summary>
		internal Dictionary<string, string> GetDwByPeriodAndTaskID(string StartPeriod, string EndPeriod, List<string> dwList, int taskId, string PeriodtableName)
		{
			StringBuilder sb = new StringBuilder();

			#region 重构sql
			sb.Append(" select dwzdm,SYS_TASKCONFIG.configtitle from ").Append(dalSYS_TASKIDCONFIG_DW.ConstTableName);
			sb.Append(" inner join SYS_TASKCONFIG on SYS_TASKIDCONFIG_DW.tcid = SYS_TASKCONFIG.tcid ");
			// Same empty-list behaviour as CheckDwByTaskConfig.
			sb.Append(" where TaskId=" + taskId + " and (" + string.Join(" or ", GetValueOfInForLongString(dwList.Select(c => "'" + EscapeSql(c) + "'").ToList()).Select(a => "dwzdm in  (" + a + ")").ToArray()) + ")");

			if (!string.IsNullOrEmpty(EndPeriod))
			{
				// Keeps config rows whose range starts no later than EndPeriod; a null StartPeriod
				// counts as open.
				sb.AppendFormat(" and  (StartPeriod is null or  StartPeriod<='{0}')", EscapeSql(EndPeriod));
			}
			if (!string.IsNullOrEmpty(StartPeriod))
			{
				// Together with the previous filter, this keeps rows whose range overlaps the
				// requested one, with null ends treated as unbounded. Periods are compared as
				// strings, so they must sort lexically.
				sb.AppendFormat(" and  (EndPeriod is null or  EndPeriod>='{0}')", EscapeSql(StartPeriod));
			}
			#endregion
			Dictionary<string, string> retList = new Dictionary<string, string>();
			DataTable table = dao.ExecuteDataSet(sb.ToString()).Tables[0];
			foreach (DataRow reader in table.Rows)
			{
				// Uses the indexer rather than Add, so when one dwzdm matches several
				// configurations the last row read sets its title.
				retList[Convert.ToString(reader[DWZDM])] = Convert.ToString(reader["configtitle"]);
			}
			return retList;
		}

		/// <summary>
		/// 按任务设置编码查询维度配置
		/// </summary>
		/// 
		internal List<SYS_TASKIDCONFIG_DWinfo> GetModelByTCID(string TCID)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select  ");
			strSql.Append(" * ");
			strSql.Append(" from SYS_TASKIDCONFIG_DW");
			strSql.Append(" where TCID='" + EscapeSql(TCID) + "'");

			List<SYS_TASKIDCONFIG_DWinfo> retList = new List<SYS_TASKIDCONFIG_DWinfo>();
			using (IDataReader _reader = dao.ExecuteReader(strSql.ToString()))
			{
				while (_reader.Read())
				{
					SYS_TASKIDCONFIG_DWinfo result = new SYS_TASKIDCONFIG_DWinfo();
					result.TCID = Convert.ToString(_reader[dalSYS_TASKIDCONFIG_DW.TCID]);
					result.DWZDM = Convert.ToString(_reader[dalSYS_TASKIDCONFIG_DW.DWZDM]);
					retList.Add(result);
				}
			}
			return retList;
		}

		/// <summary>
		/// 创建SYS_TASKIDCONFIG_DW表
		/// </summary>
		/// <returns></returns>
		internal bool CreateTableSYS_TASKIDCONFIG_DW()
		{
			// An existing table counts as success, so calling this more than once does no harm.
			if (DboManager.TableExsist(dalSYS_TASKIDCONFIG_DW.ConstTableName))
			{
				return true;
			}
			else
			{
				Dictionary<string, FieldItem> fieldItems = new Dictionary<string, FieldItem>();
				FieldItem item = new FieldItem();
				item = new FieldItem();
				// Both columns are non-null strings: TCID is 36 characters wide and DWZDM is 40.
				item.ColumnDbName = dalSYS_TASKIDCONFIG_DW.TCID;
				item.ColumnName = "";
				item.DbDataType = DataType.String;
				item.ColumnSize = 36;
				item.NumericPrecision = 0;
				item.NumericScale = 0;
				item.AllowDBNull = false;
				item.IsKey = false;
				item.IsUnique = false;
				item.IsKey = false;
				fieldItems.Add(item.ColumnDbName, item);
				item = new FieldItem();
				item.ColumnDbName = dalSYS_TASKIDCONFIG_DW.DWZDM;
				item.ColumnName = "";
				item.DbDataType = DataType.String;
				item.ColumnSize = 40;
				item.NumericPrecision = 0;
				item.NumericScale = 0;
				item.AllowDBNull = false;
				item.IsKey = false;
				item.IsUnique = false;
				item.IsKey = false;
				fieldItems.Add(item.ColumnDbName, item);

				try
				{
					DboManager.CreateTable(dalSYS_TASKIDCONFIG_DW.ConstTableName, fieldItems);

					TableDescribe tb = new TableDescribe();
					tb.Name = ConstTableName;

					List<string> columns = new List<string>();
					foreach (var item1 in fieldItems)
					{
						// No field sets IsKey, so columns stays empty and the primary-key
						// constraint below is skipped.
						if (item1.Value.IsKey)
						{
							columns.Add(item1.Value.ColumnDbName);
						}
					}
					string columns1 = string.Join(", ", columns.ToArray());
					if (!string.IsNullOrEmpty(columns1))
					{
						DboManager.AddConstraint("PK_SYS_TASKIDCONFIG_DW", ConstraintType.PrimaryKey, tb, columns1);
					}
					return true;
				}
				catch (Exception)
				{
					// Any failure while creating the table or adding the constraint gives false
					// instead of an exception.
					return false;
				}
			}
		}

		#endregion  ADD UPDATE DELETE
	}
}
