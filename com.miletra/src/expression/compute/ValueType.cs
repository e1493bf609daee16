namespace com.miletra.expression.compute
{
    /// <summary>
    /// 计算结果的值类型，即 data.DataType 的编码；NUMBER 是浮点数，EXPRESSION 是不能再当作数值或文字处理的对象值。
    /// </summary>
    public sealed class ValueType : data.DataType
    {
        public const int NUMBER = FLOAT;
        public const int EXPRESSION = OBJECT;

        private ValueType()
        {
        }
    }
}
