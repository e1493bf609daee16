/*
 * Signals a state the framework should never reach, such as an application instance missing while
 * its status says it exists.
 */
using System;

namespace CaltaFen.Nep
{
    /// <summary>
    /// 框架内部不该发生的错误。
    /// </summary>
    [Serializable]
    public sealed class AssertionException : Exception
    {
        public AssertionException() : base("Assertion Error !!!")
        {
        }

        public AssertionException(string message) : base(message)
        {
        }
    }
}
