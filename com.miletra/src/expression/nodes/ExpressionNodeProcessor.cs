namespace com.miletra.expression.nodes
{
    /// <summary>NodeContainer.ForAllChild 对每个节点的处理，data 是调用者给出的数据</summary>
    public delegate void ExpressionNodeProcessor<T>(Node node, T data);
}
