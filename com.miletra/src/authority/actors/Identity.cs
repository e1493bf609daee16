using System;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 身份：用户、角色、机构等参与者的共同基类，各部分见 Actor。
    /// </summary>
    [Serializable]
    public class Identity : Actor
    {
        public Identity(int key, string code, string title)
            : base(key, code, title)
        {
        }
    }
}
