using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// 任务及会计期间资源
    /// </summary>
    public interface ITaskPeriod
    {
        /// <summary>
        /// 任务Id
        /// </summary>
        int TaskId { get; }
        /// <summary>
        /// 任务标题
        /// </summary>
        string TaskTitle { get; }
        /// <summary>
        /// 任务前缀
        /// </summary>
        string TaskPrefix { get; }
        /// <summary>
        /// 任务资源
        /// </summary>
        string TaskSign { get; }
        /// <summary>
        /// 会计期间资源
        /// </summary>
        string PeriodSign { get; }
        /// <summary>
        /// 数据区域编码
        /// </summary>
        string DataAreaCode { get; }

    } 
}
