namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 步骤消息类型
    /// </summary>
    public enum StepMessageType
    {
        /// <summary>
        /// 错误
        /// </summary>
        Error = 0,
        /// <summary>
        /// 异常
        /// </summary>
        Exception = 1,
        /// <summary>
        /// 消息
        /// </summary>
        Message = 2,
        /// <summary>
        /// 无
        /// </summary>
        None = 3,
        /// <summary>
        /// 警告
        /// </summary>
        Warning = 4,
    }
}
