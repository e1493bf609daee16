/*
 * Stores and queries links between users and roles (and organizations) through UserLinkDao. Role
 * 3, the visitor role in the code's own comments, is treated as an implied link that every user
 * except key 1 has, so it is never written or deleted. The class also keeps one process-wide list
 * of the user keys linked to role 2. That list is loaded lazily from the DAO the first time it is
 * needed. After that, link inserts, link deletes and user deletions made through this class patch
 * it, so getRoleLinkedUsersKey(2) is answered from memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using actorDao = CaltaFen.ROL.Authority.ActorDao;
using CaltaFen.JavaLib.src.authority.actors;
using com.miletra.authority.actors;
using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ActorManage
{
	public class MyUserLinkManager : com.miletra.authority.actors.UserLinkManager
	{
        private readonly actorDao.UserLinkDao _dao;

		/// <summary>
		/// This is static, so all instances share it. It stays null until CheckAdministratorCache
		/// first runs, and after that it is only patched, never reloaded.
		/// </summary>
		static List<int> _administratorKeys = null;

		public MyUserLinkManager()
		{
			_dao = new actorDao.UserLinkDao();
		}
		
		/// <summary>
		/// Role 3 returns true without touching the DAO because that link is implied. For any other
		/// role, the cache is updated only after the DAO insert succeeds, so a failed insert leaves
		/// the cache as it was.
		/// </summary>
		public bool insertUserLink( int userKey, int roleKey )
		{
            //游客角色的连接为假象，实际不需进行连接
            if (roleKey == 3)
            {
                return true;
            }
            else
            {
                if (_dao.Insert(userKey, roleKey, com.miletra.util.OrderGenerator.NewStringOrder()))
                {
                    InsertAdministrator(roleKey, userKey);

                    return true;
                }
                return false;
            }
		}
		
		/// <summary>
		/// Role 3 throws instead of returning false, because the implied link cannot be removed.
		/// </summary>
		public bool deleteUserLink( int userKey, int roleKey )
		{
			//游客角色不能删除连接
			if (roleKey == 3)
			{
				throw (new Exception("不能删除用户的游客身份"));
			}

			//删除用户角色连接，同时更新管理员缓存，返回删除连接的结果(是否成功)
			if (_dao.Delete(userKey, roleKey))
			{
                DeleteAdministrator(roleKey, userKey);

				return true;
			}

			return false;
		}

		/// <summary>
		/// This swaps the per-role order strings of two users. If either user has no link to the
		/// role, or the link has an empty order, nothing is written and the method returns false.
		/// </summary>
		public bool exchangeUserLinkOrder( int user1Key, int user2Key, int roleKey )
		{
			string user1OrderString = _dao.GetOrder(user1Key, roleKey);
			string user2OrderString = _dao.GetOrder(user2Key, roleKey);
			if (string.IsNullOrEmpty(user1OrderString) || string.IsNullOrEmpty(user2OrderString))
			{
				return false;
			}
			return _dao.UpdateOrder(user1Key, roleKey, user2OrderString) && _dao.UpdateOrder(user2Key, roleKey, user1OrderString);
		}

		/// <summary>
		/// Linked roles and linked organizations are added to the same list. The fallback check
		/// counts any items the caller already put in roles. For example, an empty list for user 5
		/// with no links ends up holding role 3, if RoleDao finds it. The method always returns
		/// true.
		/// </summary>
		public bool getUserLinkedRoles( int userKey, IList roles )
		{
			_dao.GetUserLinkedRoles(userKey, roles);
			_dao.GetUserLinkedOrgs(userKey, roles);

			if ((roles.Count < 1) && (userKey != 1))
			{
				actorDao.RoleDao rDao = new actorDao.RoleDao();
				MyRole role = rDao.FindByKey(3);

				if (role != null)
				{
					roles.Add(role);
				}
			}

			return true;
		}

        /// <summary>
        /// This is the same fallback as getUserLinkedRoles, but only stored role links are added
        /// and organizations are left out.
        /// </summary>
        public void getUserLinkedRolesInformation(int userKey, IList roles)
        {
            _dao.GetUserLinkedRoles(userKey, roles);

            if ((roles.Count < 1) && (userKey != 1))
            {
                actorDao.RoleDao rDao = new actorDao.RoleDao();
                MyRole role = rDao.FindByKey(3);

                if (role != null)
                {
                    roles.Add(role);
                }
            }
        }

        public void getUserLinkedOrgInformation(int userKey, IList orgs)
        {
            _dao.GetUserLinkedOrgs(userKey, orgs);
        }

		/// <summary>
		/// A stored link wins. Otherwise every user except key 1 counts as linked to role 3, even
		/// when the user has other links. For example, existLink(5, 3) is true even if user 5 is
		/// also linked to role 4.
		/// </summary>
		public bool existLink( int userKey, int roleKey )
		{
			bool exist = _dao.ExistLink(userKey, roleKey);

			if (!exist && userKey != 1 && roleKey == 3)
			{
				exist = true;
			}

			return exist;
		}

		/// <summary>
		/// For role 3 this returns users that have no link at all, instead of stored links. The
		/// method always returns true.
		/// </summary>
		public bool getRoleLinkedUsers( int roleKey, IList users )
		{
			if (roleKey == 3)
			{
				_dao.FindUserWithoutLink(users);
			}
			else
			{
				_dao.GetRoleLinkedUsers(roleKey, users);
			}

			return true;
		}

		/// <summary>
		/// Keys that ActorManager reports as role keys are skipped, so rolesKey is left unchanged.
		/// For other keys, the role 3 fallback applies when no links are found and the key is not
		/// 1.
		/// </summary>
		public void getUserLinkedRolesKey( int userKey, IList rolesKey )
		{
            if (!com.miletra.authority.Integration.Default.ActorManager.isRoleKey(userKey))
            {
                _dao.GetUserLinkedRoleKeys(userKey, rolesKey);

                if ((rolesKey.Count < 1) && (userKey != 1))
                {
                    rolesKey.Add(3);
                }
            }
		}

		public void getIdentityLinkedRolesKey( int userKey, int taskId, IList rolesKey )
		{
			throw (new NotSupportedException());
		}

		/// <summary>
		/// Role 2 is served from the cache, and each key is copied into the caller's list, so the
		/// caller never holds the cached list itself. Role 3 lists users with no role link. All
		/// other roles go to the DAO.
		/// </summary>
		public void getRoleLinkedUsersKey( int roleKey, IList usersKey )
		{
			if (roleKey == 2)
			{
				List<int> kvList = GetAdministrator();
                foreach (int v in kvList)
                {
                    usersKey.Add(v);
                }
                return;
			}
			else
			{
                if (roleKey == 3)
                {
                    _dao.FindUserKeyWithoutRoleLink(usersKey);
                    return;
                }
			}
			_dao.GetRoleLinkedUserKeys(roleKey, usersKey);
		}

		/// <summary>
		/// Once the DAO deletion succeeds, the user is removed from the role 2 cache whatever its
		/// roles were.
		/// </summary>
		public bool userDeleted( int userKey )
		{
			if (_dao.DeleteUser(userKey))
			{
				DeleteAdministrator(userKey);
				return true;
			}
			return false;
		}

		public bool roleDeleted( int roleKey )
		{
			return _dao.DeleteRole(roleKey);
		}

		/// <summary>
		/// Bulk link operations go straight to the DAO and do not touch the role 2 cache.
		/// </summary>
		public void InsertLinks(Dictionary<int, int> roleLinks)
		{
			_dao.InsertLinks(roleLinks);
		}
		public void FilterLinksNew(Dictionary<string, List<string>> userRoleLinks)
		{
			_dao.FilterLinksNew(userRoleLinks);
		}
		public IList<UserLink<int>> GetAllUserLink()
		{
			return _dao.GetAllUserLink();
		}

        private List<int> GetAdministrator()
        {
            CheckAdministratorCache();
            return _administratorKeys;
        }

        private void InsertAdministrator(int roleKey, int userKey)
        {
            CheckAdministratorCache();
            if (roleKey == 2 && !_administratorKeys.Contains(userKey))
            {
                _administratorKeys.Add(userKey);
            }
        }
        private void DeleteAdministrator(int roleKey, int userKey)
        {
            CheckAdministratorCache();
            if (roleKey == 2)
            {
                _administratorKeys.Remove(userKey);
            }
        }
        private void DeleteAdministrator(int userKey)
        {
            CheckAdministratorCache();
            _administratorKeys.Remove(userKey);
        }

        /// <summary>
        /// Every cache access goes through here first, so the first caller triggers the DAO load.
        /// </summary>
        private void CheckAdministratorCache()
        {
            if (_administratorKeys == null)
                InitAdministratorCache(_dao);
        }

        /// <summary>
        /// The DAO used is whichever instance first needed the cache. The capacity of 1000 is only
        /// the starting size, not a limit.
        /// </summary>
        private static void InitAdministratorCache(actorDao.UserLinkDao dao)
        {
            _administratorKeys = new List<int>(1000);
            dao.GetRoleLinkedUserKeys(2, _administratorKeys);
        }
	}
}
