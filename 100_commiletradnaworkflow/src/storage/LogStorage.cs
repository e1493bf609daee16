/*
 * Persists Log records: add, modify, delete one by ID or a date range, and fetch one by ID, a date
 * range or all of them. It can also read the stack message of a log entry, takes a write-only
 * Logger, and has close to end use.
 */
namespace com.miletra.dna.workflow.storage
{
	using System;

	using IList = System.Collections.IList;

	using Log = com.miletra.dna.workflow.log.Log;
	using Logger = com.miletra.dna.workflow.log.Logger;

	public interface LogStorage
	{
		/// <summary>
		/// 设置断言显示器 </summary>
        Logger Logger { set; }

		/// <summary>
		/// 取所有日志记录
		/// </summary>
		IList AllLogs { get; }

		void close();

		void addLog(Log log);

		void modifyLog(Log log);

		void deleteLog(string id);

		void deleteLogByDate(DateTime from, DateTime to);

		Log getLogById(string id);

		string getLogStackMessage(string id);

		IList getLogsByDate(DateTime from, DateTime to);
	}
}
