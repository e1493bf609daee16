using System.Collections.Generic;
using CaltaFen.ROL.DataState.FinalAccountsStatus;

namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 决算上报及审批状态管理器接口
    /// </summary>
    public interface IFinalAccountsStatusManager
    {
        /// <summary>
        /// 得到实体的上报及审批状态
        /// </summary>
        /// <param name="entityKey">实体键</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <returns>上报及审批状态</returns>
        ApprovalStatus GetApprovalStatusForEntity(string entityKey, int taskId, string period, string dataArea);

        /// <summary>
        /// 得到多个实体的上报及审批状态
        /// </summary>
        /// <param name="entityKeys">实体键集合</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <returns>上报及审批状态的哈希</returns>
        Dictionary<string, ApprovalStatus> GetApprovalStatusForEntitys(IList<string> entityKeys, int taskId, string period, string dataArea);

        /// <summary>
        /// 得到实体的最后一次审批记录
        /// </summary>
        /// <param name="entityKey">实体键</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <returns>审批记录</returns>
        ApprovalRecord GetApprovalHistoryInfoForEntity(string entityKey, int taskId, string period, string dataArea);

        /// <summary>
        /// 得到多个实体的最后一次审批记录
        /// </summary>
        /// <param name="entityKeys">实体键集合</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <returns>审批记录的哈希</returns>
        Dictionary<string, ApprovalRecord> GetApprovalRecordForEntitys(IList<string> entityKeys, int taskId, string period, string dataArea);

        /// <summary>
        /// 得到单位某任务某时期的所有审批记录
        /// </summary>
        /// <param name="entityKey">实体键</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <returns>审批记录列表</returns>
        IList<ApprovalRecord> GetApprovalRecords(string entityKey, int taskId, string period, string dataArea);

        /// <summary>
        /// 更新实体的上报及审批状态及最后一次审批记录
        /// </summary>
        /// <remarks>
        /// 更新审批状态表的记录必须同时插入一笔状态记录
        /// </remarks>
        /// <param name="entityKey">实体键</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <param name="updateRecord">要设置的审批记录</param>
        void UpdateApprovalStatus(string entityKey, int taskId, string period, string dataArea, ApprovalRecord updateRecord);

        /// <summary>
        /// 得到符合状态的实体个数
        /// </summary>
        /// <remarks>
        /// 数据库层面优化:
        /// select count(*) from T_FAAS_REPORT_STATUS where 公司键 =@ and 任务键=@ and 时期=@ and 地区码=@ and 状态=@
        /// </remarks>
        /// <param name="entityKeys">实体键</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <param name="status">决算上报及审批状态</param>
        /// <returns>符合状态的实体个数</returns>
        int GetApprovalStatusCount(IList<string> entityKeys, int taskId, string period, string dataArea, ApprovalStatus status);
    }
}
