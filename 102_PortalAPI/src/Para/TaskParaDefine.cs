/*
 * Builds the option tree for a task parameter. It yields a 'not set' item, then one item per task
 * definition keyed by its ID, then the success marker. The tasks can be limited to the groups
 * listed in taskGrp.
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
     public class TaskParaDefine : ParaDefine

    {



         public TaskParaDefine()

        {

        }



         public TaskParaDefine(string paramName, ParaDataType paramType)

         {

             base.ParamName = paramName;

             base.ParamType = paramType;

             base.ParamTitle = "任务";

             base.ParaDefineType = "Task";

         }



         public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, IContext rolContext)

        {

            TreeItem defaultItem = new TreeItem();

            defaultItem.Key = "default";
            defaultItem.HasChildren = false;

            defaultItem.Title = "不设置";

            yield return defaultItem;
			
			// Outer semicolons are trimmed before splitting, so ';A;B;' gives A and B, and null
			// gives no groups.
			string[] taskGrps = taskGrp == null ? new string[] { } : taskGrp.Trim(';').Split(';');

            var rtViewCtroller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var taskDefines = rtViewCtroller.GetAllTaskDefines();
            
			foreach (TaskDefine define in taskDefines)
            {
                // An empty taskGrp turns filtering off. Otherwise a task passes only if its group
                // is listed, with an empty group mapped to UngroupedTask so it matches the keys of
                // the task-group parameter.
                if(!string.IsNullOrEmpty(taskGrp) && taskGrps.Any())
				{
					var thisDefGrp = string.IsNullOrEmpty(define.GroupName) ? "UngroupedTask" : define.GroupName;
					if(!taskGrps.Contains(thisDefGrp))
						continue;
				}
				
                TreeItem item = new TreeItem();
                item.Key = define.ID.ToString();
                item.HasChildren = false;
                item.Title = ((BaseDefine)define).Title;
                item.ImgClassName = "";
                // Doubled braces print literally, so ID 7 titled Sales gives 任务{7,Sales}.
                item.ToolTip = string.Format("任务{{{0},{1}}}", (object)define.ID, (object)((BaseDefine)define).Title);

                yield return item;
            }
            yield return DataItem.ON_SUCCESS;
        }
    }
}
