/*
 * Declares record access for consolidation model tables, where T is the record model: insert one
 * or many, update, delete, fetch by sub item, period and dwzdm, and read table data or integer ids
 * for a task.
 */
namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    using System.Collections;
    using System.Collections.Generic;

    using CaltaFen.Nep;
    using CaltaFen.Nep.Component;
    using CaltaFen.Nep.DA;
    using CaltaFen.ROL.CFS.Service.Company;
    using CaltaFen.ROL.CFS.Service.Entities;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    public interface ICldModelTableDao<T>
    {
        bool InsertCldTableRecord(T cldModel, int taskId);

        /// <summary>
        /// The batch insert takes an explicit tableId, while the single-record insert takes only
        /// the model and task id.
        /// </summary>
        bool InsertCldTableRecord(int tableId, List<T> cldModels, int taskId);

        void UpdateCldTableRecord(T cldModel);

        void DeleteCldTableRecord(T cldModel);

        void DeleteIvtCldTableRecord(int taskId, string period, string dwzdm);

        List<T> GetRecord(string subItemId, string period, string dwzdm, int tableId, bool getCtted);

        /// <summary>
        /// This GetRecord overload takes a list DWs in place of one dwzdm, with the same getCtted
        /// flag.
        /// </summary>
        List<T> GetRecord(string subItemId, string period, List<string> DWs, int tableId, bool getCtted);

        /// <summary>
        /// Returns the CaltaFen IDataTable rather than a list of T, and it narrows the rows by a
        /// filter string.
        /// </summary>
        IDataTable GetCfsData(int taskId, int tableId, string period, List<int> cldCompIds, string filter);

        /// <summary>
        /// 取得一户体系下已投入合并的内部往来，传入任务，指定期间，一级单位。
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="DWZDM"></param>
        /// <param name="SQ"></param>
        /// <returns></returns>
        IList<int> GetCttSIinAdj(int taskID, string DWZDM, string SQ);

        IList<int> GetTDidViaTask(int taskID);
    }
}
