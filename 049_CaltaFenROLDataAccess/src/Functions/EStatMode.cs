namespace CaltaFen.ROL.DataAccess.Functions
{
    /// <summary>统计方式的枚举项，与 <see cref="StatMode"/> 的各实例一一对应，项名即实例的英文名。</summary>
    public enum EStatMode : byte
    {
        /// <summary>平均值。</summary>
        Avg,
        /// <summary>计数。</summary>
        Count,
        /// <summary>最大值。</summary>
        Max,
        /// <summary>最小值。</summary>
        Min,
        /// <summary>求和。</summary>
        Sum
    }
}
