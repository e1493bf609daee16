/*
 * Message-only exception; AnalExecRegion throws it when its local context is not a
 * DataTableWrapper.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    using System;

    public class AnalParseException : Exception
    {
        public AnalParseException(string message)
            : base(message)
        { 

        }
    }
}
