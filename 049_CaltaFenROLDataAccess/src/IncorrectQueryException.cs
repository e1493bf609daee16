/*
 * Exception type built from a message, an inner exception, or both, with no data of its own.
 */
using System;
namespace CaltaFen.ROL.DataAccess
{
    public class IncorrectQueryException : Exception
    {
        public IncorrectQueryException(string message ) : base(message) { }
        /// <summary>
        /// A null message makes Message fall back to the default text.
        /// </summary>
        public IncorrectQueryException(Exception innerException ) : base( null , innerException) { }
        public IncorrectQueryException( string message, Exception innerException) : base(message , innerException) { }
    }
}
