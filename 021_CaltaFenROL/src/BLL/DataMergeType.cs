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
        Merge
    }
}
