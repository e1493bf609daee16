/*
 * Gives one admin actor FullAccess for the collection operations Select, Remove and All, and
 * returns null (no decision) in every other case. The date overloads ignore their dates.
 */
using System;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace com.miletra.authority.impl.actors
{
    /// <summary>
    /// 管理员对参与者资源的优先策略：管理员本人可查询、移除与所有操作，其余操作不由本策略决定。
    /// </summary>
    public class AdminUserResourcePolicy : ResourceCategoryPolicy
    {
        private readonly int _adminKey;

        public AdminUserResourcePolicy(int adminKey, ResourceCategory owner)
        {
            _adminKey = adminKey;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            if (actorKey != _adminKey)
            {
                return null;
            }
            // The int is cast to CollectionOperation without checking. Ids 0, 1 and 2 match the
            // three cases. Any other id, say 3, falls through to null and leaves the decision to
            // later steps.
            switch ((CollectionOperation)operationId)
            {
                case CollectionOperation.Select:
                case CollectionOperation.Remove:
                case CollectionOperation.All:
                    return ControlData.FullAccess;
            }
            return null;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }
    }
}
