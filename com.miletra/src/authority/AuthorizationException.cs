using System;

namespace com.miletra.authority
{
    /// <summary>
    /// 当前用户没有对数据执行该操作的权限。
    /// </summary>
    [Serializable]
    public class AuthorizationException : AuthorityException
    {
        public AuthorizationException()
            : base("没有操作权限")
        {
        }

        public AuthorizationException(string message)
            : base(message)
        {
        }
    }
}
