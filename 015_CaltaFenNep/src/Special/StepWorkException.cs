/*
 * Sealed, serializable exception that carries a message and wraps the exception that caused it.
 */
using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep.Special {
  using Util;

  [Serializable]
  public sealed class StepWorkException : Exception {
    /// <summary>
    /// Internal, so only code in this assembly can raise it.
    /// </summary>
    internal StepWorkException(string message, Exception innerException) : base(message, innerException) {}
    StepWorkException(SerializationInfo info, StreamingContext context) : base(info, context) {}
  }
}
