using System;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 用户。bindClients 为逗号（或分号）分隔的可登录客户端，空表示不限。
    /// </summary>
    [Serializable]
    public class User : Identity
    {
        protected string password;
        protected string order;
        protected bool isLocked;
        protected DateTime activeStartTime;
        protected DateTime activeStopTime;
        protected string bindClients;
        protected string memberLink;
        protected bool allowChangePwd;

        public User(int key, string code, string title)
            : base(key, code, title)
        {
        }

        /// <summary>
        /// 能否从指定的客户端登录：没有绑定客户端时都可以，否则客户端须在绑定之列（不区分大小写）。
        /// </summary>
        public virtual bool canLoginFrom(string clientName)
        {
            if (string.IsNullOrEmpty(bindClients))
                return true;
            if (string.IsNullOrEmpty(clientName))
                return false;
            foreach (string client in bindClients.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (string.Equals(client.Trim(), clientName.Trim(), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
