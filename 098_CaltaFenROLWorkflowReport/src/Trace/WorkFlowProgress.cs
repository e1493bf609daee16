namespace CaltaFen.ROL.Workflow.Report.Trace
{
    /// <summary>
    /// 工作流程进度
    /// </summary>
    public enum WorkFlowProgress//工作流的进度
    {
        /// <summary>
        /// 完成
        /// </summary>
        Complete = 1,
        /// <summary>
        /// 进行中
        /// </summary>
        Active = 2,
        /// <summary>
        /// 等待
        /// </summary>
        Waiting = 3
    }
}
