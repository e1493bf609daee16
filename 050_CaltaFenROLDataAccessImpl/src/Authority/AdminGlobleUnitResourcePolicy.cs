/*
 * An authorization policy that answers only for the one actor whose id was given as the
 * administrator. For any other actor, GetControlData returns null and GetCanActResources adds
 * nothing. For the administrator, operations accepted by _CanAct get full access and list every
 * ACT resource of the owning category; other operations get admin access. The overloads that take
 * dates ignore them and call the undated forms.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 使用用户组做全体用户权限的资源权限策略
    /// </summary>
    public class AdminGlobleUnitResourcePolicy : ResourceCategoryPolicy
    {
        private readonly int _adminId;
        private readonly ResourceCategory _owner;

        public AdminGlobleUnitResourcePolicy(int adminId, ResourceCategory owner)
        {
            _adminId = adminId;
            _owner = owner;
        }

        /// <summary>
        /// 管理员可以调整的操作
        /// </summary>
        /// <param name="operationId"></param>
        /// <returns></returns>
        private bool _CanAct(int operationId)
        {
            // Operation ids 0, 2, 3 and 7 are granted in full; every other id returns false.
            switch (operationId)
            {
                case 0: //BasicOperationSet.ACT    
                case 2: //BasicOperationSet.LIST    
                case 3: //BasicOperationSet.READ    
                case 7: //BasicOperationSet.ACTMULT 
                    return true;
            }
            return false;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            //管理员身份下才执行此授权策略
            if (_adminId != actorKey) return null;

            // The actor is the administrator but the operation is not one of those accepted by
            // _CanAct, so the result is AdminAccess instead of FullAccess.
            if (!_CanAct(operationId))
                return ControlData.AdminAccess;

            return ControlData.FullAccess;
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
        {
            //管理员身份下才执行此授权策略
            if (_adminId != actorKey || !_CanAct(operationId)) return;

            // Fills the allow set with every resource key the owner category lists for ACT,
            // whatever operationId was asked for. The forbid set is never written.
            _owner.GetAllResources(BasicOperationSet.ACT, allowResourcesKey);
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
        {
            GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
        }

        public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
        {
            GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
        }
    }
}
