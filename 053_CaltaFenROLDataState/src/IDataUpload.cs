using System;
using System.Collections.Generic;
using System.Collections;

using CaltaFen.Nep;
using com.miletra.authority;
using CaltaFen.ROL.DataState;
using Type = CaltaFen.ROL.DataState.Type;

namespace CaltaFen.ROL.DataState
{
    #region 数据状态
    /// <summary>
    /// 数据状态
    /// </summary>
    public enum RolDataState
    {
        /// <summary>
        /// 原始
        /// </summary>
        Original = 0,
        /// <summary>
        /// 已上报
        /// </summary>
        Uploaded = 2,
        /// <summary>
        /// 已确认
        /// </summary>
        Confirmed = 4,
        /// <summary>
        /// 已驳回
        /// </summary>
        Rejected = 8,
        /// <summary>
        /// 表间驳回
        /// </summary>
        PartialRejected = 16,
        /// <summary>
        /// 所有状态
        /// </summary>
        All = -1,
        /// <summary>
        /// Affirmed: the value UserUpLoadState.GetUpLoadStatusStr uses.
        /// </summary>
        Affirmed = 17,
        /// <summary>
        /// Alarms: the value WorkflowToolBarPlug.GetStatuTxt uses.
        /// </summary>
        Alarms = 18,
        ALL = All,
        /// <summary>
        /// Approved: the value FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus and FinalAccountsHelper.FilterAuthorityEntitysOutWorkFlow use.
        /// </summary>
        APPROVED = 19,
        /// <summary>
        /// Approved to reported: the value Utils.TranslateRolDataStateToActionId uses.
        /// </summary>
        ApprovedToReported = 20,
        /// <summary>
        /// Audited: the value GenerateServerXmlForUp.FilterEntityByAuthority uses.
        /// </summary>
        Audited = 21,
        /// <summary>
        /// Audting: the value GenerateServerXmlForUp.FilterEntityByAuthority uses.
        /// </summary>
        Audting = 22,
        /// <summary>
        /// Back: the value DataMultiVerServices.CreateDataVersionDefine uses.
        /// </summary>
        Back = 23,
        /// <summary>
        /// Backed: the value OperateStatisticsFrm uses.
        /// </summary>
        Backed = 24,
        /// <summary>
        /// Chcek: the value GatherMgr.CheckEntityUploaded and GatherMgr.ExecGatherByThread use.
        /// </summary>
        Chcek = 25,
        /// <summary>
        /// Checked: the value ModelTContextMenu.GetUploadForms and CsDataInputPlugin.EntryIsUploaded use.
        /// </summary>
        Checked = 26,
        /// <summary>
        /// Confirm: the value CsWorkflowToolBarPlug.GetDataStateTitle and CsWorkflowToolBarPlug.GetStatuTxt use.
        /// </summary>
        Confirm = 27,
        /// <summary>
        /// Data check fail: the value OperateUploadFrm.OperateUploadFrm_Load uses.
        /// </summary>
        DataCheckFail = 28,
        /// <summary>
        /// Delay backed: the value OperateStatisticsFrm uses.
        /// </summary>
        DelayBacked = 29,
        /// <summary>
        /// Ds editing: the value GatherVerify.CheckUpload uses.
        /// </summary>
        ds_Editing = 30,
        ds_Uploaded = Uploaded,
        /// <summary>
        /// From direct: the value ToolBarPlugNew.DataLoad and ToolBarPlugNew.SetButtonState use.
        /// </summary>
        FromDirect = 31,
        /// <summary>
        /// Has complete: the value ModelTContextMenu.GetUploadForms uses.
        /// </summary>
        HasComplete = 32,
        /// <summary>
        /// Init: the value FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus uses.
        /// </summary>
        INIT = 33,
        Init = INIT,
        /// <summary>
        /// Init audited: the value OperateUploadFrm.OperateUploadFrm_Load uses.
        /// </summary>
        InitAudited = 34,
        /// <summary>
        /// Input saved: the value UpLoadFormChooseImpl.GetFormDefinesByGroup and UpLoadFormChooseImpl.GetAllFormDefines use.
        /// </summary>
        InputSaved = 35,
        /// <summary>
        /// Invallid: the value ScriptHelper.GetEntityState uses.
        /// </summary>
        Invallid = 36,
        /// <summary>
        /// Is adjusting: the value CheckCalInfo.GetUnUpLoadEntitys uses.
        /// </summary>
        IsAdjusting = 37,
        /// <summary>
        /// Locked by audited: the value ApplyManager.IsFormUploaded uses.
        /// </summary>
        LockedByAudited = 38,
        /// <summary>
        /// Locked by submitted: the value ApplyManager.IsFormUploaded uses.
        /// </summary>
        LockedBySubmitted = 39,
        /// <summary>
        /// Noapproved: the value FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus uses.
        /// </summary>
        NOAPPROVED = 40,
        /// <summary>
        /// None: the value CsWorkflowToolBarPlug.GetDataStateTitle and CsWorkflowToolBarPlug.GetStatuTxt use.
        /// </summary>
        None = 41,
        /// <summary>
        /// Non uploaded: the value CSTaskArray.SetRecordInfor uses.
        /// </summary>
        NonUploaded = 42,
        /// <summary>
        /// No submit: the value DataUploadTab.DataUploadTab_Load and DataUploadTab.Refresh use.
        /// </summary>
        NoSubmit = 43,
        /// <summary>
        /// Not affirmed: the value UserUpLoadState.GetUpLoadStatusStr uses.
        /// </summary>
        NotAffirmed = 44,
        /// <summary>
        /// Not uploaded: the value EntityUtil.CreateWebTreeItem and GetErrorExplainStatus.CanErrorUpdate use.
        /// </summary>
        NotUploaded = 45,
        /// <summary>
        /// No upload: the value ModelTContextMenu.GetUploadForms uses.
        /// </summary>
        NoUpload = 46,
        /// <summary>
        /// Opened: the value ModelTFormUpload.Action uses.
        /// </summary>
        Opened = 47,
        /// <summary>
        /// Operation check: the value CsDataInputPlugin.DefaultToolItemClick uses.
        /// </summary>
        OperationCheck = 48,
        /// <summary>
        /// Out bound: the value ParseEntityStatus.JudgeCanTransfer uses.
        /// </summary>
        OutBound = 49,
        /// <summary>
        /// Partial reject: the value DataUploadTab.Refresh and DataUploadTab.RefreshTab use.
        /// </summary>
        PartialReject = 50,
        /// <summary>
        /// Part return: the value MyTableItem uses.
        /// </summary>
        PartReturn = 51,
        /// <summary>
        /// Pass: the value DataUploadTab.Refresh and DataUploadTab.RefreshTab use.
        /// </summary>
        Pass = 52,
        /// <summary>
        /// Passed: the value ScriptHelper.CheckIsAllUpload and ScriptHelper.GetEntityState use.
        /// </summary>
        Passed = 53,
        /// <summary>
        /// Read: the value RecordQueryModel.GetCellEditState uses.
        /// </summary>
        Read = 54,
        /// <summary>
        /// Read write: the value RecordQueryModel.GetCellEditState uses.
        /// </summary>
        ReadWrite = 55,
        /// <summary>
        /// Reject: the value CsWorkflowToolBarPlug.GetDataStateTitle and CsWorkflowToolBarPlug.GetStatuTxt use.
        /// </summary>
        Reject = 56,
        /// <summary>
        /// Report confirmed: the value UpLoadFormChooseImpl.GetFormDefinesByGroup and UpLoadFormChooseImpl.GetAllFormDefines use.
        /// </summary>
        ReportConfirmed = 57,
        /// <summary>
        /// Reported: the value HistoryImportWizard.EntityIsUploaded and UserUpLoadState.GetUpLoadStatusStr use.
        /// </summary>
        Reported = 58,
        /// <summary>
        /// Reported to un reported: the value Utils.TranslateRolDataStateToActionId uses.
        /// </summary>
        ReportedToUnReported = 59,
        /// <summary>
        /// Report reject: the value UpLoadFormChooseImpl.GetFormDefinesByGroup and UpLoadFormChooseImpl.GetAllFormDefines use.
        /// </summary>
        ReportReject = 60,
        /// <summary>
        /// Report uploaded: the value UpLoadFormChooseImpl.GetFormDefinesByGroup and UpLoadFormChooseImpl.GetAllFormDefines use.
        /// </summary>
        ReportUploaded = 61,
        /// <summary>
        /// Return: the value CheckCalInfo.GetUnUpLoadEntitys and is.GetToolItemImage use.
        /// </summary>
        Return = 62,
        /// <summary>
        /// Returned: the value WorkflowToolBarPlug.getDataStateTitle and WorkflowToolBarPlug.GetStatuTxt use.
        /// </summary>
        Returned = 63,
        /// <summary>
        /// Rs confirm: the value DataPickup.CheckFormAuth uses.
        /// </summary>
        RsConfirm = 64,
        /// <summary>
        /// Rs upload: the value DataPickup.CheckFormAuth uses.
        /// </summary>
        RsUpload = 65,
        /// <summary>
        /// Submit: the value CheckCalInfo.GetUnUpLoadEntitys and CheckCalInfo.HasEntityOnlyUploadPartialForm use.
        /// </summary>
        Submit = 66,
        /// <summary>
        /// Submited: the value HistoryImportWizard.EntityIsUploaded uses.
        /// </summary>
        Submited = 67,
        /// <summary>
        /// Supplemented: the value WorkflowToolBarPlug.GetStatuTxt uses.
        /// </summary>
        Supplemented = 68,
        /// <summary>
        /// Task operator: the value GetErrorExplainStatus.CanErrorUpdate and GetErrorExplainStatus.CanUpdateBjgs use.
        /// </summary>
        TaskOperator = 69,
        /// <summary>
        /// Unknow: the value ToolBarPlugNew.DataLoad and ToolBarPlugNew.SetButtonState use.
        /// </summary>
        Unknow = 70,
        /// <summary>
        /// Unknown: the value ToolBarPlug.DataLoad and ToolBarPlug.SetButtonState use.
        /// </summary>
        Unknown = 71,
        /// <summary>
        /// Un reported to reported: the value Utils.TranslateRolDataStateToActionId uses.
        /// </summary>
        UnReportedToReported = 72,
        /// <summary>
        /// Un submited: the value GenerateServerXmlForUp.DealNotExistEntitys uses.
        /// </summary>
        UnSubmited = 73,
        /// <summary>
        /// Un upload: the value ToolBarPlugNew.DataLoad and ToolBarPlugNew.SetButtonState use.
        /// </summary>
        UnUpload = 74,
        /// <summary>
        /// Un uploaded: the value ImportData.UploadItem uses.
        /// </summary>
        UnUploaded = 75,
        /// <summary>
        /// Upload: the value CsWorkflowToolBarPlug.GetDataStateTitle and CsWorkflowToolBarPlug.GetStatuTxt use.
        /// </summary>
        Upload = 76,
        /// <summary>
        /// Upload confirmed: the value GetErrorExplainStatus.CanErrorUpdate and GetErrorExplainStatus.CanUpdateBjgs use.
        /// </summary>
        UploadConfirmed = 77,
        UPLOADED = Uploaded,
        /// <summary>
        /// Uploaded by directly: the value CSTaskArray.SetRecordInfor uses.
        /// </summary>
        UploadedByDirectly = 78,
        /// <summary>
        /// Uploaded by superior: the value CSTaskArray.SetRecordInfor uses.
        /// </summary>
        UploadedBySuperior = 79,
        /// <summary>
        /// Wait upload: the value ModelTFormUpload.Action uses.
        /// </summary>
        WaitUpload = 80,
        /// <summary>
        /// 审核状态: confirming, as SelectUploadType names Confirm (DataUploadToolBar passes Confirm).
        /// </summary>
        审核状态 = Confirm,
        /// <summary>
        /// 审批状态: sending back, as SelectUploadType names Return (DataUploadToolBar passes Return).
        /// </summary>
        审批状态 = Return,
        /// <summary>
        /// 发布状态: publishing, a case of SelectUploadType that keeps the default texts.
        /// </summary>
        发布状态 = 81,
        /// <summary>
        /// 锁定状态: locking, a case of SelectUploadType that keeps the default texts.
        /// </summary>
        锁定状态 = 82,
        Audit = Audited,
        Up = Uploaded,
        /// <summary>
        /// A return that is pending (ToolBarPlugNew shows it as returned).
        /// </summary>
        // value chosen here: the next free number.
        WillReject = 83,
        /// <summary>
        /// All uploaded: the state that, with Uploaded, lets a child pass DefaultGatherFuncBinding.CheckEntityChildUpload; ScriptHelper.CheckIsAllUpload passes Passed and Uploaded in the same check.
        /// </summary>
        AllUploaded = Passed,
    }

