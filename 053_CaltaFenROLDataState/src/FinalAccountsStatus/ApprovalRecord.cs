using System;

namespace CaltaFen.ROL.DataState.FinalAccountsStatus
{
    /// <summary>
    /// 审批记录
    /// </summary>
    public struct ApprovalRecord
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="opertor">操作者</param>
        /// <param name="approvalStatus">审批状态</param>
        public ApprovalRecord(string opertor, ApprovalStatus approvalStatus)
        {
            // Assigns every field a default first, as a struct constructor requires; OperateTime
            // is left at its default.
            this = new ApprovalRecord();

            // This check rejects an empty operator. UpdateApprovalStatus checks only for null, and
            // a default-constructed record skips this constructor entirely.
            if (string.IsNullOrEmpty(opertor))
            {
                throw new ArgumentNullException("opertor");
            }
            // UnKnown is not a valid state to record, so it is rejected.
            if (approvalStatus == ApprovalStatus.UnKnown)
            {
                throw new ArgumentOutOfRangeException("approvalStatus");
            }
            this.Operator = opertor;
            this.Status = approvalStatus;
        }

        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 审批状态
        /// </summary>
        public ApprovalStatus Status { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperateTime { get; set; }
    }
}
