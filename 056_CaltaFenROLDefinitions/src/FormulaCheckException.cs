/*
 * Custom exception accepting a message, an inner exception, or both at once.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class FormulaCheckException : Exception
    {
        public FormulaCheckException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// With a null message, Message reports the standard default wording instead.
        /// </summary>
        public FormulaCheckException(Exception argEx) : base(null, argEx)
        { }
        public FormulaCheckException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
