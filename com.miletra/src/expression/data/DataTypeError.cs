/*
 * Exception thrown by AbstractData readers and convertTo when a value cannot be read as the
 * requested type.
 */
using System;

namespace com.miletra.expression.data
{
    /// <summary>
    /// 数据类型不符或不能转换。
    /// </summary>
    [Serializable]
    public class DataTypeError : ExpressionException
    {
        public DataTypeError()
            : base("数据类型不符")
        {
        }

        public DataTypeError(string message)
            : base(message)
        {
        }
    }
}
