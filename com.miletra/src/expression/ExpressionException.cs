using System;

namespace com.miletra.expression
{
    /// <summary>
    /// 表达式解析或执行时的错误。
    /// </summary>
    [Serializable]
    public class ExpressionException : Exception
    {
        public ExpressionException()
        {
        }

        public ExpressionException(string message)
            : base(message)
        {
        }

        public ExpressionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
