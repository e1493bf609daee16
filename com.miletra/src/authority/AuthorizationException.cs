/*
 * Signals a missing right to perform an operation; because it derives from AuthorityException,
 * handlers that catch that type catch this one too.
 */
using System;

namespace com.miletra.authority
{
    /// <summary>
    /// 没有执行某个操作（如读写数据）的权限。
    /// </summary>
    [Serializable]
    public class AuthorizationException : AuthorityException
    {
        public AuthorizationException()
            : base("没有权限")
        {
        }

        public AuthorizationException(string message)
            : base(message)
        {
        }
    }
}
