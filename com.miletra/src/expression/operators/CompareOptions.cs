namespace com.miletra.expression.operators
{
    /// <summary>
    /// 比较运算的全局选项。
    /// </summary>
    public static class CompareOptions
    {
        /// <summary>与数值比较时，空值当作 0（如审核公式中未填的数）</summary>
        public static bool CompareNullAsZero { get; set; }
    }
}
