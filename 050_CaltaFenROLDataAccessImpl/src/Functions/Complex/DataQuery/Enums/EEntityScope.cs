namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
  /// <summary>
  /// 对维度数据进行检索的操作
  /// </summary>
  internal enum EEntityScope : byte
  {
    /// <summary>
    /// 不进行操作
    /// </summary>
    All,
    /// <summary>
    /// 检索子节点，但没有检索子节点的子节点
    /// </summary>
    Children,
    /// <summary>
    /// 检索子节点，同时也检索子节点的子节点
    /// </summary>
    Descendants,
    /// <summary>
    /// 只检索父节点
    /// </summary>
    Parent,
    /// <summary>
    /// 只检索同级节点
    /// </summary>
    Siblings,
    /// <summary>
    /// 节点本身
    /// </summary>
    This
  }
}
