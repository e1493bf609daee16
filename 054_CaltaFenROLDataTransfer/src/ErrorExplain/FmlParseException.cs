/*
 * An ApplicationException subtype with a message constructor and a parameterless one, adding
 * nothing else.
 */
using System;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    public class FmlParseException : ApplicationException
    {
        public FmlParseException(string errMsg) : base(errMsg)
        {
        }

        public FmlParseException()
        {
        }
    }
}
