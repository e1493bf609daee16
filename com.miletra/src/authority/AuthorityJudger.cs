/*
 * Answers, for the one resource category given at construction, whether an actor may perform an
 * operation on a resource or grant it to others. Each answer comes from the category's ControlData
 * for that actor, resource and operation. getCanActResourceKeys collects all the category's
 * resources and filters them through canAct, so its cost grows with the number of resources.
 */
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace com.miletra.authority
{
    /// <summary>
    /// 对一个资源类别判断参与者能否对资源执行某一操作（操作号为操作在类别操作集中的序号）。
    /// </summary>
    public class AuthorityJudger
    {
        private readonly ResourceCategory _category;

        public AuthorityJudger(ResourceCategory category)
        {
            _category = category;
        }

        public ResourceCategory Category
        {
            get { return _category; }
        }

        /// <summary>参与者对资源的该操作是否允许执行（允许且未被拒绝）。</summary>
        public bool canAct(int actorKey, object resourceKey, int operationId)
        {
            // No control data means no permission: null yields false rather than an error.
            ControlData data = _category.GetControlData(actorKey, resourceKey, operationId);
            return data != null && data.isAllowAct();
        }

        /// <summary>参与者在 fromDate 至 toDate 期间对资源的该操作是否允许执行；控制数据不分时期，与不带时期的判断相同。</summary>
        public bool canAct(int actorKey, object resourceKey, int operationId, System.DateTime fromDate, System.DateTime toDate)
        {
            return canAct(actorKey, resourceKey, operationId);
        }

        /// <summary>本类别的资源中参与者能执行该操作的资源的键。</summary>
        public System.Collections.Generic.HashSet<object> getCanActResourceKeys(int actorKey, int operationId)
        {
            System.Collections.Generic.HashSet<object> all = new System.Collections.Generic.HashSet<object>();
            // Gathers every resource key of the category into one set; each key is then tested
            // with canAct, costing one ControlData lookup per key.
            _category.GetAllResources(0, all);
            System.Collections.Generic.HashSet<object> keys = new System.Collections.Generic.HashSet<object>();
            foreach (object resourceKey in all)
            {
                if (canAct(actorKey, resourceKey, operationId))
                    keys.Add(resourceKey);
            }
            return keys;
        }

        /// <summary>参与者对资源的该操作能否管理（授权给他人）：允许授权且未被拒绝。</summary>
        public bool canAdmin(int actorKey, object resourceKey, int operationId)
        {
            // Uses the same lookup as canAct but asks isAllowGrant instead; missing data again
            // yields false.
            ControlData data = _category.GetControlData(actorKey, resourceKey, operationId);
            return data != null && data.isAllowGrant();
        }
    }
}
