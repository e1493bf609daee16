/*
 * Stores and looks up SynIncRecord entries by string id and hands out the next free id. It also
 * reports the last recorded time for a task, period, direction and sync type, with the target
 * given in three different forms.
 */
using System;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	public interface ISynIncRecordManager
	{
		string Persister(SynIncRecord item);
		DateTime QueryLastTime(int taskid, string period, SynDirection syndirection, SynchType synchtype, string targetServer, bool isIncrement);
        DateTime QueryLastTime(int taskid, string period, SynDirection syndirection, SynchType synchtype, string rootEntity);
        DateTime QueryLastTime(int taskid, string period, SynDirection syndirection, SynchType synchtype, int targetServer);
		SynIncRecord Find(string id);
		int DeleteAll();

		/// <summary>
		/// 获取下一个可用的ID
		/// </summary>
		string GetNextId();
	}
}
