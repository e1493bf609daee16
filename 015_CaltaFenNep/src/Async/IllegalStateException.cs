using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// Represents the error of an asynchronous work or handle found in a state that the requested
    /// operation does not allow, or in a state that cannot be recognized.
    /// </summary>
    [Serializable]
    public sealed class IllegalStateException : InvalidOperationException
    {
        public IllegalStateException(String message)
            : base(message)
        {
        }

        private IllegalStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
