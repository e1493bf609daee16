/*
 * Per-category permission check that takes an actor key, a resource key and an operation id, with
 * overloads for no date, a single date and a date range.
 */
using System;
using com.miletra.authority.control;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源类别的权限策略：先于控制串判断，返回 null 表示不由本策略决定。
    /// </summary>
    public interface ResourceCategoryPolicy
    {
        ControlData GetControlData(int actorKey, object resourceKey, int operationId);

        ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date);

        ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate);
    }
}
