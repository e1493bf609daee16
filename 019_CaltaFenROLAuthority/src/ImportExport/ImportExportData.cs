/*
 * Holds the users, roles and link tables that pass between a spreadsheet or the database and the
 * user import and export. The public properties create an empty collection on first read, so
 * readers never get null. The count and enumerator members report zero or an empty sequence
 * without creating anything. The add methods reject null or empty input with ArgumentNullException
 * and skip duplicates, so reading the same link twice leaves one entry.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.UserService;
using CaltaFen.ROL.UI.Model.Types;
using com.miletra.authority.actors;

namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 用户导入跟导出文件关系的实体类
    /// </summary>
    internal class ImportExportData
    {
        private List<Role> _roles;
        private List<User> _users;

        /// <summary>
        /// Keys are user codes exactly as callers pass them, and each list holds distinct codes.
        /// </summary>
        private Dictionary<string, List<string>> _userRoleLink;    //user.Code => List<Role.Code>
        private Dictionary<string, List<string>> _userEntityLink;    //user.Code => List<entity.Key>

        /// <summary>
        /// Reading a property creates the empty collection, and ExportUserUtil relies on this to
        /// call ContainsKey without a null check.
        /// </summary>
        public List<Role> Roles { get { if (_roles == null) _roles = new List<Role>(); return _roles; } }
        public List<User> Users { get { if (_users == null) _users = new List<User>(); return _users; } }
        public Dictionary<string, List<string>> UserRoleLink { get { if (_userRoleLink == null) _userRoleLink = new Dictionary<string, List<string>>(); return _userRoleLink; } }
        public Dictionary<string, List<string>> UserEntityLink { get { if (_userEntityLink == null) _userEntityLink = new Dictionary<string, List<string>>(); return _userEntityLink; } }

        #region Users
        /// <summary>
        /// Returns false instead of adding when the list already Contains the user, which compares
        /// using the type's Equals.
        /// </summary>
        internal bool AddUser(User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            if (_users == null)
                _users = new List<User>();

            if (_users.Contains(user))
                return false;

            _users.Add(user);
            return true;
        }

        internal int UserCount
        {
            get
            {
                if (_users != null)
                    return _users.Count;
                return 0;
            }
        }

        /// <summary>
        /// Returns the List's struct enumerator; adding users while it is in use makes MoveNext
        /// throw, as with any List&lt;T&gt; enumerator.
        /// </summary>
        internal List<User>.Enumerator GetUserEnumerator()
        {
            if (_users == null)
                return new List<User>().GetEnumerator();

            return _users.GetEnumerator();
        }
        #endregion

        #region Role
        /// <summary>
        /// 添加一个角色
        /// </summary>
        internal bool AddRole(Role role)
        {
            if (role == null)
                throw new ArgumentNullException("role");
            if (_roles == null)
                _roles = new List<Role>();

            if (_roles.Contains(role))
                return false;
            _roles.Add(role);
            return true;
        }

        internal int RoleCount
        {
            get
            {
                if (_roles != null)
                    return _roles.Count;
                return 0;
            }
        }
        #endregion

        #region UserRoleLink
        /// <summary>
        /// Creates the user's list on the first link and ignores a role that is already linked.
        /// Example: (u1, r1), (u1, r2), (u1, r1) leave u1 mapped to [r1, r2], and UserRoleLinkCount
        /// returns 2.
        /// </summary>
        public void AddUserRoleLink(string userCode, string roleCode)
        {
            if (string.IsNullOrEmpty(userCode))
                throw new ArgumentNullException("userCode");
            if (string.IsNullOrEmpty(roleCode))
                throw new ArgumentNullException("roleCode");

            if (_userRoleLink == null)
                _userRoleLink = new Dictionary<string, List<string>>();

            List<string> roleList;
            if (!_userRoleLink.TryGetValue(userCode, out roleList))
            {
                roleList = new List<string>();
                _userRoleLink.Add(userCode, roleList);
            }

            if (!roleList.Contains(roleCode))
                roleList.Add(roleCode);
        }

        /// <summary>
        /// Counts links, not users: the sum of the lengths of every user's role list.
        /// </summary>
        internal int UserRoleLinkCount
        {
            get
            {
                int ret = 0;
                if (_userRoleLink != null)
                {
                    foreach (List<string> roles in _userRoleLink.Values)
                    {
                        ret += roles.Count;
                    }
                }
                return ret;
            }
        }
        #endregion

        #region UserEntityLink
        /// <summary>
        /// Same pattern as AddUserRoleLink but for unit codes; a repeated code returns early.
        /// </summary>
        internal void AddUserEntityLink(string userCode, string entityCode)
        {
            if (string.IsNullOrEmpty(userCode))
                throw new ArgumentNullException("userCode");
            if (string.IsNullOrEmpty(entityCode))
                throw new ArgumentNullException("entityCode");

            if (_userEntityLink == null)
                _userEntityLink = new Dictionary<string, List<string>>();

            List<string> entityCodeList;
            if (!_userEntityLink.TryGetValue(userCode, out entityCodeList))
            {
                entityCodeList = new List<string>();
                _userEntityLink.Add(userCode, entityCodeList);
            }

            if (entityCodeList.Contains(entityCode))
                return;

            entityCodeList.Add(entityCode);
        }

        /// <summary>
        /// Total number of unit links over all users.
        /// </summary>
        internal int UserUnitLinkCount
        {
            get
            {
                int ret = 0;
                if (_userEntityLink != null)
                {
                    foreach (List<string> entityCodes in _userEntityLink.Values)
                    {
                        ret += entityCodes.Count;
                    }
                }
                return ret;
            }
        }
        #endregion
    }
}
