/*
 * Exception type offering constructors for a message, a wrapped inner exception, or both.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class FormulaSchemeCheckException : Exception
    {
        public FormulaSchemeCheckException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// Null message means Message yields the built-in default text for this type.
        /// </summary>
        public FormulaSchemeCheckException(Exception argEx) : base(null, argEx)
        { }
        public FormulaSchemeCheckException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
