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
        /// Data upload: the value EntityTreeItemBuilder.CreateWebTreeItem uses.
        /// </summary>
        DataUpload = 3,
        /// <summary>
        /// Up: the value ToolBarPlug.GetStatuTxt and UserTreeModel.AddNodesToList use.
        /// </summary>
        Up = 4,
        /// <summary>
        /// Upload: the value MyListTableDs.GetScriptObjects uses.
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
        /// Local to target: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        LocalToTarget = 3,
        /// <summary>
        /// Local to unit: the value SynchronizationSchemeDSModel.GetScriptObjects uses.
        /// </summary>
        LocalToUnit = 4,
        /// <summary>
        /// Synch curr area data: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchCurrAreaData = 5,
        /// <summary>
        /// Synch of local to server: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfLocalToServer = 6,
        /// <summary>
        /// Synch of server to local: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfServerToLocal = 7,
        /// <summary>
        /// Synch upload data: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchUploadData = 8,
        /// <summary>
        /// Target to local: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        TargetToLocal = 9,
        /// <summary>
        /// Unit to local: the value SynchronizationSchemeDSModel.GetScriptObjects uses.
        /// </summary>
        UnitToLocal = 10,
        /// <summary>
        /// Upload: the value ToolbarModel.OnBatchUploadAndSynConfirm uses.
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
        /// Import: the value directly.Command uses.
        /// </summary>
        Import = 6,
        /// <summary>
        /// Manual synch: the value MSDWizardModel.Command uses.
        /// </summary>
        ManualSynch = 7,
        /// <summary>
        /// Msdtask: the value ToolbarModel.OnBatchUploadAndSynConfirm uses.
        /// </summary>
        MSDTask = 8,
        /// <summary>
        /// Normal syn: the value TaskSelectModel.Submit uses.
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
        /// Error success: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        ErrorSuccess = 6,
        /// <summary>
        /// Fail: the value SynchRecordDSModel.GetScriptObjects and SynchronizationHistoryModel.InitServerData use.
        /// </summary>
        Fail = 7,
        /// <summary>
        /// No state: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        NoState = 8,
        /// <summary>
        /// Processing: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        Processing = 9,
        /// <summary>
        /// Success state: the value CommonMethod.MSDRun uses.
        /// </summary>
        SuccessState = 10,
        TIMEOUT = Timeout,
        Unknow = UnKnow,
        /// <summary>
        /// Unknown: the value SynchRecord.Check uses.
        /// </summary>
        Unknown = 11,
        /// <summary>
        /// Warn: the value SynchRecordDSModel.GetScriptObjects uses.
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
        /// Base data: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        BaseData = 11,
        /// <summary>
        /// Dwreport: the value MyListTableDs.GetScriptObjects and ToolbarModel.OnBatchUploadAndSynConfirm use.
        /// </summary>
        DWReport = 12,
        /// <summary>
        /// Engage: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        Engage = 13,
        /// <summary>
        /// Entity directly: the value UserTreeModel.AddNodesToList uses.
        /// </summary>
        EntityDirectly = 14,
        /// <summary>
        /// Enum data: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        EnumData = 15,
        /// <summary>
        /// Generate incre data: the value EntityTreeItemBuilder.CreateWebTreeItem uses.
        /// </summary>
        GenerateIncreData = 16,
        /// <summary>
        /// None: the value MSDWizardModel.GetSynType uses.
        /// </summary>
        None = 17,
        /// <summary>
        /// No task: the value MSDWizardModel.OnSchemesSelected uses.
        /// </summary>
        NoTask = 18,
        /// <summary>
        /// Params: the value SynchronizationSchemeDSModel.GetScriptObjects uses.
        /// </summary>
        Params = 19,
        /// <summary>
        /// Print: the value SynchRecordDSModel.GetScriptObjects and SynchronizationSchemeDSModel.GetScriptObjects use.
        /// </summary>
        Print = 20,
        /// <summary>
        /// Rol: the value SynchronizationSchemeDSModel.GetScriptObjects uses.
        /// </summary>
        Rol = 21,
        /// <summary>
        /// Server info: the value SynchRecordDSModel.GetScriptObjects uses.
        /// </summary>
        ServerInfo = 22,
        /// <summary>
        /// Synch all bud: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchAllBud = 23,
        /// <summary>
        /// Synch all servers: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchAllServers = 24,
        /// <summary>
        /// Synch all servers new: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchAllServers_New = 25,
        /// <summary>
        /// Synch appoint bud: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchAppointBud = 26,
        /// <summary>
        /// Synch appoint servers: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchAppointServers = 27,
        /// <summary>
        /// Synch appoint servers new: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchAppointServers_New = 28,
        /// <summary>
        /// Synch based org: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchBasedOrg = 29,
        /// <summary>
        /// Synch based org new: the value SynchronizationSchemeModel.OnLoad and SynchronizationSchemeModel.Command use.
        /// </summary>
        SynchBasedOrg_New = 30,
        /// <summary>
        /// Synch of data: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfData = 31,
        /// <summary>
        /// Synch of duty: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfDuty = 32,
        /// <summary>
        /// Synch of enum data: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfEnumData = 33,
        /// <summary>
        /// Synch of formula: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfFormula = 34,
        /// <summary>
        /// Synch of info parameter: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfInfoParameter = 35,
        /// <summary>
        /// Synch of print: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfPrint = 36,
        /// <summary>
        /// Synch of product: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfProduct = 37,
        /// <summary>
        /// Synch of server info: the value SynchronizationHistoryModel.InitServerData uses.
        /// </summary>
        SynchOfServerInfo = 38,
        /// <summary>
        /// Task: the value MSDWizardModel.Command uses.
        /// </summary>
        Task = 39,
        /// <summary>
        /// Task data: the value ToolBarPlug.GetStatuTxt uses.
        /// </summary>
        TaskData = 40,
        /// <summary>
        /// Unit: the value SynchRecordDSModel.GetScriptObjects and SynchronizationSchemeDSModel.GetScriptObjects use.
        /// </summary>
        Unit = 41,
    }
}
