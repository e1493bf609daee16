using System;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// A fault of the database layer, such as a database type that an operation does not support.
    /// </summary>
    [Serializable]
    public class DatabaseException : Exception
    {
        public DatabaseException(string message)
            : base(message)
        {
        }
    }
}
