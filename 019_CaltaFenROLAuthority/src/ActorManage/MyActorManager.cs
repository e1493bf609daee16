/*
 * Serves as the system's actor manager by passing user, role and user-link calls to three owned
 * managers: MyUserManager, MyRoleManager and MyUserLinkManager. Most methods forward directly and
 * drop the operator key. Deleting a user or a role also clears its links, but only after the main
 * delete has returned true. Administrator checks combine the fixed admin user key with membership
 * in the administrator role, read through the link manager.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.JavaLib.src.authority.actors;
using com.miletra.authority.actors;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// 参与者管理：系统的 Integration.Default.ActorManager，把用户、职责与用户职责连接的操作
    /// 交给 MyUserManager、MyRoleManager、MyUserLinkManager。
    /// </summary>
    public class MyActorManager : ActorManager
    {
        /// <summary>
        /// 系统管理员角色的 key（MyUserLinkManager 以它缓存管理员）
        /// </summary>
        private const int AdministratorRoleKey = 2;

        /// <summary>
        /// Each MyActorManager instance creates its own three managers, and no state is shared
        /// between instances through these fields.
        /// </summary>
        private readonly MyUserManager _users = new MyUserManager();
        private readonly MyRoleManager _roles = new MyRoleManager();
        private readonly MyUserLinkManager _links = new MyUserLinkManager();

        /// <summary>
        /// 系统管理员用户的 key：系统操作员 1（其密码不过期、不因登录错误锁定）
        /// </summary>
        public int AdminID
        {
            // A fixed key; IsAdmin compares against it, so no database lookup is made.
            get { return 1; }
        }

        public bool IsAdmin(int userKey)
        {
            return userKey == AdminID;
        }

        /// <summary>
        /// 系统管理员，或系统管理员角色中的用户
        /// </summary>
        public bool IsAdministrator(int userKey)
        {
            // The || short-circuits, so the admin user never triggers the link query.
            return IsAdmin(userKey) || _links.existLink(userKey, AdministratorRoleKey);
        }

        public User checkLogin(string userCode, string password, string client)
        {
            return _users.checkLogin(userCode, password, client);
        }

        public bool changeUserPassword(int operatorKey, int userKey, string oldPassword, string newPassword)
        {
            return _users.changeUserPassword(operatorKey, userKey, oldPassword, newPassword);
        }

        public int insertUser(User user)
        {
            return _users.insertUser(user);
        }

        public bool updateUser(int operatorKey, User user)
        {
            // The operator key is accepted for the interface, but the user manager call takes only
            // the user.
            return _users.updateUser(user);
        }

        public bool deleteUser(int operatorKey, int userKey)
        {
            // && runs link cleanup only if the user delete returned true; the result is true only
            // when both steps succeed.
            return _users.deleteUser(userKey) && _links.userDeleted(userKey);
        }

        public bool isUserKey(int key)
        {
            return _users.isUserKey(key);
        }

        public User queryUser(int operatorKey, int userKey)
        {
            return _users.queryUser(userKey);
        }

        public User findUser(string code)
        {
            return _users.findUser(code);
        }

        public User findUser(int operatorKey, string code)
        {
            return _users.findUser(code);
        }

        public void getAllUsers(int operatorKey, IList users)
        {
            // Copies every user into the caller's list, appending after whatever it already holds.
            foreach (object user in _users.getAllUsers())
            {
                users.Add(user);
            }
        }

        public int insertRole(int operatorKey, Role role)
        {
            return _roles.insertRole(role);
        }

        public bool updateRole(int operatorKey, Role role)
        {
            return _roles.updateRole(role);
        }

        public bool deleteRole(int operatorKey, int roleKey)
        {
            // Same order as deleteUser: the role's links are removed only after the role delete
            // succeeds.
            return _roles.deleteRole(roleKey) && _links.roleDeleted(roleKey);
        }

        public bool isRoleKey(int key)
        {
            return _roles.isRoleKey(key);
        }

        public Role queryRole(int operatorKey, int roleKey)
        {
            return _roles.queryRole(roleKey);
        }

        public Role findRole(int operatorKey, string code)
        {
            return _roles.findRole(code);
        }

        public void getAllRoles(IList roles)
        {
            _roles.getAllRoles(roles);
        }

        public bool insertUserLink(int userKey, int roleKey)
        {
            return _links.insertUserLink(userKey, roleKey);
        }

        /// <summary>
        /// The overloads that take an operator key forward to the same link call as the overloads
        /// without it.
        /// </summary>
        public bool insertUserLink(int operatorKey, int userKey, int roleKey)
        {
            return _links.insertUserLink(userKey, roleKey);
        }

        public bool deleteUserLink(int operatorKey, int userKey, int roleKey)
        {
            return _links.deleteUserLink(userKey, roleKey);
        }

        public bool existLink(int userKey, int roleKey)
        {
            return _links.existLink(userKey, roleKey);
        }

        public void getUserLinkedRoles(int operatorKey, int userKey, IList roles)
        {
            _links.getUserLinkedRoles(userKey, roles);
        }

        public void getUserLinkedRolesKey(int userKey, IList roleKeys)
        {
            _links.getUserLinkedRolesKey(userKey, roleKeys);
        }

        public void getUserLinkedRolesKey(int operatorKey, int userKey, IList roleKeys)
        {
            _links.getUserLinkedRolesKey(userKey, roleKeys);
        }

        public void getRoleLinkedUsers(int roleKey, IList users)
        {
            _links.getRoleLinkedUsers(roleKey, users);
        }

        public void getRoleLinkedUsers(int operatorKey, int roleKey, IList users)
        {
            _links.getRoleLinkedUsers(roleKey, users);
        }

        public void getRoleLinkedUsersKey(int roleKey, IList usersKey)
        {
            _links.getRoleLinkedUsersKey(roleKey, usersKey);
        }

        public IList<UserLink<int>> GetAllUserLink()
        {
            return _links.GetAllUserLink();
        }
    }
}
