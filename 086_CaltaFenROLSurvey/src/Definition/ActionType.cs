namespace CaltaFen.ROL.Survey.Definition
{
    /// <summary>
    /// 动作类型
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 启用
        /// </summary>
        Enable = 0,
        /// <summary>
        /// 禁用
        /// </summary>
        Disable = 1
    }
}
