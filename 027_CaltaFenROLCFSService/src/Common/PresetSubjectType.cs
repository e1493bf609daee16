namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 指标层级预置指标类型
    /// </summary>
    public enum PresetSubjectType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,
        /// <summary>
        /// 新会计准则
        /// </summary>
        NewRule,
        /// <summary>
        /// 旧会计准则
        /// </summary>
        OldRule
    }
}
