/*
 * General data exception type, built from a message, an inner exception, or both; it adds no
 * fields.
 */
using System;

namespace CaltaFen.ROL.DataAccess
{
    public class ROLDataException : Exception
    {
        public ROLDataException( string message ) : base( message ) { }
        public ROLDataException(Exception innerException) : base(null , innerException) { }
        public ROLDataException( string message , Exception innerException) : base( message , innerException ) { }
    }
}
