/*
 * Defines an exception type that carries only a message string.
 */
using System;

namespace CaltaFen.ROL.Authority.ImportUsers
{
    public class ImportUsersException : Exception
    {
        public ImportUsersException(string message) : base(message) { }
    }
}
