namespace CaltaFen.ROL.Workflow.Report.Trace
{
    /// <summary>
    /// 工作流节点类型
    /// </summary>
    [System.Flags]
    public enum WorkFlowNodeType   //工作流节点类型
    {
        /// <summary>
        /// 开始节点
        /// </summary>
        StartNode = 0,

        /// <summary>
        /// 自动节点流
        /// </summary>
        AutoNode = 1,

        /// <summary>
        /// 手动节点
        /// </summary>
        ManualNode = 2,

        /// <summary>
        /// 结束节点
        /// </summary>
        EndNode = 3
    }
}
