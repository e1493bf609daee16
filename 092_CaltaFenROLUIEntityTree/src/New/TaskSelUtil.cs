/*
 * Helpers over a task definition list: they list distinct group names, filter tasks by group, and
 * pick a default task. The default comes first from an explicit ID string, then from the task
 * saved in the user's profile through TaskProfile, and otherwise from the first task in the list.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    class TaskSelUtil
    {
        /// <summary>
        /// 得到所有的任务分组
        /// </summary>
        /// <param name="taskDefines"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetAllTaskGroups(IList<TaskDefine> taskDefines)
        {
            // Distinct keeps first-seen order, and a null group name appears as an entry of its
            // own.
            return taskDefines.Select(n => n.GroupName).Distinct();
        }

        /// <summary>
        /// 得到属于某分组的所有任务
        /// </summary>
        /// <param name="taskDefines"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static IEnumerable<TaskDefine> GetAllTaskByGroupName(IList<TaskDefine> taskDefines, string groupName)
        {
            if (groupName == null)
                groupName = "";
            // Null group names compare as "", so asking for null or "" returns the same ungrouped
            // tasks.
            return taskDefines.Where(n => (n.GroupName ?? "").Equals(groupName));
        }

        /// <summary>
        /// 得到默认的任务。
        /// 得到默认的顺序如下：
        /// 1. 由外部参数制定的默认任务。
        /// 2. 上次使用过的时间段。
        /// 3. 任务定义清单中的第一个。
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskDefines"></param>
        /// <param name="defTaskIdStr"></param>
        /// <returns></returns>
        public static TaskDefine GetDefaultTaskDefine(int userID, IList<TaskDefine> taskDefines, string defTaskIdStr)
        {
            #region 首先是通过外部传入的task参数的

            if (!string.IsNullOrEmpty(defTaskIdStr))
            {
                foreach (TaskDefine curTaskDefine in taskDefines)
                {
                    // The match is textual against ID.ToString(), so "7" finds task 7 but "07"
                    // does not.
                    if (curTaskDefine.ID.ToString().Equals(defTaskIdStr))
                    {
                        return curTaskDefine;
                    }
                }
            }
            #endregion

            #region 其次是通过用户profile的记录查找
            int intId = TaskProfile.GetTaskFromProfile(userID);
            // GetTaskFromProfile returns -1 when there is no entry, which skips this step. A saved
            // ID no longer in the list also falls through.
            if (intId >= 0)
            {
                foreach (TaskDefine curTaskDefine in taskDefines)
                {
                    if (intId == curTaskDefine.ID)
                    {
                        return curTaskDefine;
                    }
                }
            }

            #endregion

            #region 最后采用第一个任务

            // The list must hold at least one task, since index 0 is read; InitItems checks for
            // this before calling.
            return taskDefines[0];

            #endregion
        }
    }
}
