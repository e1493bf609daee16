/*
 * Keeps one engine's log entries in the WF_LOG table. Writes go through Params, which binds every
 * Log field under the same parameter names that the insert and update texts use. Reads go through
 * Read, which turns each returned row back into a Log. Listing, date-range reads and date-range
 * deletes are limited to this engine's name, and date ranges include both ends.
 */
using System;
using System.Data;
using CaltaFen.Nep.DA;
using com.miletra.dna.workflow.log;

using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// The log of one engine (WF_LOG).
	/// </summary>
	public class DbLogStorage : DbStorage, LogStorage
	{
		/// <summary>
		/// Stored in LG_ENGINE on every write, and used to scope the full list, the date-range read
		/// and the date-range delete.
		/// </summary>
		private readonly string engineName;
		private Logger logger;

		public DbLogStorage(string engineName)
		{
			this.engineName = engineName;
		}

		public virtual Logger Logger
		{
			set { logger = value; }
		}

		public virtual IList AllLogs
		{
			get { return Read("select * from WF_LOG where LG_ENGINE=" + P("E") + " order by LG_DATE", Param("E", engineName)); }
		}

		public virtual void addLog(Log log)
		{
			// The insert's named parameters must match the ones Params builds, because the same
			// array also serves modifyLog.
			Execute("insert into WF_LOG (LG_ID, LG_ENGINE, LG_DATE, LG_LEVEL, LG_WORKITEMID, LG_PROCESSID, LG_NODENAME, LG_WORKFLOWID, LG_WORKFLOWVERSION,"
				+ " LG_USERID, LG_MESSAGE, LG_STACK) values (" + P("I") + ", " + P("E") + ", " + P("D") + ", " + P("L") + ", " + P("WI") + ", " + P("PI") + ", "
				+ P("N") + ", " + P("WF") + ", " + P("WV") + ", " + P("U") + ", " + P("M") + ", " + P("S") + ")", Params(log));
		}

		public virtual void modifyLog(Log log)
		{
			// Only the entry with this LG_ID and this engine changes; LG_ID and LG_ENGINE act as
			// the key and are never rewritten.
			Execute("update WF_LOG set LG_DATE=" + P("D") + ", LG_LEVEL=" + P("L") + ", LG_WORKITEMID=" + P("WI") + ", LG_PROCESSID=" + P("PI")
				+ ", LG_NODENAME=" + P("N") + ", LG_WORKFLOWID=" + P("WF") + ", LG_WORKFLOWVERSION=" + P("WV") + ", LG_USERID=" + P("U")
				+ ", LG_MESSAGE=" + P("M") + ", LG_STACK=" + P("S") + " where LG_ID=" + P("I") + " and LG_ENGINE=" + P("E"), Params(log));
		}

		public virtual void deleteLog(string id)
		{
			Execute("delete from WF_LOG where LG_ID=" + P("I"), Param("I", id));
		}

		public virtual void deleteLogByDate(DateTime from, DateTime to)
		{
			// Both bounds are inclusive, so when from equals to, the entries stamped at exactly
			// that moment are removed.
			Execute("delete from WF_LOG where LG_ENGINE=" + P("E") + " and LG_DATE>=" + P("F") + " and LG_DATE<=" + P("T"),
				Param("E", engineName), Param("F", from), Param("T", to));
		}

		/// <summary>Null for an id that no entry has.</summary>
		public virtual Log getLogById(string id)
		{
			IList logs = Read("select * from WF_LOG where LG_ID=" + P("I"), Param("I", id));
			// When more than one row comes back, the first row read is returned.
			return logs.Count == 0 ? null : (Log)logs[0];
		}

		public virtual string getLogStackMessage(string id)
		{
			Log log = getLogById(id);
			// Reads the whole entry only to return its stack text, or null when no entry has the
			// id.
			return log == null ? null : log.StackMessage;
		}

		public virtual IList getLogsByDate(DateTime from, DateTime to)
		{
			return Read("select * from WF_LOG where LG_ENGINE=" + P("E") + " and LG_DATE>=" + P("F") + " and LG_DATE<=" + P("T") + " order by LG_DATE",
				Param("E", engineName), Param("F", from), Param("T", to));
		}

		private IDaParameter[] Params(Log log)
		{
			// A null Level is written as 0, and Read maps that back to INFO unless 0 is the value
			// of ERROR or WARNING.
			return new IDaParameter[] { Param("I", log.Id), Param("E", engineName), DateParam("D", log.Date), Param("L", log.Level == null ? 0 : log.Level.Level),
				Param("WI", log.WorkitemId), Param("PI", log.ProcessId), Param("N", log.NodeName), Param("WF", log.WorkflowId),
				Param("WV", log.WorkflowVersion), Param("U", log.UserId), Param("M", log.Message), Param("S", log.StackMessage) };
		}

		private IList Read(string sql, params IDaParameter[] parameters)
		{
			IList list = new ArrayList();
			foreach (DataRow row in Query(sql, parameters).Rows)
			{
				Log log = new Log();
				log.Id = Str(row["LG_ID"]);
				log.Date = Date(row["LG_DATE"]);
				int level = Int(row["LG_LEVEL"]);
				// Any stored number other than ERROR's or WARNING's value becomes INFO, so an
				// unknown level is never rejected.
				log.Level = level == LogLevel.ERROR.Level ? LogLevel.ERROR : level == LogLevel.WARNING.Level ? LogLevel.WARNING : LogLevel.INFO;
				log.WorkitemId = Str(row["LG_WORKITEMID"]);
				log.ProcessId = Str(row["LG_PROCESSID"]);
				log.NodeName = Str(row["LG_NODENAME"]);
				log.WorkflowId = Str(row["LG_WORKFLOWID"]);
				// A null version column becomes 0 rather than reaching Convert.ToInt64.
				log.WorkflowVersion = row["LG_WORKFLOWVERSION"] == DBNull.Value ? 0 : Convert.ToInt64(row["LG_WORKFLOWVERSION"]);
				log.UserId = Str(row["LG_USERID"]);
				log.Message = Str(row["LG_MESSAGE"]);
				log.StackMessage = Str(row["LG_STACK"]);
				list.Add(log);
			}
			return list;
		}
	}
}
