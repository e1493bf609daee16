/*
 * Resource category policy that grants act access to one configured actor for operations 0 and 1
 * and returns nothing otherwise. The date overloads ignore their dates and delegate to the plain
 * overloads. The resource-listing methods add nothing, so this policy contributes no allowed or
 * forbidden resource keys.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 实体资源授权策略：指定的登录ID拥有读写权限
    /// </summary>
    public class SjcwkjEntityResourcePolicy:ResourceCategoryPolicy
    {
        private readonly int _sjcwkjId;
        private readonly ResourceCategory _owner;
        public SjcwkjEntityResourcePolicy(int sjcwkjId,ResourceCategory owner)
        {
            _sjcwkjId = sjcwkjId;
            _owner = owner;
        }
        /// <summary>
        /// 取得指定的登录ID对指定的资源的被授予的权限数据
        /// </summary>
        /// <param name="actorKey">登录ID</param>
        /// <param name="resourceKey">资源标识</param>
        /// <param name="operationId">操作标识</param>
        /// <returns>权限数据</returns>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            // Other actors and other operations get null here rather than an explicit refusal.
            if (actorKey == _sjcwkjId && (operationId == 0 || operationId == 1))
                return ControlData.ActAccess;
            return null;
        }
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate,
            DateTime toDate)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }

        /// <summary>
        /// Both sets are left untouched for every actor and operation.
        /// </summary>
        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey)
        {
            //这里不需要添加
            return;
        }

        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey, DateTime date)
        {
            GetCanActResources(actorKey, operationID, allowResourcesKey, forbidResourcesKey);
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
            HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
        }
    }
}
