/*
 * Exception type carrying a message, a wrapped cause, or both together.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class FlagConvertException : Exception
    {
        public FlagConvertException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// Passing null lets Message fall back to the default type-name text.
        /// </summary>
        public FlagConvertException(Exception argEx) : base(null, argEx)
        { }
        public FlagConvertException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
