/*
 * Exception class whose constructors take a message, an inner exception, or both.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class FormulaInsertException : Exception
    {
        public FormulaInsertException(string argStr) : base(argStr)
        { }
        /// <summary>
        /// Only the cause is kept; Message falls back to the framework default.
        /// </summary>
        public FormulaInsertException(Exception argEx) : base(null, argEx)
        { }
        public FormulaInsertException(string argStr, Exception argEx) : base(argStr, argEx)
        { }
    }
}
