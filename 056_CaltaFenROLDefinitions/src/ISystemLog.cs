namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 系统日志
    /// </summary>
    public interface ISystemLog {
        /// <summary>
        /// 任务ID
        /// </summary>
        int TaskId { get; set; }
        /// <summary>
        /// 日志类型
        /// </summary>
        string LogType { get; set; }
        /// <summary>
        /// 父节点 
        /// </summary>
        string ParentModule { get; set; }
        /// <summary>
        /// 动作名
        /// </summary>
        string LogDetail { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        string OperateUser { get; set; }
        /// <summary>
        /// 计算机名
        /// </summary>
        string ComputerName { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        string OperatorTime { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        string Information { get; set; }
        /// <summary>
        /// 过滤标识
        /// </summary>
        string filtertag { get; set; }
        /// <summary>
        /// 选择的任务ID
        /// </summary>
        string CurrentTask { get; set; }
        /// <summary>
        /// 选择的数据区域
        /// </summary>
        string CurrentDataArea { get; set; }
    }
}
