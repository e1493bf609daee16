namespace com.miletra.expression.data
{
    /// <summary>
    /// 表达式的数据类型编码，即 DataType（在也有别的 DataType 的代码中用这个名字）。
    /// </summary>
    public sealed class ExprDataType : DataType
    {
        private ExprDataType()
        {
        }
    }
}