    #endregion

    #region 校核状态
    /// <summary>
    /// 校核状态
    /// </summary>
    public enum CheckState
    {
        /// <summary>
        /// 未知（默认）
        /// </summary>
        UnKnow = 0,
        /// <summary>
        /// 通过
        /// </summary>
        Correct = 1,
        /// <summary>
        /// 不通过
        /// </summary>
        Error = 2,
        /// <summary>
        /// 全部
        /// </summary>
        All = -1,
        /// <summary>
        /// Have error: the value ToolBarPlug.Upload and ToolBarPlug.OnSubmitByForm use.
        /// </summary>
        HaveError = 3,
        /// <summary>
        /// No check: the value ImportData.UploadItem uses.
        /// </summary>
        NoCheck = 4,
        /// <summary>
        /// Ok: the value UploadPlugin.UploadEntityParentTask uses.
        /// </summary>
        Ok = 5,
        /// <summary>
        /// Qualified: the value ImportData.UploadItem uses.
        /// </summary>
        Qualified = 6,
        /// <summary>
        /// Un qualified: the value ImportData.UploadItem uses.
        /// </summary>
        UnQualified = 7,
        /// <summary>
        /// Upload with error: the value ToolBarPlugNew.Upload and ToolBarPlugNew.OnSubmitByForm use.
        /// </summary>
        UploadWithError = 8,
        /// <summary>
        /// Upload without error: the value ToolBarPlugNew.Upload and ToolBarPlugNew.OnSubmitByForm use.
        /// </summary>
        UploadWithoutError = 9,
        /// <summary>
        /// Valid: the value ToolBarPlug.Upload and ToolBarPlug.OnSubmitByForm use.
        /// </summary>
        Valid = 10,
    }
    #endregion

