/*
 * Priority policy for entity group resources that grants full access to a single administrator
 * actor key and throws for every date-versioned query.
 */
using System;

using com.miletra.authority.resources;
using com.miletra.authority.control;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.EntityGroup.Resource
{
    public class AdminEntityGroupResourcePolicy : ResourceCategoryPolicy
    {
        private readonly int _adminKey;
        private readonly ResourceCategory _owner;
        public AdminEntityGroupResourcePolicy(int adminKey, ResourceCategory owner)
        {
            _adminKey = adminKey;
            _owner = owner;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            // Only the actor key is compared; the resource key and operation are ignored, and any
            // other actor gets null.
            if (actorKey == _adminKey)
            {
                return ControlData.FullAccess;
            }
            return null;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            // Both date overloads throw AuthorityException naming the owner category's title, so
            // date-versioned checks are not supported for this resource.
            throw new com.miletra.authority.AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new com.miletra.authority.AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }
    }
}
