/*
 * Runs consistency checks over parameter-definition tables: each public method builds one SQL
 * statement as text, runs it through the current context's Dao, and maps every returned row into a
 * definition object or an id pair. Most queries find orphans, rows whose parent id (region, form,
 * table, group, task, scheme or referenced field) matches no row in the parent table. A few others
 * find duplicates, mismatched names or links that point at the wrong entity view. Physical table
 * names come from ParamTableProvider and depend on the ParamType given to the constructor. The Dao
 * is fetched from AppUtils.CurrentContext at each call, so no connection state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// Check参数校验方法查询类
	/// </summary>
	public class CheckRegulationUseSQLDAO : ICheckRegulationUseSQL  
	{
		/// <summary>
		/// Set only by the constructor. Every table-name getter passes it to
		/// ParamTableProvider.GetTableName, so one instance always queries the same family of
		/// physical tables.
		/// </summary>
		private ParamType _ParamType;
		/// <summary>
		/// Context实例
		/// </summary>
		private IContext Context
		{
			// Reads AppUtils.CurrentContext on every access, so each query uses the Dao of
			// whichever context is current when it runs, not when the object was built.
			get
			{
				return AppUtils.CurrentContext;
			}
		}
		/// <summary>
		/// 获取数据表定义表名
		/// </summary>
		/// <returns>数据表定义表名</returns>
		private string GetTableDefineTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.TableDefine, _ParamType);
		}
		/// <summary>
		/// 获取字段分组表名
		/// </summary>
		/// <returns>字段分组表名</returns>
		private string GetFieldGroupTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.FieldGroup, _ParamType);
		}
		/// <summary>
		/// 获取窗体定义表名
		/// </summary>
		/// <returns>窗体定义表名</returns>
		private string GetFormDefineTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.FormDefine, _ParamType);
		}
		/// <summary>
		/// 获取环境定义表名
		/// </summary>
		/// <returns>获取环境定义表名</returns>
		private string GetTaskDefineTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.TaskDefine, _ParamType);
		}
		/// <summary>
		/// 获取字段定义表名
		/// </summary>
		/// <returns>字段定义表名</returns>
		private string GetFieldDefineTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.FieldDefine, _ParamType);
		}
		/// <summary>
		/// 获取实体视图定义表名
		/// </summary>
		/// <returns>实体视图定义表名</returns>
		private string GetEntityViewTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.EntityView, _ParamType);
		}
		/// <summary>
		/// 获取数据区域定义表名
		/// </summary>
		/// <returns>数据区域定义表名</returns>
		private string GetDataRegionTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.DataRegion, _ParamType);
		}
		/// <summary>
		/// 获取数据连接定义表名
		/// </summary>
		/// <returns>数据连接定义表名</returns>
		private string GetDataLinkTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.DataLink, _ParamType);
		}
		/// <summary>
		/// 获取公式方案定义表名
		/// </summary>
		/// <returns>公式方案定义表名</returns>
		private string GetFormulaSchemeTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.FormulaScheme, _ParamType);
		}
		/// <summary>
		/// 获取公式定义表名
		/// </summary>
		/// <returns>公式定义表名</returns>
		private string GetFormulasTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.Formula, _ParamType);
		}
		/// <summary>
		/// Table name for print templates, used by both Pt_ queries.
		/// </summary>
		private string GetPrintTempletTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.PrintTemplet, _ParamType);
		}
		/// <summary>
		/// Table name for print template groups, the parent table that
		/// Pt_GetPrintTempletOwnSchemeNotExists checks against.
		/// </summary>
		private string GetPrintTempletGroupTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.PrintTempletGroup, _ParamType);
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="paramType">参数类型</param>
		public CheckRegulationUseSQLDAO(ParamType paramType)
		{
			this._ParamType = paramType;
		}
		#region ICheckRegulationUseSQL 成员
		/// <summary>
		/// 查询数据连接定义所属数据区域定义不存在的数据谅解闭定义集合
		/// </summary>
		/// <returns>数据谅解闭定义集合</returns>
		public IList<DataLinkDefine> Dl_GetDataLinkOwnerRegionNotExists()
		{
			List<DataLinkDefine> list = new List<DataLinkDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(GetDataLinkTableName());
			// Under SQL NOT IN rules, a link whose dl_dataregionid is NULL is not returned,
			// because the comparison is unknown rather than true.
			sb.AppendFormat(" where " + " dl_dataregionid not in" + "(select dr.dr_id from {0} dr)", this.GetDataRegionTableName());

			IDao dao = this.Context.Dao;
			// The using block disposes the reader even if mapping a row throws. Each row is read
			// into a fresh DataLinkDefine so the list entries stay distinct.
			using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					DataLinkDefine dataLinkDefine = new DataLinkDefine();
					DataLinkDaoHelper.DataReader2Field(reader, ref dataLinkDefine);
					list.Add(dataLinkDefine);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询数据区域定义所属窗体定义不存在的数据区域定义集合
		/// </summary>
		/// <returns>数据区域定义集合</returns>
		public IList<DataRegionDefine> Dr_GetRegionOwnerFormNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetDataRegionTableName());
			sb.Append(" where ");
			sb.Append(" dr_formid not in ");
			// A region is reported when its dr_formid matches no fm_id. Regions with dr_formid 0
			// are reported too unless a form with id 0 exists, because no zero exclusion is
			// applied here.
			sb.AppendFormat("(" + " select fm.fm_id from {0} fm " + ")", this.GetFormDefineTableName());
			IDao dao = this.Context.Dao;
			List<DataRegionDefine> list = new List<DataRegionDefine>();
			using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					DataRegionDefine item = new DataRegionDefine();
					DataRegionDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询实体视图定义所属表定义不存在的实体视图定义集合
		/// </summary>
		/// <returns>实体视图定义集合</returns>
		public IList<EntityViewDefine> Ev_GetEntityViewOwnTableNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetEntityViewTableName());
			sb.Append(" where ").Append(" ev_tableid not in ");
			// Entity views are compared by ev_tableid against every td_id. The result list is
			// filled by DataReader2EntityView rather than DataReader2Field.
			sb.AppendFormat("(select td.td_id from {0} td)", GetTableDefineTableName());
			IDao dao = this.Context.Dao;
			List<EntityViewDefine> list = new List<EntityViewDefine>();
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					EntityViewDefine item = new EntityViewDefine();
					EntityViewDaoHelper.DataReader2EntityView(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询字段定义所属表定义和表定义字段所属表不一致的字段定义集合
		/// </summary>
		/// <returns>字段定义集合</returns>
		public IList<FieldDefine> Fc_GetFieldOwnerTableIDNotEqualTableName()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(GetFieldDefineTableName());
			// Inner join on the owning table id. Fields whose owner table is missing drop out
			// here; Fc_GetFieldOwnerTableNotExists reports those instead.
			sb.Append(" inner join ");
			sb.Append(GetTableDefineTableName());
			sb.Append(" on ").Append(" fd_own_tableid=td_id  ").Append(" where ");
			// The column names are left unqualified. They resolve because the field table uses the
			// fd_ prefix and the table-definition table uses td_. Example: a field with
			// fd_table_name 'A' owned by a table whose td_table_name is 'B' is returned.
			sb.Append("  fd_table_name!=  td_table_name ");

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				List<FieldDefine> list = new List<FieldDefine>();
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				// Returning inside the using block still disposes the reader after the list is
				// complete.
				return list;
			}
		}
		/// <summary>
		/// 查询字段定义所属表定义不存在的字段定义集合
		/// </summary>
		/// <returns>字段定义集合</returns>
		public IList<FieldDefine> Fc_GetFieldOwnerTableNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetFieldDefineTableName());
			// An owner id of 0 is excluded, so fields with no owning table are never reported.
			// Only non-zero ids that match no td_id are returned.
			sb.AppendFormat(" where  fd_own_tableid != 0 and "
			   + " fd_own_tableid not in (select td.td_id from {0} td)", GetTableDefineTableName());

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				List<FieldDefine> list = new List<FieldDefine>();
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				return list;
			}
		}
		/// <summary>
		/// 查询字段定义被指向的字段定义不存在的字段定义集合
		/// </summary>
		/// <returns>字段定义集合</returns>
		public IList<FieldDefine> Fc_GetFieldRefFieldNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(GetFieldDefineTableName());
			// A self-check on the field table: the alias fdi lets the subquery read the same
			// table. Fields with fd_ref_field 0 are skipped, so only dangling non-zero references
			// are reported.
			sb.AppendFormat(" where " + " fd_ref_field!=0" + " and " + " fd_ref_field not in " + "(select fdi.fd_id from {0} fdi )", this.GetFieldDefineTableName());

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				List<FieldDefine> list = new List<FieldDefine>();
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				return list;
			}
		}
		/// <summary>
		/// 查询窗体定义字段窗体存在错误的窗体定义集合
		/// </summary>
		/// <returns>窗体定义集合</returns>
		public IList<FormDefine> Fm_GetFormAppearanceError()
		{
			IList<FormDefine> list = new List<FormDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			// This overload takes a fourth false argument. The same column list is used by
			// Fm_GetFormOwnerTaskNotExists.
			sb.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sb.Append(" from ");
			sb.Append(GetFormDefineTableName());
			// The parentheses matter because AND binds tighter than OR. Without them, every type-1
			// form would match even when its binary data is present. As written, only forms of
			// type 0 or 1 that have a null fm_binarydata are returned.
			sb.Append(" where " + "" + "  fm_binarydata is null and " + "" + "(" + "  fm_formtype=0 or "
				+ "  fm_formtype=1" + ") ");
			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					FormDefine item = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询窗体定义所属环境定义不存在的窗体定义集合
		/// </summary>
		/// <returns>窗体定义集合</returns>
		public IList<FormDefine> Fm_GetFormOwnerTaskNotExists()
		{
			IList<FormDefine> list = new List<FormDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sb.Append(" from ");
			sb.Append(GetFormDefineTableName());
			// The task table name is concatenated directly rather than formatted. A task id of 0
			// means no task, so those forms are skipped.
			sb.Append(" where " + "" + " fm_taskid!=0 and" +

				"" +

					 "  fm_taskid not in (select tsk.tsk_id from " + this.GetTaskDefineTableName() + " tsk)" +

					  " ");
			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					FormDefine item = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询表定义表代码不唯一的表定义集合
		/// </summary>
		/// <returns>表定义集合</returns>
		public IList<TableDefine> Tc_GetTableCodeNotUnique()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(GetTableDefineTableName());
			// Every row in a duplicate group is returned. Two tables sharing code 'A' both appear,
			// so a code used n times gives n rows.
			sb.Append(" where ").Append(" td_code in ");
			// count(td.td_code) does not count NULLs, so rows with a null code form a group with
			// count 0 and are never reported as duplicates.
			sb.AppendFormat(" (select td.td_code from {0} td group by td.td_code having count(td.td_code)>1 ) ", GetTableDefineTableName());
			IDao dao = this.Context.Dao;
			List<TableDefine> list = new List<TableDefine>();
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					TableDefine item = new TableDefine();
					TableDefineDaoHelper.DataReader2TableDefine(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询表定义所属字段分组定义不存在的表定义集合
		/// </summary>
		/// <returns>表定义集合</returns>
		public IList<TableDefine> Tc_GetTableOwnerGroupNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(GetTableDefineTableName());
			sb.Append(" where ");
			// A group id of 0 is treated as no group and excluded. Only non-zero ids missing from
			// the field-group table count as orphans.
			sb.Append(" td_own_grpid!=0 ").Append(" and ");
			sb.AppendFormat(" td_own_grpid not in (select fg.fg_id  from {0} fg )", GetFieldGroupTableName());
			IDao dao = this.Context.Dao;
			List<TableDefine> list = new List<TableDefine>();
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					TableDefine item = new TableDefine();
					TableDefineDaoHelper.DataReader2TableDefine(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// 查询连接字段为字段定义,且连通实体视图不为空的数据连接集合
		/// </summary>
		/// <returns>数据连接定义集合</returns>
		public IList<DataLinkDefine> Dl_GetLinkFieldZeroSelectedViewNotZero()
		{
			List<DataLinkDefine> list = new List<DataLinkDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			// The four-argument column list and the three-argument DataReader2Field below both use
			// the same trailing false, as QueryDataLinkByIds does.
			sb.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sb.Append(" from ");
			sb.Append(this.GetDataLinkTableName()).Append(" dl ");

			sb.Append(" inner join ").Append(GetFieldDefineTableName()).Append(" fd ");

			// The join compares a numeric field id with the text link expression, so the id must
			// be rendered as text first. SQL Server uses concat and Oracle uses to_char. Example:
			// fd_id 1234 becomes '1234' and matches a link whose dl_linkexpression is '1234'.
			switch(this.Context.Dao.DatabaseType)
			{
				case CaltaFen.Nep.DA.DatabaseType.SqlServer :
					sb.Append(" on ").Append(" concat(fd.fd_id) = dl.dl_linkexpression ");
					break;
		
				case CaltaFen.Nep.DA.DatabaseType.Oracle :
					sb.Append(" on ")
						.Append(" to_char(fd.fd_id) = dl.dl_linkexpression ");
					break;
				default :
					// Any other database type throws before a query is run, so callers on
					// unsupported databases get NotSupportedException rather than an empty list.
					throw new NotSupportedException("未支持的数据库类型" + this.Context.Dao.DatabaseType.ToString());
							
			}

			// These two conditions are part of the ON clause of an inner join, so they filter
			// exactly as a WHERE would. The result is links bound to a field with no reference and
			// with a selector view set.
			sb.Append(" and ").Append(" fd.fd_ref_field = 0 ");
			sb.Append(" and ").Append(" dl.dl_selectorviewid != 0 ");

			IDao dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					DataLinkDefine item = new DataLinkDefine();
					DataLinkDaoHelper.DataReader2Field(reader, ref item, false);
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns a map from data-link id to the id of the default entity view (ev_isdef = 1) of
		/// the table that owns the field referenced by the link's field. Only links whose current
		/// view table differs from that table are included. Two queries feed the same dictionary:
		/// one for links with a selector view, one for links with none.
		/// </summary>
		public IDictionary<int, int> Dl_GetLinkIDLinkEntityNotEqualSelectedViewOwnerEntity()
		{
			//类字段ID -- 所属实体视图ID
			IDictionary<int, int> dict = new Dictionary<int, int>();

			//表间连接
			StringBuilder sb = new StringBuilder();
			// The innermost fdTable pairs each field fd.fd_id with the owning table of the field
			// it references (rfd). The fields themselves come from the inner join on fd_ref_field.
			sb.Append(" select ");
			sb.Append(" tep.dl_id, evo.ev_id ");

			sb.Append(" from ").Append(this.GetEntityViewTableName()).Append(" evo ");

			sb.Append(",");

			sb.Append("(");

			sb.Append(" select dl_id,fdTable.Fd_Own_Tableid ");
			sb.Append(" from ");
			sb.Append("(");

			sb.Append(" select rfd.fd_own_tableid, fd.fd_id from ");
			sb.AppendFormat(" {0} rfd", this.GetFieldDefineTableName());
			sb.AppendFormat("  inner join {0} fd on rfd.fd_id = fd.fd_ref_field ", this.GetFieldDefineTableName());
			sb.Append(")").Append(" fdTable");
			sb.Append(" ,");

			// lkTable gives, for each link with a selector view, the table behind that view. The
			// inner join drops links whose view does not exist.
			sb.Append(" (select ev.ev_tableid, lv.dl_linkexpression, lv.dl_id ");

			sb.AppendFormat(" from {0} ev", this.GetEntityViewTableName());

			sb.Append(" inner join ");

			sb.AppendFormat(" ( select dl.dl_linkexpression, dl.dl_selectorviewid,dl.dl_id from {0} dl ) ", this.GetDataLinkTableName());

			sb.Append(" lv on lv.dl_selectorviewid = ev.ev_id");

			sb.Append(" ) lkTable ");
			sb.Append(" where ");

			switch (this.Context.Dao.DatabaseType)
			{
				case CaltaFen.Nep.DA.DatabaseType.SqlServer:
					sb.Append(" concat( fdTable.Fd_Id) = lkTable.dl_linkexpression ");
					break;

				case CaltaFen.Nep.DA.DatabaseType.Oracle:
					sb.Append(" to_char( fdTable.Fd_Id) = lkTable.dl_linkexpression ");
					break;
				default:
					throw new NotSupportedException("未支持的数据库类型" + this.Context.Dao.DatabaseType.ToString());

			}


			// Worked example: link 7 has expression '42', field 42 references field 10 in table 3,
			// and link 7's view 5 sits on table 8. Since 3 differs from 8, tep holds (7, 3). If
			// table 3's default view is 11, the pair (7, 11) is produced.
			sb.Append("  and fdTable.Fd_Own_Tableid != lkTable.ev_tableid ");
			sb.Append(")").Append(" tep ");
			sb.Append(" where ").Append(" evo.ev_tableid = tep.Fd_Own_Tableid ");
			// Only default views are matched. A table with no default view yields no row. A table
			// with several default views yields several rows for the same link.
			sb.Append(" and ").Append(" evo.ev_isdef = 1 ");

			//表间总账连接
			StringBuilder sbTotal = new StringBuilder();
			sbTotal.Append(" select ");
			sbTotal.Append(" tep.dl_id, evo.ev_id ");
			sbTotal.Append(" from ").Append(this.GetEntityViewTableName()).Append(" evo ");
			sbTotal.Append(",");
			sbTotal.Append("(");
			sbTotal.Append(" select dl_id,fdTable.Fd_Own_Tableid ");
			sbTotal.Append(" from ");
			sbTotal.Append("(");
			sbTotal.Append(" select rfd.fd_own_tableid, fd.fd_id from ");
			sbTotal.AppendFormat(" {0} rfd", this.GetFieldDefineTableName());
			sbTotal.AppendFormat("  inner join {0} fd on rfd.fd_id = fd.fd_ref_field ", this.GetFieldDefineTableName());
			sbTotal.Append(")").Append(" fdTable");
			sbTotal.Append(" ,");
			sbTotal.Append("(");
			// Links with no selector view get a constant ev_tableid of -1. The inequality check
			// below is therefore true whenever the referenced field's table id is not -1, and each
			// such link is mapped to its default view.
			sbTotal.AppendFormat(" select -1 as ev_tableid, dl.dl_linkexpression, dl.dl_selectorviewid,dl.dl_id from {0} dl ", this.GetDataLinkTableName());
			sbTotal.Append(" where ").Append(" dl.dl_selectorviewid = 0 ");
			sbTotal.Append(" ) lkTable ");
			sbTotal.Append(" where ");

			switch (this.Context.Dao.DatabaseType)
			{
				case CaltaFen.Nep.DA.DatabaseType.SqlServer:
					sbTotal.Append(" concat( fdTable.Fd_Id) = lkTable.dl_linkexpression ");
					break;

				case CaltaFen.Nep.DA.DatabaseType.Oracle:
					sbTotal.Append(" to_char( fdTable.Fd_Id) = lkTable.dl_linkexpression ");
					break;
				default:
					throw new NotSupportedException("未支持的数据库类型" + this.Context.Dao.DatabaseType.ToString());

			}
			sbTotal.Append("  and fdTable.Fd_Own_Tableid != lkTable.ev_tableid ");
			sbTotal.Append(")").Append(" tep ");
			sbTotal.Append(" where ").Append(" evo.ev_tableid = tep.Fd_Own_Tableid ");
			sbTotal.Append(" and ").Append(" evo.ev_isdef = 1 ");


			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					// Both columns are read as decimal and converted to int. Convert.ToInt32
					// rounds any fraction and throws OverflowException outside the int range.
					int fieldID = Convert.ToInt32(reader.GetDecimal(0));//数据连接所控制的字段ID
					int wantedEntityID = Convert.ToInt32(reader.GetDecimal(1));//应该所属的实体视图ID
					// Dictionary.Add throws ArgumentException on a repeated key. A link id that
					// appears twice within or across the two queries (for example, a table with
					// two default views) makes the whole call fail.
					dict.Add(fieldID, wantedEntityID);
				}
			}

			// The second reader is opened only after the first one is disposed, so the two
			// statements never run on the Dao at the same time.
			using (IDataReader reader = dao.ExecuteReader(sbTotal.ToString()))
			{
				while (reader.Read())
				{
					int fieldID = Convert.ToInt32(reader.GetDecimal(0));//数据连接所控制的字段ID
					int wantedEntityID = Convert.ToInt32(reader.GetDecimal(1));//应该所属的实体视图ID
					dict.Add(fieldID, wantedEntityID);
				}
			}
			return dict;
		}

		public IList<DataLinkDefine> QueryDataLinkByIds(IList<int> linkIds)
		{
			List<DataLinkDefine> list = new List<DataLinkDefine>();

			// An empty id list returns at once. Otherwise the statement would end in an empty "in
			// ()", which SQL does not accept.
			if(linkIds.Count == 0)
			{
				return list;
			}

			//转化字符串
			string[] strs = new string[linkIds.Count];
			// Ids are written with int.ToString and joined by commas. For example, [3, 5] gives
			// "dl_id in (3,5)". A null list throws at the Count check above.
			for(int i = 0 ; i < linkIds.Count ; i++)
			{
				strs[i] = linkIds[i].ToString();
			}

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sb.Append(" from ");
			sb.Append(GetDataLinkTableName());
			sb.Append(" where ");

			sb.Append(" dl_id ").Append(" in ")
				.Append("(").Append(string.Join(",", strs)).Append(")");

			IDao dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					DataLinkDefine item = new DataLinkDefine();
					DataLinkDaoHelper.DataReader2Field(reader, ref item, false);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询连接字段为非0(表间连接无意义)的连接定义
		/// </summary>
		public IList<FieldDefine> GetFieldsRefNotZero()
		{
			// Lists fields that carry a cross-table reference. GetFieldsUsedAsRefField lists the
			// fields on the other end of those references.
			List<FieldDefine> list = new List<FieldDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetFieldDefineTableName()).Append(" fd ");
			sb.Append(" where ");
			sb.Append(" fd.fd_ref_field!=0 ");

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				return list;
			}


		}
		/// <summary>
		/// 查询被应用为表间连接的另一个字段的字段定义
		/// </summary>
		public IList<FieldDefine> GetFieldsUsedAsRefField()
		{
			List<FieldDefine> list = new List<FieldDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetFieldDefineTableName()).Append(" fdo ");
			sb.Append(" where ");
			sb.Append(" fdo.fd_id ").Append(" in ")
				.Append("(");

			// IN does not repeat rows, so a field referenced by many others still appears once.
			sb.AppendFormat("select fd.fd_ref_field from {0} fd where fd.fd_ref_field != 0", this.GetFieldDefineTableName());
			sb.Append(")");

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				return list;
			}
		}
		/// <summary>
		/// 获取字段定义
		/// </summary>
		/// <param name="IDs">字段id</param>
		public IList<FieldDefine> GetFieldsByIDs(IList<string> IDs)
		{
			List<FieldDefine> list = new List<FieldDefine>();

			// An empty input, or one where no entry parses as a long, returns an empty list
			// without querying.
			if(IDs.Count == 0)
			{
				return list;
			}

			List<string> safeIDs = new List<string>();
			foreach (string id in IDs)
			{
				long value;
				// Entries that do not parse as a long are silently dropped. Kept values are
				// re-rendered from the parsed number, so " 007" becomes "7".
				if (long.TryParse(id, out value))
				{
					safeIDs.Add(value.ToString());
				}
			}
			if (safeIDs.Count == 0)
			{
				return list;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetFieldDefineTableName()).Append(" fdo ");
			sb.Append(" where ");

			string expression = " fdo.fd_id  in ({0})";

			// ParamTableProvider.HandlerSQLINExpReachMaxSize fills the template's {0} from the id
			// array. The outer parentheses added next keep whatever expression it returns as one
			// where condition.
			string containExpression = ParamTableProvider.HandlerSQLINExpReachMaxSize(safeIDs.ToArray(), expression);

			sb.AppendFormat(" ( {0} ) ", containExpression);


			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				return list;
			}

		}
		/// <summary>
		/// 获取在同一表中的字段
		/// </summary>
		/// <param name="fieldID">字段id</param>
		public IList<FieldDefine> GetFieldsInSameTable(int fieldID)
		{
			List<FieldDefine> list = new List<FieldDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetFieldDefineTableName()).Append(" fdo ");
			sb.Append(" where ");
			sb.Append(" fdo.fd_own_tableid ").Append(" in ")
				.Append("(");
			sb.AppendFormat(" select fd.fd_own_tableid from {0} fd ", this.GetFieldDefineTableName());
			// The subquery yields the owning table of fieldID. The result includes fieldID itself
			// and every sibling field. An unknown id yields an empty list.
			sb.AppendFormat(" where fd.fd_id={0} ", fieldID);
			sb.Append(")");

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					FieldDefine item = new FieldDefine();
					FieldDefineDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
				return list;
			}

		}
		/// <summary>
		/// 取的同一区域内的数据连接
		/// </summary>
		/// <param name="linkExp">连接表达式</param>
		public IList<DataLinkDefine> GetLinksInSameRegion(string linkExp)
		{
			List<DataLinkDefine> list = new List<DataLinkDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append("select ");
			sb.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetDataLinkTableName()).Append(" dlo ");
			sb.Append(" where ");
			// Returns every link in any region that contains at least one link with this
			// expression, including those matching links themselves.
			sb.Append(" dlo.dl_dataregionid  ").Append(" in ")
				.Append("(");
			sb.Append("select ");
			sb.Append(" dl.dl_dataregionid  ").Append(" from ");
			sb.Append(this.GetDataLinkTableName()).Append(" dl ");
			sb.Append(" where ");
			// Single quotes in linkExp are doubled so the value stays inside the SQL literal. A
			// null linkExp formats as an empty string, giving dl_linkexpression=''.
			sb.AppendFormat("  dl.dl_linkexpression='{0}' ", linkExp == null ? null : linkExp.Replace("'", "''"));
			sb.Append(")");

			IDao dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					DataLinkDefine item = new DataLinkDefine();
					DataLinkDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// 取的同一区域内的数据连接
		/// </summary>
		/// <param name="selectedViewId">实体视图ID</param>
		public IList<DataLinkDefine> GetLinksInSameRegionByViewID(int selectedViewId)
		{
			List<DataLinkDefine> list = new List<DataLinkDefine>();

			StringBuilder sb = new StringBuilder();
			sb.Append("select ");
			sb.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(this.GetDataLinkTableName()).Append(" dlo ");
			sb.Append(" where ");
			sb.Append(" dlo.dl_dataregionid  ").Append(" in ")
				.Append("(");
			sb.Append("select ");
			sb.Append(" dl.dl_dataregionid  ").Append(" from ");
			sb.Append(this.GetDataLinkTableName()).Append(" dl ");
			sb.Append(" where ");
			// Same region lookup as GetLinksInSameRegion, keyed by selector view id. Passing 0
			// gathers the regions of all links without a view.
			sb.AppendFormat("  dl.dl_selectorviewid={0} ", selectedViewId);
			sb.Append(")");

			IDao dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
			{
				while (reader.Read())
				{
					DataLinkDefine item = new DataLinkDefine();
					DataLinkDaoHelper.DataReader2Field(reader, ref item);
					list.Add(item);
				}
			}
			return list;
		}
		/// <summary>
		/// 查询公式方案所属环境定义不存在的公式方案集合
		/// </summary>
		/// <returns>公式方案集合</returns>
		public List<FormulaSchemeDefine> FmlSc_GetFmlSchemeOwnTaskNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("select ");
			sb.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(1, false, true));
			sb.Append(" from ");
			sb.Append(this.GetFormulaSchemeTableName()).Append(" fs ");
			sb.Append(" where ");
			// No zero exclusion is applied here. A scheme with fs_taskid 0 is reported unless a
			// task with id 0 exists.
			sb.Append(" fs.fs_taskid not in  ");
			sb.Append("(");
			sb.AppendFormat(" select tsk.tsk_id from {0} tsk  ", this.GetTaskDefineTableName());
			sb.Append(")");

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				// The reader is wrapped in a DataReaderProxy and converted to
				// FormulaSchemeDefineList inside the using block, so the rows are consumed before
				// the reader is disposed.
				return (FormulaSchemeDefineList)new DataReaderProxy(reader);
			}
		}
		/// <summary>
		/// 查询公式定义所属公式方案定义不存在的公式定义集合
		/// </summary>
		/// <returns>公式定义集合</returns>
		public List<FormulaDefine> Fml_GetFormulaOwnSchemeNotExists()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("select ");
			sb.Append(FormulaDAOHelper.GetFormulaFieldString(1, false, true));
			sb.Append(" from ");
			sb.Append(this.GetFormulasTableName()).Append(" fml ");
			sb.Append(" where ");
			// Formulas with scheme id 0 are skipped. Only non-zero scheme ids absent from the
			// scheme table are returned.
			sb.Append(" fml.fml_schemeid!=0 and  ");
			sb.Append("  fml.fml_schemeid not in ");
			sb.Append("(");
			sb.AppendFormat("  select fsd.fs_id from {0} fsd ", GetFormulaSchemeTableName());
			sb.Append(")");

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
			{
				// As with schemes, the conversion from DataReaderProxy has to finish before the
				// using block closes the reader.
				return (FormulaDefineList)new DataReaderProxy(reader);
			}
		}

        /// <summary>
        /// Returns print templates whose pt_group_id matches no pg_id in the print-template group
        /// table. There is no zero exclusion, so a group id of 0 counts as missing unless such a
        /// group exists.
        /// </summary>
        public List<PrintTemplet> Pt_GetPrintTempletOwnSchemeNotExists()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(this.GetPrintTempletTableName()).Append(" pt ");
            sb.Append(" where ");
            sb.Append(" pt.pt_group_id not in  ");
            sb.Append("(");
            sb.AppendFormat(" select pg.pg_id from {0} pg ", GetPrintTempletGroupTableName());
            sb.Append(")");

            IDao dao = this.Context.Dao;
            var list = new List<PrintTemplet>();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    PrintTemplet ptGroup = new PrintTemplet();
                    // Each template is filled through DataReader2PrintTemplet, which is paired
                    // with the PrintTempletDaoHelper column list above.
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, ref ptGroup);
                    list.Add(ptGroup);
                }
            }
            return list;
            
        }

        /// <summary>
        /// 查询打印模版定义所属窗体定义不存在的打印模版定义集合
        /// </summary>
        public List<PrintTemplet> Pt_GetPrintTmepletOwnFormNotExists()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(this.GetPrintTempletTableName()).Append(" pt ");
            sb.Append(" where ");
            // Same orphan pattern as the group check, keyed on pt_form_id against fm_id in the
            // form-definition table.
            sb.Append(" pt.pt_form_id not in  ");
            sb.Append("(");
            sb.AppendFormat("select fm.fm_id from {0} fm", GetFormDefineTableName());
            sb.Append(")");
            IDao dao = this.Context.Dao;
            var list = new List<PrintTemplet>();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    PrintTemplet ptGroup = new PrintTemplet();
                    PrintTempletDaoHelper.DataReader2PrintTemplet(reader, ref ptGroup);
                    list.Add(ptGroup);
                }
            }
            return list;
        }
		#endregion
	}
}
