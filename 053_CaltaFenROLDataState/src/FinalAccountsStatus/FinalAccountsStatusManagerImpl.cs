using System;
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataState.Dao;

namespace CaltaFen.ROL.DataState.FinalAccountsStatus
{
    /// <summary>
    /// 终审退回状态管理器
    /// </summary>
    public class FinalAccountsStatusManagerImpl : IFinalAccountsStatusManager
    {

        /// <summary>
        /// 构造方法
        /// </summary>
        internal FinalAccountsStatusManagerImpl()
        {
        }
        #region IFinalAccountsStatusManager 成员
        /// <summary>
        /// 获取指定单位的审批状态
        /// </summary>
        /// <param name="entityKey">实体主键</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <returns></returns>
        public ApprovalStatus GetApprovalStatusForEntity(string entityKey, int taskId, string period, string dataArea)
        {
            // Each call creates a new dao; the manager itself holds no state.
            return new FinalAccountsStatusDao().GetApprovalStatusValue(entityKey, taskId, period, dataArea);
        }

        /// <summary>
        /// 获取指定多个单位的审批状态
        /// </summary>
        /// <param name="entityKeys">实体主键</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <returns></returns>
        public Dictionary<String, ApprovalStatus> GetApprovalStatusForEntitys(IList<String> entityKeys, int taskId, String period, String dataArea)
        {
            // Key validation and the handling of empty key lists are left entirely to the dao.
            return new FinalAccountsStatusDao().GetApprovalStatusValues(entityKeys, taskId, period, dataArea);
        }

        /// <summary>
        /// 获取制定单位的单位审批历史信息
        /// </summary>
        /// <param name="entityKey">实体主键</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <returns></returns>
        public ApprovalRecord GetApprovalHistoryInfoForEntity(string entityKey, int taskId, string period, string dataArea)
        {
            return new FinalAccountsStatusDao().GetApprovalRecord(entityKey, taskId, period, dataArea);
        }

        /// <summary>
        /// 获取制定多个单位的单位审批历史信息
        /// </summary>
        /// <param name="entityKeys">实体主键集</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <returns></returns>
        public Dictionary<String, ApprovalRecord> GetApprovalRecordForEntitys(IList<String> entityKeys, int taskId, String period, String dataArea)
        {
            return new FinalAccountsStatusDao().GetApprovalRecords(entityKeys, taskId, period, dataArea);
        }




        /// <summary>
        /// 获取指定单位所有审批历史信息记录
        /// </summary>
        /// <param name="entityKey">实体主键</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <returns></returns>
        public IList<ApprovalRecord> GetApprovalRecords(string entityKey, int taskId, string period, string dataArea)
        {
            // This and the methods above pass their arguments straight through; only
            // UpdateApprovalStatus checks them.
            return new FinalAccountsStatusDao().GetAllApprovalRecords(entityKey, taskId, period, dataArea);
        }

        /// <summary>
        /// 获取指定单位集中某种状态的记录数量
        /// </summary>
        /// <param name="entityKeys">实体主键集</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <param name="status">审批状态</param>
        /// <returns></returns>
        public int GetApprovalStatusCount(IList<String> entityKeys, int taskId, string period, string dataArea, ApprovalStatus status)
        {
            return new FinalAccountsStatusDao().GetStatusCount(entityKeys, taskId, period, dataArea, status);
        }

        /// <summary>
        /// 修改记录审批状态
        /// </summary>
        /// <param name="entityKey">实体主键</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时间周期</param>
        /// <param name="dataArea">数据分区</param>
        /// <param name="updateRecord">待更新的记录</param>
        public void UpdateApprovalStatus(string entityKey, int taskId, string period, string dataArea, ApprovalRecord updateRecord)
        {
            // Entity key and period are required. Task ID and data area are passed on without any
            // check.
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException(nameof(entityKey));
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentNullException(nameof(period));
            }
            // Only null is checked here, not empty, so a default struct that has a null operator
            // is rejected.
            if (updateRecord.Operator == null)
            {
                throw new ArgumentException("操作者不能为空！", nameof(updateRecord));
            }
            // A default-constructed ApprovalRecord reaches this check with status UnKnown and is
            // rejected here.
            if (updateRecord.Status == ApprovalStatus.UnKnown)
            {
                throw new ArgumentOutOfRangeException(nameof(updateRecord));
            }

            new FinalAccountsStatusDao().UpadteApprovalStatus(entityKey, taskId, period, dataArea, updateRecord);
        }

        #endregion



    }
}
