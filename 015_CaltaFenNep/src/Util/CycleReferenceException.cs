/*
 * Sealed, serializable exception that holds only a message; its deserialization constructor stays
 * private, out of callers' reach.
 */
using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep.Util {

  /// <summary>功能调用产生循环引用的异常</summary>
  [Serializable]
  public sealed class CycleReferenceException : Exception {
    public CycleReferenceException(string message) : base(message) {}
    CycleReferenceException(SerializationInfo info, StreamingContext context) : base(info, context) {}
  }
}
