namespace CaltaFen.ROL.DataState.FinalAccountsStatus
{
    /// <summary>
    /// 决算报表上报及审批状态枚举
    /// </summary>
    public enum ApprovalStatus
    {
        /// <summary>
        /// 未知（异常）
        /// </summary>
        UnKnown = 0,

        /// <summary>
        /// 未审批
        /// </summary>
        UnApprovaled = 1,

        /// <summary>
        /// 已审批（同意）
        /// </summary>
        Approvaled = 2,

        /// <summary>
        /// 已确认
        /// </summary>
        Confirmed = 3,

        /// <summary>
        /// 已取消已确认（审批不许同意）
        /// </summary>
        Canceled = 4,
        /// <summary>
        /// Accomplished: the value FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus uses.
        /// </summary>
        Accomplished = 5,
        /// <summary>
        /// Completion: the value DataInputCommon.JudgeFormReadOnlyByDataState uses.
        /// </summary>
        Completion = 6,
        /// <summary>
        /// Confirmation: the value DataInputCommon.JudgeFormReadOnlyByDataState uses.
        /// </summary>
        Confirmation = 7,
        /// <summary>
        /// Issued: the value FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus uses.
        /// </summary>
        Issued = 8,
        /// <summary>
        /// 待批复 (ScriptHelper.GetApprovalStatusTxt): the same state as UnApprovaled.
        /// </summary>
        UnRescripte = UnApprovaled,
        /// <summary>
        /// 已批复: the same state as Approvaled.
        /// </summary>
        Rescripted = Approvaled,
        /// <summary>
        /// 已撤销: the same state as Canceled.
        /// </summary>
        Revoked = Canceled,
        /// <summary>
        /// Names ApprovalToolBarPlug uses: 已审批（同意） Approvaled; 审批不许同意 Canceled
        /// (written on revoking an approval); published (to the unit): the same as Issued.
        /// </summary>
        Approved = Approvaled,
        Rejected = Canceled,
        Published = Issued,
    }
}
