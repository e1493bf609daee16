/*
 * The authority resource category EntityView, whose groups are tables and whose items are entity
 * views. A table's group key is the bitwise complement of the table id, as in
 * TableResGroupWrapper. That is why table ids are read back with GetTableIdByResKey and why
 * getResourceLinkGroupsKey stores ~TableID. Which tables and views count comes from the master
 * entity ids of the runtime task definitions, held in the static Tasks cache. The constructor
 * registers two policies: a priority policy that returns null or nothing for undated queries, and
 * a standby policy whose answers depend on the IsFinalAccountBusiness app setting and on the
 * operator's ACT rights on tasks in sys_forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using com.miletra.authority;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.Definitions;
using ControlStringDAO = com.miletra.authority.control.ControlStringDAO;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 表实体(主表)资源类型。
    /// 由实体视图对应的表作为资源分组，表下的实体视图作为资源项。
    /// 
    /// 使用的资源类型代码为：EntityView。
    /// </summary>
    public class EntityViewResourceCategory : ResourceCategory
    {
        public static EntityViewDefine GetEntityViewDefine(int entityViewId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            var runtimeController = manager.GetEntityViewRuntimeController();
            EntityViewDefine result = runtimeController.QueryEntityView(entityViewId);
            return result;
        }

        /// <summary>
        /// 根据切多项资源中是否有此实体资源项，如果有返回true,否则返回false
        /// </summary>
        /// <param name="resItemKey"></param>
        /// <returns></returns>
        public static bool IsResourceKey(object resItemKey)
        {
            int actorKey;
            // A key whose string form is not an integer is never a resource key.
            if (int.TryParse(resItemKey.ToString(), out actorKey))
            {
                // Reads the task list from the runtime controller on every call instead of using
                // the Tasks cache. A match against any task's master entity ids returns true.
                var tasks = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllTaskDefines();
                foreach (var taskDefine in tasks)
                {
                    foreach (var entityId in taskDefine.MasterEntitiesID)
                    {
                        if (entityId == actorKey)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Static, so it is shared by every instance and by both nested policies. Once it is set,
        /// it is never refreshed.
        /// </summary>
        private static IList<TaskDefine> _tasks;

        private static IList<TaskDefine> Tasks
        {
            get
            {
                // Loading is tried again on each access for as long as the controller has returned
                // null.
                if (_tasks == null)
                {
                    _tasks = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllTaskDefines();
                }
                return _tasks;
            }
        }

        /// <summary>
        /// 用于资源定义应用端的TaskResourceCategory设定实体运行授权
        /// </summary>
        /// <param name="actorKey"></param>
        /// <param name="resourceKey"></param>
        /// <param name="operationId"></param>
        /// <returns></returns>
        public static bool TaskCanAct(int actorKey, object resourceKey, int operationId)
        {
            // Asks the judger of the sys_forms category. Entity rights therefore follow the
            // operator's rights on the task resource, not on this category.
            if (Integration.Default.getResourceCategory("sys_forms").ResourceJudger.canAct(actorKey, resourceKey, operationId))
                return true;
            return false;
        }

        public EntityViewResourceCategory(com.miletra.authority.resources.ResourceKeyType keyType) :
            base("EntityView", keyType)
        {
            title = "实体视图";
            businessGroup = null;
            ListOrder = "1101";
            operationSet = new EntityViewOperations();
            enableChildrenOperations = false;
            EnableLinksCache = false;
            EnableConditionGroup = false;
            // Each policy keeps this instance as its owner and uses its Title in the
            // AuthorityException messages.
            RegisterPolicies();
        }

        #region 重载ResourceCategory中的方法

        public override ControlStringDAO createControlStringDAO()
        {
            // Uses the Code and KeyType given to the base constructor, that is EntityView and the
            // key type chosen by the caller.
            return new ControlStringDAOImpl(Code, KeyType);
        }
        /// <summary>
        /// 判断资源项类型，判断是否存在此资源项
        /// int类型
        /// </summary>
        /// <param name="resItemKey"></param>
        /// <returns></returns>
        public override bool isResGroupKey(object resItemKey)
        {
            // For example, group key -6 gives table id 5, and the key is a group only if some
            // task's master entity resolves to a view on table 5. A key that does not parse gives
            // ~0, which is -1.
            int resourceKey = TableResGroupWrapper.GetTableIdByResKey(resItemKey);
            foreach (var taskDefine in Tasks)
            {
                foreach (var entityId in taskDefine.MasterEntitiesID)
                {
                    var viewDef = GetEntityViewDefine(entityId);
                    if (viewDef.TableID == resourceKey)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 得到资源对象，有权限时根据资源主键查询实体视图
        /// int类型
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        public override IResource getResource(int operatorKey, object resourceKey)
        {
            EntityViewDefine result = new EntityViewDefine();
            // When the operator lacks ACT, or the key is not an integer, an empty EntityViewDefine
            // is returned, not null.
            if (!ResourceJudger.canAct(operatorKey, resourceKey, BasicOperationSet.ACT))
                return result;

            int actorKey;
            if (int.TryParse(resourceKey.ToString(), out actorKey))
            {
                result = GetEntityViewDefine(actorKey);
            }
            return result;
        }

        /// <summary>
        /// 得到任务资源分组项，此方法仅当实体项的资源被授权时调用
        ///
        /// int类型
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="resGroupKey"></param>
        /// <returns></returns>
        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            // Builds the wrapper without checking that the table exists; the wrapper loads its
            // Title only when it is read.
            int tableId = TableResGroupWrapper.GetTableIdByResKey(resGroupKey);
            return new TableResGroupWrapper(tableId);
        }

        /// <summary>
        /// 得到实体视图引用的表，设计器均有原子权限
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <returns></returns>
        public override IResItem[] getRootItems(int operatorKey)
        {
            IList<TableResGroupWrapper> tables = new List<TableResGroupWrapper>();
            List<int> tableIds = new List<int>();
            foreach (var taskDefine in Tasks)
            {
                foreach (var entityId in taskDefine.MasterEntitiesID)
                {
                    EntityViewDefine viewDef = GetEntityViewDefine(entityId);
                    // tableIds removes duplicates, so a table used by several master entities or
                    // tasks appears once, in the order it was first seen.
                    if (!tableIds.Contains(viewDef.TableID))
                    {
                        tables.Add(new TableResGroupWrapper(viewDef.TableID));
                        tableIds.Add(viewDef.TableID);
                    }
                }
            }
            {
                // The array of the wrapper type is returned through the IResItem[] return type by
                // array covariance.
                TableResGroupWrapper[] result = new TableResGroupWrapper[tables.Count];
                {
                    int i = 0;
                    foreach (TableResGroupWrapper table in tables)
                    {
                        result[i++] = table;
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// 得到实体视图资源的孩子项
        /// 获取实体视图， 调用的sql中的目标表作为参数获取其下的所有的实体试图
        /// int类型
        ///
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="resItemKey"></param>
        /// <returns></returns>
        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            int tableId = TableResGroupWrapper.GetTableIdByResKey(resItemKey);
            // Children come from the design-time controller, unlike the runtime lookups used
            // elsewhere in this class, and they are not filtered by the operator's rights.
            var children = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().GetEntityViewByTable(tableId);
            if (children.Count == 0)
                return new IResItem[0];
            EntityViewDefine[] result = new EntityViewDefine[children.Count];
            int i = 0;
            foreach (EntityViewDefine define in children)
            {
                result[i++] = define;
            }
            return result;
        }

        /// <summary>
        /// 根据实体视图资源表主键，返回表主键
        /// int类型
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <param name="resourceGroupsKey"></param>
        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
            int actorKey;
            // A non-integer, zero or negative key leaves the list unchanged. This also means
            // complemented group keys, which are negative for table ids of zero or more, are not
            // treated as views.
            if (int.TryParse(resourceKey.ToString(), out actorKey) && actorKey > 0)
            {
                EntityViewDefine view = GetEntityViewDefine(actorKey);
                resourceGroupsKey.Clear();
                // Stores the table's group key, the complement of TableID, which matches
                // TableResGroupWrapper.ResKey. For example, a view on table 5 gives -6.
                resourceGroupsKey.Add(~view.TableID);
            }
        }

        /// <summary>
        /// 不使用资源组之间的父子关系
        /// </summary>
        /// <param name="resourceGroupsKey"></param>
        /// <param name="parentGroupsKey"></param>
        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
        }

        /// <summary>
        /// 根据给出的资源项的主键列表，返回包含下级资源项的
        /// 资源项的主键列表
        /// 返回视图值存在的列表
        /// int类型
        /// </summary>
        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
            // The output list is cleared first. Each input key is kept only if IsResourceKey finds
            // it among the master entity ids, and that check reads the task definitions again for
            // every key.
            resourcesKey.Clear();
            foreach (object resItemKey in resItemKeys)
            {
                if (IsResourceKey(resItemKey))
                    resourcesKey.Add(resItemKey);
            }
        }

        #endregion

        #region 注册策略

        /// <summary>
        /// 注册两个资源策略、控制数据策略与授权运算策略
        /// </summary>
        private void RegisterPolicies()
        {
            addPriorityPolicy(new PriorityEntityViewResourcePolicy(this));
            addStandbyPolicy(new StandbyEntityViewResourcePolicy(this));
        }

        /// <summary>
        /// 优先资源权限策略
        /// </summary>
        private class PriorityEntityViewResourcePolicy : ResourceCategoryPolicy
        {
            /// <summary>
            /// Used only for the Title shown in exception messages.
            /// </summary>
            private readonly ResourceCategory _owner;
            public PriorityEntityViewResourcePolicy(ResourceCategory owner)
            {
                _owner = owner;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                //实体视图的所有操作都不受此策略影响，所以这里永远返回null
                return null;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // Every dated overload in both nested policies throws, so this category handles
                // undated queries only.
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
            {
                //实体视图的所有操作都不受此策略影响，所以这里永远返回空结果集
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }
        }

        /// <summary>
        /// 备用资源权限策略
        /// </summary>
        private class StandbyEntityViewResourcePolicy : ResourceCategoryPolicy
        {
            private readonly ResourceCategory _owner;

            /// <summary>
            /// 获取配置文件中,是否做终审业务的标识
            /// </summary>
            private bool IsFinalAccountBusiness
            {
                get
                {
                    // Read from the configuration on each access. Only the exact, case-sensitive
                    // value "true" turns it on, so a missing key or "True" leaves it off.
                    return "true".Equals(ConfigurationManager.AppSettings["IsFinalAccountBusiness"]);
                }
            }

            public StandbyEntityViewResourcePolicy(ResourceCategory owner)
            {
                _owner = owner;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // With the setting off, every operation on every key gets ActAccess.
                if (!IsFinalAccountBusiness)
                {
                    return ControlData.ActAccess;
                }
                int resKeyId;
                // With the setting on, the result is null if the key does not parse or is not a
                // master entity of a task the actor can ACT on in sys_forms. The requested
                // operationId is never looked at.
                if (int.TryParse(resourceKey.ToString(), out resKeyId))
                {
                    foreach (TaskDefine task in Tasks)
                    {
                        //如果主表在任务中,并且在任务中对资源实体拥有权限
                        if (task.MasterEntitiesID != null)
                        {
                            foreach (int tableId in task.MasterEntitiesID)
                            {
                                if (tableId == resKeyId &&
                                    TaskCanAct(actorKey, task.ResKey, BasicOperationSet.ACT))
                                {
                                    return ControlData.ActAccess;
                                }
                            }
                        }
                    }
                }

                return null;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId,
                                              DateTime date)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId,
                                              DateTime fromDate, DateTime toDate)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public void GetCanActResources(int actorKey, int operationId,
                                           HashSet
                                               <object> allowResourcesKey,
                                           HashSet<object> forbidResourcesKey)
            {
                // With the setting off, every entity view id from the runtime controller is
                // allowed, for any operationId. The forbid set is not written in either branch.
                if (!IsFinalAccountBusiness)
                {
                    IEntityViewRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                    List<EntityViewDefine> entityViewDefines = controller.GetAllEntityView();
                    foreach (EntityViewDefine define in entityViewDefines)
                    {
                        allowResourcesKey.Add(define.ID);
                    }
                    return;
                }

                // With the setting on, only ACT queries give results; for other operations both
                // sets are left as they were.
                if (operationId == BasicOperationSet.ACT)
                {
                    foreach (TaskDefine task in Tasks)
                    {
                        if(TaskCanAct(actorKey, task.ResKey, BasicOperationSet.ACT))
                        {
                            // MasterEntitiesID is checked for null here, as in
                            // GetControlData.
                            int[] entityIds = task.MasterEntitiesID;
                            if (entityIds == null)
                                continue;
                            foreach (int entityId in entityIds)
                            {
                                // Adds master entity ids, the same values GetControlData compares
                                // resource keys against.
                                allowResourcesKey.Add(entityId);
                            }
                        }
                    }
                }
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
                                           HashSet<object> forbidResourcesKey, DateTime date)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey,
                                           HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }
        }

        #endregion

    }
}
