/*
 * Exception type for rejected data values; one constructor also records, as a number, which field
 * failed.
 */
using System;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 擋下不合理的插入/更新/讀取的資料內容。
    /// </summary>
    public class InvalidDataValueException : Exception
    {
        /// <summary>
        /// Stays 0 unless the message-and-field-id constructor sets it, since only that constructor
        /// writes it.
        /// </summary>
        public int InvalidFieldId { get; private set; }
        public InvalidDataValueException( string message) : base(message) { }
        public InvalidDataValueException(Exception innerException) : base( null , innerException) { }
        public InvalidDataValueException( string message , Exception innerException) : base(message , innerException) { }
        public InvalidDataValueException( string message , int invalidFieldId) : base( message )
        {
            this.InvalidFieldId = invalidFieldId;
        }
    }
}
