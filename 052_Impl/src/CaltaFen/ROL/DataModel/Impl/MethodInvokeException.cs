/*
 * Defines an exception whose constructors forward a message, an inner exception, or both to the
 * base Exception.
 */
using System;

namespace CaltaFen.ROL.DataModel.Impl
{
    public class MethodInvokeException:Exception
    {
        public MethodInvokeException(String argStr) : base(argStr) { }
        /// <summary>
        /// A null message makes the base Exception report its default message.
        /// </summary>
        public MethodInvokeException(Exception argEx) : base(null, argEx) { }
        public MethodInvokeException(String argStr, Exception argEx) : base(argStr, argEx) { }
    }
}
