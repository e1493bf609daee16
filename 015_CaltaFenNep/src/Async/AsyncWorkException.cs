/*
 * Defines a sealed, serializable exception for asynchronous work failures, created only inside its
 * assembly with an inner exception.
 */
using System;
using System.Runtime.Serialization;
namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// 异步工作异常。
    /// </summary>
    [Serializable]
    public sealed class AsyncWorkException : Exception
    {
        internal AsyncWorkException(String message, Exception innerException)
            : base(message, innerException) { }
        /// <summary>
        /// Serialization constructor, used when the exception is deserialized.
        /// </summary>
        private AsyncWorkException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
