namespace CaltaFen.Nep.Util
{
    /// <summary>
    /// 顶点排序方式。
    /// </summary>
    public enum EVertexOrdering
    {
        /// <summary>
        /// Numeric value of VertexOrdering.Preordering.
        /// </summary>
        Preordering = 0
    }
}
