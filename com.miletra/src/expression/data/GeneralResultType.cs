namespace com.miletra.expression.data
{
    /// <summary>
    /// 表达式结果的一般类型编码，与 DataType 相同。
    /// </summary>
    public static class GeneralResultType
    {
        /// <summary>无返回值：VoidData 的类型，SetDataLinkError 置下的错误表达式即此类型</summary>
        public const int Void = DataType.VOID;
    }
}
