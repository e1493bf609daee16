/*
 * Builds the fixed header data for an analysis form. It looks up the task-dependency record of the
 * host's working task and reads the query template id stored there for the current form id. It
 * then publishes that id as the fixed value "QueryModal" inside the provider's "FormData" entry.
 * LoadForm only records the form id, so it must run before LoadData, which also needs FormDefine
 * and an IPFSServices host and otherwise does nothing.
 */
using System;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;
using System.Collections;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class AnalysisFormEditorBase : FormEditorBase, IDocumentFormEditor
    {
        public AnalysisFormEditorBase() : base("analysis") { }

        public override void LoadForm(int formId)
        {
            this._formId = formId;
        }

        public override void LoadData()
        {
            if (FormDefine != null)
            {
                IModel model = Domain.FindModel<IPFSServices>();
                IPFSServices host = model.Origin<IPFSServices>();
                if (host != null)
                {
                    //根据任务分割再查，获取存入的新查询分析模板
                    ITaskDependRuntimeController TaskDependRuntimeController = TaskDependManagerFactory.NewInstance().getRuntimeController();
                    ITaskDepend TaskDepend = TaskDependRuntimeController.QueryOneTaskDepend(host.WorkingTask.ID, TaskDependFunType.TASK_Model);
                    Dictionary<string, object> dic = new Dictionary<string, object>();   //页眉固定值的字典
                    object queryModalId = null;
                    // The record is parsed only when its Data text is non-empty and contains
                    // "Analysis" at some position past its first character.
                    if (TaskDepend != null && !String.IsNullOrEmpty(TaskDepend.Data) && TaskDepend.Data.IndexOf("Analysis") > 0)
                    {                       
                        JsonObject TaskAnalysisJs = (JsonObject)TaskDepend.Data;
                        IList TaskAnalysis = ((IList)TaskAnalysisJs["Analysis"]);
                        // Only the first element of the "Analysis" list is read; it maps form ids,
                        // as strings, to template ids, so form 12 looks up the key "12".
                        Dictionary<string, object> dic1 = (Dictionary<string, object>)TaskAnalysis[0];
                        dic1.TryGetValue(_formId.ToString(), out queryModalId);                        
                    }
                    // Without a matching entry the header still gets QueryModal = 0.
                    int QueryModal = 0;

                    if (queryModalId != null)
                    {
                        QueryModal = Convert.ToInt32(queryModalId);
                    }
                    dic.Add("QueryModal", QueryModal);
                    FormData dicHeadData = new FormData() { Fixed = new FormDataFixed(dic) };
                    Provider["FormData"] = dicHeadData;
                }
            }
        }
    }

    class AnalysisProvider {
        public AnalysisProvider()
        {
        }
    }
}
