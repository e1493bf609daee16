/*
 * Exception whose three constructors each forward to the matching base Exception constructor.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class FormulaSchemeInsertException : Exception
    {
        public FormulaSchemeInsertException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// Message is null here, so reading Message gives the framework's default string.
        /// </summary>
        public FormulaSchemeInsertException(Exception argEx) : base(null, argEx)
        { }
        public FormulaSchemeInsertException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
