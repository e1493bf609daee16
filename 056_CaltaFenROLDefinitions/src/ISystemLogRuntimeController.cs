/*
 * Queries, counts and deletes system log entries through a shared condition object, and looks up
 * kind names, tasks and data areas. Lookups by id take an int for one entry and a string array for
 * several.
 */
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions {
    public interface ISystemLogRuntimeController {
        /// <summary>
        /// The true argument turns any call to this member, and to WriteLog below, into a
        /// compile-time error rather than a warning.
        /// </summary>
        [Obsolete("不再支持", true)]
        bool AddLogInfo(ISystemLog LogDataList, bool isSaveNow);

        /// <summary>
        /// Filters by the condition, an int user key and a string find type; another overload below
        /// adds a bool isDesc.
        /// </summary>
        IList<ISystemLog> FindLogsByCondition(ISystemLogCondition condition, int user, string findtype);
        
        /// <summary>
        /// Counts with the same condition and user as FindLogsByCondition, without a find type.
        /// </summary>
        int GetLogCountByCondition(ISystemLogCondition condition, int user);

        /// <summary>
        /// Deletes by an int array of ids, while QueryLogsIdByCondition and QueryLogItems work with
        /// ids as strings.
        /// </summary>
        void DeleteLogByID(int[] logList);

        int DeleteAllLog();

        int DeleteByCondition(ISystemLogCondition condition);

        ISystemLog FindLogByID(int logid);

        string GetKindName(string kind);

        IList<TaskDefine> GetAllTaskDefine();

        IList<DataAreaDefine> GetAllDataArea();
        /// <summary>
        /// 删除某个时间之前的所有日志数据
        /// </summary>
        /// <param name="dateTime">删除日志的时间</param>
        /// <returns>删除成功数量</returns>
        int DeleteLogBeforTime(string dateTime);

        /// <summary>
        /// 添加单条日志
        /// </summary>
        /// <param name="logKind">日志类型</param>
        /// <param name="description">日志描述</param>
        /// <param name="detail">操作日志描述内容</param>
        /// <param name="userId">操作用户</param>
        /// <param name="moduleName">操作所属模块或者产品</param>
        [Obsolete("不再支持", true)]
        void WriteLog(LogKind logKind, string description, string detail, int userId, string moduleName);
        /// <summary>
        /// The parameter is named ICondition here but has the same type as the other overload's
        /// condition.
        /// </summary>
        IList<ISystemLog> FindLogsByCondition(ISystemLogCondition ICondition, int user, string findtype, bool isDesc);

        /// <summary>
        /// 查询日志编号
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="user"></param>
        /// <param name="aryLogId"></param>
        /// <param name="ordertype"></param>
        /// <returns></returns>
        IList<int> QueryLogsIdByCondition(ISystemLogCondition condition, int user, string[] aryLogId, string ordertype);

        /// <summary>
        /// 查询日志项
        /// </summary>
        /// <param name="aryLogId"></param>
        /// <returns></returns>
        IList<ISystemLog> QueryLogItems(string[] aryLogId);
    }
}
