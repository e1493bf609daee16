using System;


namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 数据传输方式
    /// </summary>
    public enum DataTransType
    {
        SqlldrImport = 1,
        TxtDefImport = 2,
        TableImport = 3,
        TxtDefExport = 4,
        TableExPort = 5,
    }

    /// <summary>
    /// 服务器互斥类型
    /// </summary>
    public enum MutexType
    {
        DoubleMutex = 0,
        ReceiveMutex = 1,
        SendMutex = 2,
    }

    /// <summary>
    /// 参数删除类型
    /// </summary>
    public enum ParaDelType
    {
        ParaData = 1,
        CFSPara = 2,
        /// <summary>
        /// Unkown is 0, so a default ParaDelType means the kind of deleted parameter is unknown.
        /// </summary>
        Unkown = 0,
    }

    /// <summary>
    /// 发送类型
    /// </summary>
    public enum SendType
    {
        Upload = 0,
        SynData = 1,
    }

    /// <summary>
    /// 同步方向
    /// </summary>
    public enum SynDirection
    {
        In = 1,
        Out = 2,
        UnKown = 0,
        /// <summary>
        /// data upload (EntityTreeItemBuilder)
        /// </summary>
        DataUpload = 3,
        /// <summary>
        /// up (ToolBarPlug)
        /// </summary>
        Up = 4,
        /// <summary>
        /// upload (BatchUploadAndSynch.ascx)
        /// </summary>
        Upload = 5,
    }

    /// <summary>
    /// 同步结果
    /// </summary>
    public enum SynResult
    {
        Success = 1,
        Faile = 2,
        UnKown = 0,
    }

    /// <summary>
    /// 同步模式
    /// </summary>
    public enum SynchMode
    {
        /// <summary>
        /// Numbering differs from SynchModeInService (Pull 0, Push 1); converting between them by
        /// cast swaps the modes.
        /// </summary>
        Pull = 1,
        Push = 2,
        /// <summary>
        /// local to target (SynchronizationHistory.ascx)
        /// </summary>
        LocalToTarget = 3,
        /// <summary>
        /// local to unit (SynchronizationManagerModel)
        /// </summary>
        LocalToUnit = 4,
        /// <summary>
        /// synch curr area data (SynchronizationScheme.ascx)
        /// </summary>
        SynchCurrAreaData = 5,
        /// <summary>
        /// synch of local to server (SynchronizationHistoryModel)
        /// </summary>
        SynchOfLocalToServer = 6,
        /// <summary>
        /// synch of server to local (SynchronizationHistoryModel)
        /// </summary>
        SynchOfServerToLocal = 7,
        /// <summary>
        /// synch upload data (SynchronizationScheme.ascx)
        /// </summary>
        SynchUploadData = 8,
        /// <summary>
        /// target to local (SynchronizationHistory.ascx)
        /// </summary>
        TargetToLocal = 9,
        /// <summary>
        /// unit to local (SynchronizationManagerModel)
        /// </summary>
        UnitToLocal = 10,
        /// <summary>
        /// upload (BatchUploadAndSynch.ascx)
        /// </summary>
        Upload = 11,
    }

    /// <summary>
    /// 同步来源
    /// </summary>
    public enum SynchSource
    {
        Normal = 1,
        Auto = 2,
        Bussness = 3,
        BatchUpload = 4,
        EnumSyn = 5,
        /// <summary>
        /// import (SynchronizationManagerModel)
        /// </summary>
        Import = 6,
        /// <summary>
        /// manual synch (MSDWizard.aspx)
        /// </summary>
        ManualSynch = 7,
        /// <summary>
        /// msdtask (BatchUploadAndSynch.ascx)
        /// </summary>
        MSDTask = 8,
        /// <summary>
        /// normal syn (TaskSelect.ascx)
        /// </summary>
        NormalSyn = 9,
    }

    /// <summary>
    /// 同步状态
    /// </summary>
    public enum SynchState
    {
        Run = 1,
        Success = 2,
        Failure = 3,
        CompleteError = 4,
        Timeout = 5,
        /// <summary>
        /// UnKnow is 0, so a default SynchState is neither running nor finished.
        /// </summary>
        UnKnow = 0,
        /// <summary>
        /// error success (SynchronizationHistoryModel)
        /// </summary>
        ErrorSuccess = 6,
        /// <summary>
        /// fail (SynchronizationHistory.ascx)
        /// </summary>
        Fail = 7,
        /// <summary>
        /// no state (SynchronizationHistory.ascx)
        /// </summary>
        NoState = 8,
        /// <summary>
        /// processing (SynchronizationHistoryModel)
        /// </summary>
        Processing = 9,
        /// <summary>
        /// success state (CommonMethod)
        /// </summary>
        SuccessState = 10,
        TIMEOUT = Timeout,
        Unknow = UnKnow,
        /// <summary>
        /// unknown (SynchRecord)
        /// </summary>
        Unknown = 11,
        /// <summary>
        /// warn (SynchronizationHistory.ascx)
        /// </summary>
        Warn = 12,
    }

    /// <summary>
    /// 同步类型
    /// </summary>
    [Serializable]
    public enum SynchType
    {
        Server = 1,
        Parameter = 2,
        Entity = 3,
        Data = 4,
        Actor = 5,
        Portal = 6,
        Program = 7,
        Enum = 8,
        Formula = 9,
        PrintTemplate = 10,
        /// <summary>
        /// UnKnow is 0 here but 10 in SynchTypeInService, and every other member is one lower
        /// there.
        /// </summary>
        UnKnow = 0,
        /// <summary>
        /// base data (SynchronizationHistory.ascx)
        /// </summary>
        BaseData = 11,
        /// <summary>
        /// dwreport (BatchUploadAndSynch.ascx)
        /// </summary>
        DWReport = 12,
        /// <summary>
        /// engage (SynchronizationHistory.ascx)
        /// </summary>
        Engage = 13,
        /// <summary>
        /// entity directly (UserTreeModel.New)
        /// </summary>
        EntityDirectly = 14,
        /// <summary>
        /// enum data (SynchronizationHistory.ascx)
        /// </summary>
        EnumData = 15,
        /// <summary>
        /// generate incre data (EntityTreeItemBuilder)
        /// </summary>
        GenerateIncreData = 16,
        /// <summary>
        /// none (MSDWizard.aspx)
        /// </summary>
        None = 17,
        /// <summary>
        /// no task (MSDWizard.aspx)
        /// </summary>
        NoTask = 18,
        /// <summary>
        /// params (SynchronizationManagerModel)
        /// </summary>
        Params = 19,
        /// <summary>
        /// print (SynchronizationHistory.ascx)
        /// </summary>
        Print = 20,
        /// <summary>
        /// rol (SynchronizationManagerModel)
        /// </summary>
        Rol = 21,
        /// <summary>
        /// server info (SynchronizationHistory.ascx)
        /// </summary>
        ServerInfo = 22,
        /// <summary>
        /// synch all bud (SynchronizationScheme.ascx)
        /// </summary>
        SynchAllBud = 23,
        /// <summary>
        /// synch all servers (SynchronizationScheme.ascx)
        /// </summary>
        SynchAllServers = 24,
        /// <summary>
        /// synch all servers new (SynchronizationScheme.ascx)
        /// </summary>
        SynchAllServers_New = 25,
        /// <summary>
        /// synch appoint bud (SynchronizationScheme.ascx)
        /// </summary>
        SynchAppointBud = 26,
        /// <summary>
        /// synch appoint servers (SynchronizationScheme.ascx)
        /// </summary>
        SynchAppointServers = 27,
        /// <summary>
        /// synch appoint servers new (SynchronizationScheme.ascx)
        /// </summary>
        SynchAppointServers_New = 28,
        /// <summary>
        /// synch based org (SynchronizationScheme.ascx)
        /// </summary>
        SynchBasedOrg = 29,
        /// <summary>
        /// synch based org new (SynchronizationScheme.ascx)
        /// </summary>
        SynchBasedOrg_New = 30,
        /// <summary>
        /// synch of data (SynchronizationHistoryModel)
        /// </summary>
        SynchOfData = 31,
        /// <summary>
        /// synch of duty (SynchronizationHistoryModel)
        /// </summary>
        SynchOfDuty = 32,
        /// <summary>
        /// synch of enum data (SynchronizationHistoryModel)
        /// </summary>
        SynchOfEnumData = 33,
        /// <summary>
        /// synch of formula (SynchronizationHistoryModel)
        /// </summary>
        SynchOfFormula = 34,
        /// <summary>
        /// synch of info parameter (SynchronizationHistoryModel)
        /// </summary>
        SynchOfInfoParameter = 35,
        /// <summary>
        /// synch of print (SynchronizationHistoryModel)
        /// </summary>
        SynchOfPrint = 36,
        /// <summary>
        /// synch of product (SynchronizationHistoryModel)
        /// </summary>
        SynchOfProduct = 37,
        /// <summary>
        /// synch of server info (SynchronizationHistoryModel)
        /// </summary>
        SynchOfServerInfo = 38,
        /// <summary>
        /// task (MSDWizard.aspx)
        /// </summary>
        Task = 39,
        /// <summary>
        /// task data (ToolBarPlug)
        /// </summary>
        TaskData = 40,
        /// <summary>
        /// unit (SynchronizationHistory.ascx)
        /// </summary>
        Unit = 41,
    }
}
