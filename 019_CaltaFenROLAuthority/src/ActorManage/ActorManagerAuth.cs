/*
 * Finds which users linked to an entity may upload data for it under a given task.
 * FindUsersCanUploadEntity passes no form list to FindUsersCanUploadForms. That method loads the
 * task and resolves the entity permission category from the "DW" table's default view and the area
 * code. For date-versioned tables it also takes the period's date range. Each linked user must
 * first have access to the task. If form ids are given, the user then needs access to at least one
 * of those forms; otherwise the user needs upload permission on the entity itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UserService;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// Has only static methods and no state. The two constants are operation codes passed to the
    /// permission judgers' canAct.
    /// </summary>
    public class ActorManagerAuth
    {
        /// <summary>
        /// 资源操作：访问
        /// </summary>
        private const int AccessOperation = 2;

        /// <summary>
        /// 资源操作：数据上报
        /// </summary>
        private const int DataUploadOperation = 4;

        /// <summary>
        /// 查询当前用户授权可上报实体的下级用户集合
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="entityKey">实体key</param>
        /// <param name="areaCode">当前实体所属地区code</param>
        /// <returns>可上报下级列表，返回的用户集合的每个元素的Key属性值保存了用户ID</returns>
        public static IList FindUsersCanUploadEntity(int taskId, string period, string entityKey, string areaCode)
        {
            // A null form list sends every user who passes the task check to the entity upload
            // permission branch.
            return FindUsersCanUploadForms(taskId, period, entityKey, null, areaCode);
        }

        /// <summary>
        /// 查询当前用户授权可上报实体与表单的下级用户集合
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="entityKey">实体key</param>
        /// <param name="formIds">表单集合</param>
        /// <param name="areaCode">当前实体所属地区code</param>
        /// <returns>可上报下级列表，返回的用户集合的每个元素的Key属性值保存了用户ID</returns>
        public static IList FindUsersCanUploadForms(int taskId, string period, string entityKey, List<int> formIds, string areaCode)
        {
            //获取任务
            IRunTimeViewController service = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine task = service.QueryTaskDefine(taskId);
            // An unknown task id throws before any permission lookup is made.
            if (task == null)
            {
                throw new ArgumentException(string.Format("任务ID {0} 不存在", taskId));
            }
            //是否支持按日期授权
            TableDefine dwTableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode("DW");
            EntityViewDefine viewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(dwTableDefine.ID);
            // The entity permission category depends on both the default view of the "DW" table
            // and the area code. The same entity key can therefore be judged in different
            // categories for different areas.
            string entityResKey = DataAuthority.GetEntityResKey(viewDefine, areaCode);
            com.miletra.authority.resources.ResourceCategory entityCategory = ((com.miletra.authority.resources.ResourceRegistry)com.miletra.authority.Integration.Default)
                    .getResourceCategory(entityResKey);

            // The range starts as the table's full min/max and is narrowed to the period's start
            // and end only for date-versioned tables. It is only passed to canAct in the
            // date-aware branch.
            bool tableisFurtherSurportDateVersion = DataAuthority.TableIsFurtherSurportDateVersion(dwTableDefine);
            DateTime minDateVersion = TableDefine.DateVersionMinValue;
            DateTime maxDateVersion = TableDefine.DateVersionMaxValue;
            if (tableisFurtherSurportDateVersion)
            {
                TaskPeriodDurDefine durDefine = service.GetTaskPeriodDurDefine(taskId, period);
                minDateVersion = durDefine.StartDate;
                maxDateVersion = durDefine.EndDate;
            }

            // Task access and form access are both judged in this one "sys_forms" category, using
            // the task's and the form's resource keys.
            string formResKey = "sys_forms";
            com.miletra.authority.resources.ResourceCategory FormCategory = ((com.miletra.authority.resources.ResourceRegistry)com.miletra.authority.Integration.Default)
                    .getResourceCategory(formResKey);

            List<IUser> userCanUpload = new List<IUser>();
            List<IUser> users = new List<IUser>();
            com.miletra.authority.Integration.Default.UserEntityLinkManager.getEntityLinkedUsers(entityKey, (IList)users);
            // The list is filled as a non-generic IList, so any element that is not an IUser makes
            // this loop throw InvalidCastException.
            foreach (IUser user in users)
            {
                int userKey = user.Key;
                //判断该用户是否有任务的访问权限
                bool haveFurtherPrivilege = FormCategory.ResourceJudger.canAct(userKey, task.ResKey, AccessOperation);
                // Task access acts as a gate: a user without it is never added, whatever form or
                // entity rights the user has.
                if (haveFurtherPrivilege)
                {
                    //判断是否有表单级权限
                    if (formIds != null && formIds.Count > 0)
                    {
                        bool canActForm = false;
                        // Access to any one form is enough. Because of the short-circuit, once one
                        // form matches, canAct is skipped for the rest. Every form id is still
                        // looked up, so a missing form throws even after a match. Example: forms
                        // 10 and 11 with access only to 10 gives true.
                        foreach (int formId in formIds)
                        {
                            FormDefine formDefine = service.QueryFormById(formId);
                            if (formDefine == null)
                            {
                                throw new ArgumentException(string.Format("表单ID {0} 不存在", (formId)));

                            }
                            else
                            {
                                canActForm = canActForm || FormCategory.ResourceJudger.canAct(userKey, formDefine.ResKey, AccessOperation);
                            }
                        }
                        // When forms are given, the result rests on form access alone, and entity
                        // upload permission is not consulted.
                        haveFurtherPrivilege = canActForm;
                    }
                    else //首先判断有无上报权限
                    {
                        if (tableisFurtherSurportDateVersion)
                        {
                            haveFurtherPrivilege = entityCategory.ResourceJudger.canAct(userKey, entityKey, DataUploadOperation, minDateVersion, maxDateVersion);
                        }
                        else
                        {
                            haveFurtherPrivilege = entityCategory.ResourceJudger.canAct(userKey, entityKey, DataUploadOperation);
                        }
                    }
                    if (haveFurtherPrivilege)
                        userCanUpload.Add(user);
                }
            }
            // Returns an empty list when no linked user qualifies.
            return userCanUpload;
        }

    }
}
