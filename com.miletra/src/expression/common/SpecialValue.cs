namespace com.miletra.expression.common
{
    /// <summary>
    /// 维度的特殊值（不是某个具体的维度值），如 DimValueSet.NoStrictDimValue、DimValueSet.SumMergeDimValue。
    /// </summary>
    public abstract class SpecialValue
    {
    }
}
