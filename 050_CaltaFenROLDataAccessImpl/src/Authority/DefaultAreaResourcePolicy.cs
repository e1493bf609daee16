/*
 * Grants full access on one fixed resource key for operation ids 0 and 1, whatever actorKey is
 * given. The single-resource check and the listing apply the same rule. Every date-versioned
 * overload throws an AuthorityException that names the owner category's title.
 */
using System;
using System.Collections.Generic;

using com.miletra.authority.resources;
using com.miletra.authority.control;
using com.miletra.authority;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 缺省报表区域资源
    /// 默认总是具有读取、执行权限
    /// </summary>
    public class DefaultAreaResourcePolicy : ResourceCategoryPolicy
    {
        private const string DefaultAreaResCode = "DefaultAreaResCode";

        /// <summary>
        /// Used only to name the category in the date-version errors.
        /// </summary>
        private readonly ResourceCategory _owner;

        public DefaultAreaResourcePolicy(ResourceCategory owner)
        {
            this._owner = owner;
        }

        #region ResourceCategoryPolicy 成员
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            // A non-string key throws on this cast; any other string, or an operation outside 0
            // and 1, returns null, e.g. operation 2 on the default key.
            string rk = (string)resourceKey;
            if (rk == DefaultAreaResCode)
            {
                if (operationId == 0 || operationId == 1)
                {
                    return ControlData.FullAccess;
                }
            }
            return null;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
        {
            if (operationID == 0 || operationID == 1)
            {
                // The same key is allowed for operations 0 and 1, and nothing is added to the
                // forbidden set.
                allowResourcesKey.Add(DefaultAreaResCode);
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
    }
}
