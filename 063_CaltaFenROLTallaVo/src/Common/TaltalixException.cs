/*
 * Application exception type for this module, with an optional message.
 */
using System;

namespace CaltaFen.ROL.TallaVo.Common
{
    public class TaltalixException : ApplicationException
    {
        public TaltalixException() { }

        public TaltalixException(string msg) : base(msg) { }
    }
}
