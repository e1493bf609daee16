/*
 * Exception that carries only a message, with no extra data.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    using System;

    public class AnalNormalException : Exception
    {
        public AnalNormalException(string message)
            : base(message)
        { 
        }
    }
}
