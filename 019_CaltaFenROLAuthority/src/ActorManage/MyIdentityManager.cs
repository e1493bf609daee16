using System.Collections.Generic;
using com.miletra.util;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.resources;
using com.miletra.authority.sql;
using com.miletra.authority.secret;
using com.miletra.authority.cache;
using CaltaFen.ROL.Authority.ActorDao;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// 身份管理器
    /// </summary>
    internal class MyIdentityManager : IdentityManager
    {
        /// <summary>
        /// Identity manager that keeps the default identity out of the store. Its key and code are
        /// answered from Identity.DefaultIdentity, and only other identities reach IdentityDao.
        /// </summary>
        private readonly IdentityDao _identityDao = new IdentityDao();
        /// <summary>
        /// 插入身份 key,由身份管理器分配产生。
        /// </summary>
        /// <param name="userKey">用户 key</param>
        /// <param name="identity">身份</param>
        /// <returns>新身份的 key</returns>
        public int InsertIdentity(int userKey, Identity identity)
        {
            // The default identity is never stored. Its fixed key comes back without a DAO call.
            if (identity.Key == Identity.DefaultIdentityKey)
            {
                return Identity.DefaultIdentityKey;
            }
            else
            {
                return _identityDao.InsertIdentity(userKey, identity);
            }
        }

        /// <summary>
        /// 更新身份
        /// </summary>
        /// <param name="identity">身份</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool UpdateIdentity(Identity identity)
        {
            // The default identity cannot be changed. An attempt throws AuthorityException instead
            // of returning false.
            if (identity.Key == Identity.DefaultIdentityKey)
            {
                throw new AuthorityException("不能修改默认身份。");
            }
            else
            {
                return _identityDao.UpdateIdentity(identity);
            }
        }

        /// <summary>
        /// 删除身份
        /// </summary>
        /// <param name="identityKey">身份 key</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool DeleteIdentity(int identityKey)
        {
            // Deleting the default identity throws. Other keys always return true whatever the
            // DAOs do.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                throw new AuthorityException("不能删除默认身份。");
            }
            // The identity row goes first. Then its dependants are cleared: role links and entity
            // links stored under the identity key as if it were a user key.
            _identityDao.DeleteIdentity(identityKey);
            _identityDao.IdentityDeleted(identityKey);
            (new UserLinkDao()).DeleteUser(identityKey);
            (new UserEntityLinkDao()).userDeleted(identityKey);
            return true;
        }

        /// <summary>
        /// 检查给定的 key 是不是某个有效的身份 key。
        /// </summary>
        /// <param name="key">身份 key</param>
        /// <returns>如果给定的 key 是某个有效身份的 key，则返回 true（包括默认身份的 key）；否则返回false</returns>
        public bool IsIdentityKey(int key)
        {
            // The default key always counts as valid even though it has no stored row.
            if (key == Identity.DefaultIdentityKey)
            {
                return true;
            }
            else
            {
                return _identityDao.IsIdentityKey(key);
            }
        }

        /// <summary>
        /// 查找身份
        /// </summary>
        /// <param name="identityKey">身份 key</param>
        /// <returns>查询结果，如果不存在，则返回 null</returns>
        public Identity QueryIdentity(int identityKey)
        {
            // The default identity is served from the static instance. Other keys may yield null
            // when not found.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                return Identity.DefaultIdentity;
            }
            return _identityDao.QueryIdentityByKey(identityKey);
        }

        /// <summary>
        /// 查找身份
        /// </summary>
        /// <param name="identityCode">身份编码</param>
        /// <returns>查找结果，如果不存在，则返回 null</returns>
        public Identity FindIdentity(string identityCode)
        {
            // Lookup by code gives the same default-identity shortcut as lookup by key.
            if (identityCode == Identity.DefaultIdentityCode)
            {
                return Identity.DefaultIdentity;
            }
            return _identityDao.QueryIdentityByCode(identityCode);
        }

        /// <summary>
        /// 查找指定用户所具有的身份
        /// </summary>
        /// <param name="userKey">用户 key</param>
        /// <returns><see cref="com.miletra.authority.actors.Identity"/> 身份列表，列表至少包含一个默认身份</returns>
        public System.Collections.Generic.IList<Identity> GetIdentityByUser(int userKey)
        {
            // The default identity is appended last, so the list is never empty, even for a user
            // with no stored identities.
            List<Identity> result = _identityDao.GetIdentityByUser(userKey);
            result.Add(Identity.DefaultIdentity);
            return result;
        }

        /// <summary>
        /// 获取指定身份直接关联的所有职责的key串
        /// </summary>
        /// <param name="identityKey">身份 key</param>
        /// <returns>对应 Role 中的 key 列表</returns>
        public System.Collections.Generic.IList<int> GetIdentityLinkedRoleKeys(int identityKey)
        {
            // This overload has no user to fall back to, so the default key throws. Use the
            // (identityKey, userKey) overload.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                throw new AuthorityException("调用方法不支持对默认身份的处理。");
            }
            System.Collections.Generic.List<int> result = new List<int>(1);
            new UserLinkDao().GetUserLinkedRoleKeys(identityKey, result);
            return result;
        }


        /// <summary>
        /// 获取指定身份直接关联的所有职责的key串（包括了默认身份）
        /// </summary>
        /// <param name="identityKey">身份 key 。如果 identitKey 属性的值是
        /// 默认身份的 key，则返回 userKey 对应用户直接关联的职责。</param>
        /// <param name="userKey">当前用户Key</param>
        /// <returns>对应 Role 中的 key 列表</returns>
        public System.Collections.Generic.IList<int> GetIdentityLinkedRoleKeys(int identityKey, int userKey)
        {
            List<int> result = new List<int>(1);
            // Role links of the default identity are stored under the user key. Other identities
            // store them under their own key.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                new UserLinkDao().GetUserLinkedRoleKeys(userKey, result);
            }
            else
            {
                new UserLinkDao().GetUserLinkedRoleKeys(identityKey, result);
            }
            return result;
        }


        /// <summary>
        /// 获取指定用户在某个实体表下已经确认的身份所关联的职责key集合。
        /// </summary>
        /// <param name="userKey">用户 key</param>
        /// <param name="entityTableId">实体表id</param>
        /// <returns>对应 Role 中的 key 列表</returns>
        public System.Collections.Generic.IList<int> GetUserLinkedRoleKeysInEntityTable(int userKey, int entityTableId)
        {
            // Plain DAO delegation, with no special case for the default identity.
            return _identityDao.GetUserLinkedRoleKeysInEntityTable(userKey, entityTableId);
        }

        /// <summary>
        /// 获取指定用户在某个实体表下已经确认的身份所关联的实体key集合。
        /// </summary>
        /// <param name="userKey">用户 key</param>
        /// <param name="entityTableId">实体表id</param>
        /// <returns>实体 key 列表</returns>
        public System.Collections.Generic.IList<string> GetUserLinkedUnitKeysInEntityTable(int userKey, int entityTableId)
        {
            return _identityDao.GetUserLinkedUnitKeysInEntityTable(userKey, entityTableId);
        }
        /// <summary>
        /// 获取指定身份直接关联的所有职责
        /// </summary>
        /// <param name="identityKey">身份 key</param>
        /// <returns><see cref="Role"/> 对象列表</returns>
        public System.Collections.Generic.IList<Role> GetIdentityLinkedRoles(int identityKey)
        {
            if (identityKey == Identity.DefaultIdentityKey)
            {
                throw new AuthorityException("调用方法不支持对默认身份的处理。");
            }
            System.Collections.Generic.List<Role> identityRoles = new System.Collections.Generic.List<Role>(1);
            new UserLinkDao().GetUserLinkedRoles(identityKey, identityRoles);
            return identityRoles;
        }

        /// <summary>
        /// 获取指定身份直接关联的所有职责（包括了默认身份）
        /// </summary>
        /// <param name="identityKey">身份 key。如果 identitKey 属性的值是
        /// 默认身份的 key，则返回 userKey 对应用户直接关联的职责</param>
        /// <param name="userKey">当前用户Key</param>
        /// <returns><see cref="Role"/> 对象列表</returns>
        public System.Collections.Generic.IList<Role> GetIdentityLinkedRoles(int identityKey, int userKey)
        {
            System.Collections.Generic.List<Role> identityRoles = new System.Collections.Generic.List<Role>(1);
            if (identityKey == Identity.DefaultIdentityKey)
            {
                new UserLinkDao().GetUserLinkedRoles(userKey, identityRoles);
            }
            else
            {
                new UserLinkDao().GetUserLinkedRoles(identityKey, identityRoles);
            }
            return identityRoles;
        }
        /// <summary>
        /// 检查用户与实体的关联是否存在
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityKey">实体key</param>
        /// <param name="entityTableId">实体表 ID</param>
        /// <returns>是否存在 </returns>
        public bool ExsitsUserUnitLink(int userKey, string entityKey, int entityTableId)
        {
            return _identityDao.ExsitsUserUnitLink(userKey, entityKey, entityTableId);
        }

        /// <summary>
        /// 插入身份-职责关联
        /// </summary>
        /// <param name="roleKey">职责 key</param>
        /// <param name="identityKey">身份 key</param>
        /// <param name="userKey">用户 key</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool InsertIdentityRoleLink(int roleKey, int identityKey, int userKey)
        {
            // Inserting a link for the default identity writes it against the user, matching how
            // GetIdentityLinkedRoleKeys reads it back.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                return (new UserLinkDao()).Insert(userKey, roleKey, string.Empty);
            }
            return (new UserLinkDao()).Insert(identityKey, roleKey, string.Empty);
        }

        /// <summary>
        /// 删除身份-职责关联
        /// </summary>
        /// <param name="roleKey">职责 key</param>
        /// <param name="identityKey">身份 key</param>
        /// <param name="userKey">用户 key</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool DeleteIdenttityRoleLink(int roleKey, int identityKey, int userKey)
        {
            // Deleting follows the same key choice as insert, so a link is removed from where it
            // was written.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                return (new UserLinkDao()).Delete(userKey, roleKey);
            }
            return (new UserLinkDao()).Delete(identityKey, roleKey);
        }

        /// <summary>
        /// 强制进行身份-实体表关联
        /// </summary>
        /// <remarks>
        /// 如果给出的是默认身份，则删除现存的绑定；如果已存在绑定，则更新为新设置的身份；否则插入新的绑定
        /// </remarks>
        /// <param name="userKey">用户key</param>
        /// <param name="identityKey">身份 key</param>
        /// <param name="entityTableId">实体表 ID</param>
        /// <returns>如果执行了成功执行了绑定，则返回 true，否则返回 false</returns>
        public bool ForceIdentityEntityTableLink(int userKey, int identityKey, int entityTableId)
        {
            // Binding the default identity means removing any existing binding, because the
            // absence of a binding is read as default.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                return _identityDao.DeleteEntityTableLink(entityTableId, userKey);
            }
            // Upsert: update an existing (table, user) binding, otherwise insert one. At most one
            // identity per user and entity table.
            if (_identityDao.ExistsEntityTableIdentityLink(entityTableId, userKey))
            {
                return _identityDao.UpdateEntityTableLink(entityTableId, userKey, identityKey);
            }
            return _identityDao.InsertEntityTableLink(entityTableId, userKey, identityKey);
        }

        /// <summary>
        /// 删除身份-实体表关联
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityTableId">实体表 ID</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool DeleteIdentityEntityTableLink(int userKey, int entityTableId)
        {
            return _identityDao.DeleteEntityTableLink(entityTableId, userKey);
        }

        /// <summary>
        /// 检查给定的实体表是否关联了某个身份
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityTableId">实体表 ID</param>
        /// <returns>如果是，则返回此身份的 key 。否则返回身份默认的 key</returns>
        public int GetEntityTableLinkedIdentityKey(int userKey, int entityTableId)
        {
            // The DAO takes (entityTableId, userKey), the reverse of this method's parameter
            // order.
            return _identityDao.GetEntityTableLinkedIdentityKey(entityTableId, userKey);
        }

        /// <summary>
        /// 得到给定身份关联的所有 EntityTableID
        /// </summary>
        /// <param name="userKey">用户 key</param>
        /// <param name="identityKey">身份 key</param>
        /// <returns> 实体表 ID 列表</returns>
        public System.Collections.Generic.List<int> GetIdentityLinkedEntityTableIds(int userKey, int identityKey)
        {
            // Argument order is swapped again for the DAO: identity first, then user.
            return _identityDao.GetIdentityLinkedEntityTableIds(identityKey, userKey);
        }

        /// <summary>
        /// 判断某实体表是否关联某 identity
        /// </summary>
        /// <param name="entityTableId">实体表ID</param>
        /// <returns>绑定身份返回true，否则返回false</returns>
        public bool ExistsEntityTableIdentityLink(int entityTableId)
        {
            return _identityDao.ExistsEntityTableIdentityLink(entityTableId);
        }

        /// <summary>
        /// 判断某实体表是否关联某 identity
        /// </summary>
        /// <param name="entityTableId">实体表ID</param>
        /// <param name="userKey">用户Key</param>
        /// <returns>绑定身份返回true，否则返回false</returns>
        public bool ExistsEntityTableIdentityLink(int entityTableId, int userKey)
        {
            return _identityDao.ExistsEntityTableIdentityLink(entityTableId, userKey);
        }


    }
}
