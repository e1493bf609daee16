namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
  /// <summary>
  /// 指组合类型
  /// </summary>
  internal enum ESummarizingMethod : byte
  {
    /// <summary>
    /// 利用层级条件(rollup)
    /// </summary>
    RollUp = 1,
    /// <summary>
    /// 利用交叉条件(cube)
    /// </summary>
    Cube = 2
  }
}
