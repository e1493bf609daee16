/*
 * Exception for expression errors, with constructors for a plain message, a message tagged with a
 * token's start position, and a wrapped cause. A null or non-token argument leaves the message
 * without a position.
 */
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

        /// <summary>表达式中某处的错误，消息带上位置</summary>
        public ExpressionException(com.miletra.expression.token.Token token, string message)
            : base(token == null ? message : message + "(位置" + token.startPos + ")")
        {
        }

        /// <summary>token 不是词法单元时消息不带位置</summary>
        public ExpressionException(object token, string message)
            : this(token as com.miletra.expression.token.Token, message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as InnerException so its cause and stack trace stay
        /// visible.
        /// </summary>
        public ExpressionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
