/*
 * Signals failures in extension code plugged into expressions; being an ExpressionException, it is
 * also caught by handlers of that base type, and the inner exception keeps the underlying error.
 */
using System;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 扩展节点或函数（由使用表达式的模块加入的）执行出错。
    /// </summary>
    [Serializable]
    public class ExtensionException : ExpressionException
    {
        public ExtensionException(string message)
            : base(message)
        {
        }

        public ExtensionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
