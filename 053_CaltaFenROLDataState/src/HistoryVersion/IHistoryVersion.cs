using System;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 历史版本操作接口
    /// </summary>
    public interface IHistoryVersion
    {
        /// <summary>
        /// 获取数据上报主体的所有历史版本
        /// </summary>
        /// <param name="taskid">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="datakeyinfo">数据样本</param>
        /// <param name="formid">报表Id</param>
        /// <returns>历史版本列表</returns>
        HistoryVersion[] GetHistoryVersions(int taskid, string period, string datakeyinfo, int formid);
        
        /// <summary>
        /// 得到上报主体的最后一个历史版本对象
        /// </summary>
        /// <param name="taskid">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="datakeyinfo">数据样本</param>
        /// <param name="formid">报表Id</param>
        /// <returns>最后一个历史版本对象，如果不存在则返回null</returns>
        HistoryVersion GetLastHistoryVersion(int taskid, string period, string datakeyinfo, int formid);
        
        /// <summary>
        /// 得到指定guid的历史版本对象
        /// </summary>
        /// <param name="versionguid">版本guid</param>
        /// <returns>历史版本对象，不存在则返回null</returns>
        HistoryVersion GetHistoryVersion(Guid versionguid);
        
        /// <summary>
        /// 添加指定主体的历史版本
        /// </summary>
        /// <param name="taskid">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="datakeyinfo">数据样本</param>
        /// <param name="formid">报表Id</param>
        void AddHistoryVersion(int taskid, string period, string datakeyinfo, int formid);
        
        /// <summary>
        /// 删除指定guid的历史版本
        /// </summary>
        /// <param name="versionguid">版本guid</param>
        void DeleteHistoryVersion(string versionguid);
        
        /// <summary>
        /// 删除指定主体的所有历史版本
        /// </summary>
        /// <param name="taskid">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="datakeyinfo">数据样本</param>
        /// <param name="formid">报表Id</param>
        void DeleteHistoryVersions(int taskid, string period, string datakeyinfo, int formid);
        
        /// <summary>
        /// 删除上报任务某时期的所有历史版本
        /// </summary>
        /// <param name="taskid">任务Id</param>
        /// <param name="period">时期</param>
        void DeleteHistoryVersions(int taskid, string period);
        
        /// <summary>
        /// 删除某个任务的所有历史版本
        /// </summary>
        /// <param name="taskid">任务Id</param>
        void DeleteHistoryVersions(int taskid);
    }
}
