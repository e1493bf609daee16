/*
 * Static helpers that query forms and form groups through the runtime view controller. Each call
 * creates a fresh controller with read-only authority, so results hold only what the given context
 * may read. Callers pass a task or group ID plus the context and get a list or a single group
 * back. Nothing is cached between calls.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;


namespace CaltaFen.ROL.UI.DataInput.SubmitByForm
{
    /// <summary>
    /// 新平台中获取数据的方法（批量上报中使用）
    /// </summary>
   public class UpLoadAllForm
    {
        /// <summary>
        /// 获取任务下的所有表定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext)
        {
            // Builds the controller inline with the same steps that GetRunTimeViewCtrWithAuthority
            // performs.
            AuthorityOptions options = AuthorityOptions.ReadOnly;
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            runTimeView.Authority = options;
            // The controller's list is returned without a null check, unlike
            // GetAllRootFormGroupByTask.
            return runTimeView.GetAllFormByTask(taskId);
        }

        /// <summary>
        /// 根据分组id获取该分组下的表定义
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllFormDefinesInGroup(int formGroupId, IContext rolContext)
        {
            AuthorityOptions options = AuthorityOptions.ReadOnly;
            IRunTimeViewCtlWithAuthority runTimeView = GetRunTimeViewCtrWithAuthority(rolContext, options);
            // The second argument is passed as true, and the controller's list is returned
            // unchanged.
            IList<FormDefine> formDefines = runTimeView.GetAllFormsInGroup(formGroupId, true);
            return formDefines;
        }

        /// <summary>
        /// 根据上下文和option，获取 IRunTimeViewCtlWithAuthority.
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private static IRunTimeViewCtlWithAuthority GetRunTimeViewCtrWithAuthority(IContext rolContext, AuthorityOptions options)
        {
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            // Authority is set before the controller is handed out, so every query the caller
            // makes on it runs under that option.
            runTimeView.Authority = options;
            return runTimeView;
        }

        /// <summary>
        /// 根据表分组id获取子表分组集合
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IList<FormGroup> GetChildFormGroupInGroup(int formGroupId, IContext rolContext)
        {
            AuthorityOptions options = AuthorityOptions.ReadOnly;
            IRunTimeViewCtlWithAuthority runTimeView = GetRunTimeViewCtrWithAuthority(rolContext, options);
            // Returns one level of children; FormSelectModel calls the same controller method
            // recursively to reach deeper levels.
            IList<FormGroup> childFormGroup = runTimeView.GetChildFormGroups(formGroupId);
            return childFormGroup;
        }

        /// <summary>
        /// 根据taskId获取任务的表分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static FormGroup GetFormTaskGroup(int taskId, IContext rolContext)
        {
            AuthorityOptions options = AuthorityOptions.ReadOnly;
            IRunTimeViewCtlWithAuthority runTimeView = GetRunTimeViewCtrWithAuthority(rolContext, options);
            // Returns the single group tied to the task; FormSelectModel stops building its group
            // list when this comes back null.
            return runTimeView.GetFormGroupByTask(taskId);
        }

        /// <summary>
        /// 根据taskId获取该任务下的所有根菜单分组集合
        /// 根节点分组集合
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IList<FormGroup> GetAllRootFormGroupByTask(int taskId, IContext rolContext)
        {
            AuthorityOptions options = AuthorityOptions.ReadOnly;
            IRunTimeViewCtlWithAuthority runTimeView = GetRunTimeViewCtrWithAuthority(rolContext, options);
            IList<FormGroup> result = runTimeView.GetAllRootFormGroupsByTask(taskId);
            // A null or empty result becomes a new empty list, so callers can iterate without a
            // null check.
            if(result == null || result.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            return result;
        }
    }
}
