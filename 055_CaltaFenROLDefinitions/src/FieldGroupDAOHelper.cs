/*
 * Builds the SQL column lists and parameter arrays for FieldGroup rows, and copies a reader row
 * back into a FieldGroup. The insert list and DataReader2FieldGroup both use the column order _ID,
 * _TaskId, _PID, _TITLE, _DESC, _SERVERCODE, _UPDATETIME, _ORDER, so a select built from
 * GetSqlStrOfInsert can be read by ordinal. Parameters are named after their columns, which lets
 * the text from GetSqlStrOfUpdate and GetSqlStrOfInsert refer to the parameters that GetParas
 * creates.
 */
using System;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 主要用于生成CRUD的SQL片段，以及把Reader的数据装载到FieldGroup对象中
	/// </summary>
	class FieldGroupDaoHelper {
		public const string FG_TaskId = ParamTableFieldConst.FG_TaskId;

		/// <summary>
		/// Returns a SET list in which each entry is the prefix, the column, =, the parameter token
		/// and the column again, so every value binds to a parameter named after its column. ID is
		/// written only when includeId is true, and the last entry, UPDATETIME, has no trailing
		/// comma. A null or empty prefix leaves the column names bare.
		/// </summary>
		static public String GetSqlStrOfUpdate(bool includeId, string tableNamePre) {
			StringBuilder sqlSB = new StringBuilder();

			string paraToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
			string setTableNamePre = String.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
			if (includeId) {
				sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._ID);
			}
			sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._TaskId);
			sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._PID);
			sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._TITLE);
			sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._DESC);
			sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._SERVERCODE);
			sqlSB.AppendFormat(" {0}{2}={1}{2}, ", setTableNamePre, paraToken, FieldGroupDefine._ORDER);
			sqlSB.AppendFormat(" {0}{2}={1}{2} ", setTableNamePre, paraToken, FieldGroupDefine._UPDATETIME);
			return sqlSB.ToString();
		}

		/// <summary>
		/// With paraMode false this yields plain or prefixed column names, for an insert's column
		/// list or a select. With paraMode true every name is preceded by the parameter token
		/// instead and tableNamePre is ignored, which gives the matching values list.
		/// </summary>
		static public String GetSqlStrOfInsert(bool paraMode, bool includeId, String tableNamePre) {
			StringBuilder sqlSB = new StringBuilder();

			string tblItem = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken :
										(String.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");//tblItem变量可能表名可能是参数类型
			if (includeId) {
				sqlSB.Append(tblItem).Append(FieldGroupDefine._ID).Append(",");
			}
			sqlSB.Append(tblItem).Append(FieldGroupDefine._TaskId).Append(",");
			sqlSB.Append(tblItem).Append(FieldGroupDefine._PID).Append(",");
			sqlSB.Append(tblItem).Append(FieldGroupDefine._TITLE).Append(",");
			sqlSB.Append(tblItem).Append(FieldGroupDefine._DESC).Append(",");
			sqlSB.Append(tblItem).Append(FieldGroupDefine._SERVERCODE).Append(",");
			sqlSB.Append(tblItem).Append(FieldGroupDefine._UPDATETIME).Append(",");
			sqlSB.Append(tblItem).Append(FieldGroupDefine._ORDER);
			return sqlSB.ToString();
		}

		/// <summary>
		/// Creates up to eight parameters and returns 6, 7 or 8 of them; for example, includeId
		/// false with withOrder true gives seven, TaskId through UpdateTime plus Order. When
		/// withOrder is set and the group has no Order, a new one is generated and stored on
		/// fieldGroup itself.
		/// </summary>
		static public IDaParameter[] GetParas(IDao dao, FieldGroup fieldGroup, bool includeId, bool withOrder) {
			IDaParameter pID = null;
			if (includeId) {
				pID = dao.CreateParameter(FieldGroupDefine._ID, DbType.Int32, fieldGroup.ID);
			}
			IDaParameter pTaskId = dao.CreateParameter(FieldGroupDefine._TaskId, DbType.Int32, fieldGroup.TaskId);
			IDaParameter pPID = dao.CreateParameter(FieldGroupDefine._PID, DbType.Int32, fieldGroup.ParentID);
			IDaParameter pTitle = dao.CreateParameter(FieldGroupDefine._TITLE, DbType.String, fieldGroup.Title);
			IDaParameter pDescription = dao.CreateParameter(FieldGroupDefine._DESC, DbType.String, fieldGroup.Description);
			IDaParameter pserverCode = dao.CreateParameter(FieldGroupDefine._SERVERCODE, DbType.String, fieldGroup.ServerCode);
			IDaParameter pUpdateTime = dao.CreateParameter(FieldGroupDefine._UPDATETIME, DbType.DateTime, fieldGroup.UpdateTime);
			IDaParameter pOrder = null;
			if (withOrder) {
				if (String.IsNullOrEmpty(fieldGroup.Order)) {
					fieldGroup.Order = com.miletra.util.OrderGenerator.NewStringOrder();
				}
				pOrder = dao.CreateParameter(FieldGroupDefine._ORDER, DbType.String, fieldGroup.Order);
			}
			if (includeId && withOrder) {
				return new IDaParameter[] { pID, pTaskId, pPID, pTitle, pDescription, pserverCode, pUpdateTime, pOrder };
			} else if (includeId) {
				return new IDaParameter[] { pID, pTaskId, pPID, pTitle, pDescription, pserverCode, pUpdateTime };
			} else if (withOrder) {
				return new IDaParameter[] { pTaskId, pPID, pTitle, pDescription, pserverCode, pUpdateTime, pOrder };
			} else {
				return new IDaParameter[] { pTaskId, pPID, pTitle, pDescription, pserverCode, pUpdateTime };
			}
		}

		/// <summary>
		/// Reads ordinals 0 to 7 in the insert-list order. The numeric columns are fetched as
		/// decimal and converted to int, and a DB null leaves that property as it was on the passed
		/// object.
		/// </summary>
		static public void DataReader2FieldGroup(IDataReader dataReader, ref FieldGroup fieldGroup) {
			if (!dataReader.IsDBNull(0)) {
				fieldGroup.ID = Convert.ToInt32(dataReader.GetDecimal(0));
			}
			if (!dataReader.IsDBNull(1)) {
				fieldGroup.TaskId = Convert.ToInt32(dataReader.GetDecimal(1));
			}
			if (!dataReader.IsDBNull(2)) {
				fieldGroup.ParentID = Convert.ToInt32(dataReader.GetDecimal(2));
			}
			if (!dataReader.IsDBNull(3)) {
				fieldGroup.Title = dataReader.GetString(3);
			}
			if (!dataReader.IsDBNull(4)) {
				fieldGroup.Description = dataReader.GetString(4);
			}
			if (!dataReader.IsDBNull(5)) {
				fieldGroup.ServerCode = dataReader.GetString(5);
			}
			if (!dataReader.IsDBNull(6)) {
				fieldGroup.UpdateTime = dataReader.GetDateTime(6);
			}
			if (!dataReader.IsDBNull(7)) {
				fieldGroup.Order = dataReader.GetString(7);
			}
		}

	}	// end of class
}	// end of namespace CaltaFen.ROL.Definitions
