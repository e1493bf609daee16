/*
 * Collects the roles, users, role memberships and unit memberships gathered during a user import,
 * so they can later be walked by code. Each collection is created only on the first add, and every
 * count and enumerator treats a never-filled collection as empty. Roles and users stay unique by
 * Code. Each user's role codes and unit codes stay unique per user, so adding the same pair again
 * changes nothing. Links are stored as code strings only; nothing here checks that a linked user,
 * role or unit was also added.
 */
namespace CaltaFen.ROL.Authority.ImportUsers
{
    using System;
    using System.Collections.Generic;
    using CaltaFen.ROL.Authority.Actors;

    internal class UserImportData
    {
        private List<MyRole> _roles;
        private List<RolUser> _users;
        private Dictionary<string, List<string>> _userRoleLink;
        private Dictionary<string, List<string>> _userUnitLink;

        /// <summary>
        /// Linear scan over the roles held so far. When a role with an equal Code is already
        /// present, it returns false and keeps the first one added.
        /// </summary>
        internal bool AddRole(MyRole role)
        {
            if (role == null)
                throw new ArgumentNullException("role");

            if (_roles == null)
                _roles = new List<MyRole>(2);

            foreach (MyRole existsRole in _roles)
            {
                if (existsRole.Code.Equals(role.Code))
                {
                    return false;
                }
            }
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

        /// <summary>
        /// Enumerates the live list, so adding a role during enumeration makes the enumerator throw
        /// on its next move.
        /// </summary>
        internal IEnumerator<MyRole> GetRoleEnumerator()
        {
            if (_roles == null)
                return new List<MyRole>().GetEnumerator();
            return _roles.GetEnumerator();
        }

        /// <summary>
        /// Same rule as AddRole: the first user with a given Code wins, and a later duplicate
        /// returns false.
        /// </summary>
        internal bool AddUser(RolUser user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            if (_users == null)
                _users = new List<RolUser>(2);

            foreach (var existsUser in _users)
            {
                if (existsUser.Code.Equals(user.Code))
                {
                    return false;
                }
            }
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

        public IEnumerator<RolUser> GetUserEnumerator()
        {
            if (_users == null)
                return new List<RolUser>().GetEnumerator();
            return _users.GetEnumerator();
        }

        /// <summary>
        /// Maps each user code to a list of that user's role codes. A null or empty code throws. A
        /// repeated pair returns with no change: adding (u1, r1) twice leaves one entry and
        /// UserRoleLinkCount at 1.
        /// </summary>
        public void AddUserRoleLink(string userCode, string roleCode)
        {
            if (string.IsNullOrEmpty(userCode))
                throw new ArgumentNullException("userCode");
            if (string.IsNullOrEmpty(roleCode))
                throw new ArgumentNullException("roleCode");

            if (_userRoleLink == null)
                _userRoleLink = new Dictionary<string, List<string>>();

            List<string> targetUserRoles;
            if (!_userRoleLink.TryGetValue(userCode, out targetUserRoles))
            {
                targetUserRoles = new List<string>(2);
                _userRoleLink.Add(userCode, targetUserRoles);
            }

            foreach (string castedRoleCode in targetUserRoles)
            {
                if (castedRoleCode == roleCode)
                    return;
            }
            targetUserRoles.Add(roleCode);
        }

        /// <summary>
        /// Counts pairs, not users. One user with r1 and r2 plus another user with r1 gives 3.
        /// </summary>
        internal int UserRoleLinkCount
        {
            get
            {
                int count = 0;
                if (_userRoleLink != null)
                {
                    foreach (List<string> userRoles in _userRoleLink.Values)
                    {
                        count += userRoles.Count;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// An unknown user gets an empty enumerator instead of an exception. Once any link exists,
        /// a null userCode throws from TryGetValue.
        /// </summary>
        internal IEnumerator<string> GetUserRoleLinkEnumerator(string userCode)
        {
            if (_userRoleLink == null)
                return new List<string>().GetEnumerator();

            List<string> targetUserRoles;
            if (_userRoleLink.TryGetValue(userCode, out targetUserRoles))
                return targetUserRoles.GetEnumerator();

            return new List<string>().GetEnumerator();
        }

        /// <summary>
        /// Same scheme as AddUserRoleLink, mapping a user code to its unit codes with per-user
        /// de-duplication.
        /// </summary>
        internal void AddUserUnitLink(string userCode, string unitCode)
        {
            if (string.IsNullOrEmpty(userCode))
                throw new ArgumentNullException("userCode");
            if (string.IsNullOrEmpty(unitCode))
                throw new ArgumentNullException("unitCode");

            if (_userUnitLink == null)
                _userUnitLink = new Dictionary<string, List<string>>();

            List<string> targetUserUnits;
            if (!_userUnitLink.TryGetValue(userCode, out targetUserUnits))
            {
                targetUserUnits = new List<string>(2);
                _userUnitLink.Add(userCode, targetUserUnits);
            }

            foreach (string castedRoleCode in targetUserUnits)
            {
                if (castedRoleCode == unitCode)
                    return;
            }
            targetUserUnits.Add(unitCode);
        }

        /// <summary>
        /// Sum of unit codes over all users, so a user in two units counts twice.
        /// </summary>
        internal int UserUnitLinkCount
        {
            get
            {
                int count = 0;
                if (_userUnitLink != null)
                {
                    foreach (List<string> userUnits in _userUnitLink.Values)
                    {
                        count += userUnits.Count;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// An unknown user or an empty map gives an empty enumerator.
        /// </summary>
        internal IEnumerator<string> GetUserUnitLinkEnumerator(string userCode)
        {
            if (_userUnitLink == null)
                return new List<string>().GetEnumerator();

            List<string> targetUserUnits;
            if (_userUnitLink.TryGetValue(userCode, out targetUserUnits))
                return targetUserUnits.GetEnumerator();

            return new List<string>().GetEnumerator();
        }
    }
}
