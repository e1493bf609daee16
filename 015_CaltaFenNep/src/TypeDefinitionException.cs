/*
 * Sealed, serializable exception that carries only a message, and any caller may construct it.
 */
using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep {

  #region class TypeDefinitionException

  [Serializable]
  public sealed class TypeDefinitionException : Exception {
    public TypeDefinitionException(string message) : base(message) {}
    /// <summary>
    /// Private constructor that the serialization runtime calls to rebuild the exception from
    /// stored data.
    /// </summary>
    TypeDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
  }

  #endregion

}
