/*
 * Adapts ActorManager's role lookup to IUserLinkCache by copying one user's role keys into the
 * caller's typed list.
 */
using System.Collections;
using System.Collections.Generic;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 由参与者管理取用户关联的角色，每次都读参与者管理，关联变化即时可见。
    /// </summary>
    public class UserRoleLinks : IUserLinkCache
    {
        private readonly ActorManager _actorManager;

        public UserRoleLinks(ActorManager actorManager)
        {
            _actorManager = actorManager;
        }

        public void getUserLinks(int userKey, IList<int> linksKey)
        {
            IList roles = new ArrayList();
            // Keys arrive in an untyped list and are unboxed as int, so a non-int entry would
            // throw InvalidCastException.
            _actorManager.getUserLinkedRolesKey(userKey, roles);
            foreach (object role in roles)
                linksKey.Add((int)role);
        }
    }
}
