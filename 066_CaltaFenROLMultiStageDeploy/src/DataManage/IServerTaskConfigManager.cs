using System.Collections.Generic;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    /// <summary>
    /// Per-server rules on which tasks and periods may sync in each direction. "Out" means toward
    /// the named destination server; "In" means from the named source server into this one.
    /// </summary>
    public interface IServerTaskConfigManager
    {
        #region CRUD

        /// <summary>
        /// 获取一个服务器上的任务配置
        /// </summary>
        /// <param name="serverCode">服务器编号</param>
        /// <returns>返回数据实体对象</returns>
        ServerTaskConfig GetServerTaskConfig(string serverCode);

        /// <summary>
        /// 强制更新一个服务器上的任务配置
        /// </summary>
        /// <param name="config">服务器任务配置</param>
        /// <param name="operatorKey">操作者key</param>
        void ForceUpdateServerTaskConfig(ServerTaskConfig config, int operatorKey);

        #endregion

        #region 提供的同步功能

        /// <summary>
        /// 指定操作者key上传指定任务id、指定方法内名称
        /// 指定数据区域下指定时期的数据到指定服务器
        /// </summary>
        /// <param name="serverCode">指定任务同步的目的服务器</param>
        /// <param name="taskId">任务id</param>
        /// <returns>布尔类型</returns>
        bool AllowSynchTaskOut(string serverCode, int taskId);

        /// <summary>
        /// 指定操作者key下载指定任务id、指定方法内名称
        /// 指定数据区域下指定时期的数据到本服务器
        /// </summary>
        /// <param name="serverCode">指定任务同步的来源服务器</param>
        /// <param name="taskId">任务id</param>
        /// <returns>布尔类型</returns>
        bool AllowSynchTaskIn(string serverCode, int taskId);

        /// <summary>
        /// 指定操作者key上传指定任务id、指定方法内名称
        /// 指定数据区域下指定时期的数据到指定服务器
        /// </summary>
        /// <param name="serverCode">指定任务同步的目的服务器</param>
        /// <param name="taskId">任务id</param>
        /// <param name="period">时期</param>
        /// <returns>布尔类型</returns>
        bool AllowSynchPeriodOut(string serverCode, int taskId, string period);

        /// <summary>
        /// 指定操作者key下载指定任务id、指定方法内名称
        /// 指定数据区域下指定时期的数据到本服务器
        /// </summary>
        /// <param name="serverCode">指定任务同步的来源服务器</param>
        /// <param name="taskId">任务id</param>
        /// <param name="period">时期</param>
        /// <returns>布尔类型</returns>
        bool AllowSynchPeriodIn(string serverCode, int taskId, string period);

        /// <summary>
        /// 获取指定任务指定服务器可以上传下级的时期列表
        /// </summary>
        /// <param name="serverCode">指定服务器编号</param>
        /// <param name="taskId">任务id</param>
        /// <returns>返回时期的字符串集合</returns>
        List<string> GetCanSynchOutPeriodByTask(string serverCode, int taskId);

        /// <summary>
        /// 获取指定任务指定服务器可以接受下级上传的时期列表
        /// </summary>
        /// <param name="serverCode">指定服务器编号</param>
        /// <param name="taskId">任务id</param>
        /// <returns>返回时期的字符串集合</returns>
        List<string> GetCanSynchInPeriodByTask(string serverCode, int taskId);

        /// <summary>
        /// 获取指定服务器可以上传下级的任务id列表
        /// </summary>
        /// <param name="serverCode">指定服务器编号</param>
        /// <returns>返回任务Id的集合</returns>
        List<int> GetCanSynchOutTaskIds(string serverCode);

        /// <summary>
        /// 获取指定服务器可以接收下级上传的任务
        /// </summary>
        /// <param name="serverCode">指定服务器编号</param>
        /// <returns>返回任务Id的集合</returns>
        List<int> GetCanSynchInTaskIds(string serverCode);

        /// <summary>
        /// Checks whether already-uploaded data for this task and period may be synced in from the
        /// given server.
        /// </summary>
        bool AllowSynchInUploadedData(string serverCode, int taskId, string period);

        /// <summary>
        /// Checks whether data not yet uploaded for this task and period may be synced out to the
        /// given server.
        /// </summary>
        bool AllowSynchOutUnUploadedData(string serverCode, int taskId, string period);

        #endregion
    }
}
