namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 系统日志查询条件，
    /// </summary>
    public interface ISystemLogCondition {
        /// <summary>
        /// 操作用户
        /// </summary>
        string User { get; set; }
        /// <summary>
        /// 日志类型
        /// </summary>
        string LogType { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        string ParentModule { get; set; }
        /// <summary>
        /// 计算机名称
        /// </summary>
        string ComputerName { get; set; }
        /// <summary>
        /// 起始时间
        /// </summary>
        string StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        string EndTime { get; set; }
        /// <summary>
        /// 排序列
        /// </summary>
        string SortColumn { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>
        string SortType { get; set; }
        /// <summary>
        /// 设置ISAPI刷新目录中的数据
        /// </summary>
        bool SetDataFlag { get; set; }
        /// <summary>
        /// 查询内容
        /// </summary>
        string FindContent { get; set; }
        /// <summary>
        /// 任务
        /// </summary>
        string CurrentTask { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        string CurrentDataArea { get; set; }
        /// <summary>
        /// Bounds of the row window to read for paged queries.
        /// </summary>
        int rowStart { get; set; }
        int rowEnd { get; set; }
        /// <summary>
        /// 日志加载过
        /// </summary>
        bool IsLoad { get; set; }
        /// <summary>
        /// 缓存类型
        /// </summary>
        LogCacheType CacheType { get; set; }
        /// <summary>
        /// 上次缓存类型
        /// </summary>
        LogCacheType PreCache { get; set; }
    }
}
