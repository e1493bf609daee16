using System;

namespace com.miletra.authority
{
    /// <summary>
    /// 被授权机制拒绝：当前参与者对资源没有所要的操作权限。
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
