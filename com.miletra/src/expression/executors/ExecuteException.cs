/*
 * Exception for misuse of executors, thrown for example when a link would form a cycle, when
 * executors cannot be ordered, or when a network has no way to create region executors.
 */
using System;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 执行器运行时的错误（如执行网络或执行环境使用不当）。
    /// </summary>
    [Serializable]
    public class ExecuteException : ExpressionException
    {
        public ExecuteException()
        {
        }

        public ExecuteException(string message)
            : base(message)
        {
        }

        public ExecuteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
