namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// How a clash with existing target data is handled: skip it, overwrite it, or merge into it.
    /// Skip is 0, the default.
    /// </summary>
    public enum DataMergeType
    {
        Skip = 0,
        Cover,
        Merge,
        /// <summary>
        /// empty method (FormGridModel)
        /// </summary>
        EmptyMethod = 3,
        /// <summary>
        /// merge method (FormGridModel)
        /// </summary>
        MergeMethod = 4,
        /// <summary>
        /// merger (RecodeGridModel)
        /// </summary>
        Merger = 5,
        /// <summary>
        /// none (RecodeGridModel)
        /// </summary>
        None = 6,
        /// <summary>
        /// override method (FormGridModel)
        /// </summary>
        OverrideMethod = 7,
    }
}
