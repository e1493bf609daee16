/*
 * Reads and writes FieldGroup rows in the field group table that ParamTableProvider chooses for
 * the ParamType given at construction, so one class serves more than one table set. Every method
 * builds its SQL text by hand, takes column and parameter lists from FieldGroupDaoHelper, and runs
 * the statement on the Dao of the current context. Selects list the eight columns in the order
 * DataReader2FieldGroup reads them. Most queries sort by the ORDER column, and ExchangeFieldGroup
 * swaps that column between two groups to move them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System.Data.Common;

namespace CaltaFen.ROL.Definitions {
	internal class FieldGroupLocalDAO : IFieldGroupDAO {

		/// <summary>
		/// Picks which physical table GetFieldGroupTableName returns; it is set once, in the
		/// constructor.
		/// </summary>
		private ParamType _ParamType;

		/// <summary>
		/// Read from AppUtils.CurrentContext on every access, so a change of the current context
		/// between calls is picked up.
		/// </summary>
		private IContext Context {
			get {
				return AppUtils.CurrentContext;
			}
		}
		/// <summary>
		/// Each access builds a new DatabaseHelper; it is used here only for its ParameterToken.
		/// </summary>
		private DatabaseHelper Helper {
			get { return new DatabaseHelper(Context); }
		}

		public FieldGroupLocalDAO(ParamType paramType) {
			_ParamType = paramType;
        }

		#region IFieldGroup 成员

		/// <summary>
		/// An ID below 1 is treated as unassigned and replaced by the next FIELDGROUP sequence
		/// value, written back onto fieldGroup before the insert. The column list and values list
		/// both come from GetSqlStrOfInsert with includeId true, and GetParas with both flags true
		/// supplies the eight matching parameters. If Order is empty, GetParas fills it in on
		/// fieldGroup as well. Returns the ID that was stored.
		/// </summary>
		public Int32 InsertFieldGroup(FieldGroup fieldGroup) {
			if (fieldGroup.ID < 1) {
				fieldGroup.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FIELDGROUP);
			}
			//插入字段分组 FieldGroup
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" insert into ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" (");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" ) values (");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(true, true, null));
			sqlSB.Append(")");
			IDao dao = Context.Dao;
			dao.ExecuteNonQuery(sqlSB.ToString(),
								FieldGroupDaoHelper.GetParas(dao, fieldGroup, true, true));
			return fieldGroup.ID;
		}

		/// <summary>
		/// Rewrites every column of the row whose ID matches fieldGroup.ID. The SET list includes
		/// ID itself, bound to the same value the WHERE clause matches, so the key does not change.
		/// </summary>
		public void UpdateFieldGroup(FieldGroup fieldGroup) {
			//update FieldGroup
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" update ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" set ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfUpdate(true, null));
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, 
								FieldGroupDefine._ID);
			IDao dao = Context.Dao;
			dao.ExecuteNonQuery(sqlSB.ToString(),
								FieldGroupDaoHelper.GetParas(dao, fieldGroup, true, true));
		}

		/// <summary>
		/// 根据Id删除指定的FieldGroup
		/// </summary>
		public void DelFieldGroup(Int32 fieldGroupId) {
			//delete FieldGroup
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" delete from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken,
								FieldGroupDefine._ID);

			IDao dao = Context.Dao;
			IDaParameter idaFieldGroupId = dao.CreateParameter(FieldGroupDefine._ID, DbType.Int32, fieldGroupId);
			dao.ExecuteNonQuery(sqlSB.ToString(), new IDaParameter[] { idaFieldGroupId });
		}

		/// <summary>
		/// 根据任务ID删除其下所有的FieldGroup 
		/// </summary>
		public void DelFieldGroupByTask(Int32 taskId) {
			//delete FieldGroup
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" delete from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken,
								FieldGroupDefine._TaskId);
			//执行
			IDao dao = Context.Dao;
			IDaParameter idaTaskId = dao.CreateParameter(FieldGroupDefine._TaskId, DbType.Int32, taskId);
			dao.ExecuteNonQuery(sqlSB.ToString(), new IDaParameter[] { idaTaskId });
		}

		/// <summary>
		/// Swaps the ORDER values of two groups, which swaps their places in every ordered query
		/// here. Both rows are read first; the reader may return them in either order, but the
		/// result is the same because each row later receives the other's value. Fewer than two
		/// rows, as when an ID is missing or both IDs are equal, throws before anything is changed.
		/// </summary>
		public void ExchangeFieldGroup(int fieldGroupId1, int fieldGroupId2) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDefine._ID).Append(",");
			sqlSB.Append(FieldGroupDefine._ORDER);
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1} in ({0}{1}1, {0}{1}2) ", this.Helper.ParameterToken, 
								FieldGroupDefine._ID);
			//执行
			IDao dao = Context.Dao;
			IDaParameter[] paras = new IDaParameter[] { dao.CreateParameter("FG_ID1", DbType.Int32, fieldGroupId1),
				dao.CreateParameter("FG_ID2", DbType.Int32, fieldGroupId2)
			};
			int fgId1;
			int fgId2;
			string order1;
			string order2;
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), paras)) {
				if (reader.Read()) {
					fgId1 = Convert.ToInt32(reader.GetDecimal(0));
					order1 = reader.GetString(1);
					if (reader.Read()) {
						fgId2 = Convert.ToInt32(reader.GetDecimal(0));
						order2 = reader.GetString(1);
					} else {
						throw new Exception(" error on obtain FieldGroupId");
					}
				} else {
					throw new Exception(" error on obtain FieldGroupId");
				}
			}
			//然后交换次序
			sqlSB.Length = 0;
			sqlSB.Append(" update ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" set ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, 
								FieldGroupDefine._ORDER);
			sqlSB.AppendFormat(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken,
								FieldGroupDefine._ID);
			// The array is reused for the update: its two slots are rebuilt once, and only their
			// values change between the two runs of the same statement.
			paras[0] = dao.CreateParameter("FG_ORDER", DbType.String, null);
			paras[1] = dao.CreateParameter("FG_ID", DbType.Int32, null);
			//先交换fieldGroupId1
			paras[0].Value = order2;
			paras[1].Value = fgId1;
			dao.ExecuteNonQuery(sqlSB.ToString(), paras);
			//然后再交换fieldGroupId2
			paras[0].Value = order1;
			paras[1].Value = fgId2;
			dao.ExecuteNonQuery(sqlSB.ToString(), paras);
		}

		/// <summary>
		/// Returns the first matching row mapped to a FieldGroup, or null when no row has that ID.
		/// </summary>
		public FieldGroup GetFieldGroup(Int32 fieldGroupId) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, 
								FieldGroupDefine._ID);
			//执行
			IDao dao = Context.Dao;
			IDaParameter idaFieldGroupId = dao.CreateParameter(FieldGroupDefine._ID, DbType.Int32, fieldGroupId);
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), new IDaParameter[] { idaFieldGroupId })) {
				if (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					return fieldGroup;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on task and exact title together and returns all hits as a list sorted by ORDER,
		/// which is empty when none match.
		/// </summary>
		public List<FieldGroup> GetFieldGroupByTitleInTask(int taskId, string fieldGroupTitle) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} and ", this.Helper.ParameterToken,
								FieldGroupDefine._TaskId);
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken,
								FieldGroupDefine._TITLE);
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			IDaParameter pTaskId = dao.CreateParameter(FieldGroupDefine._TaskId, DbType.Int32, taskId);
			IDaParameter pTitle = dao.CreateParameter(FieldGroupDefine._TITLE, DbType.String, fieldGroupTitle);
			List<FieldGroup> fieldGroups = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), new IDaParameter[] { pTaskId, pTitle })) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
			}
			return fieldGroups;
		}

		/// <summary>
		/// A root group is one whose PID is null or 0; this takes only the roots of one task,
		/// sorted by ORDER.
		/// </summary>
		public List<FieldGroup> GetAllRootFieldGroupByTask(int taskId) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" ({0} is null or {0} = 0) and ", FieldGroupDefine._PID);
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken,
								FieldGroupDefine._TaskId);
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			IDaParameter pTaskId = dao.CreateParameter(FieldGroupDefine._TaskId, DbType.Int32, taskId);
			List<FieldGroup> fieldGroups = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), new IDaParameter[] { pTaskId })) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
			}
			return fieldGroups;
		}

		/// <summary>
		/// Returns the direct children only, one level down, sorted by ORDER. Passing 0 finds only
		/// roots stored with PID 0, not those with a null PID.
		/// </summary>
		public List<FieldGroup> GetChildGroup(Int32 parentGroupId) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, 
								FieldGroupDefine._PID);
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			IDaParameter pids = dao.CreateParameter(FieldGroupDefine._PID, DbType.Int32, parentGroupId);
			List<FieldGroup> fieldGroups = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), new IDaParameter[] { pids })) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
			}
			return fieldGroups;
		}

		/// <summary>
		/// Builds one OR term per server, so the query takes any number of codes. For two servers
		/// the WHERE compares the _SERVERCODE column with parameters named after it plus 0 and plus
		/// 1. The null-or-empty check must stay ahead of the do-while loop, which would otherwise
		/// index servers[0] before testing the count. Rows come back unsorted, unlike the other
		/// lists.
		/// </summary>
		public List<FieldGroup> GetAllFieldGroupDefineByServer(List<Server> servers) {
			if (servers == null || servers.Count == 0) {
				throw new Exception("没有输入服务器信息！");
			}
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append("select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			int i = 0;
			List<IDaParameter> paras = new List<IDaParameter>();
			IDao dao = Context.Dao;
			do {
				if (i != 0) {
					sqlSB.Append(" or ");
				}
				sqlSB.AppendFormat(" {0}={1}{0}{2} ", FieldGroupDefine._SERVERCODE, this.Helper.ParameterToken, i);
				paras.Add(dao.CreateParameter(FieldGroupDefine._SERVERCODE + i, DbType.String, servers[i].Code));
				i++;
			} while (servers.Count > i);
			List<FieldGroup> result = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), paras.ToArray())) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					result.Add(fieldGroup);
				}
			}
			return result;
        }

		/// <summary>
		/// Resolves the physical field group table for the ParamType given at construction; every
		/// statement in this class uses it for that table.
		/// </summary>
		private string GetFieldGroupTableName() {
			return ParamTableProvider.GetTableName(ParamTableType.FIELDGROUP, _ParamType);
        }

		#endregion


		/// <summary>
		/// Finds the groups linked to one field. The inner query takes group IDs from the
		/// FIELDGROUP_FIELD table of the same ParamType where the field ID column equals fieldId,
		/// and the outer query loads those groups sorted by ORDER. The list is returned from inside
		/// the using block, so the reader is disposed after all rows are read.
		/// </summary>
		public List<FieldGroup> GetAllFieldGroupByFieldId(int fieldId) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.Append(FieldGroupDefine._ID).Append(" in ");
			sqlSB.Append("(");
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDefine._ID);
			sqlSB.Append(" from ");
			sqlSB.Append(ParamTableProvider.GetTableName(ParamTableType.FIELDGROUP_FIELD, _ParamType));
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {0} = {1}{0} ", FieldGroupFieldDefine._FD_ID, this.Helper.ParameterToken);
			sqlSB.Append(")");
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			IDaParameter pids = dao.CreateParameter(FieldGroupFieldDefine._FD_ID, DbType.Int32, fieldId);
			using (IDaReader reader = dao.ExecuteReader(sqlSB.ToString(), new IDaParameter[] { pids })) {
				List<FieldGroup> fieldGroups = new List<FieldGroup>();
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
				return fieldGroups;
			}
		}


		/// <summary>
		/// Uses the same root test as GetAllRootFieldGroupByTask, but across all tasks, so the
		/// statement has no parameters.
		/// </summary>
		public List<FieldGroup> GetAllRootFieldGroup() {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" ({0} is null or {0} = 0) ", FieldGroupDefine._PID);
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			List<FieldGroup> fieldGroups = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString())) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
			}
			return fieldGroups;
		}

		public List<FieldGroup> GetAllFieldGroups() {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			List<FieldGroup> fieldGroups = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString())) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
			}
			return fieldGroups;
		}

		/// <summary>
		/// Exact title match across all tasks, sorted by ORDER.
		/// </summary>
		public List<FieldGroup> GetFieldGroupsByTitle(string fieldGroupTitle) {
			StringBuilder sqlSB = new StringBuilder();
			sqlSB.Append(" select ");
			sqlSB.Append(FieldGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
			sqlSB.Append(" from ");
			sqlSB.Append(GetFieldGroupTableName());
			sqlSB.Append(" where ");
			sqlSB.AppendFormat(" {0} = {1}{0} ", 
								FieldGroupDefine._TITLE, this.Helper.ParameterToken);
			sqlSB.Append(" order by ");
			sqlSB.Append(FieldGroupDefine._ORDER);
			//执行
			IDao dao = Context.Dao;
			IDaParameter pTitle = dao.CreateParameter(FieldGroupDefine._TITLE, DbType.String, fieldGroupTitle);
			List<FieldGroup> fieldGroups = new List<FieldGroup>();
			using (IDataReader reader = dao.ExecuteReader(sqlSB.ToString(), new IDaParameter[] { pTitle })) {
				while (reader.Read()) {
					FieldGroup fieldGroup = new FieldGroup();
					FieldGroupDaoHelper.DataReader2FieldGroup(reader, ref fieldGroup);
					fieldGroups.Add(fieldGroup);
				}
			}
			return fieldGroups;
		}

	}
}	// end of namespace CaltaFen.ROL.Definitions
