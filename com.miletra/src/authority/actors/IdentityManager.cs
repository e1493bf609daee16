/*
 * Declares the storage operations for identities and their links. These cover the identities that
 * belong to users, identity-to-role links scoped by user, and per-user bindings of an identity to
 * an entity table. Several lookups come in pairs, one by identity alone and one narrowed by
 * userKey, such as GetIdentityLinkedRoleKeys and GetIdentityLinkedRoles.
 */
using System.Collections.Generic;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 身份的管理：用户的身份，身份与职责、单位、实体表的关联。
    /// </summary>
    public interface IdentityManager
    {
        int InsertIdentity(int userKey, Identity identity);

        bool UpdateIdentity(Identity identity);

        bool DeleteIdentity(int identityKey);

        bool IsIdentityKey(int key);

        Identity QueryIdentity(int identityKey);

        Identity FindIdentity(string identityCode);

        IList<Identity> GetIdentityByUser(int userKey);

        IList<int> GetIdentityLinkedRoleKeys(int identityKey);

        IList<int> GetIdentityLinkedRoleKeys(int identityKey, int userKey);

        IList<int> GetUserLinkedRoleKeysInEntityTable(int userKey, int entityTableId);

        IList<string> GetUserLinkedUnitKeysInEntityTable(int userKey, int entityTableId);

        IList<Role> GetIdentityLinkedRoles(int identityKey);

        IList<Role> GetIdentityLinkedRoles(int identityKey, int userKey);

        bool ExsitsUserUnitLink(int userKey, string entityKey, int entityTableId);

        bool InsertIdentityRoleLink(int roleKey, int identityKey, int userKey);

        bool DeleteIdenttityRoleLink(int roleKey, int identityKey, int userKey);

        bool ForceIdentityEntityTableLink(int userKey, int identityKey, int entityTableId);

        bool DeleteIdentityEntityTableLink(int userKey, int entityTableId);

        /// <summary>
        /// Returns a plain int, so callers get a number even when no link exists; which value marks
        /// that case is left to the implementation.
        /// </summary>
        int GetEntityTableLinkedIdentityKey(int userKey, int entityTableId);

        List<int> GetIdentityLinkedEntityTableIds(int userKey, int identityKey);

        bool ExistsEntityTableIdentityLink(int entityTableId);

        bool ExistsEntityTableIdentityLink(int entityTableId, int userKey);
    }
}
