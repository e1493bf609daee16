/*
 * Declares two sealed, serializable exception types: a timeout error carrying a caller-supplied
 * message, and a canceled-work error that only code inside this assembly can raise.
 */
using System;
using System.Runtime.Serialization;



namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// Represents the timeout error.
    /// </summary>
    [Serializable]
    public sealed class TimeoutException : Exception
    {
        public TimeoutException(String message)
            : base(message)
        {
        }



        /// <summary>
        /// Restores the exception from serialized data during deserialization; the base constructor
        /// reads the stored fields.
        /// </summary>
        private TimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }



    /// <summary>
    /// Represents the error of a canceled work.
    /// </summary>
    [Serializable]
    public sealed class WorkCanceledException : Exception
    {
        /// <summary>
        /// With no message given, the base Exception supplies its default message text.
        /// </summary>
        internal WorkCanceledException()
        {
        }



        private WorkCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
