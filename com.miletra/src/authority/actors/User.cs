/*
 * A user actor carrying login data in protected fields: password, lock state, activity window and
 * bound clients. assignCrucialProperties and hideSecretProperties guard the key and password as
 * user data comes in or goes out. canLoginFrom checks a client name against the bound-client list.
 */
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

        /// <summary>用户作为权限资源时的键：用户主键</summary>
        public object ResKey
        {
            get { return key; }
        }

        /// <summary>
        /// 用旧用户的关键属性（主键与密码）覆盖本用户的：修改用户时不由提交的数据改动它们。
        /// </summary>
        public virtual void assignCrucialProperties(User oldUser)
        {
            // A null old user leaves this object's key and password as submitted.
            if (oldUser == null)
                return;
            this.key = oldUser.key;
            this.password = oldUser.password;
        }

        /// <summary>
        /// 隐藏保密属性（密码），在用户数据交出前调用。
        /// </summary>
        public virtual void hideSecretProperties()
        {
            this.password = null;
        }

        /// <summary>
        /// 能否从指定的客户端登录：没有绑定客户端时都可以，否则客户端须在绑定之列（不区分大小写）。
        /// </summary>
        public virtual bool canLoginFrom(string clientName)
        {
            if (string.IsNullOrEmpty(bindClients))
                return true;
            // A user who has bound clients is refused when no client name is given.
            if (string.IsNullOrEmpty(clientName))
                return false;
            // Entries are split on both separators and trimmed before comparing, so "web; Desktop"
            // accepts "desktop" and " WEB "; empty entries from ",," are dropped.
            foreach (string client in bindClients.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (string.Equals(client.Trim(), clientName.Trim(), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
