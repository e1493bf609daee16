namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// 批量操作日志常量类
    /// </summary>
    public class BatchOperateLogConst
    {
        /// <summary>
        /// 数据库JIO上传和下载日志
        /// </summary>
        public const string Order = "Order";
        /// <summary>
        /// Txt JIO上传和下载日志
        /// </summary>
        public const string TxtLog = "TxtLog";
        /// <summary>
        /// 任务ID
        /// </summary>
        public const string TaskId = "TaskId";
        /// <summary>
        /// 数据范围
        /// </summary>
        public const string DataArea = "DataArea";
        /// <summary>
        /// 操作完成状态
        /// </summary>
        public const string IsFinished = "IsFinished";
        /// <summary>
        /// 提示
        /// </summary>
        public const string AlertMessage = "AlertMessage";
        /// <summary>
        /// 导出数据
        /// </summary>
        public const string ExportData = "ExportData";
        /// <summary>
        /// 文件名称
        /// </summary>
        public const string FileName = "FileName";
        /// <summary>
        /// 日志类型
        /// </summary>
        public const string LogType = "LogType";
        /// <summary>
        /// 下载日志数据
        /// </summary>
        public const string ActionDownloadData = "DownloadData";
        /// <summary>
        /// 下载任务日志
        /// </summary>
        public const string ActionDownloadLog = "DownloadLog";
        /// <summary>
        /// 更新任务日志
        /// </summary>
        public const string ActionUpdateLog = "UpdateLog";
    }
}
