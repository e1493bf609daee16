/*
 * Builds system log entries from caller-supplied values and passes them to
 * SystemLogRuntimeManager. Both WriteLog overloads fill the same fields and route through AddLog.
 * They differ only in whether the task and data area come from the caller or are fixed at "0".
 * AddLogToDb calls the manager with no entry and a true flag. The class is marked obsolete with
 * error set, so any code that references it fails to compile.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.Log;


namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 日志写入类，负责往日志表写入信息
	/// </summary>
	[Obsolete("不再支持", true)]
	public class LogWriter
	{
		/// <summary>
		/// 日志保存列表
		/// </summary>
		public static List<ISystemLog> LogInfoList = new List<ISystemLog>();
		/// <summary>
		/// 日志写入类构造方法
		/// </summary>
		public LogWriter()
		{
		}

		/// <summary>
		/// 写入日志
		/// </summary>
		/// <param name="logKind">日志种类</param>
		/// <param name="description">事件描述</param>
		/// <param name="detail">详细信息</param>
		/// <param name="userId">操作用户</param>
		/// <param name="moduleName">模块名称</param>
		/// <param name="occurTime">发生时间</param>
		public void WriteLog(LogKind logKind, string description, string detail, int userId, string moduleName, DateTime occurTime, string filterTag, int taskId, string dataAreaCode)
		{
			ISystemLog logInfo = new LogInfo();
			logInfo.LogType = logKind.ToString();
			logInfo.LogDetail = description;
			logInfo.ParentModule = moduleName;
			logInfo.OperateUser = userId.ToString();
			// A catch-all wraps the web check, so any exception while reading HttpContext leaves
			// the entry treated as non-web.
			bool isWebApp = false;
			try
			{
				isWebApp = System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null;
			}
			catch { }

			if (isWebApp)
			{
				// Inside a web request the host is the client's address taken from the request,
				// not this machine's.
				logInfo.ComputerName = System.Web.HttpContext.Current.Request.UserHostAddress;
			}
			else
			{
				// Outside a web request the host is the first address DNS returns for the local
				// host name.
				System.Net.IPHostEntry IpEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
				System.Net.IPAddress IpAddr = IpEntry.AddressList[0];
				logInfo.ComputerName = IpAddr.ToString();
			}
			// DateTime.ToString formats the time as text, so its format follows the current
			// culture.
			logInfo.OperatorTime = occurTime.ToString();
			logInfo.Information = detail;
			logInfo.CurrentTask = taskId.ToString();
			logInfo.CurrentDataArea = dataAreaCode;
			logInfo.filtertag = filterTag;
			AddLog(logInfo);
		}
		/// <summary>
		/// 写入日志
		/// </summary>
		/// <param name="logKind">日志种类</param>
		/// <param name="description">事件描述</param>
		/// <param name="detail">详细信息</param>
		/// <param name="userId">操作用户</param>
		/// <param name="moduleName">模块名称</param>
		/// <param name="occurTime">发生时间</param>
		public void WriteLog(LogKind logKind, string description, string detail, int userId, string moduleName, DateTime occurTime, string filterTag)
		{
			LogInfo logInfo = new LogInfo();
			logInfo.LogType = logKind.ToString();
			logInfo.LogDetail = description;
			logInfo.ParentModule = moduleName;
			logInfo.OperateUser = userId.ToString();
			bool isWebApp = false;
			try
			{
				isWebApp = System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null;
			}
			catch { }

			if (isWebApp)
			{
				logInfo.ComputerName = System.Web.HttpContext.Current.Request.UserHostAddress;
			}
			else
			{
				System.Net.IPHostEntry IpEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
				System.Net.IPAddress IpAddr = IpEntry.AddressList[0];
				logInfo.ComputerName = IpAddr.ToString();
			}
			logInfo.OperatorTime = occurTime.ToString();
			logInfo.Information = detail;
			// This overload has no task or data area arguments, so both are stored as "0".
			logInfo.CurrentTask = "0";
			logInfo.CurrentDataArea = "0";
			logInfo.filtertag = filterTag;
			AddLog(logInfo);
		}

		/// <summary>
		/// 添加系统日志
		/// </summary>
		/// <param name="LogInfor">日志对象</param>
		public void AddLog(object LogInfor)
		{
			// Each call creates a new manager and passes the entry with the flag false. The cast
			// throws if the argument is not an ISystemLog.
			ISystemLogRuntimeController logManager = new SystemLogRuntimeManager();
			logManager.AddLogInfo((ISystemLog)LogInfor, false);
			return;
		}
		/// <summary>
		/// 日志入库
		/// </summary>
		public void AddLogToDb()
		{
			SystemLogRuntimeManager logManager = new SystemLogRuntimeManager();
			// Passes no entry and the flag true, which is the call the summary describes as
			// storing logs in the database.
			logManager.AddLogInfo(null, true);
			return;
		}
	}
}
