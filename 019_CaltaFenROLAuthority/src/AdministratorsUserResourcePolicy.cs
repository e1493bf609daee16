/*
 * Decides access for users who hold the administrator role identified by a role key, within the
 * resource category it is attached to. GetControlData uses the ActorManager and
 * UserEntityLinkManager from Integration.Default to load the role's linked users and the caller's
 * linked unit codes, and returns null unless the caller is in that role and has at least one unit.
 * For a key that is a user, it grants full access unless the target is also an administrator
 * sharing one of the caller's units. For any other key, it grants only Select and Remove.
 * GetCanActResources adds every resource of the category for such administrators, and the
 * date-versioned overloads throw AuthorityException.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.actors;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using com.miletra.authority;

namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 系统管理员权限策略
    /// </summary>
    internal class AdministratorsUserResourcePolicy : ResourceCategoryPolicy
    {
        /// <summary>
        /// Role whose linked users count as administrators; OneMgerAuthorityMode constructs this
        /// policy with 2.
        /// </summary>
        private readonly int _administratorRoleKey;
        /// <summary>
        /// Category this policy is attached to, used for its Title in exception messages and for
        /// listing all resources.
        /// </summary>
        private readonly ResourceCategory _owner;

        internal AdministratorsUserResourcePolicy(int adminRoleKey, com.miletra.authority.resources.ResourceCategory owner)
        {
            _administratorRoleKey = adminRoleKey;
            _owner = owner;
        }
        #region ResourceCategoryPolicy Members

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            ActorManager actorManager = Integration.Default.ActorManager;
            // The ActorManager fills this list with the role's linked user keys; the capacity of
            // 1000 only presizes it.
            List<int> admins = new List<int>(1000);
            actorManager.getRoleLinkedUsersKey(_administratorRoleKey, admins);
            if (admins.Count == 0)//如果系统管理员角色没有关联任何一个用户，则快速退出。
            {
                return null;
            }
            if (!admins.Contains(actorKey))//当前用户不是系统管理员角色的用户
            {
                return null;
            }
            var userEntityLinkManager = Integration.Default.UserEntityLinkManager;
            List<string> entityCodes = new List<string>();
            // Unit codes linked to the caller; they serve as a gate here and are compared with the
            // target's units further down.
            userEntityLinkManager.getUserLinkedEntitysKey(actorKey, entityCodes);
            if (entityCodes.Count == 0) //当前用户不关联任何一个单位
            {
                return null;
            }
            // The resource key is converted to an int before the user-key check, so the branch is
            // chosen by its numeric value.
            if (actorManager.isUserKey(Convert.ToInt32(resourceKey)))
            {
                //当前的resourceKey是一个USER
                if (admins.Contains(Convert.ToInt32(resourceKey)))//已经被操作的用户是系统管理员
                {
                    List<string> entityCodes2 = new List<string>();
                    userEntityLinkManager.getUserLinkedEntitysKey(Convert.ToInt32(resourceKey), entityCodes2);
                    // If the caller has units {A, B} and a target administrator has {B}, the
                    // result is null; if the target has only {C}, the code falls through to full
                    // access.
                    if (HasSameItem(entityCodes, entityCodes2))
                    {
                        return null;
                    }
                }
                // Reached for targets outside the administrator role and for administrators with
                // no unit in common with the caller.
                return ControlData.FullAccess;
            }
            else
            {
                // Keys that are not users get full access only for Select and Remove; every other
                // operation yields null.
                if (operationId == (int)CollectionOperation.Select || operationId == (int)CollectionOperation.Remove)
                {
                    return ControlData.FullAccess;
                }
                return null;
            }
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            // This category keeps no dated versions, so all three date-based overloads refuse.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
        {
            ActorManager actorManager = Integration.Default.ActorManager;
            List<int> admins = new List<int>(1000);
            actorManager.getRoleLinkedUsersKey(_administratorRoleKey, admins);
            if (admins.Count == 0)//如果系统管理员角色没有关联任何一个用户，则快速退出。
            {
                return;
            }
            var userEntityLinkManager = Integration.Default.UserEntityLinkManager;
            List<string> entityCodes = new List<string>();
            userEntityLinkManager.getUserLinkedEntitysKey(actorKey, entityCodes);
            if (entityCodes.Count == 0) //当前用户不关联任何一个单位
            {
                return;
            }
            // Unlike GetControlData, no per-target check is made here, so other administrators in
            // the same unit are included too.
            if (admins.Contains(actorKey))
            {
                _owner.GetAllResources(actorKey, allowResourcesKey);
            }
        }

        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        #endregion

        /// <summary>
        /// 两个列表是否有相同的项目
        /// </summary>
        /// <param name="list1">列表</param>
        /// <param name="list2">列表</param>
        /// <returns></returns>
        private static bool HasSameItem(System.Collections.IList list1, System.Collections.IList list2)
        {
            // Each element of both lists is cast to string; the nested loops stop at the first
            // equal pair.
            foreach (string item1 in list1)
            {
                foreach (string item2 in list2)
                {
                    if (item1.Equals(item2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
