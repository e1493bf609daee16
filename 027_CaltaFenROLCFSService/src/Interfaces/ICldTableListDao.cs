using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Stores the list of consolidation tables and reads it back by task, type, data region, form
    /// or id.
    /// </summary>
    public interface ICldTableListDao
    {
        /// <summary>
        /// 判断表是否已经存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool TableExist(string tableName);

        /// <summary>
        /// 查询表名称
        /// </summary>
        /// <returns>表结果集</returns>
        List<CldTableList> GetCldTableList();

        /// <summary>
        /// 根据合并任务id查询表名称
        /// </summary>
        /// <param name="taskId">合并任务id</param>
        /// <returns>表结果集</returns>
        List<CldTableList> GetCldTableListByTaskId(int taskId);        

        /// <summary>
        /// Inserts a consolidation table entry and returns an int.
        /// </summary>
        int InsertCldTable(CldTableList cldtable);

        /// <summary>
        /// Reports the outcome in a ReturnBackInfo instead of a plain value.
        /// </summary>
        ReturnBackInfo UpdateCldTable(CldTableList cldtable);

        /// <summary>
        /// Deletes every consolidation table entry, not just one task's.
        /// </summary>
        void DeleteAllCldTable();

        /// <summary>
        /// Deletes only the entries tied to one table define id.
        /// </summary>
        void DeleteCldTableByStoreId(int tdid);

        /// <summary>
        /// 根据报表类型查询报表
        /// </summary>
        /// <param name="cldTableType">类型</param>
        /// <returns>结果集</returns>
        List<CldTableList> GetCldTableListByTableType(CldTableType cldTableType);        

        /// <summary>
        /// 查询报表类型
        /// </summary>
        /// <param name="cldTableId">报表ID</param>
        /// <returns>实例</returns>
        CldTableList GetCldTableListById(int cldTableId);

        /// <summary>
        /// 通过资料区域ID获取合并表
        /// </summary>
        /// <param name="dataRegionId">资料区域Id</param>
        /// <returns>合并表</returns>
        IList<CldTableList> GetCldTableListByDataRegionID(int dataRegionId);

        /// <summary>
        /// Looks up many entries at once by their ids.
        /// </summary>
        IList<CldTableList> GetCldTableListByIds(List<int> tablelist);

        /// <summary>
        /// 通过报表Id获取合并表
        /// </summary>
        /// <param name="formId">报表Id</param>
        /// <returns>合并表</returns>
        IList<CldTableList> GetCldTableListByFormId(int formId);

        /// <summary>
        /// Updates many entries and returns a list of ReturnBackInfo.
        /// </summary>
        IList<ReturnBackInfo> ModifyCldTableList(IList<CldTableList> cldTableLists);
        /// <summary>
        /// Adds fields to the table list for one task and returns the results as ReturnBackInfo
        /// entries.
        /// </summary>
        List<ReturnBackInfo> InsertFieldsToCldTableList(int taskId);
    }
}
