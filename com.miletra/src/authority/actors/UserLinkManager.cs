/*
 * Declares how users are linked to roles, both by int key. Links can be added, removed and tested.
 * Either side's linked objects or keys are appended to a list the caller supplies, or all links
 * are returned together.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.JavaLib.src.authority.actors;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 用户与职责关联的管理。
    /// </summary>
    public interface UserLinkManager
    {
        bool insertUserLink(int userKey, int roleKey);

        bool deleteUserLink(int userKey, int roleKey);

        bool existLink(int userKey, int roleKey);

        bool getUserLinkedRoles(int userKey, IList roles);

        void getUserLinkedRolesKey(int userKey, IList rolesKey);

        bool getRoleLinkedUsers(int roleKey, IList users);

        void getRoleLinkedUsersKey(int roleKey, IList usersKey);

        IList<UserLink<int>> GetAllUserLink();
    }
}
