/*
 * Wraps a LogInfo record with a typed log kind, a timestamp and two routing flags. IsShowInUi
 * picks entries for the on-screen message and IsLogToDb picks entries for the database. The
 * constructors fill the inherited LogInfo fields, and Detail, Des and ModuleName read or write
 * those same fields. Static helpers turn a list of entries into a text file, a UI message or
 * database rows. Before writing the database rows they stamp each entry with the current user and
 * the caller's IP.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using CaltaFen.Nep;using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.BLL
{
	/// <summary>
	/// 日志信息类【主要用于在文件中或数据库中显示提示消息】
	/// </summary>
	public class LogInfoForShow : LogInfo
	{
		private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		/// <summary>
		/// The name of one log kind. LogExToDb compares it with LogType, so only entries of that
		/// kind pass its filter.
		/// </summary>
		private static readonly string ExKindStr = LogKind.LK_Transfer_ReleaseSucceed_NoAccided.ToString();
		public readonly LogKind Type;
		public int UserId
		{ get; set; }
		/// <summary>
		/// Set once in the constructor. base.OperatorTime comes from a separate DateTime.Now read,
		/// so the two values can differ slightly.
		/// </summary>
		public readonly DateTime OperateTime;
		public bool IsShowInUi
		{ get; set; }
		public bool IsLogToDb
		{ get; set; }

		public string Detail
		{
			get
			{
				return base.Information;
			}
		}
		public string Des
		{
			get
			{
				return base.LogDetail;
			}
		}

		public string ModuleName
		{
			get
			{
				return base.ParentModule;
			}
			set
			{
				base.ParentModule = value;
			}
		}

		/// <summary>
		/// IsShowInUi starts false, so an entry stays out of GetMessageForShow until the flag is
		/// set. Database logging is on by default.
		/// </summary>
		public LogInfoForShow(LogKind type, string des, string detail, string moduleName, int userId)
		{
			base.LogType = type.ToString();
			Type = type;
			base.Information = detail;
			base.LogDetail = des;
			base.ParentModule = moduleName;
			base.OperateUser = userId.ToString();
			OperateTime = DateTime.Now;
			base.OperatorTime = DateTime.Now.ToString(DateTimeFormat);
			base.filtertag = "0";
			UserId = userId;
			IsLogToDb = true;
		}
		/// <summary>
		/// Leaves the module and user unset and UserId at 0; LogToDb fills these in before writing.
		/// </summary>
		public LogInfoForShow(LogKind type, string des, string detail)
		{
			base.LogType = type.ToString();
			Type = type;
			base.Information = detail;
			base.LogDetail = des;
			OperateTime = DateTime.Now;
			base.OperatorTime = DateTime.Now.ToString(DateTimeFormat);
			base.filtertag = "0";
			IsLogToDb = true;
		}

		/// <summary>
		/// Produces the formatted time and the detail joined by "——".
		/// </summary>
		public string ToLogStr()
		{
			return string.Format("{0}——{1}", OperateTime.ToString(DateTimeFormat), base.Information);
		}

		/// <summary>
		/// 将List<LogInfoForShow>写入到文件中
		/// </summary>
		/// <param name="logFilePath"></param>
		/// <param name="logInfoForShows"></param>
		public static void WriteAllLogs(string logFilePath, List<LogInfoForShow> logInfoForShows)
		{
			var sb = new StringBuilder();
			for (int i = 0, count = logInfoForShows.Count; i < count; i++)
			{
				LogInfoForShow item = logInfoForShows[i];
				// Writes one line per entry with time, type, description and detail in that order.
				// File.WriteAllText replaces any existing file, and an empty list leaves an empty
				// file.
				sb.Append(item.OperateTime.ToString(DateTimeFormat)).Append(item.LogType).Append(item.LogDetail).Append(item.Information).AppendLine();
			}
			System.IO.File.WriteAllText(logFilePath, sb.ToString());
		}

		public static void LogToDb(IContext context, List<LogInfoForShow> logInfoForShow, string moduleName, string ip)
		{
			// The user ID is read once. Each logged entry's module, user and computer name are
			// then overwritten, which replaces any values set in the constructor.
			int userId = Context.GetRolContext(context).UserID;
			foreach (var loginfo in logInfoForShow)
			{
				if (loginfo.IsLogToDb)
				{
					loginfo.ParentModule = moduleName;
					loginfo.UserId = userId;
					loginfo.OperateUser = userId.ToString();
					loginfo.ComputerName = ip;
					context.LogOutsideTransaction<LogInfo>(loginfo);
				}
			}
		}

		public static void LogExToDb(IContext context, List<LogInfoForShow> logInfoForShow, string moduleName, string ip)
		{
			int userId = Context.GetRolContext(context).UserID;
			foreach (var loginfo in logInfoForShow)
			{
				// Works like LogToDb, but only for entries whose LogType equals ExKindStr.
				if (loginfo.IsLogToDb && loginfo.LogType == LogInfoForShow.ExKindStr)
				{
					loginfo.ParentModule = moduleName;
					loginfo.UserId = userId;
					loginfo.OperateUser = userId.ToString();
					loginfo.ComputerName = ip;
					context.LogOutsideTransaction<LogInfo>(loginfo);
				}
			}
		}
		/// <summary>
		/// 获取Message
		/// </summary>
		public static string GetMessageForShow(List<LogInfoForShow> logInfos, bool isFinish, bool isWaiting)
		{
			var strBuffer = new StringBuilder();
			// The waiting text, when present, comes first. It is followed by one line for each
			// entry marked IsShowInUi.
			if (isWaiting)
			{
				strBuffer.Append(@"正在等待传输......");
			}
			for (int i = 0, count = logInfos.Count; i < count; i++)
			{
				LogInfoForShow log = logInfos[i];
				if (log.IsShowInUi)
				{
					strBuffer.Append(log.OperateTime.ToString(DateTimeFormat)).Append("——").Append(log.Information).AppendLine();
				}
			}
			return strBuffer.ToString();
		}
		public static string GetTimeSpanStr(TimeSpan timeSpan)
		{
			// The ticks are read as a time of day, so whole days drop out: 25 hours shows as
			// 01:00:00.000. One minute 2.5 seconds shows as 00:01:02.500. A negative span makes
			// the DateTime constructor throw ArgumentOutOfRangeException.
			DateTime dt = new DateTime(timeSpan.Ticks);
			return dt.ToString("HH:mm:ss.fff");
		}
	}
}
