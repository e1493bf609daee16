/*
 * Manages SynchScheme records by id and code: it lists, searches and swaps them, deletes all of
 * them and hands out the next id. It also runs a scheme by hand inside an IContext.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;


namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    public interface ISynchSchemeManager
    {
		#region 同步方案的CRUD

		bool InsertSynchronization(SynchScheme synchScheme);
		bool UpdateSynchronization(SynchScheme synchScheme, int operatorKey);
		bool DeleteSynchronization(int id, int operatorKey);
		SynchScheme QuerySynchronization(int id, int operatorKey);
		SynchScheme FindSynchronization(string code, int operatorKey);
		#endregion

		#region 查询同步方案的方法

		void GetAllSynchronizations(List<SynchScheme> synchronizations, int operatorKey);
		void GetAllSynchronizationIds(List<int> synchronizationIds, int operatorKey);
		void SerachSynchronizations(List<SynchScheme> synchronizations, int operatorKey, string subString);
		bool ExchangeSynchronizations(int id1, int id2, int operatorKey);
		bool ExistSynchronization(int groupId);
		int DeleteAll();
		int GetNextId();
		#endregion

		#region 手动执行同步方案

		/// <summary>
		/// RunWithoutAuth takes the same arguments as Run.
		/// </summary>
		void Run(IContext context, SynchScheme scheme, SynchManualPara manualPara);
		void RunWithoutAuth(IContext context, SynchScheme scheme, SynchManualPara manualPara);
		/// <summary>
		/// This Run takes an entity key, root entity, owning server id, task, period, data area,
		/// user and an int sync mode instead of a scheme. The next overload takes a parent path
		/// array and returns a non-generic IList.
		/// </summary>
		void Run(IContext context, string entityKey, string rootEntity, int belongServer, int taskID, string period, string dataArea, int userID, int entitySynMode);
		IList Run(IContext context, string entityKey, string[] parentPath, int userID, int taskID, string period, string dataArea);
		#endregion
	}
}
