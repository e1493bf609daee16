/*
 * Builds the option tree for a task-group parameter. Enumeration yields a fixed 'not set' item
 * first. It then yields one item per distinct group name across all task definitions, in
 * first-seen order, with tasks that have no group folded into one UngroupedTask key. The success
 * marker comes last.
 */
using System;

using System.Collections.Generic;

using System.Linq;





using CaltaFen.Nep;

using CaltaFen.ROL.UI.Model;

using CaltaFen.ROL.UI.Controls;

using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.UI.Controls.Data;

using CaltaFen.ROL.Authority;

using Portal.API;



namespace Portal.API.Para

{
    public class TaskGroupParaDefine : ParaDefine

    {



         public TaskGroupParaDefine()

        {

        }



         public TaskGroupParaDefine(string paramName, ParaDataType paramType)

         {

             // The title is fixed to 'task group' and the define type to TaskGroup, while the
             // caller supplies the name and data type.
             base.ParamName = paramName;

             base.ParamType = paramType;

             base.ParamTitle = "任务分组";

             base.ParaDefineType = "TaskGroup";

         }

         /// <returns>任务分组名集合</returns>

         public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, IContext rolContext)
        {
			// 不设置的选项
            TreeItem defaultItem = new TreeItem();
            defaultItem.Key = "default";
            defaultItem.HasChildren = false;
            defaultItem.Title = "不设置";
            yield return defaultItem;

            

                // Because the method is an iterator, this lookup runs only when enumeration moves
                // past the default item.
                var tasks = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllTaskDefines();
                var taskGrpList = new List<string>();

                // 所有任务分组
                foreach(TaskDefine t in tasks)
                {
                    // Null and empty group names all collapse into one UngroupedTask entry, and
                    // Contains keeps each name once. For example, groups A, empty, A and B give A,
                    // UngroupedTask and B.
                    if(string.IsNullOrEmpty(t.GroupName))
                    {
                        if(!taskGrpList.Contains("UngroupedTask"))
                        {
                            taskGrpList.Add("UngroupedTask");
                        }
                    }
                    else if(!taskGrpList.Contains(t.GroupName))
                    {
                        taskGrpList.Add(t.GroupName);
                    }
                }

                // 任务分组节点
                foreach(string s in taskGrpList)
                {
                    TreeItem item = new TreeItem();
                    item.Key = s;
                    item.HasChildren = false;
                    // The UngroupedTask entry keeps that key but shows the title 'ungrouped'.
                    item.Title = s.Equals("UngroupedTask") ? "未分组" : s;
                    yield return item;
                }
            yield return DataItem.ON_SUCCESS;
        }
    }
}
