/*
 * Keeps user-to-entity links in a store and mirrors them in a UserEntityLinkCache built over the
 * same DAO. Each mutation writes to the DAO first and then updates or clears the cache. Lookups
 * from user to entities read the cache, while lookups from entity to users read the DAO.
 * Identity-aware methods store links under the identity key, or under the user key for the default
 * identity. IdentityManager must be set before any method that uses it is called. Deletions arrive
 * through two listeners: the nested ActorListener handles deleted users, and the manager's own
 * resourceDeleted handles deleted entities.
 */
using System;
using System.Collections.Generic;
using com.miletra.util;
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.authority.actors;
using com.miletra.authority.sql;
using com.miletra.authority.secret;
using com.miletra.authority.compare;
using com.miletra.authority.cache;


using CaltaFen.ROL.Authority.ActorDao;
using CaltaFen.JavaLib.src.authority.actors;
using System.Data;
using System.Collections;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// 用户和实体的关联管理器
    /// </summary>
    public class MyUserEntityLinkManager : UserEntityLinkManager, ResourceChangeListener
    {
        /// <summary>
        /// A listener for user resources. It reaches the manager's private DAO and cache through
        /// the enclosing instance given at construction, and only deletion has any effect.
        /// </summary>
        public class ActorListener : ResourceChangeListener
        {
            public void resourceCreated(IResItem resItem, bool isGroup)
            {
            }

            public void resourceModified(IResItem resItem, bool isGroup)
            {
            }

            public void resourceDeleted(object resItemKey, bool isGroup)
            {
                //删除user时需要删除userLink
                //user的key必须为int，否则需要创建单独的UserLinkDao
                _enclosingInstance._dao.userDeleted((int)resItemKey);
                _enclosingInstance._cache.UserDeleted((int)resItemKey);
            }

            public void resourceLinkCreated(object resourceKey, object resGroupKey)
            {
            }

            public void resourceLinkDeleted(object resourceKey, object resGroupKey)
            {
            }

            public void clearUserCaches(int userKey)
            {
            }

            public ActorListener(MyUserEntityLinkManager enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }
            private void InitBlock(MyUserEntityLinkManager enclosingInstance)
            {
                _enclosingInstance = enclosingInstance;
            }
            private MyUserEntityLinkManager _enclosingInstance;
            public MyUserEntityLinkManager Enclosing_Instance
            {
                get
                {
                    return _enclosingInstance;
                }

            }
        }
        private readonly UserEntityLinkDao _dao;
        /// <summary>
        /// The cache is created over the same DAO, so it and the store share one source. Every
        /// mutating method here updates both so they stay in step.
        /// </summary>
        private readonly UserEntityLinkCache _cache;
        private readonly ActorListener _userDeleteListener;
        /// <summary>
        /// Has no default value. Until the property is set, getIdentityLinkedEntitysKey and the
        /// three-argument ExistLink throw NullReferenceException.
        /// </summary>
        private IdentityManager _identityManager;



        /// <summary>
        /// 构造函数，传入事件监听程序
        /// </summary>
        public MyUserEntityLinkManager()
        {
            this._dao = new UserEntityLinkDao();
            _cache = new UserEntityLinkCache(_dao);
            // Created once and only exposed through ActorChangeListener. This class does not
            // register it with any event source itself.
            _userDeleteListener = new ActorListener(this);
        }

        /// <summary>
        /// 身份管理
        /// </summary>
        public IdentityManager IdentityManager
        {
            set { this._identityManager = value; }
        }

        /// <summary>
        /// 关联资源发生变化时的监听程序
        /// </summary>
        /// <value>监听程序</value>
        public ResourceChangeListener ActorChangeListener
        {
            get { return _userDeleteListener; }
        }

        /// <summary>
        /// 插入用户和实体的关联关系
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityKey">实体key</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool InsertUserLink(int userKey, string entityKey)
        {
            // The DAO is written before the cache, so if the DAO throws, the cache is left
            // unchanged. The method returns true whenever no exception is thrown.
            _dao.InsertUserLink(userKey, entityKey);
            _cache.InsertUserLink(userKey, entityKey);
            return true;
        }

        /// <summary>
        /// 插入用户和实体的关联关系
        /// </summary>
        /// <param name="links">用户和实体的关联集合</param>
        public void InsertLinks(Dictionary<int, string> links)
        {
            _dao.InsertLinks(links);
            // After a bulk insert the whole cache is cleared rather than patched. Because the
            // argument is keyed by user, each user gets at most one entity per call.
            _cache.ClearCache();
        }

        /// <summary>
        /// 删除用户和实体的关联关系
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityKey">实体key</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool DeleteUserLink(int userKey, string entityKey)
        {
            // Removal follows the same DAO-then-cache order as insertion.
            _dao.DeleteUserLink(userKey, entityKey);
            _cache.DeleteUserLink(userKey, entityKey);
            return true;
        }

        /// <summary>
        /// 交换两个用户的在关联的实体集合中的位置顺序
        /// </summary>
        /// <param name="user1Key">用户1的key</param>
        /// <param name="user2Key">用户2的key</param>
        /// <param name="entityKey">任一实体key</param>
        /// <returns>交换成功返回true,失败返回false</returns>
        [Obsolete("该方法没有实际意义，请使用交换用户顺序的方法", true)]
        public bool exchangeUserLinkOrder(int user1Key, int user2Key, string entityKey)
        {
            // Marked obsolete with error set to true, so calls to it do not compile. It also never
            // touches the cache.
            _dao.exchangeUserLinkOrder(user1Key, user2Key, entityKey);
            return true;
        }


        public bool getUserLinkedEntitys(int userKey, IList entitys)
        {
            return false;
        }
        /// <summary>
        /// 查找与指定实体关联的用户
        /// </summary>
        /// <param name="entityKey">实体key</param>
        /// <param name="users">用户的集合</param>
        /// <returns>保存查询结果的集合users，其中每个元素类型均是<see cref="MyUser" /></returns>
        public bool getEntityLinkedUsers(string entityKey, IList users)
        {
            // Reads the store directly, not the cache.
            _dao.getEntityLinkedUsers(entityKey, users);
            return true;
        }

        /// <summary>
        /// 查找给定用户关联的实体
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entitysKey">保存查询结果的实体key列表</param>
        /// <returns>保存查询结果的集合entitysKey，其中每个元素类型均是String</returns>
        public void getUserLinkedEntitysKey(int userKey, IList entitysKey)
        {
            // Answered from the cache. Results are appended to the caller's list, which is not
            // cleared first.
            this._cache.GetUserLinkedEntitysKey(userKey, entitysKey);
        }
        /// <summary>
        /// 查找给定用户关联的实体
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityTableId">实体表id</param>
        /// <param name="entitysKey">保存查询结果的实体key列表</param>
        /// <returns>保存查询结果的集合entitysKey，其中每个元素类型均是String</returns>
        public void getIdentityLinkedEntitysKey(int userKey, int entityTableId, IList entitysKey)
        {
            //优先取识职关联
            IList<string> _entitys = _identityManager.GetUserLinkedUnitKeysInEntityTable(userKey, entityTableId);
            // Identity links take precedence. If the identity manager returns any unit for this
            // table, direct user links are not added at all. Example: identity units ["A"] with a
            // direct link to "B" gives ["A"]. Only an empty identity result falls back to the
            // cache.
            if (_entitys.Count > 0)
            {
                foreach (string _key in _entitys)
                {
                    entitysKey.Add(_key);
                }
            }
            else
            {
                this._cache.GetUserLinkedEntitysKey(userKey, entitysKey);
            }
        }

        /// <summary>
        /// 查找给定实体关联的所有用户key
        /// </summary>
        /// <param name="entityKey">实体key</param>
        /// <param name="usersKey">保存查询结果的用户key列表</param>
        /// <returns>保存查询结果的集合usersKey，其中的每个元素类型均是 Integer</returns>
        public void getEntityLinkedUsersKey(string entityKey, IList usersKey)
        {
            // Like the multi-entity variant below, this reads the DAO and appends to the caller's
            // list.
            _dao.getEntityLinkedUsersKey(entityKey, usersKey);
        }

        /// <summary>
        /// 查找给定多个实体关联的所有用户key
        /// </summary>
        /// <param name="entityKeys">实体key列表</param>
        /// <param name="usersKey">保存查询结果的用户key列表</param>
        /// <returns>保存查询结果的集合usersKey，其中的每个元素类型均是 Integer</returns>
        public void getEntitiesLinkedUsersKey(IList entityKeys, IList usersKey)
        {
            _dao.getEntitiesLinkedUsersKey(entityKeys, usersKey);
        }

        /// <summary>
        /// 用户被删除时需要删除关联关系
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool userDeleted(int userKey)
        {
            // Does the same work as ActorListener.resourceDeleted for a given user key.
            _dao.userDeleted(userKey);
            _cache.UserDeleted(userKey);
            return true;
        }

        /// <summary>
        /// 实体被删除时需要删除实体的关联关系
        /// </summary>
        /// <param name="entityKey">实体key</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool EntityDeleted(string entityKey)
        {
            // Does the same work as the manager's own resourceDeleted for an entity key.
            _dao.EntityDeleted(entityKey);
            _cache.EntityDeleted(entityKey);
            return true;
        }

        /// <summary>
        /// 检查关联关系是否存在 
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityKey">实体key</param>
        /// <returns>存在返回true,失败返回false</returns>
        public bool ExistLink(int userKey, string entityKey)
        {
            // The two-argument overload answers from the cache. The three-argument overload below
            // asks the identity manager instead, so the two can give different answers.
            return this._cache.ExistLink(userKey, entityKey);
        }
        /// <summary>
        /// 检查关联关系是否存在 
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="entityTableId">实体表id</param>
        /// <param name="entityKey">实体key</param>
        /// <returns>存在返回true,失败返回false</returns>
        public bool ExistLink(int userKey, int entityTableId, string entityKey)
        {
            // The arguments are reordered to the identity manager's order of user, entity, table.
            return _identityManager.ExsitsUserUnitLink(userKey, entityKey, entityTableId);
        }

        /// <summary>
        /// 获取所有的用户实体关联关系
        /// </summary>
        /// <returns>始终返回 null</returns>
        public DataTable GetAll()
        {
            return null;
        }

        /// <summary>
        /// 复制实体的所有权限
        /// </summary>
        /// <param name="objectEntityKey">目标</param>
        /// <param name="sourceEntityKey">源</param>
        public void CopyEntityLink(string objectEntityKey, string sourceEntityKey)
        {
            // Copying an entity onto itself is skipped, leaving both the store and the cache
            // untouched.
            if (objectEntityKey == sourceEntityKey)
            {
                return;
            }
            _dao.CopyEntityLink(objectEntityKey, sourceEntityKey);
            _cache.CopyEntityLink(objectEntityKey, sourceEntityKey);
        }


        /// <summary>
        /// 查找所有的用户实体关联连接
        /// </summary>
        /// <returns></returns>
        public IList<UserLink<object>> GetAllUserLink()
        {
            return _dao.GetAllUserLink();
        }

        public void resourceCreated(com.miletra.authority.resources.IResItem resItem, bool isGroup)
        {

        }


        public void resourceModified(com.miletra.authority.resources.IResItem resItem, bool isGroup)
        {

        }

        public void resourceDeleted(object resItemKey, bool isGroup)
        {
            //删除实体时需要删除实体关联
            _dao.EntityDeleted((string)resItemKey);
            // The manager itself listens for entity resources. Here the key is cast to string, so
            // a non-string key throws InvalidCastException.
            this._cache.EntityDeleted((string)resItemKey);
        }

        public void resourceLinkCreated(object resourceKey, object resGroupKey)
        {

        }

        public void resourceLinkDeleted(object resourceKey, object resGroupKey)
        {
        }

        public void clearUserCaches(int userKey)
        {

        }



        /// <summary>
        /// 插入识职关联实体
        /// </summary>
        /// <param name="unitKey">实体key</param>
        /// <param name="identityKey">身份key</param>
        /// <param name="userKey">用户key</param>
        /// <param name="operatorKey">用户操作方式</param>
        /// <returns>是否成功</returns>
        public bool InsertIdentityUnitLink(string unitKey, int identityKey, int userKey, int operatorKey)
        {
            // Identity links share the user-link table and are keyed by identity key, while the
            // default identity maps to the user key. operatorKey is not used.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                return InsertUserLink(userKey, unitKey);
            }
            return InsertUserLink(identityKey, unitKey);
        }

        /// <summary>
        /// 删除识职关联实体
        /// </summary>
        /// <param name="unitKey">实体key</param>
        /// <param name="identityKey">身份key</param>
        /// <param name="userKey">用户key</param>
        /// <param name="operatorKey">用户操作方式</param>
        /// <returns>是否成功</returns>
        public bool DeleteIdentityUnitLink(string unitKey, int identityKey, int userKey, int operatorKey)
        {
            // Key selection mirrors InsertIdentityUnitLink, so a link is deleted under the same
            // key it was inserted with.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                return DeleteUserLink(userKey, unitKey);
            }
            return DeleteUserLink(identityKey, unitKey);
        }

        /// <summary>
        /// 获取指定识职直接关联的所有实体
        /// </summary>
        /// <param name="userKey">用户key</param>
        /// <param name="identityKey">身份key </param>
        /// <returns>IList 数据为实体代码</returns>
        public System.Collections.Generic.IList<string> GetIdentityLinkedUnitKeys(int identityKey, int userKey)
        {
            System.Collections.Generic.List<string> identityEntitys = new System.Collections.Generic.List<string>(1);
            // Both branches read the cache by key. A non-default identity key is therefore looked
            // up as if it were a user key, which matches how InsertIdentityUnitLink stores it.
            if (identityKey == Identity.DefaultIdentityKey)
            {
                this.getUserLinkedEntitysKey(userKey, identityEntitys);
            }
            else
            {
                this.getUserLinkedEntitysKey(identityKey, identityEntitys);
            }

            return identityEntitys;
        }

        /// <summary>
        /// 过滤用户实体关联关系
        /// </summary>
        /// <param name="userEntityLink"></param>
        public void FilterLinksNew(Dictionary<string, List<string>> userEntityLink)
        {
            // Only the DAO is involved here, and the cache is not cleared or updated.
            this._dao.FilterLinksNew(userEntityLink);
        }
    }
}
