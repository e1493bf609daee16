/*
 * Manages the links between forms and form groups: adding and removing links, listing a form's
 * groups, and listing or counting a group's forms. Table names come from ParamTableProvider for
 * the chosen _paramType, so the same queries run against whichever library that type selects.
 * Every statement runs on the Dao of the context that is current at call time, and a new
 * DatabaseHelper supplies the parameter token. Recursive lookups load every group row once, walk
 * the parent ids in memory with RecurseGroup, and write the ids they collect into an IN list in
 * the SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 窗体和分组的联系关系DAO实现类。
	/// </summary>
	/// <since>3.5</since>
	internal class FormGroupLinkDAO : IFormGroupLinkDAO
	{
		/// <summary>
		/// Set once in the constructor; it decides which physical tables every query in this class
		/// uses.
		/// </summary>
		private readonly ParamType _paramType;

		/// <summary>
		/// Read on every access, so the DAO follows the context current at each call, not the one
		/// present at construction.
		/// </summary>
		private IContext Context
		{
			get
			{
				return AppUtils.CurrentContext;
			}
		}

		/// <summary>
		/// FormGroupLinkDAO的构造器。
		/// </summary>
		/// <param name="paramType">库类型，当前系统采用了两个库，一个为定义设计库，一个为运行期库</param>
		public FormGroupLinkDAO(ParamType paramType = ParamType.RunTime)
		{
			_paramType = paramType;
		}

		/// <summary>
		/// 读取或设置当前数据库访问助手对象。
		/// </summary>
		/// <value>当前数据库访问助手对象。</value>
		/// <returns>当前数据库访问助手对象</returns>
		private DatabaseHelper Helper
		{
			// A new helper is made on each access; this class uses it only for ParameterToken.
			get
			{
				return new DatabaseHelper(this.Context);
			}
		}

		/// <summary>
		/// 获取窗体分组和窗体之间的联系关系。
		/// </summary>
		/// <returns></returns>
		private string GetFormGroupLinkTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType);
		}
		private string GetFormDefineTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.Form, _paramType);
		}
		private string GetFormGroupTableName()
		{

			return ParamTableProvider.GetTableName(ParamTableType.FormGroup, _paramType);
		}

		#region IFormInFormGroupLinkDAO 成员

		/// <summary>
		/// 增加窗体到分组中。
		/// </summary>
		/// <param name="formId">窗体ID</param>
		/// <param name="formGroupId">窗体分组ID</param>
		public void AddFormToGroup(int formId, int formGroupId)
		{
			// The pair is counted first and the method returns early if it already exists, so
			// adding the same form to the same group twice stores one row. The check and the
			// insert are two separate statements.
			StringBuilder sql = new StringBuilder();
			sql.Append(" select count(1) from ");
			sql.Append(GetFormGroupLinkTableName());
			sql.Append(" where ");
			sql.AppendFormat(" {1}={0}{1} and ", Helper.ParameterToken, "gl_formId");
			sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "gl_groupId");
			var dao = this.Context.Dao;
			object obj = dao.ExecuteScalar(sql.ToString(), dao.CreateParameter("gl_formId", DbType.Int32, formId), dao.CreateParameter("gl_groupId", DbType.Int32, formGroupId));
			// The scalar is parsed through ToString, so any numeric type the provider returns for
			// count(1) is accepted.
			if (int.Parse(obj.ToString()) > 0)
			{
				return;
			}

			// Setting Length to 0 empties the builder so the INSERT text can reuse it.
			sql.Length = 0;
			sql.Append(" insert into ");
			sql.Append(GetFormGroupLinkTableName());
			sql.Append("(");
			sql.Append("gl_formId").Append(",");
			sql.Append("gl_groupId").Append(",");
			sql.Append("SERVERCODE");
			sql.Append(") values (");
			sql.Append(Helper.ParameterToken).Append("gl_formId").Append(",");
			sql.Append(Helper.ParameterToken).Append("gl_groupId").Append(",");
			sql.Append(Helper.ParameterToken).Append("SERVERCODE");
			sql.Append(")");

			// SERVERCODE is taken from the local server of the multi-stage deployment data
			// manager.
			dao.ExecuteNonQuery(sql.ToString(), dao.CreateParameter("gl_formId", DbType.Int32, formId), dao.CreateParameter("gl_groupId", DbType.Int32, formGroupId), dao.CreateParameter("SERVERCODE", DbType.String, MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString()));
		}

		/// <summary>
		/// Deletes one form/group pair. When no row matches, nothing is deleted and no error is
		/// raised.
		/// </summary>
		public void RemoveFormFromGroup(int formId, int formGroupId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(GetFormGroupLinkTableName());
			sql.Append(" where ");
			sql.Append("gl_formId").Append("=");
			sql.Append(Helper.ParameterToken).Append("gl_formId");
			sql.Append(" and ");
			sql.Append("gl_groupId").Append("=");
			sql.Append(Helper.ParameterToken).Append("gl_groupId");
			var dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(), FormDAO.GetFormIdParam(dao, "gl_formId", formId),
				FormGroupDAO.GetGroupIdParam("gl_groupId", formGroupId));
		}

		/// <summary>
		/// Removes every group membership of one form.
		/// </summary>
		public void RemoveWholeFormFromGroup(int formId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(GetFormGroupLinkTableName());
			sql.Append(" where ");
			sql.Append("gl_formId").Append("=");
			sql.Append(Helper.ParameterToken).Append("gl_formId");
			var dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(), FormDAO.GetFormIdParam(dao, "gl_formId", formId));
		}

		/// <summary>
		/// Removes every link of one group. The parameter is named gl_groupId, so it binds to the
		/// placeholder even though it is built by the form-id helper.
		/// </summary>
		public void RemoveWholeGroupFromGroup(int formGroupId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(GetFormGroupLinkTableName());
			sql.Append(" where ");
			sql.Append("gl_groupId").Append("=");
			sql.Append(Helper.ParameterToken).Append("gl_groupId");
			var dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(), FormDAO.GetFormIdParam(dao, "gl_groupId", formGroupId));
		}

		/// <summary>
		/// 删除一个窗体分组任务相关的所有关联记录。
		/// </summary>
		/// <param name="taskId">删除一个窗体分组任务Id</param>
		public void RemoveAllFormGroupLinkByTask(int taskId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			// The link table is aliased s so the EXISTS subqueries can match s.gl_groupId against
			// group ids whose FMGP_TaskId equals the parameter.
			sql.Append(this.GetFormGroupLinkTableName()).Append("s where ");
			sql.AppendFormat(" exists (select 1 from {0} t where t.{1} = s.{2} and t.{3} = {4}{3})", GetFormGroupTableName(), "fmgp_id", "gl_groupId", "FMGP_TaskId", Helper.ParameterToken);
			sql.AppendFormat(" or exists (select 1 from {0} t where t.{1} = s.{2} and t.{3} = {4}{3})", GetFormGroupTableName(), "fmgp_id", "gl_groupId", "FMGP_TaskId", Helper.ParameterToken);
		}

		/// <summary>
		/// Has no WHERE clause, so every link row in the selected table is deleted.
		/// </summary>
		public void RemoveAllFormGroupLinks()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(GetFormGroupLinkTableName());

			var dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString());
		}

		/// <summary>
		/// Returns group ids sorted by fmgp_order, or an empty list if the form is in no group.
		/// </summary>
		public List<int> GetAllGroupIdsByForm(int formId)
		{
			List<int> result = new List<int>();

			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append("fmgp_id");
			sql.Append(" from ");
			sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroup, _paramType));
			sql.Append(" where ");
			sql.Append("fmgp_id");
			sql.Append(" in (");
			sql.Append(" select ");
			sql.Append("gl_groupId");
			sql.Append(" from ");
			sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType));
			sql.Append(" where ");
			sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "gl_formId");
			sql.Append(")");
			sql.Append(" order by ").Append("fmgp_order");
			var dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sql.ToString(),
				dao.CreateParameter("gl_formId", DbType.Int32, formId)))
			{
				while (reader.Read())
				{
					result.Add(System.Convert.ToInt32(reader.GetDecimal(0)));
				}
			}

			return result;
		}

		public List<FormGroup> GetGroupsByFormId(int formId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			// Selects all nine group columns in the order DataReader2Field reads them.
			sql.Append(FormGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sql.Append(" from ");
			sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroup, _paramType));
			sql.Append(" where ");
			sql.Append("fmgp_id");
			sql.Append(" in (");
			sql.Append(" select ");
			sql.Append("gl_groupId");
			sql.Append(" from ");
			sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType));
			sql.Append(" where ");
			sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "gl_formId");
			sql.Append(")");
			sql.Append(" order by ").Append("fmgp_order");

			var dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sql.ToString(), dao.CreateParameter("gl_formId", DbType.Int32, formId)))
			{
				List<FormGroup> result = new List<FormGroup>();
				while (reader.Read())
				{
					FormGroup dt = new FormGroup();
					FormGroupDaoHelper.DataReader2Field(reader, ref dt);
					result.Add(dt);
				}

				return result;
			}
		}
		#region 内部分组的递归+遍历查找，生成节点组
		/// <summary>
		/// Without recursion, this matches links to the one group through a parameter. With
		/// recursion, it collects the group and all its descendants and writes their ids straight
		/// into an IN list. In both cases the forms come back sorted by fm_order.
		/// </summary>
		public List<FormDefine> GetFormsInGroup(int formGroupId, bool isRecursive)
		{
			StringBuilder sql = new StringBuilder();
			var dao = this.Context.Dao;
			IDaParameter param;
			if (isRecursive) {
				sql.Append(" select ");
				sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
				sql.Append(" where ");
				sql.Append("fm_id").Append(" in ");
				sql.Append("(select distinct(t2.");
				sql.Append("gl_formId");
				sql.Append(" ) from ");
				sql.Append(this.GetFormGroupLinkTableName());
				sql.Append(" t2 ");
				sql.Append(" where t2. ");
				sql.Append("gl_groupId");
				string strIDS = "";
				// For rows {1, parent 0}, {2, parent 1}, {3, parent 1}, the walk from 1 returns
				// group 1, group 2, a blank group, group 3, and another blank group. Every id,
				// including each blank group's id, is written into the IN list.
				List<FormGroup> idList = GetAllChildFormGroup(formGroupId);
                foreach (FormGroup fg in idList)
                {
				    strIDS += fg.ID + ",";
                }
				sql.AppendFormat(" in ({0}))", strIDS.TrimEnd(','));
				sql.Append(" order by ").Append("fm_order");
				param = dao.CreateParameter("fmgp_id", DbType.Int32,formGroupId);

            }
			else
			{
				sql.Append(" select ");
				sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
				sql.Append(" where ");
				sql.Append("fm_id");
				sql.Append(" in (");
				sql.Append(" select ");
				sql.Append("gl_formId");
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType));
				sql.Append(" where ");
				sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "gl_groupId");
				sql.Append(")");
				sql.Append(" order by ").Append("fm_order");
				param = dao.CreateParameter("gl_groupId", DbType.Int32, formGroupId);
			}
			using (IDaReader reader = dao.ExecuteReader(sql.ToString(), param))
			{
				List<FormDefine> result = new List<FormDefine>();
				while (reader.Read())
				{
					FormDefine fd = new FormDefine();
					// The column list and the reader both use the full form-define layout, because
					// both helper calls pass false.
					FormDefineDaoHelper.DataReader2Field(reader, ref fd);
					result.Add(fd);
				}
				return result;
			}
		}
		/// <summary>
		/// 通过一个groupid获取它下面的所有子分组
		/// </summary>
		/// <param name="formGroupId"></param>
		/// <returns></returns>
		private List<FormGroup> GetAllChildFormGroup(int formGroupId)
		{
			// A single query loads the id, task and parent of every group, so the database is hit
			// once however deep the tree goes. A NULL task or parent leaves that FormGroup default
			// unchanged.
			StringBuilder sql = new StringBuilder();
			List<FormGroup> fgs = new List<FormGroup>();
			sql.Append(" select ");
			sql.Append("fmgp_id");
			sql.Append(" , ");
			sql.Append("FMGP_TaskId");
			sql.Append(" , ");
			sql.Append("fmgp_parentid");
			sql.Append(" from ");
			sql.Append(this.GetFormGroupTableName());
			var dao = this.Context.Dao;
			using (IDaReader reader = dao.ExecuteReader(sql.ToString()))
			{
				while (reader.Read())
				{
					FormGroup fg = new FormGroup();
					fg.ID = System.Convert.ToInt32(reader.GetDecimal(0));
					if (!reader.IsDBNull(1))
					{
						fg.TaskId = System.Convert.ToInt32(reader.GetDecimal(1));
					}
					if (!reader.IsDBNull(2))
					{
						fg.ParentID = System.Convert.ToInt32(reader.GetDecimal(2));
					}
					fgs.Add(fg);
				}
			}
			// The parent links must not form a cycle through different ids, or the recursion never
			// ends.
			List<FormGroup> lstFGIds = RecurseGroup(fgs, formGroupId);//递归查找
			List<FormGroup> resultIds = new List<FormGroup>();
			// Contains drops repeats by FormGroup's equality and keeps the first order in which
			// groups were seen.
			foreach (FormGroup id in lstFGIds)
			{
				if (!resultIds.Contains(id))
				{
					resultIds.Add(id);
				}
			}
			return resultIds;
		}

		/// <summary>
		/// Returns the group whose ID equals formGroupId, plus the results of a walk from each
		/// child, meaning each row whose ParentID is formGroupId. When a group has no children, a
		/// blank FormGroup is added, so a leaf yields itself followed by one blank group. An id
		/// with no row and no children yields only the blank group.
		/// </summary>
		private List<FormGroup> RecurseGroup(IEnumerable<FormGroup> formGroups, int formGroupId)
        {
			List<FormGroup> result = new List<FormGroup>();
			int nCount = 0;//记录子节点
			FormGroup nullGroup=new FormGroup();
            foreach (FormGroup fg in formGroups)
            {
				// The ID check stops a row that names itself as its parent from recursing into
				// itself.
				if (fg.ParentID == formGroupId&&fg.ID!=formGroupId)//通过节点判断是否为父节点
				{
					result.AddRange(RecurseGroup(formGroups, fg.ID));
					nCount++;
				}
				if (fg.ID == formGroupId) 
				{
					result.Add(fg);
				}
            }
			// nCount counts children found in this call; zero marks a leaf.
			if (nCount == 0) 
			{
				result.Add(nullGroup);
			}
			return result;
		}
		#endregion
		/// <summary>
		/// Works like GetFormsInGroup, but passes true to both the column helper and
		/// DataReader2Field, so the shorter column list and the reader's ordinals stay aligned.
		/// </summary>
		public List<FormDefine> GetFormsInGroupWithoutBinaryData(int formGroupId, bool isRecursive)
		{
			StringBuilder sql = new StringBuilder();
			var dao = this.Context.Dao;
			IDaParameter param;
			if (isRecursive)
			{
				sql.Append(" select ");
				sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, true));
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
				sql.Append(" where ");
				sql.Append("fm_id").Append(" in ");
				sql.Append("(select distinct(t2.");
				sql.Append("gl_formId");
				sql.Append(" ) from ");
				sql.Append(this.GetFormGroupLinkTableName());
				sql.Append(" t2 ");
				sql.Append(" where t2. ");
				sql.Append("gl_groupId");
				string strIDS = "";
				List<FormGroup> idList = GetAllChildFormGroup(formGroupId);
				foreach (FormGroup fg in idList)
				{
					strIDS += fg.ID + ",";
				}
				sql.AppendFormat(" in ({0}))", strIDS.TrimEnd(','));
				sql.Append(" order by ").Append("fm_order");
				param = dao.CreateParameter("fmgp_id", DbType.Int32, formGroupId);

			}
			else
			{
				sql.Append(" select ");
				sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, true));
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
				sql.Append(" where ");
				sql.Append("fm_id");
				sql.Append(" in (");
				sql.Append(" select ");
				sql.Append("gl_formId");
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType));
				sql.Append(" where ");
				sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "gl_groupId");
				sql.Append(")");
				sql.Append(" order by ").Append("fm_order");
				param = dao.CreateParameter("gl_groupId", DbType.Int32, formGroupId);
			}
			using (IDaReader reader = dao.ExecuteReader(sql.ToString(), param))
			{
				List<FormDefine> result = new List<FormDefine>();
				while (reader.Read())
				{
					FormDefine fd = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref fd, true);
					result.Add(fd);
				}
				return result;
			}
		}
		/// <summary>
		/// 获取指定分组下所有分组中的ID集合。
		/// </summary>
		/// <param name="formGroupId">指定的分组ID</param>
		/// <returns>窗体ID集合</returns>
		public List<int> GetFormIdsInGroup(int formGroupId, bool isRecursive)
		{
			// Uses the same filtering as GetFormsInGroup but selects only fm_id, in fm_order
			// order.
			StringBuilder sql = new StringBuilder();
			var dao = this.Context.Dao;
			IDaParameter param;
			if (isRecursive)
			{
				sql.Append(" select ");
				sql.Append("fm_id");
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
				sql.Append(" where ");
				sql.Append("fm_id").Append(" in ");
				sql.Append("(select distinct(t2.");
				sql.Append("gl_formId");
				sql.Append(" ) from ");
				sql.Append(this.GetFormGroupLinkTableName());
				sql.Append(" t2 ");
				sql.Append(" where t2. ");
				sql.Append("gl_groupId");
				string strIDS = "";
				List<FormGroup> idList = GetAllChildFormGroup(formGroupId);
				foreach (FormGroup fg in idList)
				{
					strIDS += fg.ID + ",";
				}
				sql.AppendFormat(" in ({0}))", strIDS.TrimEnd(','));
				sql.Append(" order by ").Append("fm_order");
				param = dao.CreateParameter("fmgp_id", DbType.Int32, formGroupId);

			}
			else
			{
				sql.Append(" select ");
				sql.Append("fm_id");
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
				sql.Append(" where ");
				sql.Append("fm_id");
				sql.Append(" in (");
				sql.Append(" select ");
				sql.Append("gl_formId");
				sql.Append(" from ");
				sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType));
				sql.Append(" where ");
				sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "gl_groupId");
				sql.Append(")");
				sql.Append(" order by ").Append("fm_order");
				param = dao.CreateParameter("gl_groupId", DbType.Int32, formGroupId);
			}
			using (IDaReader reader = dao.ExecuteReader (sql.ToString(), param))
			{
				List<int> result = new List<int>();
				while (reader.Read())
				{
					result.Add(System.Convert.ToInt32(reader.GetDecimal(0)));
				}

				return result;
			}
		}

		/// <summary>
		/// Counts distinct form ids, so a form linked to several groups in the subtree counts once.
		/// </summary>
		public int GetFormsCountInGroup(int formGroupId, bool isRecursion)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("select count(distinct(t2.");
			sql.Append("gl_formId");
			sql.Append(" )) from ");
			sql.Append(this.GetFormGroupLinkTableName());
			sql.Append(" t2 ");
			sql.Append(" where t2. ");
			sql.Append("gl_groupId");
			// Without recursion, the group is compared with a bound parameter. With recursion, the
			// collected ids are written into the text.
			if (!isRecursion)//若不是递归，则写死
			{
				sql.Append(" =").Append(Helper.ParameterToken);
				sql.Append("gl_groupId");
			}
			else 
			{
			    string strIDS = "";
			    List<FormGroup> idList = GetAllChildFormGroup(formGroupId);
			    foreach (FormGroup fg in idList)
			    {
				    strIDS += fg.ID + ",";
			    }
			    sql.AppendFormat(" in ({0})", strIDS.TrimEnd(','));
			}
			var dao = this.Context.Dao;
			string paramName = isRecursion ? "fmgp_id" : "gl_groupId";
			object obj = dao.ExecuteScalar(sql.ToString(), FormDAO.GetFormIdParam(dao, paramName, formGroupId));
			// The scalar is unboxed as decimal, so a provider that returns another numeric type
			// for count makes this cast throw.
			return (int)(decimal)obj;

		}
		#endregion

		/// <summary>
		/// 获取所有关联关系
		/// </summary>
		/// <returns></returns>
		public List<GroupDefine> GetAllFormGroupLink()
		{
			// Reads every link row with "*". Columns are read by name, so their order in the table
			// does not matter. Each GroupDefine holds the form id in ID and the group id in
			// ParentID.
			List<GroupDefine> result = new List<GroupDefine>();
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append("*");
			sql.Append(" from ");
			sql.Append(GetFormGroupLinkTableName());

			var dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sql.ToString()))
			{
				while (reader.Read())
				{
					GroupDefine link = new GroupDefine();
					if (reader["gl_formId"] != null)
					{
						link.ID = int.Parse(reader["gl_formId"].ToString());
					}
					if (reader["gl_groupId"] != null)
					{
						link.ParentID = int.Parse(reader["gl_groupId"].ToString());
					} 
					result.Add(link);
				}
			}
			return result;
		}
	}
}
