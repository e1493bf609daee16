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
    }
}
