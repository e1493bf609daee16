/*
 * Keeps the history of SynchRecord entries: insert, change state, delete and fetch by string id.
 * New ids are produced from a source and a target ServerCode. Reads return their results through
 * lists or dictionaries the caller supplies, grouped by type, target or state. Most reads have a
 * twin that also takes an operator key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	public interface ISynchHistoryManager
	{
		bool InsertRecord(SynchRecord record);
		bool UpdateRecordState(string id, SynchState newState);
		bool DeleteRecord(string id, int operatorKey);
		SynchRecord GetRecord(string id);
		SynchRecord GetRecord(string id, int operatorKey);
		void GetAllRecord(List<SynchRecord> records);
		void GetAllRecord(List<SynchRecord> records, int operatorKey);
		void GetRecordGroupByType(Dictionary<SynchType, List<SynchRecord>> typedRecords);
		void GetRecordGroupByType(Dictionary<SynchType, List<SynchRecord>> typedRecords, int operatorKey);
		void GetRecordGroupByTarget(Dictionary<string, List<SynchRecord>> typedRecords);
		void GetRecordGroupByTarget(Dictionary<string, List<SynchRecord>> typedRecords, int operatorKey);
		void GetRecordGroupByState(Dictionary<SynchState, List<SynchRecord>> typedRecords);
		void GetRecordGroupByState(Dictionary<SynchState, List<SynchRecord>> typedRecords, int operatorKey);
		DateTime GetLastRecordTime(ServerCode targetServer, SynchType synchType, SynchMode synchmode, bool isincrement);
		string GetNextRecordId(ServerCode from, ServerCode to);
		/// <summary>
		/// Stores and reads the list of next scheme ids tied to a sync id; both methods use a
		/// non-generic IList, so the element type is not fixed.
		/// </summary>
		bool InsertNextSchemeList(string synchId, IList nextSchemeIdList);
		void GetNextSchemeList(string synchId, IList nextSchemeIdList);
		void GetRecords(Dictionary<string,object> redCondition, IList<SynchRecord> recordSet);
		int DeleteAll();
	}
}
