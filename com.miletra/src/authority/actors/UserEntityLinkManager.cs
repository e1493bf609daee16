/*
 * Declares how user–entity links are kept. Users have int keys and entities have string keys.
 * Links can be added, removed and tested, and looked up from either side into lists the caller
 * passes in. All links can be returned at once, or a string-keyed dictionary of lists passed
 * through FilterLinksNew.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.JavaLib.src.authority.actors;
using com.miletra.authority.resources;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 用户与实体（单位）关联的管理。它也监听资源的变化，以便删除实体时去掉其关联。
    /// </summary>
    public interface UserEntityLinkManager : ResourceChangeListener
    {
        bool InsertUserLink(int userKey, string entityKey);

        bool DeleteUserLink(int userKey, string entityKey);

        bool ExistLink(int userKey, string entityKey);

        bool getEntityLinkedUsers(string entityKey, IList users);

        void getEntityLinkedUsersKey(string entityKey, IList usersKey);

        void getUserLinkedEntitysKey(int userKey, IList entitysKey);

        IList<UserLink<object>> GetAllUserLink();

        void FilterLinksNew(Dictionary<string, List<string>> userEntityLink);
    }
}
