/*
 * Policy that gives one actor FullAccess to every resource and operation, and makes no decision
 * for anyone else.
 */
using System;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace com.miletra.authority.impl
{
    /// <summary>
    /// 超级管理员对其他资源的优先策略：管理员本人对类别的所有资源可执行也可授权。
    /// </summary>
    public class AdminOtherResourcePolicy : ResourceCategoryPolicy
    {
        private readonly int _adminKey;

        public AdminOtherResourcePolicy(int adminKey, ResourceCategory owner)
        {
            _adminKey = adminKey;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            if (actorKey == _adminKey)
            {
                return ControlData.FullAccess;
            }
            // Null means no decision, so ResourceCategory.GetControlData moves on to the next
            // policy and then to the control strings.
            return null;
        }

        /// <summary>
        /// Date-bound queries ignore their dates and answer as the undated one does.
        /// </summary>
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
