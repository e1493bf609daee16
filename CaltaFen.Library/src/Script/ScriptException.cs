using System;

namespace CaltaFen.Library.Script
{
    /// <summary>
    /// An error in compiling or running a script, or in handing values to it.
    /// </summary>
    [Serializable]
    public class ScriptException : Exception
    {
        /// <param name="message">what went wrong</param>
        /// <param name="innerException">the error that caused it, or null</param>
        public ScriptException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
