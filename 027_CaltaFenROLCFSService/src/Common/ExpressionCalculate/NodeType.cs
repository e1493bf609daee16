namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    /// <summary>
    /// 节点类型
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// 无类型
        /// </summary>
        None,
        /// <summary>
        /// 操作符
        /// </summary>
        Operation,
        /// <summary>
        /// 数值类型
        /// </summary>
        Number,
        /// <summary>
        /// 参数型
        /// </summary>
        Param,
        /// <summary>
        /// 公式
        /// </summary>
        Formula,
    }
}
