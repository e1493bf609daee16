/*
 * Loads the analysis template chosen for a form. It reads the working task's TASK_Model dependency
 * record, looks up the form id in the first entry of that record's Analysis JSON list, and passes
 * the result to the provider as QueryModal. AnalysisSelectModalModel writes this same record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class AnalysisFormEditorBase : FormEditorBase<IFormEditorProvider>, IDocumentFormEditor
    {
        public AnalysisFormEditorBase() : base("analysis") { }

        public override void LoadForm(int formId)
        {
            _formId = formId;
        }

        public override void LoadData()
        {
            if (FormDefine != null)
            {
                IPFSServices pfs = Domain.GetModel<IPFSServices>("Global");
                ITaskDependRuntimeController taskDependController = TaskDependManagerFactory.NewInstance().getRuntimeController();
                ITaskDepend taskDepend = taskDependController.QueryOneTaskDepend(pfs.WorkingTask.ID, TaskDependFunType.TASK_Model);
                Dictionary<string, object> data = new Dictionary<string, object>();
                object modal = null;
                // The text must contain "Analysis" after its first character, as it does after an
                // opening brace. Otherwise the lookup is skipped and QueryModal becomes 0.
                if (taskDepend != null && !String.IsNullOrEmpty(taskDepend.Data) && taskDepend.Data.IndexOf("Analysis") > 0)
                {
                    JsonObject jsonObj = (JsonObject)(taskDepend.Data);
                    IList analysis = (IList)jsonObj["Analysis"];
                    Dictionary<string, object> item = (Dictionary<string, object>)analysis[0];
                    item.TryGetValue(_formId.ToString(),out modal);
                }
                // Convert.ToInt32 accepts both stored forms: the string "3" written for a new
                // record and the int 3 written on update. A form with no entry gets 0.
                data["QueryModal"] = modal != null?Convert.ToInt32(modal):0;
                Provider.FormData = data;
            }
        }
    }
}
