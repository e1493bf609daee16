/*
 * Exception type built from a message, an inner exception, or both.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class TaskCheckException : Exception
    {
        public TaskCheckException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// A null message leaves Message to supply its default text naming the type.
        /// </summary>
        public TaskCheckException(Exception argEx) : base(null, argEx)
        { }
        public TaskCheckException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
