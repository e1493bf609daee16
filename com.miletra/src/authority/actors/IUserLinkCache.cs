using System.Collections.Generic;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 用户所关联的参与者（职责、角色）：一个用户可有多套授权身份，其权限取各身份的并集。
    /// </summary>
    public interface IUserLinkCache
    {
        /// <summary>把用户关联的参与者键加入 linksKey</summary>
        void getUserLinks(int userKey, IList<int> linksKey);
    }
}
