/*
 * Stores and reads form definitions in one parameter table through the current context's IDao.
 * Each statement is built as text with the provider's parameter token and gets its values as named
 * parameters. The table name comes from ParamTableProvider for the Form table type and the
 * ParamType given at construction, so every statement of one instance targets the same table.
 * Inserts and full updates take their 22 values from GetInsertParams and GetUpdateParams, while
 * single-column setters and getters handle layout bytes, Excel bytes and text data.
 * FormDefineDaoHelper supplies the select column list and maps rows to entities, and
 * GetFormByField joins form, data region, region link and form group tables to group forms by
 * field ID.
 */
namespace CaltaFen.ROL.Definitions {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Data;

	using com.miletra.util;

	using CaltaFen.Nep;
	using CaltaFen.Nep.DA;
	using CaltaFen.Library.DAO;

	/// <summary>
	/// 该类为表单DAO的实现类
	/// </summary>
	internal class FormDAO : IFormDAO {
		/// <summary>
		/// 参数类型
		/// </summary>
		private readonly ParamType _paramType;

		/// <summary>
		/// Read from AppUtils.CurrentContext on every access, so each method uses whichever context
		/// is current when it runs rather than one captured at construction.
		/// </summary>
		private IContext Context {
			get { return AppUtils.CurrentContext; }
		}

