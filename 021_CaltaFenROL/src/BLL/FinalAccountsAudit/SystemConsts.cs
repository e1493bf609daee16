namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    /// <summary>
    /// 定义审核行为的枚举
    /// </summary>
    public enum AuditRanges
    {
        /// <summary>
        /// Scope of an audit: the current unit alone, with its direct children, or with every
        /// descendant.
        /// </summary>
        CurEntity = 0, //当前单位
        CurEntityWithDirChildren = 1, //当前单位以及直接下级单位
        CurEntityWithAllChildren = 2, //当前单位以及所有下级单位
    }

    /// <summary>
    /// 定义审核模式的枚举
    /// </summary>
    public enum AuditModels
    {
        /// <summary>
        /// The numbers may be persisted or compared elsewhere, so they should stay stable; Unkown
        /// is -1.
        /// </summary>
        WholeTablesCheck = 0, //整表审核
        OrganizationCheck = 1, //组织机构审核
        FormulaCheck = 2, //公式审核
        Query = 3, //查询
        Unkown = -1,
        /// <summary>
        /// Batch check: the value AuditWriteBackHelper.GetAuditModel uses.
        /// </summary>
        BatchCheck = 4,
        /// <summary>
        /// Entity check up: the value AuditWriteBackHelper.GetAuditModel uses.
        /// </summary>
        EntityCheckUp = 5,
        /// <summary>
        /// Formula audit: the value CheckResultForm.DealWriteBack uses.
        /// </summary>
        FormulaAudit = 6,
        /// <summary>
        /// Integrity check: the value AuditWriteBackHelper.GetAuditModel uses.
        /// </summary>
        IntegrityCheck = 7,
    }

    /// <summary>
    /// 定义审核结果的枚举
    /// </summary>
    public enum AuditResult
    {
        /// <summary>
        /// Reject is 0, which makes it the default value of this enum.
        /// </summary>
        Reject = 0, //退回
        Pass = 1, //通过
        /// <summary>
        /// None: the value SingleWriteBackModel.Command uses.
        /// </summary>
        None = 2,
    }

    /// <summary>
    /// 定义上传状态的枚举
    /// </summary>
    public enum AuditState
    {
        /// <summary>
        /// Uploaded is 0 and so the default; an unknown state is -1.
        /// </summary>
        Uploaded = 0, //已上传
        Audited = 1, //已审核
        Conformed = 2, //已确认
        Accomplished = 3, //已办结
        Unkown = -1,
    }

    /// <summary>
    /// 定义上传接收单位类型的枚举
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// Other is -1; the initial unit type takes 0 and so is the default.
        /// </summary>
        ChuShi = 0, //初始单位
        YJYSDW = 1, //一级预算单位
        JCDW = 2, //基层单位
        Other = -1,
        /// <summary>
        /// Independent: the value ApprovalToolBarPlug.IsXjEntity uses.
        /// </summary>
        Independent = 3,
        /// <summary>
        /// Main or child: the value ApprovalToolBarPlug.IsCurUserCanApprove and ApprovalToolBarPlug.IsXjEntity use.
        /// </summary>
        MainOrChild = 4,
    }

    /// <summary>
    /// 定义批注意见的枚举
    /// </summary>
    public enum InfoShowType : byte
    {
        /// <summary>
        /// Chooses whose reply is shown first, or whether both levels are shown.
        /// </summary>
        PrevPriority = 0, //优先显示上一级单位回复信息
        CurPriority = 1, // 优先显示当前单位回复信息
        BothShow = 2, //上下级单位回复信息都显示
        /// <summary>
        /// New only: the value SingleWriteBackModel.OnLoad uses.
        /// </summary>
        NewOnly = 3,
        /// <summary>
        /// Not use system info: the value AuditWriteBackGridModel.SetCellData uses.
        /// </summary>
        NotUseSystemInfo = 4,
        /// <summary>
        /// Original only: the value SingleWriteBackModel.OnLoad uses.
        /// </summary>
        OriginalOnly = 5,
        /// <summary>
        /// Separated: the value SingleWriteBackModel.OnLoad uses.
        /// </summary>
        Separated = 6,
        /// <summary>
        /// Use and modifiable system info: the value AuditWriteBackGridModel.SetCellData uses.
        /// </summary>
        UseAndModifiableSystemInfo = 7,
        /// <summary>
        /// Use and un modifiable system info: the value AuditWriteBackGridModel.SetCellData uses.
        /// </summary>
        UseAndUnModifiableSystemInfo = 8,
    }

    /// <summary>
    /// The numeric order differs from workflow order: Issued is 3, after Accomplished at 2.
    /// </summary>
    public enum ApprovalState
    {
        /// <summary>
        /// The default value 0 means the data has not been uploaded yet.
        /// </summary>
        Unknown = 0, //尚未上传(未知)
        Confirmed = 1, //已经上报(已确认) 
        Accomplished = 2, //已经出具(已办结)
        Issued = 3, //审核中(已制单)
        Returned = 4, //已经退回(已驳回)
    }
}
