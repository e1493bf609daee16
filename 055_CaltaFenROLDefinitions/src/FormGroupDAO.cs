// ---------------------
//   DAO接口实现
//   模块编码:ROL
//
// ---------------------
namespace CaltaFen.ROL.Definitions
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Text;
	using CaltaFen.Library.DAO;
	using CaltaFen.Nep;
	using CaltaFen.Nep.DA;
	using com.miletra.util;

    /// <summary>
    /// 表单分组的数据库操作
    /// </summary>
    internal class FormGroupDAO : IFormGroupDAO
    {
		/// <summary>
		/// Chosen once in the constructor and never changed. It picks which physical table
		/// ParamTableProvider returns for the form group table, so one instance always reads and
		/// writes the same table.
		/// </summary>
		private readonly ParamType _paramType;

		/// <summary>
		/// Read from AppUtils.CurrentContext on every access rather than cached. Each call
		/// therefore uses whichever context is current at that moment, and Context.Dao is fetched
		/// again inside each method.
		/// </summary>
		private IContext Context
		{
			get { return AppUtils.CurrentContext; }
		}

        /// <summary>
        /// Builds a new DatabaseHelper on each access. Here it is only used for ParameterToken, the
        /// prefix placed before a parameter name in SQL text, so that the token plus a name such as
        /// fmgp_id matches a parameter whose ParameterName is fmgp_id.
        /// </summary>
        private DatabaseHelper Helper
        {
            get { return new DatabaseHelper(Context); }
        }

		/// <summary>
		/// With no argument the instance works on the ParamType.RunTime table.
		/// </summary>
		public FormGroupDAO(ParamType paramType = ParamType.RunTime)
		{
			_paramType = paramType;
		}

        /// <summary>
        /// Every statement in this class takes its table from here, except GetAllFormGroups and
        /// GetAllFormGroupByServer. Those two call ParamTableProvider.GetTableName with the same
        /// two arguments, so they get the same name.
        /// </summary>
        private string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.Group, _paramType);
        }

        /// <summary>
        /// 保存表单分组
        /// </summary>
        /// <returns>新保存的表单分组的ID</returns>
        public int InsertFormGroup(FormGroup formGroup)
        {
            IDao dao = Context.Dao;

            // An ID of zero or below counts as not yet assigned. The next sequence value for the
            // group table is written back onto the caller's object, so after the call formGroup.ID
            // holds the stored key.
            if (formGroup.ID <= 0)
            {
                formGroup.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.Group);
            }

            DatabaseHelper helper = this.Helper;
            // The column list and the values list must stay in step. Each placeholder is the token
            // plus the column name, and GetInsertParams creates one parameter with each of those
            // nine names.
            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(this.GetTableName());
            sb.Append("(");
            sb.Append("fmgp_id").Append(",");
            sb.Append("fmgp_order").Append(",");
            sb.Append("fmgp_title").Append(",");
            sb.Append("fmgp_desc").Append(",");
            sb.Append("FMGP_TaskId").Append(",");
            sb.Append("fmgp_parentid").Append(",");
            sb.Append("SERVERCODE").Append(",");
            sb.Append("UPDATETIME").Append(",");
            sb.Append("fmgp_fetchcondition");
            sb.Append(")");
            sb.Append(" values ");
            sb.Append("(");
            sb.Append(helper.ParameterToken).Append("fmgp_id").Append(",");
            sb.Append(helper.ParameterToken).Append("fmgp_order").Append(",");
            sb.Append(helper.ParameterToken).Append("fmgp_title").Append(",");
            sb.Append(helper.ParameterToken).Append("fmgp_desc").Append(",");
            sb.Append(helper.ParameterToken).Append("FMGP_TaskId").Append(",");
            sb.Append(helper.ParameterToken).Append("fmgp_parentid").Append(",");
            sb.Append(helper.ParameterToken).Append("SERVERCODE").Append(",");
            sb.Append(helper.ParameterToken).Append("UPDATETIME").Append(",");
            sb.Append(helper.ParameterToken).Append("fmgp_fetchcondition");
            sb.Append(")");

            // GetInsertParams also substitutes a generated order when formGroup.Order is null or
            // empty. That generated value goes only into the parameter; the caller's object keeps
            // its empty Order.
            dao.ExecuteNonQuery(sb.ToString(), GetInsertParams(dao, formGroup));

            // Returns either the ID the caller supplied, when it was positive, or the sequence
            // value assigned above.
            return formGroup.ID;
        }

        /// <summary>
        /// 保存表单分组
        /// </summary>
        public void UpdateFormGroup(FormGroup formGroup)
        {
			// Overwrites every column except fmgp_id for the row whose fmgp_id matches. Each field
			// of formGroup is written as it stands, including null strings and an empty Order;
			// unlike InsertFormGroup, no order is generated here.
			DatabaseHelper helper = this.Helper;
			StringBuilder sb = new StringBuilder();
			sb.Append(" update ");
			sb.Append(this.GetTableName());
            sb.Append(" set ");
            sb.Append("fmgp_order").Append("=");
            sb.Append(helper.ParameterToken).Append("fmgp_order").Append(",");
            sb.Append("fmgp_title").Append("=");
            sb.Append(helper.ParameterToken).Append("fmgp_title").Append(",");
            sb.Append("fmgp_desc").Append("=");
            sb.Append(helper.ParameterToken).Append("fmgp_desc").Append(",");
            sb.Append("fmgp_parentid").Append("=");
            sb.Append(helper.ParameterToken).Append("fmgp_parentid").Append(",");
            sb.Append("FMGP_TaskId").Append("=");
            sb.Append(helper.ParameterToken).Append("FMGP_TaskId").Append(",");
            sb.Append("SERVERCODE").Append("=");
            sb.Append(helper.ParameterToken).Append("SERVERCODE").Append(",");
            sb.Append("UPDATETIME").Append("=");
            sb.Append(helper.ParameterToken).Append("UPDATETIME").Append(",");
            sb.Append("fmgp_fetchcondition").Append("=");
            sb.Append(helper.ParameterToken).Append("fmgp_fetchcondition");
            sb.Append(" where ");
            sb.Append("fmgp_id").Append("=");
            sb.Append(helper.ParameterToken).Append("fmgp_id");

            // GetUpdateParams supplies the nine named values, the key included, for the
            // placeholders built above.
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString(), GetUpdateParams(dao, formGroup));
        }
        /// <summary>
        /// 删除表单分组
        /// </summary>
        public void DeleteFormGroup(int formGroupId)
        {
            // Removes at most the rows with this fmgp_id. Rows whose fmgp_parentid points at this
            // group are left in the table.
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_id").Append("=");
            // GetGroupIdParam names the parameter fmgp_id so that it matches this placeholder.
            sb.Append(this.Helper.ParameterToken).Append("fmgp_id");

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sb.ToString(),
                new IDaParameter[] { GetGroupIdParam("fmgp_id", formGroupId) });
        }

        /// <summary>
        /// Deletes every group of one task. The parameter is created through the
        /// dao.CreateParameter(name, type, value) overload instead of the property-setting helpers
        /// used elsewhere.
        /// </summary>
        public void DeleteFormGroupByTask(int taskId)
        {
            IDao dao = Context.Dao;

            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(this.GetTableName());
            // With a token of ":" the format yields " where FMGP_TaskId=:FMGP_TaskId ", because
            // {0} is used both as the column and as the parameter name.
            sb.AppendFormat(" where {0}={1}{0} ",
                "FMGP_TaskId", this.Helper.ParameterToken);

            IDaParameter param = dao.CreateParameter("FMGP_TaskId", DbType.Int32, taskId);
            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { param });
        }

        /// <summary>
        /// Runs an unfiltered delete with no parameters, clearing every row of the table chosen by
        /// _paramType.
        /// </summary>
        public void DeleteAllFormGroup()
        {
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(this.GetTableName());
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 指定ID查找表单分组
        /// </summary>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            // Stays null when no row matches, so callers receive null for an unknown ID.
            FormGroup qfg = null;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_id").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_id");
            // Filtering on the key normally yields one row. If several rows share the ID, the loop
            // below overwrites qfg on each read, and the group whose fmgp_order sorts last is
            // returned.
            sb.Append(" order by ").Append("fmgp_order");

            IDao dao = Context.Dao;
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { GetGroupIdParam("fmgp_id", formGroupId) }))
            {
                while (dr.Read())
                {
                    qfg = new FormGroup();
                    qfg.Description = dr["fmgp_desc"].ToString();
                    qfg.Order = dr["fmgp_order"].ToString();
                    qfg.Title = dr["fmgp_title"].ToString();
                    if (dr["FMGP_TaskId"] != null)
                    {
                        // The value is parsed from its string form, so the column's text must be a
                        // valid Int32.
                        qfg.TaskId = int.Parse(dr["FMGP_TaskId"].ToString());
                    }
                    if (dr["fmgp_id"] != null)
                    {
                        qfg.ID = int.Parse(dr["fmgp_id"].ToString());
                    }
                    if (dr["fmgp_parentid"] != null)
                    {
                        qfg.ParentID = int.Parse(dr["fmgp_parentid"].ToString());
                    }
                    if (dr["SERVERCODE"] != null)
                    {
                        qfg.ServerCode = dr["SERVERCODE"].ToString();
                    }
                    // A NULL column comes back as DBNull, and DBNull.ToString() is an empty
                    // string. The IsNullOrEmpty test below is therefore what leaves UpdateTime
                    // unset for a NULL date.
                    if (dr["UPDATETIME"] != null)
                    {
                        string time = dr["UPDATETIME"].ToString();
                        if (!string.IsNullOrEmpty(time))
                        {
                            // Parses the text produced by ToString on the stored value, so the
                            // date format follows the current culture on both sides.
                            qfg.UpdateTime = DateTime.Parse(time);
                        }
                    }
                    qfg.FetchCondition = dr["fmgp_fetchcondition"].ToString();
                }
            }
            return qfg;
        }

        /// <summary>
        /// 指定名称查找表单分组
        /// </summary>
        public List<FormGroup> QueryFormGroupByTitleInTask(string formGroupTitle, int taskId)
        {
            // Returns an empty list, never null, when no group in the task has this title.
            // Duplicate titles in one task all come back, ordered by fmgp_order.
            List<FormGroup> qfgs = new List<FormGroup>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_title").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_title");
            // Adds " and FMGP_TaskId=<token>FMGP_TaskId ", so only groups of taskId match. Note
            // the trailing space before the order by clause appended next.
            sb.AppendFormat(" and {0}={1}{0} ",
                "FMGP_TaskId", this.Helper.ParameterToken);
            sb.Append(" order by ").Append("fmgp_order");

            IDao dao = Context.Dao;
            // The title is compared for exact equality through a named parameter; no wildcard
            // matching is done.
            IDaParameter param = dao.CreateParameter("fmgp_title", DbType.String, formGroupTitle);
            IDaParameter param2 = dao.CreateParameter("FMGP_TaskId", DbType.Int32, taskId);
            // The two parameters are listed in the same order as their placeholders appear in the
            // statement.
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { param, param2 }))
            {
                while (dr.Read())
                {
                    FormGroup qfg = new FormGroup();
                    qfg.Description = dr["fmgp_desc"].ToString();
                    qfg.Order = dr["fmgp_order"].ToString();
                    qfg.Title = dr["fmgp_title"].ToString();
                    if (dr["FMGP_TaskId"] != null)
                    {
                        qfg.TaskId = int.Parse(dr["FMGP_TaskId"].ToString());
                    }
                    if (dr["fmgp_id"] != null)
                    {
                        qfg.ID = int.Parse(dr["fmgp_id"].ToString());
                    }
                    if (dr["fmgp_parentid"] != null)
                    {
                        qfg.ParentID = int.Parse(dr["fmgp_parentid"].ToString());
                    }
                    if (dr["SERVERCODE"] != null)
                    {
                        qfg.ServerCode = dr["SERVERCODE"].ToString();
                    }
                    if (dr["UPDATETIME"] != DBNull.Value)
                    {
                        // A NULL UPDATETIME leaves UpdateTime unchanged, as in QueryFormGroup.
                        qfg.UpdateTime = DateTime.Parse(dr["UPDATETIME"].ToString());
                    }
                    qfg.FetchCondition = dr["fmgp_fetchcondition"].ToString();
                    // Each read row becomes its own FormGroup; none is shared between list
                    // entries.
                    qfgs.Add(qfg);
                }
            }
            return qfgs;
        }

        /// <summary>
        /// 指定名称查找表单分组
        /// </summary>
        public List<FormGroup> QueryFormGroupByTitle(string formGroupTitle)
        {
            // Same lookup as QueryFormGroupByTitleInTask but across every task. A title used in
            // several tasks yields one entry per row.
            List<FormGroup> qfgs = new List<FormGroup>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_title").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_title");
            sb.Append(" order by ").Append("fmgp_order");

            IDao dao = Context.Dao;
            IDaParameter param = dao.CreateParameter("fmgp_title", DbType.String, formGroupTitle);
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { param }))
            {
                while (dr.Read())
                {
                    FormGroup qfg = new FormGroup();
                    qfg.Description = dr["fmgp_desc"].ToString();
                    qfg.Order = dr["fmgp_order"].ToString();
                    qfg.Title = dr["fmgp_title"].ToString();
                    if (dr["FMGP_TaskId"] != null)
                    {
                        qfg.TaskId = int.Parse(dr["FMGP_TaskId"].ToString());
                    }
                    if (dr["fmgp_id"] != null)
                    {
                        qfg.ID = int.Parse(dr["fmgp_id"].ToString());
                    }
                    if (dr["fmgp_parentid"] != null)
                    {
                        qfg.ParentID = int.Parse(dr["fmgp_parentid"].ToString());
                    }
                    if (dr["SERVERCODE"] != null)
                    {
                        qfg.ServerCode = dr["SERVERCODE"].ToString();
                    }
                    // Tests for DBNull directly, so a NULL UPDATETIME leaves the property as the
                    // new FormGroup had it.
                    if (dr["UPDATETIME"] != DBNull.Value)
                    {
                        qfg.UpdateTime = DateTime.Parse(dr["UPDATETIME"].ToString());
                    }
                    qfg.FetchCondition = dr["fmgp_fetchcondition"].ToString();
                    qfgs.Add(qfg);
                }
            }
            return qfgs;
        }

        /// <summary>
        /// 获取根表单分组
        /// </summary>
        public List<FormGroup> GetRootFormGroupsInTask(int taskId)
        {
            // A parent ID of 0 marks a root group. A group inserted with ParentID 0 is therefore
            // listed here, and 0 is not expected to be used as a real group ID.
            int ParentIdDefaultVal =  0;

            List<FormGroup> qfgs = new List<FormGroup>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_parentid").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_parentid");
            // Restricts the roots to one task by adding " and FMGP_TaskId=<token>FMGP_TaskId ".
            sb.AppendFormat(" and {0}={1}{0} ",
                "FMGP_TaskId", this.Helper.ParameterToken);
            sb.Append(" order by ").Append("fmgp_order");

            IDao dao = Context.Dao;
            IDaParameter param = dao.CreateParameter("FMGP_TaskId", DbType.Int32, taskId);
            // The parent ID parameter comes first and the task parameter second, matching the
            // placeholder order in the text.
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { GetParentIdParam(dao, ParentIdDefaultVal), param }))
            {
                while (dr.Read())
                {
                    FormGroup qfg = new FormGroup();
                    qfg.Description = dr["fmgp_desc"].ToString();
                    qfg.Order = dr["fmgp_order"].ToString();
                    qfg.Title = dr["fmgp_title"].ToString();
                    if (dr["FMGP_TaskId"] != null)
                    {
                        qfg.TaskId = int.Parse(dr["FMGP_TaskId"].ToString());
                    }
                    if (dr["fmgp_parentid"] != null)
                    {
                        qfg.ParentID = int.Parse(dr["fmgp_parentid"].ToString());
                    }
                    if (dr["fmgp_id"] != null)
                    {
                        qfg.ID = int.Parse(dr["fmgp_id"].ToString());
                    }
                    if (dr["SERVERCODE"] != null)
                    {
                        qfg.ServerCode = dr["SERVERCODE"].ToString();
                    }
                    if (dr["UPDATETIME"] != null)
                    {
                        string time = dr["UPDATETIME"].ToString();
                        if (!string.IsNullOrEmpty(time))
                        {
                            qfg.UpdateTime = DateTime.Parse(time);
                        }
                    }
                    qfg.FetchCondition = dr["fmgp_fetchcondition"].ToString();
                    qfgs.Add(qfg);
                }
            }
            return qfgs;
        }

        /// <summary>
        /// 获取根表单分组
        /// </summary>
        public List<FormGroup> GetRootFormGroups()
        {
            // Same root marker as GetRootFormGroupsInTask, but with no task filter, so roots of
            // every task are returned together, ordered only by fmgp_order.
            int ParentIdDefaultVal = 0;

            List<FormGroup> qfgs = new List<FormGroup>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_parentid").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_parentid");
            sb.Append(" order by ").Append("fmgp_order");

            IDao dao = Context.Dao;
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { GetParentIdParam(dao, ParentIdDefaultVal) }))
            {
                while (dr.Read())
                {
                    FormGroup qfg = new FormGroup();
                    qfg.Description = dr["fmgp_desc"].ToString();
                    qfg.Order = dr["fmgp_order"].ToString();
                    qfg.Title = dr["fmgp_title"].ToString();
                    if (dr["FMGP_TaskId"] != null)
                    {
                        qfg.TaskId = int.Parse(dr["FMGP_TaskId"].ToString());
                    }
                    if (dr["fmgp_parentid"] != null)
                    {
                        qfg.ParentID = int.Parse(dr["fmgp_parentid"].ToString());
                    }
                    if (dr["fmgp_id"] != null)
                    {
                        qfg.ID = int.Parse(dr["fmgp_id"].ToString());
                    }
                    if (dr["SERVERCODE"] != null)
                    {
                        qfg.ServerCode = dr["SERVERCODE"].ToString();
                    }
                    if (dr["UPDATETIME"] != null)
                    {
                        // Here an empty or NULL date sets UpdateTime to DateTime.MinValue
                        // explicitly, where the other readers leave the property as constructed.
                        qfg.UpdateTime = string.IsNullOrEmpty(dr["UPDATETIME"].ToString()) ? DateTime.MinValue : DateTime.Parse(dr["UPDATETIME"].ToString());
                    }
                    qfg.FetchCondition = dr["fmgp_fetchcondition"].ToString();
                    qfgs.Add(qfg);
                }
            }
            return qfgs;
        }

        /// <summary>
        /// 返回子表单分组
        /// </summary>
        public List<FormGroup> GetChildFormGroups(int formGroupId)
        {
            // Returns only direct children, one level deep; grandchildren need another call with
            // each child's ID. Passing 0 returns the same rows as GetRootFormGroups.
            List<FormGroup> qfgs = new List<FormGroup>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_parentid").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_parentid");
            sb.Append(" order by ").Append("fmgp_order");

            IDao dao = Context.Dao;
            using (IDataReader dr = dao.ExecuteReader(sb.ToString(),
                new IDaParameter[] { GetParentIdParam(dao, formGroupId) }))
            {
                while (dr.Read())
                {
                    FormGroup qfg = new FormGroup();
                    qfg.Description = dr["fmgp_desc"].ToString();
                    qfg.Order = dr["fmgp_order"].ToString();
                    qfg.Title = dr["fmgp_title"].ToString();
                    if (dr["FMGP_TaskId"] != null)
                    {
                        qfg.TaskId = int.Parse(dr["FMGP_TaskId"].ToString());
                    }
                    if (dr["fmgp_parentid"] != null)
                    {
                        qfg.ParentID = int.Parse(dr["fmgp_parentid"].ToString());
                    }
                    if (dr["fmgp_id"] != null)
                    {
                        qfg.ID = int.Parse(dr["fmgp_id"].ToString());
                    }
                    if (dr["SERVERCODE"] != null)
                    {
                        qfg.ServerCode = dr["SERVERCODE"].ToString();
                    }
                    if (dr["UPDATETIME"] != DBNull.Value)
                    {
                        qfg.UpdateTime = DateTime.Parse(dr["UPDATETIME"].ToString());
                    }
                    qfg.FetchCondition = dr["fmgp_fetchcondition"].ToString();
                    qfgs.Add(qfg);
                }
            }
            return qfgs;
        }

        /// <summary>
        /// 排序表单分组
        /// </summary>
        public void ExchangeFormGroup(int groupId1, int groupId2)
        {
            // Swaps the fmgp_order strings of two groups. For example, if group 5 has order "A"
            // and group 9 has order "B", afterwards 5 holds "B" and 9 holds "A", so their
            // positions in every order by fmgp_order query change places.
            List<IDaParameter> paraList1 = new List<IDaParameter>();
            List<IDaParameter> paraList2 = new List<IDaParameter>();

            IDao dao = Context.Dao;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("fmgp_order");
            sb.Append(" from ");
            sb.Append(this.GetTableName());
            sb.Append(" where ");
            sb.Append("fmgp_id").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_id");

            paraList1.Add(GetGroupIdParam("fmgp_id", groupId1));
            // Both orders are read before either row is written. Reading one after the first
            // update would return the swapped value and leave both groups equal.
            string order1 = dao.ExecuteScalar(sb.ToString(), paraList1.ToArray()).ToString();

            paraList2.Add(GetGroupIdParam("fmgp_id", groupId2));
            string order2 = dao.ExecuteScalar(sb.ToString(), paraList2.ToArray()).ToString();

            // Clears the builder so that the select text can be reused as the update text. The
            // select string was already passed to ExecuteScalar and is not needed again.
            sb.Length = 0;
            sb.Append(" update ");
            sb.Append(this.GetTableName());
            sb.Append(" set ");
            sb.Append("fmgp_order").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_order");
            sb.Append(" where ");
            sb.Append("fmgp_id").Append("=");
            sb.Append(this.Helper.ParameterToken).Append("fmgp_id");

            paraList1.Clear();
            // Each update gets a fresh parameter list: group 1 receives order2 and group 2
            // receives order1.
            paraList1.Add(GetGroupOrderParam(dao, order2));
            paraList1.Add(GetGroupIdParam("fmgp_id", groupId1));
            dao.ExecuteNonQuery(sb.ToString(), paraList1.ToArray());
            paraList2.Clear();
            paraList2.Add(GetGroupOrderParam(dao, order1));
            paraList2.Add(GetGroupIdParam("fmgp_id", groupId2));
            // The swap runs as two separate statements. Between them both groups briefly carry the
            // same order value, and no transaction is opened in this method.
            dao.ExecuteNonQuery(sb.ToString(), paraList2.ToArray());
        }

		/// <summary>
		/// Unlike the readers above, the column list and the row-to-object mapping come from
		/// FormGroupDaoHelper, and the DAO comes from ParamTableProvider.GetDAO() instead of
		/// Context.Dao. A new column must be handled there for this method to see it.
		/// </summary>
		public List<FormGroup> GetAllFormGroups()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" select ");
			sb.Append(FormGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(ParamTableProvider.GetTableName(ParamTableType.Group, this._paramType));

			IDao dao = ParamTableProvider.GetDAO();
			// The list is returned from inside the using block; the reader is disposed after the
			// return value is produced.
			using (IDaReader dr = dao.ExecuteReader(sb.ToString()))
			{
				List<FormGroup> result = new List<FormGroup>();
				while (dr.Read())
				{
					FormGroup info = new FormGroup();
					FormGroupDaoHelper.DataReader2Field(dr, ref info);
					result.Add(info);
				}
				return result;
			}
		}


		/// <summary>
		/// Returns the groups whose SERVERCODE equals the Code of any given server. Null and empty
		/// lists are rejected first, which the do-while below needs, because its body indexes
		/// servers[0] before any bound check.
		/// </summary>
		public List<FormGroup> GetAllFormGroupByServer(List<Server> servers)
		{
			if (servers == null || servers.Count == 0)
			{
				throw new Exception("没有输入服务器信息！");
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("select ");
			sb.Append(FormGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sb.Append(" from ");
			sb.Append(ParamTableProvider.GetTableName(ParamTableType.Group, this._paramType));
			sb.Append(" where ");

			// i both numbers the parameters and indexes servers. Each pass adds a placeholder and
			// its parameter with the same suffix, so the suffixed names stay unique.
			int i = 0;
			List<IDaParameter> paramList = new List<IDaParameter>();
			IDao dao = ParamTableProvider.GetDAO();
			do
			{
				if (i != 0) sb.Append(" or ");
				// For two servers with a token of ":" this gives " SERVERCODE=:SERVERCODE0 or
				// SERVERCODE=:SERVERCODE1 ", with parameters SERVERCODE0 and SERVERCODE1 bound to
				// servers[0].Code and servers[1].Code.
				sb.AppendFormat(" {0}={1}{0}{2} ",
					"SERVERCODE", this.Helper.ParameterToken, i);
				paramList.Add(dao.CreateParameter("SERVERCODE" + i, DbType.String, servers[i].Code));
			} while (servers.Count > ++i);

			List<FormGroup> result = new List<FormGroup>();
			using (IDataReader reader = dao.ExecuteReader(sb.ToString(), paramList.ToArray()))
			{
				while (reader.Read())
				{
					FormGroup info = new FormGroup();
					FormGroupDaoHelper.DataReader2Field(reader, ref info);
					result.Add(info);
				}
			}
			// Rows are mapped by FormGroupDaoHelper.DataReader2Field. An empty list means no group
			// belongs to any of the servers.
			return result;
		}

        /// <summary>
        /// Builds the nine parameters for InsertFormGroup, one per placeholder. Each ParameterName
        /// equals the column name used after the token, and the array is in the same order as the
        /// insert's column list.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, FormGroup formGroup)
        {
            IDaParameter[] paramArray = new IDaParameter[9];

            IDaParameter param1 = dao.CreateParameter();
            param1.DbType = DbType.Int32;
            param1.ParameterName = "fmgp_id";
            param1.Value = formGroup.ID;
            paramArray[0] = param1;

            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = DbType.String;
            param2.ParameterName = "fmgp_order";
            // A null or empty Order is replaced with OrderGenerator.NewStringOrder(), so every
            // inserted row gets an order value. A non-empty Order is stored unchanged.
            param2.Value = string.IsNullOrEmpty(formGroup.Order) ? OrderGenerator.NewStringOrder() : formGroup.Order;
            paramArray[1] = param2;

            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = DbType.String;
            param3.ParameterName = "fmgp_title";
            param3.Value = formGroup.Title;
            paramArray[2] = param3;

            IDaParameter param4 = dao.CreateParameter();
            param4.DbType = DbType.String;
            param4.ParameterName = "fmgp_desc";
            param4.Value = formGroup.Description;
            paramArray[3] = param4;

            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = DbType.Int32;
            param5.ParameterName = "FMGP_TaskId";
            param5.Value = formGroup.TaskId;
            paramArray[4] = param5;

            IDaParameter param6 = dao.CreateParameter();
            param6.DbType = DbType.String;
            param6.ParameterName = "fmgp_parentid";
            // ParentID is declared as DbType.String here and in GetUpdateParams, while
            // fmgp_parentid is bound as Int32 in the root and child queries.
            param6.Value = formGroup.ParentID;
            paramArray[5] = param6;
            
            IDaParameter param7 = dao.CreateParameter();
            param7.DbType = DbType.String;
            param7.ParameterName = "SERVERCODE";
            param7.Value = formGroup.ServerCode;
            paramArray[6] = param7;

            IDaParameter param8 = dao.CreateParameter();
            param8.DbType = DbType.DateTime;
            param8.ParameterName = "UPDATETIME";
            // UpdateTime is passed as held on the object; nothing in this method sets it to the
            // current time.
            param8.Value = formGroup.UpdateTime;
            paramArray[7] = param8;

            IDaParameter param9 = dao.CreateParameter();
            param9.DbType = DbType.String;
            param9.ParameterName = "fmgp_fetchcondition";
            param9.Value = formGroup.FetchCondition;
            paramArray[8] = param9;

            return paramArray;
        }

        /// <summary>
        /// Builds the nine parameters for UpdateFormGroup. They carry the same names as that
        /// statement's placeholders, but not in the same order: fmgp_id is sixth here and last in
        /// the statement.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, FormGroup formGroup)
        {
            IDaParameter[] paramArray = new IDaParameter[9];

            IDaParameter param1 = dao.CreateParameter();
            param1.DbType = DbType.String;
            param1.ParameterName = "fmgp_order";
            // Order is passed as is, with no generated fallback, so an empty Order is written to
            // the row.
            param1.Value = formGroup.Order;
            paramArray[0] = param1;

            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = DbType.String;
            param2.ParameterName = "fmgp_title";
            param2.Value = formGroup.Title;
            paramArray[1] = param2;

            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = DbType.String;
            param3.ParameterName = "fmgp_desc";
            param3.Value = formGroup.Description;
            paramArray[2] = param3;

            IDaParameter param4 = dao.CreateParameter();
            param4.DbType = DbType.String;
            param4.ParameterName = "fmgp_parentid";
            param4.Value = formGroup.ParentID;
            paramArray[3] = param4;

            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = DbType.Int32;
            param5.ParameterName = "FMGP_TaskId";
            param5.Value = formGroup.TaskId;
            paramArray[4] = param5;

            IDaParameter param6 = dao.CreateParameter();
            param6.DbType = DbType.Int32;
            param6.ParameterName = "fmgp_id";
            param6.Value = formGroup.ID;
            paramArray[5] = param6;

            IDaParameter param7 = dao.CreateParameter();
            param7.DbType = DbType.String;
            param7.ParameterName = "SERVERCODE";
            param7.Value = formGroup.ServerCode;
            paramArray[6] = param7;

            IDaParameter param8 = dao.CreateParameter();
            param8.DbType = DbType.DateTime;
            param8.ParameterName = "UPDATETIME";
            param8.Value = formGroup.UpdateTime;
            paramArray[7] = param8;

            IDaParameter param9 = dao.CreateParameter();
            param9.DbType = DbType.String;
            param9.ParameterName = "fmgp_fetchcondition";
            param9.Value = formGroup.FetchCondition;
            paramArray[8] = param9;

            return paramArray;
        }

        /// <summary>
        /// Public and static, so it needs no instance. The caller picks the parameter name to match
        /// its placeholder; every call in this class passes "fmgp_id". The parameter is created
        /// through ParamTableProvider.GetDAO(), not through the DAO that later runs the statement.
        /// </summary>
        public static IDaParameter GetGroupIdParam(string fieldName,int formGroupId)
        {
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = formGroupId;
            return param;
        }

        /// <summary>
        /// The name is fixed to fmgp_parentid to match the placeholder in the root and child
        /// queries. The argument is the parent's ID, and 0 selects root groups.
        /// </summary>
        private IDaParameter GetParentIdParam(IDao dao, int formGroupId)
        {
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "fmgp_parentid";
            param.Value = formGroupId;
            return param;
        }

        /// <summary>
        /// Used only by ExchangeFormGroup to bind the other group's order string under the
        /// fmgp_order name.
        /// </summary>
        private IDaParameter GetGroupOrderParam(IDao dao, string order)
        {
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "fmgp_order";
            param.Value = order;
            return param;
        }
    }
}
