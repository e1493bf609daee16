/*
 * Exception type for badly formatted strings, built from a message, an inner exception, or both.
 */
using System;

namespace CaltaFen.ROL.DataAccess
{
    public class InvalidStringFormatException : Exception
    {
        public InvalidStringFormatException( string message ) : base( message ) { }
        /// <summary>
        /// A null message leaves Message at its default text.
        /// </summary>
        public InvalidStringFormatException( Exception innerException ) : base( null , innerException) { }
        public InvalidStringFormatException( string message , Exception innerException ) : base( message , innerException ) { }
    }
}
