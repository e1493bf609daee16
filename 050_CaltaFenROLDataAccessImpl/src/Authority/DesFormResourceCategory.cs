/*
 * An authority resource category for design-time tasks and forms, registered under the code
 * sys_des_forms with integer keys. Task keys are shifted by TaskKeyOffset. getResource and
 * getResourceGroup therefore subtract the offset before querying the design-time view controller,
 * and isResGroupKey sorts keys by range. getRootItems lists each design-time task the operator may
 * ACT on as a group item; child items, link groups, parent groups and including keys are all
 * reported empty. Control strings go through their own ControlStringDAOImpl, with the control
 * string cache turned off.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.Definitions;
using ControlStringDAO = com.miletra.authority.control.ControlStringDAO;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 设计期平台表单资源类型。
    /// 设计期任务作为唯一的资源分组，任务下的设计期表单作为资源项。
    /// 
    /// 使用的资源类型代码为：sys_des_forms，设计期任务id在资源模型库中的偏移为1879048192
    /// </summary>
    public class DesFormResourceCategory : ResourceCategory
    {
        public const string DesFormCategoryCode = "sys_des_forms";
        public const int TaskKeyOffset = 1879048192;

        /// <summary>
        /// Built once per instance from a new definitions manager and shared by every lookup method
        /// of the instance.
        /// </summary>
        private readonly IDesignTimeViewController _designTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();

        public DesFormResourceCategory()
            : base(DesFormCategoryCode, ResourceKeyType.Integer)
        {
            title = "任务、表单(设计期)";
            businessGroup = null;
            ListOrder = "201";
            operationSet = new DesFormOperations();
            enableChildrenOperations = false;
            EnableLinksCache = false;
            EnableConditionGroup = false;
            setEnableControlStringCache(false);
        }

        #region 重载ResourceCategory中的方法

        /// <summary>
        /// 设置设计期自己的ControlStringDAO
        /// </summary>
        /// <returns></returns>
        public override ControlStringDAO createControlStringDAO()
        {
            // Uses the same category code and key type as the base constructor.
            return new ControlStringDAOImpl(DesFormCategoryCode, ResourceKeyType.Integer);
        }

        /// <summary>
        /// 判断资源项类型，主键小于0或大于任务偏移量的即为任务项类型，即为资源分组类型
        /// </summary>
        /// <param name="resItemKey"></param>
        /// <returns></returns>
        public override bool isResGroupKey(object resItemKey)
        {
            // The key must be a boxed int for the unboxing to work. For example, -1 and 1879048193
            // count as groups, while 0, 5 and TaskKeyOffset itself do not.
            int resourceKey = (int)resItemKey;
            return resourceKey<0 || resourceKey>TaskKeyOffset;
        }

        /// <summary>
        /// 得到资源对象，根据资源主键减去任务偏移量查询设计期任务
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        public override IResource getResource(int operatorKey, object resourceKey)
        {
            int intResourceKey = (int) resourceKey;
            // For example, key 1879048197 queries task 5.
            return _designTimeViewController.QueryTaskDefine(intResourceKey-TaskKeyOffset);
        }

        /// <summary>
        /// 得到任务资源分组项，此方法仅当任务项的资源被授权时调用
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="resGroupKey"></param>
        /// <returns></returns>
        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            int intResGroupKey = (int)resGroupKey;
            TaskDefine task = _designTimeViewController.QueryTaskDefine(intResGroupKey-TaskKeyOffset);
            // An unknown key yields no group.
            if (task == null)
            {
                return null;
            }
            return new ResourceGroupImpl { ResKey = task.ResKey, Title = task.Title };
        }

        /// <summary>
        /// 得到设计期任务项，设计期所有任务都是根项
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <returns></returns>
        public override IResItem[] getRootItems(int operatorKey)
        {
            List<TaskDefine> tasks = _designTimeViewController.GetAllTaskDefines();
            // Only tasks the operator can ACT on, as judged by the authority integration for this
            // same category, become root items.
            tasks = getCanActTasks(tasks, operatorKey);

            int rootTaskCount = tasks!=null?tasks.Count:0;
            IResItem[] result = new IResItem[rootTaskCount];
            for(int i=0;i<rootTaskCount;i++)
            {
                TaskDefine task = tasks[i];
                // Each task is wrapped as a ResourceGroupImpl keyed by the task's own ResKey, so
                // the root items are groups, not forms.
                result[i] = new ResourceGroupImpl { ResKey = task.ResKey, Title = task.Title };
            }
            return result;
        }

        private List<TaskDefine> getCanActTasks(List<TaskDefine> tasks, int operatorKey)
        {
            List<TaskDefine> result = new List<TaskDefine>();
            foreach (TaskDefine task in tasks)
            {
                // The judger is fetched again on each pass of the loop. The check always uses
                // BasicOperationSet.ACT.
                var judger = com.miletra.authority.Integration.Default.GetJudger(DesFormCategoryCode);
                if (judger.canAct(operatorKey, task.ResKey, BasicOperationSet.ACT))
                {
                    result.Add(task);
                }
            }
            return result;
        }

        /// <summary>
        /// 得到任务资源的孩子项，这里永远是没有孩子的
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="resItemKey"></param>
        /// <returns></returns>
        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            return new IResItem[0];
        }

        /// <summary>
        /// 设计期不返回资源项所在的分组
        /// </summary>
        ///  <param name="resourceKey"></param>
        ///  <param name="resourceGroupsKey"></param>
        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
        }

        /// <summary>
        /// 设计期没有存储资源的父分组，根据重载方法参数说明永远说明该方法永远不返回父资源分组。
        /// </summary>
        /// <param name="resourceGroupsKey"></param>
        /// <param name="parentGroupsKey"></param>
        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
        }

        /// <summary>
        /// 设计期不返回下级资源项的主键
        ///  </summary>
        ///  <param name="resItemKeys">
        ///  任务主键
        ///  </param>
        ///  <param name="resourcesKey"></param>
        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
        }
        #endregion
    }
}
