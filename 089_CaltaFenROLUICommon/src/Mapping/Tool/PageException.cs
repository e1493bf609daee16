/*
 * An ApplicationException subtype that carries a message and, optionally, the exception that
 * caused it.
 */
using System;

namespace CaltaFen.ROL.UI.Common.Mapping.Tool
{
    public class PageException : ApplicationException
    {
        public PageException(string msg) : base(msg) { }
        /// <summary>
        /// Keeps the causing exception available as InnerException.
        /// </summary>
        public PageException(string msg, Exception innerException) : base(msg, innerException) { }
    }
}