    #region 批注状态
    /// <summary>
    /// 批注状态
    /// </summary>
    public enum CommantState
    {
        /// <summary>
        /// 确认
        /// </summary>
        Confirm = 1,
        /// <summary>
        /// 驳回
        /// </summary>
        Reject = 2,
        /// <summary>
        /// 整体表级确认
        /// </summary>
        ConfirmAll = 3,
        /// <summary>
        /// 整体表级驳回
        /// </summary>
        RejectAll = 4,
        /// <summary>
        /// 上报
        /// </summary>
        Upload = 5,
        /// <summary>
        /// 批量上报
        /// </summary>
        UploadAll = 6,
        /// <summary>
        /// 批注为空
        /// </summary>
        Null = 0,
        CONFIRM = Confirm,
        CONFIRM_ALL = ConfirmAll,
        /// <summary>
        /// Return: the value is.RejectConfirm uses.
        /// </summary>
        RETURN = 7,
        /// <summary>
        /// Return all: the value is.GetToolItemImage uses.
        /// </summary>
        RETURN_ALL = 8,
    }
    #endregion

    #region 操作类型

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum EntityOperateType
    {
        /// <summary>
        /// 批量上报
        /// </summary>
        UploadBatch = 0,
        /// <summary>
        /// 整体（全部）批量上报
        /// </summary>
        UploadAll = 1,

        /// <summary>
        /// 批量确认
        /// </summary>
        ConfirmBatch = 2,
        /// <summary>
        /// 整体（全部）批量确认
        /// </summary>
        ConfirmAll = 3,

        /// <summary>
        /// 批量驳回
        /// </summary>
        RejectBatch = 4,
        /// <summary>
        /// 整体批量驳回
        /// </summary>
        RejectAll = 5
    }
    #endregion

