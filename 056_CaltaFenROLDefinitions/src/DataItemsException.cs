/*
 * Exception type built from a message, an inner exception, or both.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class DataItemsException : Exception
    {
        public DataItemsException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// Null message here makes Message return the framework's default text.
        /// </summary>
        public DataItemsException(Exception argEx) : base(null, argEx)
        { }
        public DataItemsException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
