namespace CaltaFen.ROL.DataState.Type
{
    /// <summary>
    /// 上报信息统计摘要数据
    /// </summary>
    public class StatisticSummary
    {
        /// <summary>
        /// 总户数
        /// </summary>
        public int TotleCount { get; set; }

        /// <summary>
        /// 未上报户数
        /// </summary>
        public int OriginalCount { get; set; }

        /// <summary>
        /// 已上报户数
        /// </summary>
        public int UploadCount { get; set; }

        /// <summary>
        /// 已确认户数
        /// </summary>
        public int ConfirmCount { get; set; }

        /// <summary>
        /// 整体驳回户数
        /// </summary>
        public int RejectCount { get; set; }

        /// <summary>
        /// 表间驳回户数
        /// </summary>
        public int PartialRejectCount { get; set; }
    }
}
