using System.Collections;
using System.Collections.Generic;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源与条件资源组的匹配关系的缓存。资源或关联变化时（作为 ResourceChangeListener）更新。
    /// </summary>
    public interface IResourceLinksCacheConditonal : ResourceChangeListener
    {
        /// <summary>资源是否属于条件组</summary>
        bool isMatching(object resourceKey, object conditionGroupKey);

        /// <summary>把条件组下的资源键加入 resourcesKey</summary>
        void getMatchingResources(object conditionGroupKey, IList resourcesKey);

        /// <summary>把资源所属的条件组键加入 conditionGroupsKey</summary>
        void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey);

        /// <summary>设置条件组下的资源</summary>
        void setMatchingResources(object conditionGroupKey, HashSet<object> resourcesKey);
    }
}
