/*
 * Exception raised when login fails on a check-code error, carrying its message.
 */
using System;

namespace CaltaFen.ROL.Client.WinMain
{
    internal class CheckCodeErrorException : Exception
    {
        public CheckCodeErrorException(string otherinfo)
            : base(otherinfo)
        {
        }
    }
}
