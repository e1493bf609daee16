/*
 * Implements a resource category policy in which exactly one actor, identified by the key given at
 * construction, gets full access; GetControlData returns null for every other actor. The
 * date-versioned overloads of GetControlData and GetCanActResources throw AuthorityException with
 * the owning category's title. The undated GetCanActResources adds nothing to either set.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL;
using com.miletra.authority.control;
using com.miletra.authority;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.MultiStageDeploy.Resource
{
    public class AdminServerResourcePolicy : ResourceCategoryPolicy
    {
        private readonly int _adminKey;
        private readonly ResourceCategory _owner;

        public AdminServerResourcePolicy(int adminKey, ResourceCategory owner)
        {
            _adminKey = adminKey;
            _owner = owner;
        }

        /// <summary>
        /// resourceKey and operationId are not read; only the actor key decides the result. For
        /// example, actorKey equal to _adminKey yields ControlData.FullAccess.
        /// </summary>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            if (actorKey == _adminKey)
            {
                return ControlData.FullAccess;
            }
            return null;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            // _owner must be non-null, because its Title is built into the exception message.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// Leaves both sets exactly as the caller passed them.
        /// </summary>
        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
        {
        }

        public void GetCanActResources(int actorKey, int operationID, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }
    }
}
