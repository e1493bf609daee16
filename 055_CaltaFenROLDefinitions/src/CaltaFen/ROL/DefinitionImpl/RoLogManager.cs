/*
 * Writes one event-log record into the system event table as a single parameterized insert. Log
 * fills in a missing id from the table's sequence, builds the column list and placeholders, and
 * has GetInsertParams create the matching values before the caller's dao runs the statement. The
 * table name and sequence come from ParamTableProvider, and the placeholder syntax comes from a
 * DatabaseHelper bound to the current context. Both methods write defaults back into the LogInfo
 * they receive.
 */
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Nep.Log;
using LogInfo = CaltaFen.ROL.Definitions.LogInfo;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using System;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.DefinitionImpl
{
	internal class RoLogManager : LogManager<CaltaFen.ROL.Definitions.LogInfo>
	{
		/// <summary>
		/// Every read builds a new DatabaseHelper from the current context, so each placeholder
		/// below comes from a fresh instance.
		/// </summary>
		private DatabaseHelper Helper
		{
			get
			{
				return new CaltaFen.Library.DAO.DatabaseHelper(AppUtils.CurrentContext);
			}
		}

		internal RoLogManager() { }

		private string GetTableName()
		{
			return ParamTableProvider.GetTableName(ParamTableType.SYS_EVENT);
		}

		protected internal override void Log(IDao dao, LogInfo logInfo)
		{
			if (logInfo == null) { return; }
			// Ids of zero or below count as unassigned; the sequence value is stored on the
			// caller's object, so logging that object again reuses the same id.
			if (logInfo.TaskId <= 0)
			{
				logInfo.TaskId = ParamTableProvider.GetSeqValueForNext(ParamTableType.SYS_EVENT);
			}

			StringBuilder sql = new StringBuilder();

			sql.Append(" insert into ");
			sql.Append(GetTableName());
			sql.Append("(");
			sql.Append("evt_id").Append(",");
			sql.Append("evt_type").Append(",");
			sql.Append("evt_module").Append(",");
			sql.Append("EVT_TIME").Append(",");
			sql.Append("evt_user").Append(",");
			sql.Append("evt_host").Append(",");
			sql.Append("evt_desc").Append(",");
			sql.Append("EVT_FILTERTAG").Append(",");
			sql.Append("EVT_TASK").Append(",");
			sql.Append("EVT_DATAAREA").Append(",");
			sql.Append("evt_info");
			sql.Append(")");
			sql.Append(" values ");
			sql.Append("(");
			// Each placeholder is the helper's prefix plus a name that matches a ParameterName set
			// in GetInsertParams.
			sql.Append(Helper.ParameterToken).Append("evt_id").Append(",");
			sql.Append(Helper.ParameterToken).Append("evt_type").Append(",");
			sql.Append(Helper.ParameterToken).Append("evt_module").Append(",");
			// The time is bound as a string, so ToDateSql wraps its placeholder with the DateTimes
			// format to turn it into a date inside the statement.
			sql.Append(Helper.ToDateSql(Helper.ParameterToken + "EVT_TIME", DateFormatString.DateTimes,true)).Append(",");
			sql.Append(Helper.ParameterToken).Append("evt_user").Append(",");
			sql.Append(Helper.ParameterToken).Append("evt_host").Append(",");
			sql.Append(Helper.ParameterToken).Append("evt_desc").Append(",");
			sql.Append(Helper.ParameterToken).Append("EVT_FILTERTAG").Append(",");
			sql.Append(Helper.ParameterToken).Append("EVT_TASK").Append(",");
			sql.Append(Helper.ParameterToken).Append("EVT_DATAAREA").Append(",");
			sql.Append(Helper.ParameterToken).Append("evt_info");
			sql.Append(")");
			dao.ExecuteNonQuery(sql.ToString(), GetInsertParams(dao, logInfo));
		}
		/// <summary>
		/// Creates eleven parameters through the dao, one per column. The id and task are Int32,
		/// the detail is Binary and the rest are strings.
		/// </summary>
		private IDaParameter[] GetInsertParams(IDao dao, LogInfo qLog)
		{
			List<IDaParameter> paramList = new List<IDaParameter>();

			IDaParameter evt_id = dao.CreateParameter();
			evt_id.DbType = DbType.Int32;
			evt_id.ParameterName = "evt_id";
			evt_id.Value = qLog.TaskId;
			paramList.Add(evt_id);

			IDaParameter evt_type = dao.CreateParameter();
			evt_type.DbType = DbType.String;
			evt_type.ParameterName = "evt_type";
			evt_type.Value = qLog.LogType;
			paramList.Add(evt_type);

			IDaParameter evt_module = dao.CreateParameter();
			evt_module.DbType = DbType.String;
			evt_module.ParameterName = "evt_module";
			evt_module.Value = qLog.ParentModule;
			paramList.Add(evt_module);

			IDaParameter EVT_TIME = dao.CreateParameter();
			EVT_TIME.DbType = DbType.String;
			EVT_TIME.ParameterName = "EVT_TIME";
			EVT_TIME.Value = qLog.OperatorTime;
			paramList.Add(EVT_TIME);

			IDaParameter evt_user = dao.CreateParameter();
			evt_user.DbType = DbType.String;
			evt_user.ParameterName = "evt_user";
			evt_user.Value = qLog.OperateUser;
			paramList.Add(evt_user);

			IDaParameter evt_host = dao.CreateParameter();
			evt_host.DbType = DbType.String;
			evt_host.ParameterName = "evt_host";
			evt_host.Value = qLog.ComputerName;
			paramList.Add(evt_host);

			IDaParameter evt_desc = dao.CreateParameter();
			evt_desc.DbType = DbType.String;
			evt_desc.ParameterName = "evt_desc";
			evt_desc.Value = qLog.LogDetail;
			paramList.Add(evt_desc);

			IDaParameter evt_info = dao.CreateParameter();
			evt_info.DbType = DbType.Binary;
			evt_info.ParameterName = "evt_info";
			// A null or empty Information is set to an empty string on the entry and stored as
			// zero bytes. Other text is encoded with the system default encoding.
			if (string.IsNullOrEmpty(qLog.Information)) { qLog.Information = ""; }
			evt_info.Value = Encoding.Default.GetBytes(qLog.Information??"");
			paramList.Add(evt_info);

			IDaParameter evt_filtertag = dao.CreateParameter();
			evt_filtertag.DbType = DbType.String;
			evt_filtertag.ParameterName = "EVT_FILTERTAG";
			evt_filtertag.Value = qLog.filtertag;
			paramList.Add(evt_filtertag);

			IDaParameter evt_task = dao.CreateParameter();
			evt_task.DbType = DbType.Int32;
			evt_task.ParameterName = "EVT_TASK";
			// A null or empty CurrentTask becomes "0" and is stored as 0. Other text must parse as
			// an Int32, or Convert.ToInt32 throws before ExecuteNonQuery is reached.
			if (string.IsNullOrEmpty(qLog.CurrentTask)) { qLog.CurrentTask = "0"; }
			evt_task.Value = Convert.ToInt32(qLog.CurrentTask);
			paramList.Add(evt_task);

			IDaParameter evt_dataarea = dao.CreateParameter();
			evt_dataarea.DbType = DbType.String;
			evt_dataarea.ParameterName = "EVT_DATAAREA";
			evt_dataarea.Value = qLog.CurrentDataArea;
			paramList.Add(evt_dataarea);

			return paramList.ToArray();
		}


	}
}
