namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 工作类型。
    /// </summary>
    public enum JobStateEnum
    {
        /// <summary>
        /// 等待。
        /// </summary>
        Waiting,
        /// <summary>
        /// 执行。
        /// </summary>
        Excuting,
        /// <summary>
        /// 结束。
        /// </summary>
        Finished,
        /// <summary>
        /// 取消。
        /// </summary>
        Cancel,
    }
}
