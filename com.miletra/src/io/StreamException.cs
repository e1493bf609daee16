/*
 * Thrown by JavaReader and BIFF when input ends early, when a record length is negative, or when a
 * version 1 record is too long.
 */
using System;

namespace com.miletra.io
{
    /// <summary>
    /// 流数据读写的错误：格式不对、数据不全等。
    /// </summary>
    [Serializable]
    public class StreamException : Exception
    {
        public StreamException()
        {
        }

        public StreamException(string message)
            : base(message)
        {
        }

        public StreamException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
