namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// 映射启用状态
    /// </summary>
    public enum MappingStart
    {
        /// <summary>
        /// 是
        /// </summary>
        Yes = 0,
        /// <summary>
        /// 否
        /// </summary>
        No = 1
    }
}