    #region 批量操作
    /// <summary>
    /// 内部接口
    /// </summary>
    public interface IDataUpload
    {
        /// <summary>
        /// 单户上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">数据区域代码</param>
        /// <param name="entityId">实体键</param>
        /// <param name="formId">报表键</param>
        /// <param name="comment">批注</param>
        /// <param name="checkState">校核状态</param>
        /// <param name="judge">没有用</param>
        /// <param name="judgePara">没有用</param>
        void Upload(IContext context, int taskid, string period, string areaCode, string entityId, int formId, string comment, CheckState checkState, VirtualAuthJudge judge, object judgePara = null);

        /// <summary>
        /// 单户确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">数据区域代码</param>
        /// <param name="entityId">实体键</param>
        /// <param name="formId">报表键</param>
        /// <param name="comment">批注</param>
        /// <param name="judge">没有用</param>
        /// <param name="judgePara">没有用</param>
        void Confirm(IContext context, int taskid, string period, string areaCode, string entityId, int formId, string comment, VirtualAuthJudge judge, object judgePara);

        /// <summary>
        /// 单户驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">数据区域代码</param>
        /// <param name="entityId">实体键</param>
        /// <param name="formId">报表键</param>
        /// <param name="comment">批注</param>
        /// <param name="judge">没有用</param>
        /// <param name="judgePara">没有用</param>
        void Reject(IContext context, int taskid, string period, string areaCode, string entityId, int formId, string comment, VirtualAuthJudge judge, object judgePara = null);

        /// <summary>
        /// 表间批量上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        /// <param name="checkState">校核状态</param>
        /// <param name="judge">没有用</param>
        /// <param name="judgePara">没有用</param>
        /// <returns>可写的实体代码集合</returns>
        int[] UploadBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, CheckState checkState, VirtualAuthJudge judge, object judgePara);