		/// <summary>
		/// Builds a new DatabaseHelper over the current context on each access. Some methods keep
		/// one helper in a local and reuse its ParameterToken; others read this property several
		/// times and get a fresh helper each time.
		/// </summary>
		private DatabaseHelper Helper {
			get { return new DatabaseHelper(Context); }
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="paramType">参数类型</param>
		public FormDAO(ParamType paramType = ParamType.RunTime) {
			// With no argument the instance works on the RunTime variant of the form table.
			this._paramType = paramType;
		}

		#region SQL语句部分
		/// <summary>
		/// 获取表名
		/// </summary>
		/// <returns>返回获取到的表名</returns>
		private string GetTableName() {
			// GetFormByField does not use this method; it asks ParamTableProvider directly, with
			// the same ParamType, for each of the tables it joins.
			return ParamTableProvider.GetTableName(ParamTableType.Form, this._paramType);
		}

		/// <summary>
		/// 插入表单定义
		/// </summary>
		/// <param name="formDefine">表单定义的实体</param>
		public int InsertFormDefine(FormDefine formDefine) {
			IDao dao = this.Context.Dao;
			// Only a zero or negative ID is replaced from the Form sequence; a positive ID is kept
			// as given. The chosen ID is stored back on the passed entity and also returned.
			if (formDefine.ID <= 0) {
				formDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.Form);
			}

			DatabaseHelper helper = this.Helper;
			StringBuilder sql = new StringBuilder();
			// The column list and the values list must name the same 22 fields in the same order.
			// Each placeholder is the token followed by the column name, which is also the name
			// GetInsertParams gives the matching parameter.
			sql.Append(" insert into ");
			sql.Append(this.GetTableName());
			sql.Append("(");
			sql.Append(FormFields.Id).Append(",");
			sql.Append(FormFields.TaskId).Append(",");
			sql.Append(FormFields.Order).Append(",");
			sql.Append(FormFields.Title).Append(",");
			sql.Append(FormFields.BinaryData).Append(",");
			sql.Append(FormFields.Code).Append(",");
			sql.Append(FormFields.Condition).Append(",");
			sql.Append(FormFields.Desc).Append(",");
			sql.Append(FormFields.XlsData).Append(",");
			sql.Append(FormFields.FillingGuide).Append(",");
			sql.Append(FormFields.SerialNumber).Append(",");
			sql.Append(FormFields.SubTitle).Append(",");
			sql.Append(FormFields.TextData).Append(",");
			sql.Append(FormFields.Unit).Append(",");
			sql.Append(FormFields.VersionFlag).Append(",");
			sql.Append(FormFields.ServerCode).Append(",");
			sql.Append(FormFields.UpdateTime).Append(",");
			sql.Append(FormFields.FormType).Append(",");
			sql.Append(FormFields.FetchCondition).Append(",");
			sql.Append(FormFields.AnalyData).Append(",");
			sql.Append(FormFields.FormulaShare).Append(",");
			sql.Append(FormFields.BigDataChanged);
			sql.Append(")");
			sql.Append(" values ");
			sql.Append("(");
			sql.Append(helper.ParameterToken).Append(FormFields.Id).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.TaskId).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.Order).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.Title).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.BinaryData).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.Code).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.Condition).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.Desc).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.XlsData).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.FillingGuide).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.SerialNumber).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.SubTitle).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.TextData).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.Unit).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.VersionFlag).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.ServerCode).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.UpdateTime).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.FormType).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.FetchCondition).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.AnalyData).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.FormulaShare).Append(",");
			sql.Append(helper.ParameterToken).Append(FormFields.BigDataChanged);
			sql.Append(")");
			// When the entity has no order, GetInsertParams generates one for the database, but
			// that generated value is not copied back onto formDefine, so the caller's entity
			// still has an empty order afterwards.
			dao.ExecuteNonQuery(sql.ToString(), this.GetInsertParams(dao, formDefine));
			return formDefine.ID;
		}

		/// <summary>
		/// 更新表单定义
		/// </summary>
		/// <param name="formDefine">表单定义实体</param>
		public void UpdateFormDefine(FormDefine formDefine) {
			// Rewrites every column except the ID from the entity; the ID appears only in the
			// where clause. The affected row count is not checked, so an ID with no matching row
			// returns without any signal.
			DatabaseHelper helper = this.Helper;
			StringBuilder sql = new StringBuilder();
			sql.Append(" update ");
			sql.Append(this.GetTableName());
			sql.Append(" set ");
			sql.Append(FormFields.TaskId).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.TaskId).Append(",");
			sql.Append(FormFields.Order).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Order).Append(",");
			sql.Append(FormFields.Title).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Title).Append(",");
			sql.Append(FormFields.BinaryData).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.BinaryData).Append(",");
			sql.Append(FormFields.Code).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Code).Append(",");
			sql.Append(FormFields.Condition).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Condition).Append(",");
			sql.Append(FormFields.Desc).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Desc).Append(",");
			sql.Append(FormFields.XlsData).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.XlsData).Append(",");
			sql.Append(FormFields.FillingGuide).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.FillingGuide).Append(",");
			sql.Append(FormFields.SerialNumber).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.SerialNumber).Append(",");
			sql.Append(FormFields.SubTitle).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.SubTitle).Append(",");
			sql.Append(FormFields.TextData).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.TextData).Append(",");
			sql.Append(FormFields.Unit).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Unit).Append(",");
			sql.Append(FormFields.VersionFlag).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.VersionFlag).Append(",");
			sql.Append(FormFields.FormType).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.FormType).Append(",");
			sql.Append(FormFields.ServerCode).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.ServerCode).Append(",");
			sql.Append(FormFields.UpdateTime).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.UpdateTime).Append(",");
			sql.Append(FormFields.FetchCondition).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.FetchCondition).Append(",");
			sql.Append(FormFields.AnalyData).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.AnalyData).Append(",");
			sql.Append(FormFields.FormulaShare).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.FormulaShare).Append(",");
			sql.Append(FormFields.BigDataChanged).Append("=");
			// The last set item has no trailing comma before the where clause; a column appended
			// after it needs the comma moved.
			sql.Append(helper.ParameterToken).Append(FormFields.BigDataChanged);
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			// This placeholder name must match the ID parameter built in GetUpdateParams, whose
			// array order (ID at slot 15) differs from the order of placeholders in this text.
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(), this.GetUpdateParams(dao, formDefine));
		}

		/// <summary>
		/// 同步分析公式数据
		/// </summary>
		/// <param name="formDefine">表单定义</param>
		/// <returns>更新是否成功</returns>
		public bool SynchrizeAnalyDataToFormDefine(FormDefine formDefine) {
			// Writes only the analysis data column. The result is true when the update touched at
			// least one row, so false means no form had that ID.
			DatabaseHelper helper = this.Helper;
			StringBuilder sql = new StringBuilder();
			sql.Append(" update ");
			sql.Append(this.GetTableName());
			sql.Append(" set ");
			sql.Append(FormFields.AnalyData).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.AnalyData);
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			return dao.ExecuteNonQuery(
					sql.ToString(),
					dao.CreateParameter(FormFields.Id, DbType.Int32, formDefine.ID),
					dao.CreateParameter(FormFields.AnalyData, DbType.Binary, formDefine.AnalData)
				) > 0;
		}

		/// <summary>
		/// 按表单ID删除表单
		/// </summary>
		/// <param name="formId">表单ID</param>
		public void DeleteFormDefine(int formId) {
			// Deletes from the form table alone, by its ID column.
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(),
				GetFormIdParam(dao, FormFields.Id, formId));
		}

		/// <summary>
		/// 按任务Id删除定义
		/// </summary>
		/// <param name="taskId">任务ID</param>
		public void DeleteFormDefineByTask(int taskId) {
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(this.GetTableName());
			// Produces where, the task column, '=', the token and the column name again, so the
			// parameter created below must be named FormFields.TaskId.
			sql.AppendFormat(
				" where {0} ={1}{0} ",
				FormFields.TaskId,
				this.Helper.ParameterToken
			);

			IDao dao = this.Context.Dao;
			// The parameter name is the same column constant used inside the format above, which
			// keeps placeholder and parameter paired.
			IDaParameter param = dao.CreateParameter(FormFields.TaskId, DbType.Int32, taskId);
			dao.ExecuteNonQuery(sql.ToString(), param);
		}

		/// <summary>
		/// 删除所有表单定义
		/// </summary>
		public void DeleteAllFormDefines() {
			// No where clause: every row of this instance's form table is removed, bounded only by
			// which table ParamType selects.
			StringBuilder sql = new StringBuilder();
			sql.Append(" delete from ");
			sql.Append(this.GetTableName());

			IDao dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString());
		}

		/// <summary>
		/// 按表单ID查询表单定义
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <returns>表单定义</returns>
		public FormDefine QueryFormById(int formId) {
			// Stays null when no row matches. If several rows share the ID, each read overwrites
			// the previous one, so the last row by the order column is returned.
			FormDefine formDefine = null;

			IDao dao = this.Context.Dao;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			// These four arguments give the column list that DataReader2Field expects. The same
			// call appears in each full-entity query here; the variants without binary data pass
			// true as the last argument instead.
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);
			sql.Append(" order by ").Append(FormFields.Order);

			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetFormIdParam(dao, FormFields.Id, formId))) {
				while (reader.Read()) {
					formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine);
				}
			}
			return formDefine;
		}

		/// <summary>
		/// 按表单FormTitle查询表单数量
		/// </summary>
		/// <param name="title">表单标题</param>
		/// <returns>该标题的表单数量</returns>
		public int QueryFormByTitle(string title) {
			// Returns how many forms carry exactly this title, not a form; zero means no form has
			// it. The scalar is turned into text and parsed, which accepts whatever numeric type
			// the provider returns for count(*).
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(" count ");
			sql.Append("(");
			sql.Append("*");
			sql.Append(")");
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Title).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Title);
			IDao dao = this.Context.Dao;

			int num = int.Parse(dao.ExecuteScalar(sql.ToString(), GetFormTitleParam(dao, title)).ToString());
			return num;
		}

		/// <summary>
		/// 按表单Code在任务中查询表单定义
		/// </summary>
		/// <param name="formCode">表单Code</param>
		/// <param name="taskId">任务ID</param>
		/// <returns>表单定义</returns>
		public FormDefine QueryFormByCodeInTask(string formCode, int taskId) {
			// Filters on both code and task. If more than one row matches, the last one by the
			// order column wins, and null is returned when none match.
			FormDefine formDefine = null;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Code).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Code);
			sql.AppendFormat(
				" and {0}={1}{0} ",
				FormFields.TaskId,
				this.Helper.ParameterToken
			);
			sql.Append(" order by ").Append(FormFields.Order);

			IDao dao = this.Context.Dao;
			IDaParameter taskIdParam = dao.CreateParameter(FormFields.TaskId, DbType.Int32, taskId);
			// The code parameter is passed before the task parameter, matching the order of their
			// placeholders in the text.
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetFormCodeParam(dao, formCode), taskIdParam)) {
				while (reader.Read()) {
					formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine);
				}
			}
			return formDefine;
		}

		/// <summary>
		/// 按表单Code查询表单定义
		/// </summary>
		/// <param name="formCode">表单Code</param>
		/// <returns>表单定义</returns>
		public List<FormDefine> QueryFormByCode(string formCode) {
			// Unlike the task-scoped lookup, this keeps every match across all tasks, sorted by
			// the order column; an unmatched code gives an empty list, not null. Each row gets its
			// own FormDefine even though the variable is declared outside the loop.
			FormDefine formDefine = null;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Code).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Code);
			sql.Append(" order by ").Append(FormFields.Order);

			IDao dao = this.Context.Dao;
			List<FormDefine> formDefines = new List<FormDefine>();
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(),
				GetFormCodeParam(dao, formCode))) {
				while (reader.Read()) {
					formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine);
					formDefines.Add(formDefine);
				}
			}
			return formDefines;
		}

		/// <summary>
		/// 查询任务下所有表单定义
		/// </summary>
		public List<FormDefine> GetAllFormDefineInTask(int taskId) {
			// Returns all forms of the task sorted by the order column, or an empty list when the
			// task has none.
			List<FormDefine> formDefines = new List<FormDefine>();

			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.AppendFormat(
				" where {0} ={1}{0} ",
				FormFields.TaskId,
				this.Helper.ParameterToken
			);
			sql.Append(" order by ");
			sql.Append(FormFields.Order);

			IDao dao = this.Context.Dao;
			IDaParameter taskIdParam = dao.CreateParameter(FormFields.TaskId, DbType.Int32, taskId);
			// The task parameter is the only one; its name matches the placeholder built by the
			// format above.
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), taskIdParam)) {
				while (reader.Read()) {
					FormDefine formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine);
					formDefines.Add(formDefine);
				}
			}
			return formDefines;
		}

		/// <summary>
		/// 查询任务下所有表单定义(不包含BinaryData)
		/// </summary>
		public List<FormDefine> GetAllFormDefineInTaskWithoutBinaryData(int taskId) {
			List<FormDefine> formDefines = new List<FormDefine>();

			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			// The true last argument leaves the binary data column out of the select, and the same
			// true goes to DataReader2Field below so it does not look for that column. The two
			// flags must change together.
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, true));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.AppendFormat(
				" where {0} ={1}{0} ",
				FormFields.TaskId,
				this.Helper.ParameterToken
			);
			sql.Append(" order by ");
			sql.Append(FormFields.Order);

			IDao dao = this.Context.Dao;
			IDaParameter taskIdParam = dao.CreateParameter(FormFields.TaskId, DbType.Int32, taskId);
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), taskIdParam)) {
				while (reader.Read()) {
					FormDefine formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine, true);
					formDefines.Add(formDefine);
				}
			}
			return formDefines;
		}

		/// <summary>
		/// 查询所有表单定义
		/// </summary>
		public List<FormDefine> GetAllFormDefines() {
			// Reads every row of the table with no filter, binary columns included;
			// GetAllFormDefinesExceptBinaryData is the variant that leaves BinaryData out.
			List<FormDefine> formDefines = new List<FormDefine>();
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" order by ");
			sql.Append(FormFields.Order);

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sql.ToString())) {
				while (reader.Read()) {
					FormDefine formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine);
					formDefines.Add(formDefine);
				}
			}
			return formDefines;
		}

		/// <summary>
		/// 查询所有表单定义(不包含BinaryData)
		/// </summary>
		public List<FormDefine> GetAllFormDefinesExceptBinaryData() {
			List<FormDefine> formDefines = new List<FormDefine>();
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			// Same pairing as the task variant: true here and true in DataReader2Field below, so
			// select list and mapper agree.
			sql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, true));
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" order by ");
			sql.Append(FormFields.Order);

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sql.ToString())) {
				while (reader.Read()) {
					FormDefine formDefine = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref formDefine, true);
					formDefines.Add(formDefine);
				}
			}
			return formDefines;
		}

		/// <summary>
		/// 交换表单顺序
		/// </summary>
		/// <param name="formId1">表单ID1</param>
		/// <param name="formId2">表单ID2</param>
		public void ExchangeForm(int formId1, int formId2) {
			// Swaps the order values of two forms in four statements: two reads of the current
			// orders, then two updates. Both orders are read before any write, so each update uses
			// the other form's original value. Example: form 5 with order 'A' and form 9 with
			// order 'B' end with form 5 holding 'B' and form 9 holding 'A'.
			List<IDaParameter> param1 = new List<IDaParameter>();
			List<IDaParameter> param2 = new List<IDaParameter>();

			DatabaseHelper helper = this.Helper;
			IDao dao = this.Context.Dao;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormFields.Order);
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Id);
			param1.Add(GetFormIdParam(dao, FormFields.Id, formId1));
			// The order comes back as text and goes out again as a String parameter, so whatever
			// value the column holds is copied over unchanged.
			string formOrder1 = dao.ExecuteScalar(sql.ToString(), param1.ToArray()).ToString();

			param2.Add(GetFormIdParam(dao, FormFields.Id, formId2));
			string formOrder2 = dao.ExecuteScalar(sql.ToString(), param2.ToArray()).ToString();

			// Setting Length to 0 empties the builder so the update text replaces the select text;
			// the select is no longer needed because both orders are already read.
			sql.Length = 0;
			sql.Append(" update ");
			sql.Append(this.GetTableName());
			sql.Append(" set ");
			sql.Append(FormFields.Order).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Order);
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(helper.ParameterToken).Append(FormFields.Id);

			// Each list already holds its form's ID parameter from the select; adding the other
			// form's order here lets the same list drive the update's where and set placeholders.
			param1.Add(GetFormOrderParam(dao, formOrder2));
			dao.ExecuteNonQuery(sql.ToString(), param1.ToArray());
			param2.Add(GetFormOrderParam(dao, formOrder1));
			dao.ExecuteNonQuery(sql.ToString(), param2.ToArray());
		}

		/// <summary>
		/// 保存表单的版面数据
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <param name="binaryDataStr">版面数据</param>
		public void SetReportDataToForm(int formId, string binaryDataStr) {
			// The string becomes bytes with Encoding.Default, the running platform's default
			// encoding. GetReportDataFromForm returns those raw bytes, so a reader must decode
			// with the same encoding to get the text back.
			byte[] buffer = Encoding.Default.GetBytes(binaryDataStr);

			StringBuilder sql = new StringBuilder();
			sql.Append(" update ");
			sql.Append(this.GetTableName());
			sql.Append(" set ");
			sql.Append(FormFields.BinaryData).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.BinaryData);
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			// The binary parameter is listed before the ID parameter, matching the order of the
			// placeholders in the text.
			dao.ExecuteNonQuery(sql.ToString(), GetFormBinaryDataParam(dao, buffer), 
				GetFormIdParam(dao, FormFields.Id, formId));
		}

		/// <summary>
		/// 保存表单的Excel数据
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <param name="xlsDataStr">Excel数据</param>
		public void SetExcelDataToForm(int formId, string xlsDataStr) {
			// Same path as the layout data: Encoding.Default bytes written to the Excel data
			// column, returned raw by GetExcelDataFromForm.
			byte[] buffer = Encoding.Default.GetBytes(xlsDataStr);

			StringBuilder sql = new StringBuilder();
			sql.Append(" update ");
			sql.Append(this.GetTableName());
			sql.Append(" set ");
			sql.Append(FormFields.XlsData).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.XlsData);
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(), GetFormXlsDataParam(dao, buffer), 
				GetFormIdParam(dao, FormFields.Id, formId));
		}

		/// <summary>
		/// 保存表单的文本型数据
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <param name="textData">文本型数据</param>
		public void SetTextDataToForm(int formId, string textData) {
			// Stores the text as a String parameter with no byte conversion, unlike the two binary
			// setters above; GetTextDataFromForm reads it back as a string.
			StringBuilder sql = new StringBuilder();
			sql.Append(" update ");
			sql.Append(this.GetTableName());
			sql.Append(" set ");
			sql.Append(FormFields.TextData).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.TextData);
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			dao.ExecuteNonQuery(sql.ToString(), GetFormTextDataParam(dao, textData), 
				GetFormIdParam(dao, FormFields.Id, formId));
		}

		/// <summary>
		/// 获取表单的版面数据
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <returns>版面数据</returns>
		public byte[] GetReportDataFromForm(int formId) {
			// Returns null when no row has the ID or when the column is null or empty; otherwise a
			// new array holding the whole column value.
			byte[] result = null;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormFields.BinaryData);
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetFormIdParam(dao, FormFields.Id, formId))) {
				while (reader.Read()) {
					// A database null reads as DBNull, whose ToString is empty, so this test skips
					// null columns before GetBytes is called on them.
					if (!(string.IsNullOrEmpty(reader[0].ToString()) ||
							reader[0].ToString().Length <= 0)) {
						long readSize = 0;
						// With a null buffer GetBytes copies nothing and reports the field's total
						// length, so this first call only sizes the array. Example: a 10-byte
						// value gives readSize 10, then a 10-element array, then the second call
						// copies all 10 bytes from offset 0.
						readSize = reader.GetBytes(0, 0, result, 0, 1);
						if (readSize >= 1) {
							result = new byte[readSize];
							reader.GetBytes(0, 0, result, 0, (int) readSize);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 获取表单的Excel数据
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <returns>Excel数据</returns>
		public byte[] GetExcelDataFromForm(int formId) {
			// Same two-step read as GetReportDataFromForm, on the Excel data column: null for no
			// row or an empty value, otherwise the full bytes.
			byte[] result = null;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormFields.XlsData);
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetFormIdParam(dao, FormFields.Id, formId))) {
				while (reader.Read()) {
					if (!(string.IsNullOrEmpty(reader[0].ToString()) ||
							reader[0].ToString().Length <= 0)) {
						long readSize = 0;
						readSize = reader.GetBytes(0, 0, result, 0, 1);
						if (readSize >= 1) {
							result = new byte[readSize];
							reader.GetBytes(0, 0, result, 0, (int) readSize);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 获取表单的文本型数据
		/// </summary>
		/// <param name="formId">表单ID</param>
		/// <returns>文本型数据</returns>
		public string GetTextDataFromForm(int formId) {
			// Returns null when no row has the ID, but an empty string when the row exists and the
			// column is null, because DBNull.ToString gives an empty string.
			string result = null;
			StringBuilder sql = new StringBuilder();
			sql.Append(" select ");
			sql.Append(FormFields.TextData);
			sql.Append(" from ");
			sql.Append(this.GetTableName());
			sql.Append(" where ");
			sql.Append(FormFields.Id).Append("=");
			sql.Append(this.Helper.ParameterToken).Append(FormFields.Id);

			IDao dao = this.Context.Dao;
			using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetFormIdParam(dao, FormFields.Id, formId))) {
				while (reader.Read()) {
					// Read by column name rather than by position, unlike the binary getters that
					// use index 0.
					result = reader[FormFields.TextData].ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// 获得指定服务器上所有的表单
		/// </summary>
		/// <param name="servers">服务器范围</param>
		/// <returns>表单范围</returns>
		public List<FormDefine> GetAllFormByServer(List<Server> servers) {
			// A null or empty list throws rather than returning an empty result; with no servers
			// the text would end in a bare ' where ' with no condition.
			if (servers == null || servers.Count == 0) {
				throw new Exception("没有输入服务器信息！");
			}

			StringBuilder strSql = new StringBuilder();
			strSql.Append("select ");
			strSql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			strSql.Append(" from ");
			strSql.Append(this.GetTableName());
			strSql.Append(" where ");
			List<IDaParameter> param = new List<IDaParameter>();
			IDao dao = this.Context.Dao;
			// Each server adds one equality test joined by 'or', with a parameter named SERVERCODE
			// plus its index so names stay unique. For two servers the condition reads
			// ServerCode=<token>SERVERCODE0 or ServerCode=<token>SERVERCODE1, with two matching
			// String parameters.
			for (int i = 0; i < servers.Count; i++) {
				if (i != 0) {
					strSql.Append(" or ");
				}
				strSql.AppendFormat(
					" {0}={1}{2} ",
					FormFields.ServerCode,
					this.Helper.ParameterToken,
					"SERVERCODE" + i
				);
				param.Add(dao.CreateParameter(
					"SERVERCODE" + i, DbType.String, servers[i].Code));
			}

			// No order by clause is added here, so rows come back in whatever order the database
			// returns them.
			List<FormDefine> result = new List<FormDefine>();
			using (IDataReader reader = dao.ExecuteReader(strSql.ToString(), param.ToArray())) {
				while (reader.Read()) {
					FormDefine form = new FormDefine();
					FormDefineDaoHelper.DataReader2Field(reader, ref form);
					result.Add(form);
				}
			}
			return result;
		}

		/// <summary>
		/// 按字段查找表单
		/// </summary>
		/// <param name="fieldDefines">字段列表</param>
		/// <param name="taskId">任务Id</param>
		/// <returns>以字段Id为键值，表单列表为值的字典</returns>
		public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId) {
			// Returns a map from field ID to the forms whose data regions link to that field,
			// restricted to forms in groups of the given task. Every input field ID gets a key
			// even when no form matches, so callers can index it directly; null or empty input
			// returns an empty map without querying.
			Dictionary<int, List<FormDefine>> mapList = new Dictionary<int, List<FormDefine>>();
			if (fieldDefines == null || fieldDefines.Count == 0) {
				return mapList;
			}

			StringBuilder strSql = new StringBuilder();
			strSql.Append("select ");
			strSql.Append(FormDefineDaoHelper.GetSqlStrOfInsert(false, true, null, false));
			// The link expression from the inner t8 result is appended after the standard form
			// columns and read back by position in the loop below.
			strSql.Append(", t8.");
			strSql.Append(TableDataRegionLinkFields.LinkExpression);
			strSql.Append(" from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, this._paramType));
			// Inner to outer: t gives the task's form groups, t2 the distinct form IDs linked to
			// them, t3 those forms, t4 their data regions, and t1 (named t6) the region links in
			// those regions whose link expression is one of the field IDs. t5 joins t6 back to its
			// region to get the form ID as t8, and t7 supplies the form row.
			strSql.Append(" t7 ,(select t5.");
			strSql.Append(TableDataRegionFields.FormId);
			strSql.Append(", t6.");
			strSql.Append(TableDataRegionLinkFields.LinkExpression);
			strSql.Append(" from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, this._paramType));
			strSql.Append(" t5, (select ");
			strSql.AppendFormat(" t1.{0}, t1.{1}",
				TableDataRegionLinkFields.DataRegionId, TableDataRegionLinkFields.LinkExpression);
			strSql.Append(" from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegionLink, this._paramType));
			strSql.Append(" t1 ");
			strSql.Append(" where t1.");
			// fids keeps every input ID, duplicates included, while the ContainsKey check gives
			// the map one key per distinct ID and avoids a duplicate-key exception.
			int[] fids = new int[fieldDefines.Count];
			for (int i = 0; i < fieldDefines.Count; i++) {
				fids[i] = fieldDefines[i].ID;
				if (!mapList.ContainsKey(fieldDefines[i].ID)) {
					mapList.Add(fieldDefines[i].ID, new List<FormDefine>());
				}
			}
			// The format puts the link expression column before the IN list, which is why the text
			// above ends with 't1.'. A quote character is passed along with the IDs; the
			// expression is read back below as a string and parsed to int.
			string sqlIN = TableDataRegionLinkFields.LinkExpression + " in ({0})";
			string handlerSql = ParamTableProvider.HandlerSQLINExpReachMaxSize<int>(fids, sqlIN, "'");

			strSql.Append(handlerSql);
			strSql.Append(" and t1.");
			strSql.Append(TableDataRegionLinkFields.DataRegionId);
			strSql.Append(" in ");
			strSql.Append("( select t4.");
			strSql.Append(TableDataRegionFields.Id);
			strSql.Append(" from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, this._paramType));
			strSql.Append(" t4 where t4.");
			strSql.Append(TableDataRegionFields.FormId);
			strSql.Append(" in ");
			strSql.Append("( select t3.");
			strSql.Append(FormFields.Id);
			strSql.Append(" from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, this._paramType));
			strSql.Append(" t3 where t3.");
			strSql.Append(FormFields.Id);
			strSql.Append(" in ");
			strSql.Append("( select distinct(t2.");
			strSql.Append(FormGroupLinkFields.FormId);
			strSql.Append(") from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, this._paramType));
			strSql.Append(" t2 where t2.");
			strSql.Append(FormGroupLinkFields.GroupId);
			strSql.Append(" in ");
			strSql.Append("(select t.");
			strSql.Append(FormGroupFields.Id);
			strSql.Append(" from ");
			strSql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroup, this._paramType));
			strSql.Append(" t where t.");
			strSql.AppendFormat(
				"{0}={1}{0}",
				FormGroupFields.TaskId,
				this.Helper.ParameterToken
			);
			strSql.Append("))))) t6");
			strSql.AppendFormat(" where t5.{0}= t6.{1}) t8",
				TableDataRegionFields.Id, TableDataRegionLinkFields.DataRegionId);
			strSql.AppendFormat(" where t7.{0}= t8.{1}",
				FormFields.Id, TableDataRegionFields.FormId);

			IDao dao = this.Context.Dao;
			// This is the statement's only parameter; its name must match the placeholder built
			// from FormGroupFields.TaskId in the innermost subquery.
			IDaParameter taskIDParam = dao.CreateParameter(FormGroupFields.TaskId, DbType.Int32, taskId);
			using (IDataReader reader = dao.ExecuteReader(strSql.ToString(), taskIDParam)) {
				while (reader.Read()) {
					FormDefine form = new FormDefine();
					// A form linked to several fields appears once per link and so lands in
					// several lists; each row read creates a separate FormDefine even for the same
					// form.
					FormDefineDaoHelper.DataReader2Field(reader, ref form);
					// Position 21 is meant to be the link expression appended after the columns
					// GetSqlStrOfInsert emits, so a change to that column list moves this index. A
					// null expression stops the whole read with an exception.
					if (!(reader.IsDBNull(21))) {
						string fid = reader.GetString(21);
						// The parsed value finds a key only when the stored expression is the
						// plain integer text of a requested ID; text that does not parse throws a
						// FormatException, and an unknown number throws KeyNotFoundException.
						mapList[int.Parse(fid)].Add(form);
					} else {
						throw new Exception("链接表达式解析错误，不能转换为Int或为DbNull");
					}
				}
			}

			return mapList;
		}
		#endregion

		#region 参数设置方法
		/// <summary>
		/// 设置插入参数
		/// </summary>
		/// <param name="form">表单定义</param>
		/// <returns>返回设置好的参数数组</returns>
		private IDaParameter[] GetInsertParams(IDao dao, FormDefine form) {
			// Builds one parameter per inserted column, 22 in all, each named exactly as its
			// column so it matches the placeholders in InsertFormDefine. Slot order follows the
			// insert list except that FormType, at slot 15, comes before ServerCode and
			// UpdateTime.
			IDaParameter[] parms = new IDaParameter[22];

			IDaParameter fmParam = dao.CreateParameter();
			fmParam.DbType = DbType.Int32;
			fmParam.ParameterName = FormFields.Id;
			fmParam.Value = form.ID;
			parms[0] = fmParam;

			IDaParameter fmTaskIdParam = dao.CreateParameter();
			fmTaskIdParam.DbType = DbType.Int32;
			fmTaskIdParam.ParameterName = FormFields.TaskId;
			fmTaskIdParam.Value = form.TaskId;
			parms[1] = fmTaskIdParam;

			IDaParameter orderParam = dao.CreateParameter();
			orderParam.DbType = DbType.String;
			orderParam.ParameterName = FormFields.Order;
			// A null or empty order is replaced by a fresh value from OrderGenerator, so a new row
			// always gets a sort key; the entity itself keeps its empty order.
			orderParam.Value = string.IsNullOrEmpty(form.Order) 
				? OrderGenerator.NewStringOrder() : form.Order;
			parms[2] = orderParam;

			IDaParameter titleParam = dao.CreateParameter();
			titleParam.DbType = DbType.String;
			titleParam.ParameterName = FormFields.Title;
			titleParam.Value = form.Title;
			parms[3] = titleParam;

			IDaParameter binaryDataParam = dao.CreateParameter();
			binaryDataParam.DbType = DbType.Binary;
			binaryDataParam.ParameterName = FormFields.BinaryData;
			binaryDataParam.Value = form.BinaryData;
			parms[4] = binaryDataParam;

			IDaParameter codeParam = dao.CreateParameter();
			codeParam.DbType = DbType.String;
			codeParam.ParameterName = FormFields.Code;
			codeParam.Value = form.Code;
			parms[5] = codeParam;

			IDaParameter conditionParam = dao.CreateParameter();
			conditionParam.DbType = DbType.String;
			conditionParam.ParameterName = FormFields.Condition;
			conditionParam.Value = form.ActiveCondition;
			parms[6] = conditionParam;

			IDaParameter descParam = dao.CreateParameter();
			descParam.DbType = DbType.String;
			descParam.ParameterName = FormFields.Desc;
			descParam.Value = form.Description;
			parms[7] = descParam;

			IDaParameter xlsDataParam = dao.CreateParameter();
			xlsDataParam.DbType = DbType.Binary;
			xlsDataParam.ParameterName = FormFields.XlsData;
			xlsDataParam.Value = form.XlsData;
			parms[8] = xlsDataParam;

			IDaParameter fillingGuideParam = dao.CreateParameter();
			fillingGuideParam.DbType = DbType.String;
			fillingGuideParam.ParameterName = FormFields.FillingGuide;
			fillingGuideParam.Value = form.FillingGuide;
			parms[9] = fillingGuideParam;

			IDaParameter snParam = dao.CreateParameter();
			snParam.DbType = DbType.String;
			snParam.ParameterName = FormFields.SerialNumber;
			snParam.Value = form.SerialNumber;
			parms[10] = snParam;

			IDaParameter subTitleParam = dao.CreateParameter();
			subTitleParam.DbType = DbType.String;
			subTitleParam.ParameterName = FormFields.SubTitle;
			subTitleParam.Value = form.SubTitle;
			parms[11] = subTitleParam;

			IDaParameter textDataParam = dao.CreateParameter();
			textDataParam.DbType = DbType.String;
			textDataParam.ParameterName = FormFields.TextData;
			textDataParam.Value = form.TextData;
			parms[12] = textDataParam;

			IDaParameter unitParam = dao.CreateParameter();
			unitParam.DbType = DbType.String;
			unitParam.ParameterName = FormFields.Unit;
			unitParam.Value = form.MeasureUnit;
			parms[13] = unitParam;

			IDaParameter versionFlagParam = dao.CreateParameter();
			versionFlagParam.DbType = DbType.String;
			versionFlagParam.ParameterName = FormFields.VersionFlag;
			versionFlagParam.Value = form.VersionFlag;
			parms[14] = versionFlagParam;

			IDaParameter formTypeParam = dao.CreateParameter();
			formTypeParam.DbType = DbType.Int32;
			formTypeParam.ParameterName = FormFields.FormType;
			// The enum is sent as its integer value to match the Int32 type.
			formTypeParam.Value = (int)form.FormType;
			parms[15] = formTypeParam;

			IDaParameter serverCodeParam = dao.CreateParameter();
			serverCodeParam.DbType = DbType.String;
			serverCodeParam.ParameterName = FormFields.ServerCode;
			serverCodeParam.Value = form.ServerCode;
			parms[16] = serverCodeParam;

			IDaParameter updateTimeParam = dao.CreateParameter();
			updateTimeParam.DbType = DbType.DateTime;
			updateTimeParam.ParameterName = FormFields.UpdateTime;
			updateTimeParam.Value = form.UpdateTime;
			parms[17] = updateTimeParam;

			IDaParameter fetchConditionParam = dao.CreateParameter();
			fetchConditionParam.DbType = DbType.String;
			fetchConditionParam.ParameterName = FormFields.FetchCondition;
			fetchConditionParam.Value = form.FetchCondition;
			parms[18] = fetchConditionParam;

			IDaParameter analyDataParam = dao.CreateParameter();
			analyDataParam.DbType = DbType.Binary;
			analyDataParam.ParameterName = FormFields.AnalyData;
			analyDataParam.Value = form.AnalData;
			parms[19] = analyDataParam;

			IDaParameter formulaDataParam = dao.CreateParameter();
			formulaDataParam.DbType = DbType.Int32;
			formulaDataParam.ParameterName = FormFields.FormulaShare;
			formulaDataParam.Value = form.FormulaShare;
			parms[20] = formulaDataParam;

			IDaParameter bigDataChanged = dao.CreateParameter();
			bigDataChanged.DbType = DbType.Int32;
			bigDataChanged.ParameterName = FormFields.BigDataChanged;
			bigDataChanged.Value = form.BigDataChanged;
			parms[21] = bigDataChanged;
			return parms;
		}

		/// <summary>
		/// 设置更新参数
		/// </summary>
		/// <param name="form">表单定义</param>
		/// <returns>返回设置好的参数数组</returns>
		private IDaParameter[] GetUpdateParams(IDao dao, FormDefine form) {
			// Same 22 values as the insert set, but the ID sits at slot 15 instead of slot 0 since
			// it only feeds the where clause. A column added to UpdateFormDefine needs a parameter
			// here and a larger array.
			IDaParameter[] parms = new IDaParameter[22];
			IDaParameter fmTaskIdParam = dao.CreateParameter();
			fmTaskIdParam.DbType = DbType.Int32;
			fmTaskIdParam.ParameterName = FormFields.TaskId;
			fmTaskIdParam.Value = form.TaskId;
			parms[0] = fmTaskIdParam;

			IDaParameter orderParam = dao.CreateParameter();
			orderParam.DbType = DbType.String;
			orderParam.ParameterName = FormFields.Order;
			// An empty order on update also gets a generated value, replacing whatever order the
			// stored row had.
			orderParam.Value = string.IsNullOrEmpty(form.Order) ? OrderGenerator.NewStringOrder()
				: form.Order;
			parms[1] = orderParam;

			IDaParameter titleParam = dao.CreateParameter();
			titleParam.DbType = DbType.String;
			titleParam.ParameterName = FormFields.Title;
			titleParam.Value = form.Title;
			parms[2] = titleParam;

			IDaParameter binaryDataParam = dao.CreateParameter();
			binaryDataParam.DbType = DbType.Binary;
			binaryDataParam.ParameterName = FormFields.BinaryData;
			binaryDataParam.Value = form.BinaryData;
			parms[3] = binaryDataParam;

			IDaParameter codeParam = dao.CreateParameter();
			codeParam.DbType = DbType.String;
			codeParam.ParameterName = FormFields.Code;
			codeParam.Value = form.Code;
			parms[4] = codeParam;

			IDaParameter conditionParam = dao.CreateParameter();
			conditionParam.DbType = DbType.String;
			conditionParam.ParameterName = FormFields.Condition;
			conditionParam.Value = form.ActiveCondition;
			parms[5] = conditionParam;

			IDaParameter descParam = dao.CreateParameter();
			descParam.DbType = DbType.String;
			descParam.ParameterName = FormFields.Desc;
			descParam.Value = form.Description;
			parms[6] = descParam;

			IDaParameter xlsDataParam = dao.CreateParameter();
			xlsDataParam.DbType = DbType.Binary;
			xlsDataParam.ParameterName = FormFields.XlsData;
			xlsDataParam.Value = form.XlsData;
			parms[7] = xlsDataParam;

			IDaParameter fillingGuideParam = dao.CreateParameter();
			fillingGuideParam.DbType = DbType.String;
			fillingGuideParam.ParameterName = FormFields.FillingGuide;
			fillingGuideParam.Value = form.FillingGuide;
			parms[8] = fillingGuideParam;

			IDaParameter snParam = dao.CreateParameter();
			snParam.DbType = DbType.String;
			snParam.ParameterName = FormFields.SerialNumber;
			snParam.Value = form.SerialNumber;
			parms[9] = snParam;

			IDaParameter subTitleParam = dao.CreateParameter();
			subTitleParam.DbType = DbType.String;
			subTitleParam.ParameterName = FormFields.SubTitle;
			subTitleParam.Value = form.SubTitle;
			parms[10] = subTitleParam;

			IDaParameter textDataParam = dao.CreateParameter();
			textDataParam.DbType = DbType.String;
			textDataParam.ParameterName = FormFields.TextData;
			textDataParam.Value = form.TextData;
			parms[11] = textDataParam;

			IDaParameter unitParam = dao.CreateParameter();
			unitParam.DbType = DbType.String;
			unitParam.ParameterName = FormFields.Unit;
			unitParam.Value = form.MeasureUnit;
			parms[12] = unitParam;

			IDaParameter versionFlagParam = dao.CreateParameter();
			versionFlagParam.DbType = DbType.String;
			versionFlagParam.ParameterName = FormFields.VersionFlag;
			versionFlagParam.Value = form.VersionFlag;
			parms[13] = versionFlagParam;

			IDaParameter formTypeParam = dao.CreateParameter();
			formTypeParam.DbType = DbType.Int32;
			formTypeParam.ParameterName = FormFields.FormType;
			formTypeParam.Value = (int)form.FormType;
			parms[14] = formTypeParam;

			IDaParameter formIdParam = dao.CreateParameter();
			formIdParam.DbType = DbType.Int32;
			formIdParam.ParameterName = FormFields.Id;
			formIdParam.Value = form.ID;
			parms[15] = formIdParam;

			IDaParameter serverCodeParam = dao.CreateParameter();
			serverCodeParam.DbType = DbType.String;
			serverCodeParam.ParameterName = FormFields.ServerCode;
			serverCodeParam.Value = form.ServerCode;
			parms[16] = serverCodeParam;

			IDaParameter updateTimeParam = dao.CreateParameter();
			updateTimeParam.DbType = DbType.DateTime;
			updateTimeParam.ParameterName = FormFields.UpdateTime;
			updateTimeParam.Value = form.UpdateTime;
			parms[17] = updateTimeParam;

			IDaParameter fetchConditionParam = dao.CreateParameter();
			fetchConditionParam.DbType = DbType.String;
			fetchConditionParam.ParameterName = FormFields.FetchCondition;
			fetchConditionParam.Value = form.FetchCondition;
			parms[18] = fetchConditionParam;

			IDaParameter analyDataParam = dao.CreateParameter();
			analyDataParam.DbType = DbType.Binary;
			analyDataParam.ParameterName = FormFields.AnalyData;
			analyDataParam.Value = form.AnalData;
			parms[19] = analyDataParam;

			IDaParameter formulaDataParam = dao.CreateParameter();
			formulaDataParam.DbType = DbType.Int32;
			formulaDataParam.ParameterName = FormFields.FormulaShare;
			formulaDataParam.Value = form.FormulaShare;
			parms[20] = formulaDataParam;

			IDaParameter bigDataChanged = dao.CreateParameter();
			bigDataChanged.DbType = DbType.Int32;
			bigDataChanged.ParameterName = FormFields.BigDataChanged;
			bigDataChanged.Value = form.BigDataChanged;
			parms[21] = bigDataChanged;
			return parms;
		}

		/// <summary>
		/// 设置表单ID的参数
		/// </summary>
		/// <param name="fieldName">字段名</param>
		/// <param name="formId">表单ID</param>
		/// <returns>表单ID参数</returns>
		public static IDaParameter GetFormIdParam(IDao dao, string fieldName, int formId) {
			// Public and static, with the parameter name supplied by the caller, so the same Int32
			// builder can serve any ID column; every call in this class passes FormFields.Id.
			IDaParameter formIdParam = dao.CreateParameter();
			formIdParam.DbType = DbType.Int32;
			formIdParam.ParameterName = fieldName;
			formIdParam.Value = formId;
			return formIdParam;
		}

		/// <summary>
		/// 设置表单Code的参数
		/// </summary>
		/// <param name="formCode">表单Code</param>
		/// <returns>表单Code参数</returns>
		private IDaParameter GetFormCodeParam(IDao dao, string formCode) {
			// Shared by both code lookups; the name matches the Code placeholder in their where
			// clauses.
			IDaParameter formCodeParam = dao.CreateParameter();
			formCodeParam.DbType = DbType.String;
			formCodeParam.ParameterName = FormFields.Code;
			formCodeParam.Value = formCode;
			return formCodeParam;
		}

		/// <summary>
		/// 设置表单Order的参数
		/// </summary>
		/// <param name="order">表单Order</param>
		/// <returns>表单Order参数</returns>
		private IDaParameter GetFormOrderParam(IDao dao, string order) {
			// Used only by ExchangeForm, where the value is the order text read from the other
			// form.
			IDaParameter orderParam = dao.CreateParameter();
			orderParam.DbType = DbType.String;
			orderParam.ParameterName = FormFields.Order;
			orderParam.Value = order;
			return orderParam;
		}

		/// <summary>
		/// 设置表单Title的参数
		/// </summary>
		/// <param name="title">表单title</param>
		/// <returns>表单Title参数</returns>
		private IDaParameter GetFormTitleParam(IDao dao, string title) {
			// Named after the Title column so it matches the placeholder in QueryFormByTitle.
			IDaParameter orderParam = dao.CreateParameter();
			orderParam.DbType = DbType.String;
			orderParam.ParameterName = FormFields.Title;
			orderParam.Value = title;
			return orderParam;
		}

		/// <summary>
		/// 设置表单TextData的参数
		/// </summary>
		/// <param name="textData">表单textData</param>
		/// <returns>表单TextData参数</returns>
		private IDaParameter GetFormTextDataParam(IDao dao, string textData) {
			// Text goes as a String parameter, whereas layout and Excel data go as bytes.
			IDaParameter textDataParam = dao.CreateParameter();
			textDataParam.DbType = DbType.String;
			textDataParam.ParameterName = FormFields.TextData;
			textDataParam.Value = textData;
			return textDataParam;
		}

		/// <summary>
		/// 设置报表版面数据的参数
		/// </summary>
		/// <param name="binaryData">报表版面数据</param>
		/// <returns>版面数据参数</returns>
		private IDaParameter GetFormBinaryDataParam(IDao dao, byte[] binaryData) {
			// Carries the bytes produced by SetReportDataToForm from its input string.
			IDaParameter binaryDataParam = dao.CreateParameter();
			binaryDataParam.DbType = DbType.Binary;
			binaryDataParam.ParameterName = FormFields.BinaryData;
			binaryDataParam.Value = binaryData;
			return binaryDataParam;
		}

		/// <summary>
		/// 设置报表Excel数据的参数
		/// </summary>
		/// <param name="xlsData">报表Excel数据</param>
		/// <returns>Excel数据参数</returns>
		private IDaParameter GetFormXlsDataParam(IDao dao, byte[] xlsData) {
			// Carries the bytes produced by SetExcelDataToForm from its input string.
			IDaParameter xlsDataParam = dao.CreateParameter();
			xlsDataParam.DbType = DbType.Binary;
			xlsDataParam.ParameterName = FormFields.XlsData;
			xlsDataParam.Value = xlsData;
			return xlsDataParam;
		}
		#endregion
	}
}
