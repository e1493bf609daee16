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
        /// <summary>
        /// configuration (DataMergeNDetachManager)
        /// </summary>
        Configuration = 3,
        /// <summary>
        /// physics (DataAraeRuntimeManager)
        /// </summary>
        PHYSICS = 4,
        /// <summary>
        /// sparse matrix (DataMergeNDetach)
        /// </summary>
        SPARSE_MATRIX = 5,
    }
}
