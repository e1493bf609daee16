/*
 * Exposes formula schemes as authority resources, grouped under the tasks they belong to. A
 * scheme's key is its scheme ID. A task appears as a group whose key is its task ID plus
 * TaskKeyOffset, so methods that accept either kind of key compare it with that offset. Scheme and
 * task data come from runtime controllers obtained in the constructor. A priority policy gives the
 * actor with key 1 full control, and FormulaShecmeResource carries a scheme's key and title.
 */
using System;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.Definitions;
using com.miletra.authority.control;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 公式方案资源类型
    /// </summary>
    public class FormulaSchemeResourceCategory : ResourceCategory
    {
        /// <summary>
        /// Keys strictly greater than this are task group keys. For example, task 5 has group key
        /// 1879048197, while a key exactly equal to the offset is treated as a scheme ID.
        /// </summary>
        public const int TaskKeyOffset = 1879048192;

        public static readonly String Code = "sys_formulascheme";

        private readonly IFormulaDefinitionsController controller;
        private readonly IRunTimeViewController taskcontroller;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyType"></param>
        /// <param name="cacheLevel"></param>
        public FormulaSchemeResourceCategory(string key, ResourceKeyType keyType, int cacheLevel)
            : base(key, keyType)
        {
            title = "公式方案";
            businessGroup = null;
            ListOrder = "1000";
            operationSet = new FormulaSchemeOperations();
            enableChildrenOperations = false;

            EnableLinksCache = false;
            EnableConditionGroup = false;
            // Actor key 1 is the administrator that AdminFormulaSchemePolicy grants full control.
            addPriorityPolicy(new AdminFormulaSchemePolicy(1, this));
            setEnableControlStringCache(cacheLevel >= 4);
            controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            taskcontroller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        }

        public override IResource getResource(Int32 operatorKey, Object resourceKey)
        {
            // resourceKey must be a boxed int; an unknown scheme yields null.
            FormulaSchemeDefine tm = controller.QueryFormulaSchemeDefine((int)resourceKey);

            if (tm != null)
            {
                return new FormulaShecmeResource(resourceKey, tm.Title);
            }

            return null;
        }

        public override void getIncludingResourceKeys(System.Collections.IList resItemKeys, System.Collections.IList resourcesKey)
        {
            // The output list is cleared first. Group keys are then expanded to all scheme IDs of
            // their task, and any other key is copied unchanged, in input order.
            resourcesKey.Clear();
            for (int i = 0; i < resItemKeys.Count; i++)
            {
                // Convert.ToInt32 accepts any convertible key here, unlike the direct casts in
                // getResource and getChildItems.
                int key = Convert.ToInt32(resItemKeys[i]);
                if (key > TaskKeyOffset)
                {
                    foreach (FormulaSchemeDefine scheme in controller.GetAllFormulaSchemeDefines(key - TaskKeyOffset))
                    {
                        resourcesKey.Add(scheme.ID);
                    }
                }
                else
                {
                    resourcesKey.Add(resItemKeys[i]);
                }
            }
        }

        public override IResItem[] getRootItems(Int32 operatorKey)
        {
            IList<TaskDefine> tasks = taskcontroller.GetAllTaskDefines();
            // A null task list gives an empty array rather than an exception.
            int size = tasks != null ? tasks.Count : 0;
            IResItem[] resItems = new IResItem[size];
            for(int i=0;i<size;i++)
            {
                TaskDefine tm = tasks[i];
                // getChildItems lists children for these items only if the task's ResKey is above
                // TaskKeyOffset.
                resItems[i] = new ResourceGroupImpl()
                {
                    ResKey = tm.ResKey,
                    Title = tm.Title
                };
            }
            return resItems;
        }
        public override IResItem[] getChildItems(Int32 operatorKey, Object resItemKey)
        {
            int key = (int)resItemKey;
            if (key > TaskKeyOffset)
            {
                int taskKey = key - TaskKeyOffset;
                List<FormulaSchemeDefine> tasks = controller.GetAllFormulaSchemeDefines(taskKey).ToList();
                List<FormulaShecmeResource> resItems = new List<FormulaShecmeResource>();
                for (int i = 0; i < tasks.Count; i++)
                {
                    resItems.Add(new FormulaShecmeResource(tasks[i].ID, tasks[i].Title));
                }
                return resItems.ToArray();
            }
            // Scheme keys are leaves and have no children.
            return EmptyResItems;
        }

        public override ControlStringDAO createControlStringDAO()
        {
            // Control strings are stored under the category code sys_formulascheme with this
            // category's key type.
            ControlStringDAOImpl dao = new ControlStringDAOImpl(Code, KeyType);
            return dao;
        }

        public override void getResourceLinkGroupsKey(Object resourceKey, System.Collections.IList resourceGroupsKey)
        {
            int key = Convert.ToInt32(resourceKey);
            // A task group key is not linked to any further group.
            if (key > TaskKeyOffset)
                return;

            FormulaSchemeDefine task = controller.QueryFormulaSchemeDefine(key);
            if (task != null)
            {
                // For example, a scheme whose TaskID is 5 is linked to group 1879048197.
                resourceGroupsKey.Add(task.TaskID + TaskKeyOffset);
            }
        }

        /// <summary>
        /// Nothing is added, so task groups have no parent groups.
        /// </summary>
        public override void getGroupsParentKey(System.Collections.IList resourceGroupsKey, System.Collections.IList parentGroupsKey)
        { 
            //什么都不做
        }

        public override bool isResGroupKey(Object resItemKey)
        {
            int id = (int)resItemKey;
            return id > TaskKeyOffset;
        }
        public override IResourceGroup getResourceGroup(Int32 operatorKey, Object resGroupKey)
        {
            int groupKey = (int)resGroupKey;
            if (groupKey > TaskKeyOffset)
            {
                TaskDefine task = taskcontroller.QueryTaskDefine(groupKey - TaskKeyOffset);
                return new ResourceGroupImpl()
                {
                    ResKey = task.ResKey,
                    Title = task.Title
                };
            }

            // Only group keys resolve to a group; a scheme key yields null.
            return null;
        }
    }

    /// <summary>
    /// 管理员控制权限检查器
    /// </summary>
    /// <description>
    ///  检查指定操作人能否控制资源的权限检查器，已经处理了管理员控制。
    /// </description>
    public class AdminFormulaSchemePolicy : ResourceCategoryPolicy
    {

        private readonly Int32 _adminId;
        private readonly ResourceCategory _owner;

        public AdminFormulaSchemePolicy(int adminId, ResourceCategory owner)
        {
            _adminId = adminId;
            _owner = owner;
        }

        //拥有完全控制权限
        private static ControlData FullAccess = new ControlData(ControlDataPacking.getPackedData(false, false, false, false));

        /// <summary>
        /// 取得数据控制的数据
        /// </summary>
        /// <param name="actorKey">操作人主键</param>
        /// <param name="resourceKey">资源实例的主键</param>
        /// <param name="operationId">操作编号</param>
        /// <returns>管理员返回完全控制数据，否则返回空</returns>
        public ControlData GetControlData(Int32 actorKey, Object resourceKey, int operationId)
        {
            // Only the configured admin actor gets control data; every other actor gets null,
            // whatever the resource or operation.
            if (_adminId != actorKey)
            {
                return null;
            }

            return FullAccess;
        }

        /// <summary>
        /// 取得数据控制的数据
        /// </summary>
        /// <param name="actorKey">操作人主键</param>
        /// <param name="resourceKey">资源实例的主键</param>
        /// <param name="operationId">操作编号</param> 
        /// <param name="date">指定的日期版本</param>
        /// <exception cref="AuthorityException">资源不支持日期版本时抛出该异常</exception>
        public ControlData GetControlData(Int32 actorKey, Object resourceKey, int operationId, DateTime date)
        {
            // Date-versioned checks are not supported for this category, so both dated overloads
            // always throw.
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

        /// <summary>
        /// 取得数据控制的数据
        /// </summary>
        /// <param name="actorKey">操作人主键</param>
        /// <param name="resourceKey">资源实例的主键</param>
        /// <param name="operationId">操作编号</param> 
        /// <param name="fromDate">指定开始日期版本</param>
        /// <param name="toDate">指定结束日期版本</param>
        /// <exception cref="AuthorityException">资源不支持日期版本时抛出该异常</exception>
        public ControlData GetControlData(Int32 actorKey, Object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
        }

    }

    /// <summary>
    /// Plain holder for a scheme key and title, used both as a resource and as a tree item; the
    /// parameterless constructor leaves both values null.
    /// </summary>
    public class FormulaShecmeResource:IResource,IResItem
    {
        public Object mResKey;
        public String mTilte;
        
        public Object ResKey
        {
            get { return mResKey; }
        }

        public String Title
        {
            get { return mTilte; }
        }

        public FormulaShecmeResource()
        {
        }

        public FormulaShecmeResource(object key, string title)
        {
            mResKey = key;
            mTilte = title;
        }
    }
}
