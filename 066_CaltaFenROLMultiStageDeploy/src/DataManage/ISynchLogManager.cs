/*
 * Writes SynchLog entries for a target server, optionally with extra text and a flag. It also
 * reads back the logs of one sync id, optionally only the errors, into a caller list.
 */
using System.Collections;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	/// <summary>
	/// 同步日志管理
	/// </summary>
	public interface ISynchLogManager
	{
		bool InsertLog(SynchLog synchLog, ServerCode targetSrverCode);
		bool InsertLog(SynchLog synchLog, ServerCode targetSrverCode,string info,bool clearPrelog);
		bool InsertLog_1(SynchLog synchLog, ServerCode targetSrverCode, string info, bool isLocal);
		void GetLog(string synchId, IList synchLogs);
		void GetLog(string synchId, bool isError, IList synchLogs);
	}
}
