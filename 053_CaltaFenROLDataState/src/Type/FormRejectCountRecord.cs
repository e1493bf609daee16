namespace CaltaFen.ROL.DataState.Type
{
    /// <summary>
    /// 报表驳回次数记录
    /// </summary>
    public struct FormRejectCountRecord
    {
        /// <summary>
        /// 报表键
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        /// 驳回次数
        /// </summary>
        public int RejectCount { get; set; }
    }
}
