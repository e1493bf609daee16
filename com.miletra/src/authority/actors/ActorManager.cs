/*
 * Declares the operations on users, roles and the links between them. Methods that take
 * operatorKey run on behalf of that actor; several reads and one link insert have overloads
 * without it. List results are written into an IList the caller supplies, except GetAllUserLink,
 * which returns its list.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.JavaLib.src.authority.actors;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 参与者（用户、职责）及其关联的管理。operatorKey 为执行操作的参与者。
    /// </summary>
    public interface ActorManager
    {
        /// <summary>系统管理员用户的 key。</summary>
        int AdminID { get; }

        bool IsAdmin(int userKey);

        bool IsAdministrator(int userKey);

        User checkLogin(string userCode, string password, string client);

        bool changeUserPassword(int operatorKey, int userKey, string oldPassword, string newPassword);

        /// <summary>新建用户，返回其 key。</summary>
        int insertUser(User user);

        bool updateUser(int operatorKey, User user);

        bool deleteUser(int operatorKey, int userKey);

        bool isUserKey(int key);

        User queryUser(int operatorKey, int userKey);

        /// <summary>
        /// The one-argument findUser looks up by code without naming an operator, whereas the
        /// two-argument form runs as operatorKey.
        /// </summary>
        User findUser(string code);

        /// <summary>按代码查找用户，没有时返回 null。</summary>
        User findUser(int operatorKey, string code);

        void getAllUsers(int operatorKey, IList users);

        /// <summary>新建职责，返回其 key。</summary>
        int insertRole(int operatorKey, Role role);

        bool updateRole(int operatorKey, Role role);

        bool deleteRole(int operatorKey, int roleKey);

        bool isRoleKey(int key);

        Role queryRole(int operatorKey, int roleKey);

        Role findRole(int operatorKey, string code);

        void getAllRoles(IList roles);

        /// <summary>
        /// The two-key insertUserLink adds a link without naming an operator, unlike the three-key
        /// form, which runs as operatorKey.
        /// </summary>
        bool insertUserLink(int userKey, int roleKey);

        bool insertUserLink(int operatorKey, int userKey, int roleKey);

        bool deleteUserLink(int operatorKey, int userKey, int roleKey);

        bool existLink(int userKey, int roleKey);

        void getUserLinkedRoles(int operatorKey, int userKey, IList roles);

        void getUserLinkedRolesKey(int userKey, IList roleKeys);

        void getUserLinkedRolesKey(int operatorKey, int userKey, IList roleKeys);

        void getRoleLinkedUsers(int roleKey, IList users);

        void getRoleLinkedUsers(int operatorKey, int roleKey, IList users);

        void getRoleLinkedUsersKey(int roleKey, IList usersKey);

        IList<UserLink<int>> GetAllUserLink();
    }
}
