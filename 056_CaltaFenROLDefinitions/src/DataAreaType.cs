namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据区类型
    /// </summary>
    public enum DataAreaType
    {
        /// <summary>
        /// 不分区
        /// </summary>
        dt_NoArea = 0,
        /// <summary>
        /// 逻辑分区
        /// </summary>
        dt_Logical = 1,
        /// <summary>
        /// 物理分区
        /// </summary>
        dt_Physical = 2,
    }
}
