/*
 * Adds date-aware forms of the three matching queries, each with a single-date overload and a
 * from–to overload. The base interface keeps the undated forms. As there, results are added to
 * lists the caller supplies.
 */
using System;
using System.Collections;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 按日期版本区分的条件组匹配关系缓存：资源与条件组的关系在某一日或某一期间内成立。
    /// </summary>
    public interface IVersionResourceLinksCacheConditonal : IResourceLinksCacheConditonal
    {
        bool isMatching(object resourceKey, object conditionGroupKey, DateTime date);

        bool isMatching(object resourceKey, object conditionGroupKey, DateTime fromDate, DateTime toDate);

        void getMatchingResources(object conditionGroupKey, IList resourcesKey, DateTime date);

        void getMatchingResources(object conditionGroupKey, IList resourcesKey, DateTime fromDate, DateTime toDate);

        void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey, DateTime date);

        void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey, DateTime fromDate, DateTime toDate);
    }
}
