namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 分析节点的取值方式。
    /// </summary>
    public enum AnalType
    {
        /// <summary>未启用：直接取源节点的值</summary>
        NONE,
        /// <summary>固定：按分析条件统计出一个值</summary>
        FIXED,
        /// <summary>罗列：按浮动行逐行统计</summary>
        MULTI
    }
}
