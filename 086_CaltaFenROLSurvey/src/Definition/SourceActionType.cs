namespace CaltaFen.ROL.Survey.Definition
{
    /// <summary>
    /// 源动作类型
    /// </summary>
    public enum SourceActionType
    {
        /// <summary>
        /// 完成时
        /// </summary>
        Complete = 0,
        /// <summary>
        /// 按选项
        /// </summary>
        ByOption = 1
    }
}
