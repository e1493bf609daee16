/*
 * Defines an exception that carries a message and, optionally, the exception that caused it.
 */
namespace CaltaFen.ROL.BM.Common
{
    public class ParamNotPublishException : System.Exception
    {
        public ParamNotPublishException(string exceptionText) : base(exceptionText)
        {

        }

        /// <summary>
        /// Passes the cause to the base class so it is kept as InnerException.
        /// </summary>
        public ParamNotPublishException(string exceptionText, System.Exception innerException) : base(exceptionText, innerException)
        {

        }
    }
}
