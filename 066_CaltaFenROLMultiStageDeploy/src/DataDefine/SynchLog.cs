using System;
namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// This is one log entry for a sync run. MaxInfoLength is declared here, but nothing in this
    /// class applies it to Info.
    /// </summary>
    public class SynchLog
    {
        private const int MaxInfoLength = 500;

        /// <summary>
        /// 同步号
        /// </summary>
        public string SynchId { get; protected set; }

        /// <summary>
        /// 记录信息
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// 发生时间
        /// </summary>
        public DateTime Date { get; protected set; }

        /// <summary>
        /// 发起操作的服务器编码
        /// </summary>
        public string OperateServerCode { get; protected set; }

        /// <summary>
        /// 是否是导入表的记录日志
        /// </summary>
        public bool IsImportLog { get; protected set; }

        /// <summary>
        /// 是否为错误日志
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// 构造一个日志类
        /// </summary>
        /// <param name="synchId">同步的Id</param>
        /// <param name="info">日志信息</param>
        /// <param name="dateTime">发生时间</param>
        /// <param name="operateServerCode">操作服务器编码</param>
        /// <param name="isImportLog">是否为导入日志</param>
        public SynchLog(string synchId, string info, DateTime dateTime, string operateServerCode, bool isImportLog)
        {
            SynchId = synchId;
            Info = info;
            Date = dateTime;
            OperateServerCode = operateServerCode;
            IsImportLog = isImportLog;
            // A log entry is not an error unless the six-argument constructor says so.
            IsError = false;
        }

        /// <summary>
        /// 构造一个日志类
        /// </summary>
        /// <param name="synchId">同步的Id</param>
        /// <param name="info">日志信息</param>
        /// <param name="dateTime">发生时间</param>
        /// <param name="operateServerCode">操作服务器编码</param>
        /// <param name="isImportLog">是否为导入日志</param>
        /// <param name="isError">是否为错误日志</param>
        public SynchLog(string synchId, string info, DateTime dateTime, string operateServerCode, bool isImportLog,bool isError) : this(synchId,info,dateTime,operateServerCode,isImportLog)
        {
            IsError = isError;
        }

        /// <summary>
        /// This lets subclasses such as SynchLogTemplate fill the fields themselves.
        /// </summary>
        protected SynchLog()
        {
        }
    }
}
