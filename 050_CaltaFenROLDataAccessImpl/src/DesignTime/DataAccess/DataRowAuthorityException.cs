/*
 * Carries, beside the message or inner exception passed to the ROLDataException base, a string the
 * caller can show in place of data it is not authorized to see. Each constructor stores that
 * string in a read-only field.
 */
using System;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess {
    /// <summary>
    /// DataRowAuthorityException的摘要说明
    /// </summary>
    public class DataRowAuthorityException : ROLDataException {
        public readonly string NotAuthorizedShowString;

        public DataRowAuthorityException(string msg, string notAuthorizedShowString)
            : base(msg) {
            NotAuthorizedShowString = notAuthorizedShowString;
        }

        public DataRowAuthorityException(string msg, Exception innerException, string notAuthorizedShowString)
            : base(msg, innerException) {
            NotAuthorizedShowString = notAuthorizedShowString;
        }

        public DataRowAuthorityException(Exception innerException, string notAuthorizedShowString)
            : base(innerException) {
            NotAuthorizedShowString = notAuthorizedShowString;
        }
    }
}
