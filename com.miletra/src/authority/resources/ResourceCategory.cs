using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.control;

namespace com.miletra.authority.resources
{
    /// <summary>
    /// 一类可授权的资源：子类给出资源树（根项、下级项、资源组及其上级）与控制串的存取。
    /// 判断权限时先问优先策略（按加入顺序，第一个不为 null 的结果为准），
    /// 再取参与者对资源本身的控制串，没有设置时沿资源所属的组、组的上级组逐层向上找。
    /// </summary>
    public abstract class ResourceCategory
    {
        public static readonly IResItem[] EmptyResItems = new IResItem[0];

        protected string title;
        protected string businessGroup;
        protected OperationSet operationSet;
        protected bool enableChildrenOperations;

        private readonly string _code;
        private readonly List<ResourceCategoryPolicy> _priorityPolicies = new List<ResourceCategoryPolicy>();
        private readonly Dictionary<string, string> _controlStringCache = new Dictionary<string, string>();
        private bool _enableControlStringCache;
        private ControlStringDAO _dao;
        private readonly List<ResourceChangeListener> _listeners = new List<ResourceChangeListener>();

        protected ResourceCategory(string code, ResourceKeyType keyType)
        {
            _code = code;
            KeyType = keyType;
        }

        /// <summary>类别代码</summary>
        public string Code
        {
            get { return _code; }
        }

        public ResourceKeyType KeyType { get; private set; }

        public string Title
        {
            get { return title; }
        }

        /// <summary>所属的业务分组</summary>
        public string BusinessGroup
        {
            get { return businessGroup; }
        }

        /// <summary>排列顺序</summary>
        public string ListOrder { get; set; }

        public OperationSet OperationSet
        {
            get { return operationSet; }
        }

        /// <summary>资源组上的设置是否也作用于组内资源</summary>
        public bool EnableChildrenOperations
        {
            get { return enableChildrenOperations; }
        }

        /// <summary>缓存资源与组的关系</summary>
        public bool EnableLinksCache { get; set; }

        /// <summary>允许条件资源组</summary>
        public bool EnableConditionGroup { get; set; }

        /// <summary>加入优先策略</summary>
        /// <summary>登记监听本类别资源变化的程序</summary>
        public void addResourceChangeListener(ResourceChangeListener listener)
        {
            lock (_listeners)
            {
                if (!_listeners.Contains(listener))
                    _listeners.Add(listener);
            }
        }

        private ResourceChangeListener[] Listeners()
        {
            lock (_listeners)
            {
                return _listeners.ToArray();
            }
        }

        protected void notifyResourceCreated(IResItem resItem, bool isGroup)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceCreated(resItem, isGroup);
        }

        protected void notifyResourceModified(IResItem resItem, bool isGroup)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceModified(resItem, isGroup);
        }

        protected void notifyResourceDeleted(object resItemKey, bool isGroup)
        {
            foreach (ResourceChangeListener listener in Listeners())
                listener.resourceDeleted(resItemKey, isGroup);
        }

        public void addPriorityPolicy(ResourceCategoryPolicy policy)
        {
            _priorityPolicies.Add(policy);
        }

        /// <summary>是否缓存控制串；关闭时清空缓存</summary>
        public void setEnableControlStringCache(bool enable)
        {
            lock (_controlStringCache)
            {
                _enableControlStringCache = enable;
                if (!enable)
                    _controlStringCache.Clear();
            }
        }

        public abstract IResource getResource(int operatorKey, object resourceKey);

        public abstract IResourceGroup getResourceGroup(int operatorKey, object resGroupKey);

        public abstract IResItem[] getRootItems(int operatorKey);

        public abstract IResItem[] getChildItems(int operatorKey, object resItemKey);

        public abstract bool isResGroupKey(object resItemKey);

        /// <summary>把资源项（资源或组）所包含的资源主键加入 resourcesKey</summary>
        public abstract void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey);

        /// <summary>把资源所属的组的主键加入 resourceGroupsKey</summary>
        public abstract void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey);

        /// <summary>把各组的上级组主键加入 parentGroupsKey</summary>
        public abstract void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey);

        public abstract ControlStringDAO createControlStringDAO();

        /// <summary>
        /// 参与者对资源的某个操作的控制数据；没有任何设置时返回无设置的 ControlData。
        /// </summary>
        public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
        {
            foreach (ResourceCategoryPolicy policy in _priorityPolicies)
            {
                ControlData data = policy.GetControlData(actorKey, resourceKey, operationId);
                if (data != null)
                    return data;
            }

            ControlData own = FindControlData(actorKey, resourceKey, operationId);
            if (own != null)
                return own;

            HashSet<object> visited = new HashSet<object>();
            IList groups = new ArrayList();
            getResourceLinkGroupsKey(resourceKey, groups);
            while (groups.Count > 0)
            {
                IList next = new ArrayList();
                foreach (object group in groups)
                {
                    if (group == null || !visited.Add(group))
                        continue;
                    ControlData data = FindControlData(actorKey, group, operationId);
                    if (data != null)
                        return data;
                    next.Add(group);
                }
                IList parents = new ArrayList();
                if (next.Count > 0)
                    getGroupsParentKey(next, parents);
                groups = parents;
            }
            return new ControlData();
        }

        private ControlData FindControlData(int actorKey, object resItemKey, int operationId)
        {
            string controlString = GetControlString(actorKey, resItemKey);
            if (controlString == null || operationId < 0 || operationId >= controlString.Length)
                return null;
            if (ControlDataPacking.getBits(controlString[operationId]) == 0)
                return null;
            return new ControlData(controlString[operationId]);
        }

        private string GetControlString(int actorKey, object resItemKey)
        {
            if (_dao == null)
                _dao = createControlStringDAO();
            if (!_enableControlStringCache)
                return _dao.getControlString(actorKey, resItemKey);
            string key = actorKey + "\u0001" + Convert.ToString(resItemKey, System.Globalization.CultureInfo.InvariantCulture);
            lock (_controlStringCache)
            {
                string value;
                if (!_controlStringCache.TryGetValue(key, out value))
                {
                    value = _dao.getControlString(actorKey, resItemKey);
                    _controlStringCache[key] = value;
                }
                return value;
            }
        }

        public override string ToString()
        {
            return title ?? _code;
        }
    }
}