        /// <summary>
        /// 表间批量确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        /// <param name="judge">没有用</param>
        /// <param name="judgePara">没有用</param>
        /// <returns>可写的实体代码集合</returns>
        int[] ConfirmBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, VirtualAuthJudge judge, object judgePara);

        /// <summary>
        /// 表间批量驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        /// <param name="judge">没有用</param>
        /// <param name="judgePara">没有用</param>
        /// <returns>可写的实体代码集合</returns>
        int[] RejectBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, VirtualAuthJudge judge, object judgePara);

        /// <summary>
        /// 表间单户上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域键</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="checkState">校核状态</param>
        /// <param name="comment">批注</param>
        void Upload(IContext context, int taskid, int formid, string period, string dataAreaCode, string entityKey, CheckState checkState, string comment);

        /// <summary>
        /// 整体单户上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域键</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="checkState">校核状态</param>
        /// <param name="uploadInOrder">按顺序上报</param>
        void Upload(IContext context, int taskid , int formid, string period, string dataAreaCode, string entityKey, CheckState checkState, bool uploadInOrder);

        /// <summary>
        /// 整体单户上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域键</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="checkState">校核状态</param>
        /// <param name="uploadInOrder">按顺序上报</param>
        /// <param name="comment">批注</param>
        void Upload(IContext context, int taskid, int formid, string period, string dataAreaCode, string entityKey, CheckState checkState, bool uploadInOrder, string comment);

        /// <summary>
        /// 默认的整体上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域键</param>
        /// <param name="entityKeys">实体键数组</param>
        /// <param name="comments">批注</param>
        /// <param name="upLoadInOrder">按顺序上报</param>
        /// <returns>可写的实体代码集合</returns>
        string[] UploadBatch(IContext context, int taskid, string period, string dataAreaCode, List<string> entityKeys, string comments, bool upLoadInOrder);
        
        /// <summary>
        /// 表间批量上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        /// <param name="checkState">校核状态</param>
        /// <returns>可写的实体代码集合</returns>
        int[] UploadBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment, CheckState checkState);

        /// <summary>
        /// 整体默认批量上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKeys">实体键集合</param>
        /// <param name="comment">批注</param>
        /// <returns>可写的实体代码集合</returns>
        string[] UploadBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, List<string> entityKeys, string comment);

        /// <summary>
        /// 表间批量上报
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="checkState">校核状态</param>
        /// <param name="groupTag">批组标记</param>
        /// <param name="operateAtOnce">提交时是否立即执行，如果不立即执行，就要等待日常维护之后来执行</param>
        /// <param name="checkAuth">是否校验表权限</param>
        void UploadBatchUseGivenGroupTag(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, CheckState checkState, string groupTag, bool operateAtOnce, bool checkAuth);


        /// <summary>
        /// 表间单户确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域键</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        void Confirm(IContext context, int taskid , int formid, string period, string dataAreaCode, string entityKey, string comment);

        /// <summary>
        /// 整体默认批量确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">区域键</param>
        /// <param name="entityKeys">实体键数组</param>
        /// <param name="comment">批注</param>
        /// <returns>可写的实体代码集合</returns>
        string[] ConfirmBatch(IContext context, int taskid, string period, string dataAreaCode, List<string> entityKeys, string comment);

        /// <summary>
        /// 表间批量确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        /// <returns>可写的实体代码集合</returns>
        int[] ConfirmBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment);

        /// <summary>
        /// 整体默认批量确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKeys">实体键集合</param>
        /// <param name="comment">批注</param>
        /// <returns>可写的实体代码集合</returns>
        string[] ConfirmBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, List<string> entityKeys, string comment);

        /// <summary>
        /// 表间批量确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comments">批注列表</param>
        /// <param name="groupTag">批组标记</param>
        /// <param name="operateAtOnce">提交时是否立即执行，如果不立即执行，就要等待日常维护之后来执行</param>
        /// <param name="checkAuth">是否校验表权限</param>
        void ConfirmBatchUseGivenGroupTag(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, List<string> comments, string groupTag, bool operateAtOnce, bool checkAuth);

        /// <summary>
        /// 表间单户驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域键</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        void Reject(IContext context, int taskid , int formid, string period, string dataAreaCode, string entityKey, string comment);

        /// <summary>
        /// 支持驳回顺序的批量整体驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">区域键</param>
        /// <param name="entityKeys">实体键数组</param>
        /// <param name="comment">批注</param>
        /// <param name="uploadInOrder">是(true)否(false)</param>
        /// <returns>可写的实体代码集合</returns>
        string[] RejectBatch(IContext context, int taskid, string period, string dataAreaCode, List<string> entityKeys, string comment, bool uploadInOrder);

        /// <summary>
        /// 支持驳回顺序的批量整体驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">区域键</param>
        /// <param name="entityKeys">实体键数组</param>
        /// <param name="comments">批注</param>
        /// <param name="uploadInOrder">是(true)否(false)</param>
        /// <returns>可写的实体代码集合</returns>
        string[] RejectBatch(IContext context, int taskid, string period, string dataAreaCode, List<string> entityKeys, Dictionary<String, String> comments, bool uploadInOrder);

        /// <summary>
        /// 表间批量驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
        /// <returns>可写的实体代码集合</returns>
        int[] RejectBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, string comment);

        /// <summary>
        /// 表间批量驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码列表</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKeys">实体键</param>
        /// <param name="comment">批注</param>
        /// <returns>可写的实体代码集合</returns>
        string[] RejectBatch(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, List<string> entityKeys, string comment);

        /// <summary>
        /// 表间批量驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务代码</param>
        /// <param name="formids">报表代码</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comments">报表&amp;批注列表</param>
        /// <param name="groupTag">批组标记</param>
        /// <param name="operateAtOnce">提交时是否立即执行，如果不立即执行，就要等待日常维护之后来执行</param>
        /// <param name="checkAuth">是否校验表权限</param>
        void RejectBatchUseGivenGroupTag(IContext context, int taskid, List<int> formids, string period, string dataAreaCode, string entityKey, List<string> comments, string groupTag, bool operateAtOnce, bool checkAuth);


        /// <summary>
        /// 查询已做上报、驳回驳回和确认功能用户申请
        /// </summary>
        void MsdReject(IContext context, String userId, int taskid , string period, string dataAreaCode, List<Type.InsertRecord> insertRecords);
        #endregion
        #region 数据状态统计
        /// <summary>
        /// 获取报表层级当前数据状态
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>数据状态</returns>
        RolDataState GetCurrentState(int taskid, int formid, string period, string dataAreaCode, string entityKey);

        /// <summary>
        /// 获取报表层级当前数据状态及批注（用于页面表间批注的初始化）
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">表键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="comment">批注</param>
		/// <returns>数据状态</returns>
		RolDataState GetCurrentState(int taskid, int formid, string period, string dataAreaCode, string entityKey, out string comment);

        /// <summary>
        /// 获取实体层级当前数据状态
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>数据状态</returns>
        RolDataState GetCurrentState(int taskid, string period, string dataAreaCode, string entityKey);

        /// <summary>
        /// 获取实体层级当前数据状态及批注（用于页面整体批注的初始化）
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">地区</param>
        /// <param name="entityKey">实体键</param>
		/// <param name="comment">批注</param>
        /// <returns>数据状态</returns>
        RolDataState GetCurrentState(int taskid, string period, string dataAreaCode, string entityKey, out string comment);

        /// <summary>
        /// 判断是否上报
        /// </summary>
        /// <param name="taskid">任务标识</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>数据状态</returns>
        bool EntityUploaded(int taskid, string period, string areaCode, string entityKey);

        /// <summary>
        /// 判断实体是否已经上报
        /// </summary>
        /// <remarks>
        /// 数据库层面的优化
        /// select count(*) from T_FAAS_DATA_STATE where 公司键=@ and 任务键=@ and 时期=@ and 地区码=@ and 状态=@
        /// </remarks>
        /// <param name="taskid">任务标识</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKeys">实体键</param>
        /// <returns>数据状态</returns>
        bool EntityUploaded(int taskid, string period, string areaCode, string[] entityKeys);

        /// <summary>
        /// 获取主体数据状态（取报表最低数据状态）
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="forms">表代码列表</param>
        /// <returns>数据状态</returns>
        RolDataState GetEntityState(int taskid, string period, string areaCode, string entityKey, int[] forms = null);

        /// <summary>
        /// 获取单位各表数据状态
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="formIds">报表键</param>
        /// <returns>表状态列表</returns>
        List<RolDataState> GetFormsState(int taskid, string period, string areaCode, string entityKey, int[] formIds);

        /// <summary>
        /// 获取实体某张表在多个实体下的数据状态
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKeys">实体键</param>
        /// <param name="formId">报表键</param>
        /// <returns>实体状态列表，如果不存在状态则返回key值不存在的Hash表</returns>
        Dictionary<string, RolDataState> GetFormStateInEntities(int taskid, string period, string areaCode, List<string> entityKeys, int formId);

        /// <summary>
        /// 得到实体的多张报表的数据状态
        /// </summary>
        /// <remarks>
        /// 用于为不支持时间插叙语句的客户端的优化
        /// </remarks>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKeys">实体键</param>
        /// <returns>每个实体的每张报表的数据状态</returns>
        List<RolDataState> GetEntitiesState(int taskId, string period, string areaCode, ICollection<string> entityKeys);

        /// <summary>
        /// 获取每个报表状态
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>每个表的状态列表</returns>
        Dictionary<int, RolDataState> GetEachFormState(int taskid, string period, string areaCode, string entityKey);

        /// <summary>
        /// 获取实体内每张表在所有实体上的状态
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKeys">实体键</param>
        /// <param name="formIds">报表代码</param>
        /// <returns>实体状态列表</returns>
        Dictionary<string, Dictionary<int, RolDataState>> GetEachFormStateInEntities(int taskid, string period, string areaCode, List<string> entityKeys, List<int> formIds);

        /// <summary>
        /// 当前实体有无连续上报
        /// </summary>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>(true)有(false)没有</returns>
        bool ExistContinuousUpload(int taskId, string period, string areaCode, string entityKey);

        /// <summary>
        /// 获取符合状态的统计记录
        /// </summary>
        /// <remarks>
        /// 数据库优化说明
        /// 目的：当实体不是数据库物理层面上的级次时，程序上循环遍历每个实体判断其数据状态不合理
        /// 优化方式：
        /// 重新设计统计信息表（可以以实体状态表替代）的记录字段
        /// 设计Helper方法，通过统计得到各个状态下的数据
        /// </remarks>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="state">数据状态</param>
        /// <param name="context">调用上下文</param>
        /// <param name="parentEntityKeyData">父实体</param>
        /// <param name="getAllChildren">是否包含所有下级</param>
        /// <returns>统计记录列表</returns>
        List<Type.StatisticRecord> GetStatisticsByState(int taskid, string period, string areaCode, RolDataState state, IContext context, string parentEntityKeyData, bool getAllChildren);

        /// <summary>
        /// 获取使用过系统但没有进行过任何上报操作的列表
        /// </summary>
        /// <param name="taskid">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="context">调用上下文</param>
        /// <param name="parentEntityKeyData">父实体</param>
        /// <param name="isAllChild">是否包含所有下级</param>
        /// <param name="pageno">页号，从0开始</param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="total">总尺寸</param>
        /// <returns>未上报记录列表</returns>
        List<Type.StatisticRecord> GetUnUploadEntitys(int taskid, string period, string areaCode, IContext context, string parentEntityKeyData, bool isAllChild, int pageno, int pagesize, out int total);
        
        /// <summary>
        /// Same as the other GetStatisticsByState, but the entities are passed in directly as an
        /// ordered key and title collection, instead of being found from a parent entity.
        /// </summary>
        List<Type.StatisticRecord> GetStatisticsByState(int taskid, string period, string areaCode, RolDataState state, IContext context, Type.EntityKeyAndTitleOrderlyDic entityInfos);

        /// <summary>
        /// 根据状态获取所有满足条件的数量,用于日常界面。线程池优化。
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="state"></param>
        /// <param name="context"></param>
        /// <param name="allEntityKeys">Dictionary&lt;EntityKey, EntityTitle&gt;</param>
        /// <param name="pageSize"></param>
        /// <returns>Key级层次，Value抽象地满足条件的单位清单</returns>
        Dictionary<int, Type.EntityKeyAndTitleOrderlyDic> GetStatisticsCount(int taskid, string period, string areaCode, RolDataState state, IContext context, Dictionary<String, String> allEntityKeys, int pageSize);

        /// <summary>
        /// 获取上报信息统计摘要数据
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="context">调用上下文</param>
        /// <param name="parentEntityKeyData">父实体</param>
        /// <param name="getAllChildren">是否包含所有下级</param>
        Type.StatisticSummary GetStatisticsSummary(int taskid, string period, string areaCode, IContext context, string parentEntityKeyData, bool getAllChildren);

        /// <summary>
        /// 获取有驳回的表记录
        /// </summary>
        /// <remarks>
        /// 数据库优化说明：
        /// 目的：驳回记录表中逻辑上有驳回但实际已经被删除的记录，没有办法针对驳回的“记录”（包括历史上已经被删除的和正在驳回的记录）做统计
        /// 优化：通过驳回的记录表根据驳回发生的时间排序，采用游标的方式逐条比较
        ///       先将统计表（报表）的计数清零，然后对应数据状态是否正确，如果已确认字段加1，如果驳回字段加1
        /// </remarks>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>表驳回情况列表</returns>
        List<Type.FormRejectCountRecord> GetStatisticsRejectForm(int taskId, string period, string areaCode, string entityKey);

        /// <summary>
        /// 获取实体主体及其报表当前被驳回的记录
        /// </summary>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>报表驳回列表</returns>
        IList GetCurrentRejectForm(int taskId, string period, string areaCode, string entityKey);

        /// <summary>
        /// 获取操作次数
        /// </summary>
        /// <remarks>
        /// 表驳回次数未知
        /// 数据统计次数不支持后台同步：后台统计（详细实体记录已经不够准了）不考虑驳回但已经删除的历史记录
        /// 数据库优化说明
        /// 目的:获取实体主体数据上报的各种状态（上报、确认、批量确认、驳回、批量驳回）的次数；
        ///      或得到指定状态被删除的次数
        /// 优化方法：重新设计的数据统计表（更改状态表）来统一存储（替代操作记录表统计性能不足问题）
        /// </remarks>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="state">数据状态</param>
        /// <returns>操作次数</returns>
        int GetEntityOperateTimes(int taskId, string period, string areaCode, string entityKey, RolDataState state);

        /// <summary>
        /// 查询实体指定数据状态的数据
        /// </summary>
        /// <param name="taskPeriods">任务和时期列表</param>
        /// <param name="entityKeys">实体键</param>
        /// <param name="state">数据状态</param>
        /// <returns>每次状态记录列表</returns>
        List<Type.DataStateRecord> QueryStateInfo(Dictionary<int, List<string>> taskPeriods, List<string> entityKeys, RolDataState state);

        /// <summary>
        /// 查询实体主体的上报历史操作记录
        /// </summary>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="state">当前状态</param>
        /// <returns>操作历史记录列表</returns>
        List<Type.OperateHistoryRecord> GetOperateHistory(int taskId, string period, string areaCode, string entityKey, RolDataState state);
        /// <summary>
        /// 获取批组标记
        /// </summary>
        /// <returns>批组标记</returns>
        string GetGroupTag();
        /// <summary>
        /// 提示上报方式
        /// </summary>
        /// <remarks>
        /// 如果企业在选择是按照批量操作的时候已经判断过，这里不需要在执行；
        /// 考虑各种情况和底层调用（如A标准、导入），这里还是要执行这个函数
        /// </remarks>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="entityKey">实体键</param>
        /// <returns>上报方式</returns>
        UploadFlowJudger.UploadFlowType JudgeUploadType(int taskId, string period, string entityKey);

        /// <summary>
        /// 整体统一操作
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskId">任务键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="entityKeyStateDic">实体的当前状态</param>
        /// <param name="postil">批注</param>
        /// <param name="operateType">操作类型</param>
        /// <param name="operateEntityKeys">被操作的实体键</param>
        /// <param name="useUploadInOrder">默认设置是否按顺序上报</param>
        /// <returns>可写的实体代码集合</returns>
        String[] OperateAll(IContext context, int taskId, string period, string dataAreaCode, string entityKey, Dictionary<string,RolDataState> entityKeyStateDic, String postil, EntityOperateType operateType, List<string> operateEntityKeys, bool useUploadInOrder);
        /// <summary>
        /// Deletes the data state records of the given entities for one task.
        /// </summary>
        void DeleteDataState(int taskId, List<string> entityKeys);
        /// <summary>
        /// Deletes the data state records of the given entities without narrowing by task.
        /// </summary>
        void DeleteDataState(List<string> entityKeys);
    }

    #endregion

    /// <summary>
    /// 扩展接口，便于应急，目前正式接口请参见IDataUpload、IServicesUpload以及IHistoryVersion。
    /// </summary>
    public interface IDataUploadExtend : IDataUpload
    {
        /// <summary>
        /// 插入任一情况下的记录。
        /// 用于解决冲突问题，或者超低概率的协同情况下的数据修改，或者为代码开发人员提供查问在单户细节情况下发生错误的记录。
        /// 仅用于数据上报相关的成功操作。比如GetOperateHistory调不出来的情况。
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="informationType"></param>
        /// <param name="information"></param>
        /// <returns></returns>
        bool ForceInsertDataStateInformation(int taskId, string period, string dataAreaCode, string entityKey, int formId, int informationType, string information);

        /// <summary>
        /// 获取特定单户信息内容。
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="informationType"></param>
        /// <returns></returns>
        string GetDataStateInformation(int taskId, string period, string dataAreaCode, string entityKey, int formId, int informationType);

        /// <summary>
        /// 删除特定单户信息内容。
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="informationType"></param>
        /// <returns></returns>
        bool DeleteDataStateInformation(int taskId, string period, string dataAreaCode, string entityKey, int formId, int informationType);
    }

    /// <summary>
    /// OA数据上报接口（备用）
    /// </summary>
    public interface IServicesUpload
    {
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityId">实体键</param>
        /// <param name="comment">批注</param>
        void Confirm(IContext context, int taskid , int formid, string period, string areaCode, string entityId, string comment);

        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <param name="taskid">任务键</param>
        /// <param name="formid">报表键</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="entityId">实体键</param>
        /// <param name="comment">批注</param>
        void Reject(IContext context, int taskid , int formid, string period, string areaCode, string entityId, string comment);

    }
}
