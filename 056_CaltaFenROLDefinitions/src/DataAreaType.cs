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
        /// Configuration: the value DataMergeNDetachManager.InitAllTable uses.
        /// </summary>
        Configuration = 3,
        /// <summary>
        /// Physics: the value DataAraeRuntimeManager.NewDataArea and DataAraeRuntimeManager.ClearArea use.
        /// </summary>
        PHYSICS = 4,
        /// <summary>
        /// Sparse matrix: the value DataMergeNDetach.CreateNewDataArea uses.
        /// </summary>
        SPARSE_MATRIX = 5,
    }
}
