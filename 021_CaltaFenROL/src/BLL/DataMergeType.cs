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
        /// Empty method: the value FormGridModel.LoadFormData and FormGridModel.SaveFormData use.
        /// </summary>
        EmptyMethod = 3,
        /// <summary>
        /// Merge method: the value FormGridModel.LoadFormData and FormGridModel.SaveFormData use.
        /// </summary>
        MergeMethod = 4,
        /// <summary>
        /// Merger: the value RecodeGridModel.LoadFormData and RecodeGridModel.SaveFormData use.
        /// </summary>
        Merger = 5,
        /// <summary>
        /// None: the value RecodeGridModel.LoadFormData and RecodeGridModel.SaveFormData use.
        /// </summary>
        None = 6,
        /// <summary>
        /// Override method: the value FormGridModel.LoadFormData and FormGridModel.SaveFormData use.
        /// </summary>
        OverrideMethod = 7,
    }
}
