namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// 映射类型
    /// </summary>
    public enum MappingType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 匿名调查表
        /// </summary>
        AnonymousSurvey = 1
    }
}
