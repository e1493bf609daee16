using System;

namespace CaltaFen.Nep
{
    /// <summary>
    /// Exception that occurs when initializing log services or configuration
    /// </summary>
    [Serializable]
    public sealed class LogException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaltaFen.Nep.LogException"/> class with
        /// the specified exception message and inner exception.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="innerException">Inner exception.</param>
        public LogException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaltaFen.Nep.LogException"/> class.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        private LogException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
    }
}
