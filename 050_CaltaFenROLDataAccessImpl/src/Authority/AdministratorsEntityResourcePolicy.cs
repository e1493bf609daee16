/*
 * Gives an entity's administrators full access to that entity and to the resources placed in its
 * condition groups. Every query first passes one gate: the operation id must be 0, the actor must
 * be among the users linked to the administrator role, and the actor must be linked to at least
 * one entity. The gate fills two fresh lists supplied by the caller. The single-resource checks
 * match a resource against the condition groups and strip the group key prefix to compare the
 * result with the actor's entity keys. The listing methods instead enumerate the resources under
 * each entity's prefixed group key. The dated overloads need the condition group cache to support
 * versions.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.miletra.authority.resources;
using com.miletra.authority.control;
using com.miletra.authority;
using com.miletra.authority.actors;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 单位管理员
    /// </summary>
    public class AdministratorsEntityResourcePolicy : ResourceCategoryPolicy
    {
        /// <summary>
        /// An entity's condition group key is this prefix plus the entity key; e.g. entity "E1"
        /// maps to group "vg__E1".
        /// </summary>
        private const string ConditionGroupResKeyPrefix = "vg__";

        /// <summary>
        /// Key of the administrator role whose linked users this policy serves.
        /// </summary>
        private readonly int _administratorRoleKey;
        /// <summary>
        /// Every query casts this to EntityResourceCategory to reach its condition group cache.
        /// </summary>
        private readonly ResourceCategory _owner;

        public AdministratorsEntityResourcePolicy(int adminRoleKey, ResourceCategory owner)
        {
            // Construction fails unless condition groups are enabled on the owner, because every
            // query reads the condition group cache.
            if (!owner.EnableConditionGroup)
                throw new NotSupportedException("单位资源类别未启用条件分组缓存，不支持单位管理员权限策略");

            this._administratorRoleKey = adminRoleKey;
            this._owner = owner;
        }

        #region ResourceCategoryPolicy 成员 带条件分组（条件资源集）

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            // Both lists are filled by the gate helper; only the entity keys are used afterwards.
            List<int> administratorKeys = new List<int>(1000);
            IList actorLinkedEntityKeys = new List<string>();
            // A failed gate returns null and grants nothing.
            if (!CheckCanGetControlDataAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys))
                return null;

            string rk = resourceKey.ToString();
            // An administrator gets full access to an entity they are linked to directly, without
            // consulting the cache.
            if (actorLinkedEntityKeys.Contains(rk))
                return ControlData.FullAccess;

            IResourceLinksCacheConditonal cache = ((EntityResourceCategory)_owner).ConditionGroupCache;

            //这个资源在各个条件资源集中的资源项keys
            IList resKeysines = new List<string>();
            cache.getMatchingConditionGroups(rk, resKeysines);//这个资源在各个条件分组中的keys

            HashSet<string> eks = new HashSet<string>();
            // Stripping the prefix turns group keys back into entity keys; e.g. "vg__E1" becomes
            // "E1", and a key without the prefix is kept unchanged.
            foreach (string groupKey in resKeysines)
            {
                if (groupKey.StartsWith(ConditionGroupResKeyPrefix))
                    eks.Add(groupKey.Substring(ConditionGroupResKeyPrefix.Length));
                else
                    eks.Add(groupKey);
            }

            // Full access if any of the actor's entities owns a matching group; otherwise null.
            foreach (string e in actorLinkedEntityKeys)
            {
                if (eks.Contains(e))
                    return ControlData.FullAccess;
            }

            return null;
        }

        /// <summary>
        /// Same as the undated check, but groups are matched as of the given date.
        /// </summary>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            List<int> administratorKeys = new List<int>(1000);
            IList actorLinkedEntityKeys = new List<string>();
            if (!CheckCanGetControlDataAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys))
                return null;

            string rk = resourceKey.ToString();
            if (actorLinkedEntityKeys.Contains(rk))
                return ControlData.FullAccess;

            IVersionResourceLinksCacheConditonal cache = ((EntityResourceCategory)_owner).ConditionGroupCache
                as IVersionResourceLinksCacheConditonal;
            // The version check comes after the direct entity match, so a linked entity still gets
            // full access when the cache has no version support.
            if (cache == null)
                throw new NotSupportedException("不支持带版本条件分组缓存查询。");

            //这个资源在各个条件资源集中的资源项keys
            IList resKeysines = new List<string>();
            cache.getMatchingConditionGroups(rk, resKeysines, date);//这个资源在各个条件分组中的keys

            HashSet<string> eks = new HashSet<string>();
            foreach (string groupKey in resKeysines)
            {
                if (groupKey.StartsWith(ConditionGroupResKeyPrefix))
                    eks.Add(groupKey.Substring(ConditionGroupResKeyPrefix.Length));
                else
                    eks.Add(groupKey);
            }

            foreach (string e in actorLinkedEntityKeys)
            {
                if (eks.Contains(e))
                    return ControlData.FullAccess;
            }

            return null;
        }

        /// <summary>
        /// Same as the undated check, but groups are matched over the range from fromDate to
        /// toDate.
        /// </summary>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId,
            DateTime fromDate, DateTime toDate)
        {
            List<int> administratorKeys = new List<int>(1000);
            IList actorLinkedEntityKeys = new List<string>();
            if (!CheckCanGetControlDataAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys))
                return null;

            string rk = resourceKey.ToString();
            if (actorLinkedEntityKeys.Contains(rk))
                return ControlData.FullAccess;

            IVersionResourceLinksCacheConditonal cache = ((EntityResourceCategory)_owner).ConditionGroupCache
                as IVersionResourceLinksCacheConditonal;
            if (cache == null)
                throw new NotSupportedException("不支持带版本条件分组缓存查询。");

            //这个资源在各个条件资源集中的资源项keys
            IList resKeysines = new List<string>();
            cache.getMatchingConditionGroups(rk, resKeysines, fromDate, toDate);//这个资源在各个条件分组中的keys

            HashSet<string> eks = new HashSet<string>();
            foreach (string groupKey in resKeysines)
            {
                if (groupKey.StartsWith(ConditionGroupResKeyPrefix))
                    eks.Add(groupKey.Substring(ConditionGroupResKeyPrefix.Length));
                else
                    eks.Add(groupKey);
            }

            foreach (string e in actorLinkedEntityKeys)
            {
                if (eks.Contains(e))
                    return ControlData.FullAccess;
            }

            return null;
        }

        /// <summary>
        /// Adds the actor's entities, and every resource in each entity's condition group, to
        /// allowResourcesKey; forbidResourcesKey is never written.
        /// </summary>
        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey)
        {
            List<int> administratorKeys = new List<int>(1000);
            IList actorLinkedEntityKeys = new List<string>();
            if (!CheckCanGetResourceAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys))
                return;

            IResourceLinksCacheConditonal cache = ((EntityResourceCategory)_owner).ConditionGroupCache;

            HashSet<string> added = new HashSet<string>();
            foreach (string entityKey in actorLinkedEntityKeys)
            {//添加单位本身
                // The entity key itself is granted even when its group holds no resources.
                allowResourcesKey.Add(entityKey);

                //添加在用户单位资源上的条件资源
                IList canActoredResources = new List<string>();
                // Looks resources up by the prefixed group key, the reverse of the prefix
                // stripping done in GetControlData.
                cache.getMatchingResources(ConditionGroupResKeyPrefix + entityKey, canActoredResources);

                foreach (string resKey in canActoredResources)
                {
                    // added skips keys already granted through another of the actor's entities.
                    if (!added.Contains(resKey))
                    {
                        added.Add(resKey);
                        allowResourcesKey.Add(resKey);
                    }
                }
            }
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey, DateTime date)
        {
            List<int> administratorKeys = new List<int>(1000);
            IList actorLinkedEntityKeys = new List<string>();
            if (!CheckCanGetResourceAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys))
                return;

            IVersionResourceLinksCacheConditonal cache = ((EntityResourceCategory)_owner).ConditionGroupCache
                as IVersionResourceLinksCacheConditonal;
            // Unlike in the dated GetControlData, this version check runs before anything is
            // added, so a cache without version support leaves allowResourcesKey untouched.
            if (cache == null)
                throw new NotSupportedException("不支持带版本条件分组缓存查询。");

            HashSet<string> added = new HashSet<string>();
            foreach (string entityKey in actorLinkedEntityKeys)
            {//添加单位本身
                allowResourcesKey.Add(entityKey);

                //添加在用户单位资源上的条件资源
                IList canActoredResources = new List<string>();
                cache.getMatchingResources(ConditionGroupResKeyPrefix + entityKey, canActoredResources,
                    date);

                foreach (string resKey in canActoredResources)
                {
                    if (!added.Contains(resKey))
                    {
                        added.Add(resKey);
                        allowResourcesKey.Add(resKey);
                    }
                }
            }
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            List<int> administratorKeys = new List<int>(1000);
            IList actorLinkedEntityKeys = new List<string>();
            if (!CheckCanGetResourceAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys))
                return;

            IVersionResourceLinksCacheConditonal cache = ((EntityResourceCategory)_owner).ConditionGroupCache
                as IVersionResourceLinksCacheConditonal;
            if (cache == null)
                throw new NotSupportedException("不支持带版本条件分组缓存查询。");

            HashSet<string> added = new HashSet<string>();
            foreach (string entityKey in actorLinkedEntityKeys)
            {//添加单位本身
                allowResourcesKey.Add(entityKey);

                //添加在用户单位资源上的条件资源
                IList canActoredResources = new List<string>();
                cache.getMatchingResources(ConditionGroupResKeyPrefix + entityKey, canActoredResources,
                    fromDate, toDate);

                foreach (string resKey in canActoredResources)
                {
                    if (!added.Contains(resKey))
                    {
                        added.Add(resKey);
                        allowResourcesKey.Add(resKey);
                    }
                }
            }
        }

        #endregion

        #region 辅助方法
        /// <summary>
        /// The gate shared by all queries: the actor must be in the administrator role's user list
        /// and be linked to at least one entity; both lists are filled as side effects and read by
        /// the callers.
        /// </summary>
        private bool CheckCanGetControlStringAndPrepare(int actorKey, IList administratorKeys, IList actorLinkedEntityKeys)
        {
            ActorManager actorManager = Integration.Default.ActorManager;

            actorManager.getRoleLinkedUsersKey(_administratorRoleKey, administratorKeys);
            // An empty role returns false before the membership test.
            if (administratorKeys.Count == 0)
                return false;

            if (!administratorKeys.Contains(actorKey))
                return false;

            UserEntityLinkManager manager = Integration.Default.UserEntityLinkManager;
            // Entity links are loaded only after role membership is confirmed.
            manager.getUserLinkedEntitysKey(actorKey, actorLinkedEntityKeys);
            if (actorLinkedEntityKeys.Count == 0)
                return false;
            return true;
        }

        private bool CheckCanGetControlDataAndPrepare(int actorKey, int operationId, IList administratorKeys,
            IList actorLinkedEntityKeys)
        {
            // Only operation id 0 is served; any other id returns false, so GetControlData returns
            // null and GetCanActResources adds nothing.
            if (operationId != 0)
                return false;
            return CheckCanGetControlStringAndPrepare(actorKey, administratorKeys, actorLinkedEntityKeys);
        }

        private bool CheckCanGetResourceAndPrepare(int actorKey, int operationId, IList administratorKeys,
            IList actorLinkedEntityKeys)
        {
            // Listing uses exactly the same gate as the single-resource checks.
            return CheckCanGetControlDataAndPrepare(actorKey, operationId, administratorKeys, actorLinkedEntityKeys);
        }
        #endregion
    }
}
