/*
 * Reports a key conflict and carries the conflicting key values as a DimValueSet, with
 * constructors taking a message, an inner exception, or both.
 */
using com.miletra.expression.common;
using System;

namespace CaltaFen.ROL.DataAccess {
  /// <summary>
  /// 
  /// <para>主键冲突异常。</para> 
  /// </summary>
  public class KeyConflictException : ROLDataException {

    public readonly DimValueSet KeyValueSet;

    public KeyConflictException(string msg, DimValueSet keyValueSet)
      : base(msg) {
      KeyValueSet = keyValueSet;
    }

    /// <summary>
    /// A null message is passed to the base, so the text shown comes from how ROLDataException
    /// treats a null message.
    /// </summary>
    public KeyConflictException(Exception innerEx, DimValueSet keyValueSet)
      : base((string)null, innerEx) {
      KeyValueSet = keyValueSet;
    }

    public KeyConflictException(string msg, Exception innerEx, DimValueSet keyValueSet)
      : base(msg, innerEx) {
      KeyValueSet = keyValueSet;
    }
  }
}
