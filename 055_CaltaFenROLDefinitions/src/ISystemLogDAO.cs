using System.Collections.Generic;
using CaltaFen.Nep.Base;
using CaltaFen.Parameter;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Data-access contract for the system log. Besides log rows it also serves the task and
    /// data-area lists used when filtering logs, and the kind-to-name lookup used when showing
    /// them.
    /// </summary>
    public interface ISystemLogDAO
    {

        /// <summary>
        /// 将log记录插入数据库
        /// </summary>
        int InsertLogToDb(List<ISystemLog> ILog);

        /// <summary>
        /// 删除指定log记录
        /// </summary>
        void DeleteLogByID(int LogID);

        /// <summary>
        /// 按条件查找log记录
        /// </summary>
        IList<ISystemLog> FindLogsByCondition(ISystemLogCondition condition, int user, string findtype, string ordertype);

        /// <summary>
        /// 按条件查找log总记录数
        /// </summary>
        int GetLogCountByCondition(ISystemLogCondition condition, int user);

        /// <summary>
        /// 删除database中所有的记录
        /// </summary>
        int DeleteAll();

        /// <summary>
        /// 删除符合输入条件的记录
        /// </summary>
        int DeleteByCondition(ISystemLogCondition ICondition);

        /// <summary>
        /// 按logID查找log记录
        /// </summary>
        ISystemLog FindLogByID(int logid);

        /// <summary>
        /// 根据kind查找对应的name
        /// </summary>
        string GetKindName(string kind);

        /// <summary>
        /// 得到所有任务
        /// </summary>
        IList<TaskDefine> GetAllTaskDefine();

        /// <summary>
        /// Returns every data area definition. It is kept here, alongside GetAllTaskDefine, for use
        /// with the log queries rather than as a general data-area accessor.
        /// </summary>
        IList<DataAreaDefine> GetAllDataArea();

        /// <summary>
        /// 按条件查找log记录ID
        /// </summary>
        IList<int> QueryLogsIdByCondition(ISystemLogCondition condition, int user, string[] aryLogId, string ordertype);

        /// <summary>
        /// Loads log entries for the given IDs, which arrive as strings. It pairs with
        /// QueryLogsIdByCondition, which selects and orders the IDs first.
        /// </summary>
        IList<ISystemLog> QueryLogItems(string[] aryLogId); 
    }
}
