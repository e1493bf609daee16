/*
 * Task-selection entry model that narrows the task list using module settings. A configured
 * default task group replaces the group filter. In the client data-check and data-calculation
 * domains, a configured default task id reduces the list to that single task.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.FmlRun.Check.Model
{
    /// <summary>
    /// 入口模块—任务选择模块
    /// </summary>
    public class TaskSelectModel : UI.EntityTree.TaskSelectModel
    {
        public TaskSelectModel(string name, ScopeCode scope) : base(name, scope)
        {
        }

        protected override string[] GetFilterGroupNames()
        {
            var groups = string.Empty;
            if (ModuleInitPara.InitParam.TryGetDefaultTaskGroup(this, out groups))
            {
                // Example: a setting of "A;B" yields the group names A and B.
                return groups.Split(new char[] { ';' });
            }
            return base.GetFilterGroupNames();
        }

        protected override IList<TaskDefine> FilterTasks(IList<TaskDefine> taskDefines)
        {
            var resultTaskDefine = base.FilterTasks(taskDefines);
            var isTaskList = new List<TaskDefine>(1);
            //客户端：数据检查/数据计算 只显示配置的任务
            if (Domain.Id == "Client_DataCheck" || Domain.Id == "Client_DataCal")
            {
                //根据配置任务ID显示单张任务
                int id;
                // Returns a one-element list holding the first match. If no id is set or no task
                // matches, the base-filtered list is returned unchanged.
                if (ModuleInitPara.InitParam.TryGetDefaultTaskId(this, out id))
                {
                    foreach (var def in resultTaskDefine)
                    {
                        if (def.ID == id)
                        {
                            isTaskList.Add(def);
                            return isTaskList;
                        }
                    }
                }
            }
            return resultTaskDefine;
        }
    }
}
