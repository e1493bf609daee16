namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合并报表数据类型
    /// </summary>
    public enum CfsFormDataType
    {
        /// <summary>
        /// 抵销
        /// </summary>
        Counteract = 1,
        /// <summary>
        /// 未抵销
        /// </summary>
        UnCounteract = 2,
        /// <summary>
        /// 差额
        /// </summary>
        Margin = 3,
        /// <summary>
        /// 录入调整
        /// </summary>
        InputAdjust = 4,
        /// <summary>
        /// 上级合并
        /// </summary>
        SuperiorConsolidation = 5,
        /// <summary>
        /// 其他数据
        /// </summary>
        OtherData = 6,
        /// <summary>
        /// 全部
        /// </summary>
        All = 7,
    }
}
