/*
 * Adds nothing to Actor except the static DefaultIdentity. It is created once, when the type is
 * first used, and every read of the field returns that same instance.
 */
using System;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 身份：用户、角色、机构等参与者的共同基类，各部分见 Actor。
    /// </summary>
    [Serializable]
    public class Identity : Actor
    {
        /// <summary>默认身份的 key：每个用户都有、不保存的身份</summary>
        public const int DefaultIdentityKey = 0;

        /// <summary>默认身份的代码</summary>
        public const string DefaultIdentityCode = "DEFAULT";

        /// <summary>默认身份</summary>
        public static readonly Identity DefaultIdentity = new Identity(DefaultIdentityKey, DefaultIdentityCode, "默认身份");

        public Identity(int key, string code, string title)
            : base(key, code, title)
        {
        }
    }
}
