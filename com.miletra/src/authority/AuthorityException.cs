/*
 * Carries errors in authority data or authority checks; the parameterless form supplies a default
 * message, and the three-argument form keeps the underlying cause as InnerException.
 */
using System;

namespace com.miletra.authority
{
    /// <summary>
    /// 权限数据或权限判断的错误。
    /// </summary>
    [Serializable]
    public class AuthorityException : Exception
    {
        public AuthorityException()
            : base("权限错误")
        {
        }

        public AuthorityException(string message)
            : base(message)
        {
        }

        public AuthorityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
