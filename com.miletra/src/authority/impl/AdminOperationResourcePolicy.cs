using System;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace com.miletra.authority.impl
{
    /// <summary>
    /// 内置超级管理员（adminoperation，系统内部操作所用）的优先策略：其本人对类别的所有资源可执行也可授权。
    /// </summary>
    public class AdminOperationResourcePolicy : ResourceCategoryPolicy
    {
        private readonly int _adminKey;

        public AdminOperationResourcePolicy(int adminKey, ResourceCategory owner)
        {
            _adminKey = adminKey;
        }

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
            return GetControlData(actorKey, resourceKey, operationId);
        }

        public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            return GetControlData(actorKey, resourceKey, operationId);
        }
    }
}
