using System;
namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 记录日志类型
    /// </summary>
    public enum LogKind {
        /// <summary>
        /// 一般通知信息
        /// </summary>
        Infomation = 16,
        /// <summary>
        /// 操作行为
        /// </summary>
        Action = 17,
        Operation = Action,
        /// <summary>
        /// 调试信息
        /// </summary>
        Debug = 18,
        /// <summary>
        /// 警告
        /// </summary>
        Warnning = 32,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 48,
        LOGKIND_ERROR = Error,
        /// <summary>
        /// 异常
        /// </summary>
        Exception = 49
    }
}
