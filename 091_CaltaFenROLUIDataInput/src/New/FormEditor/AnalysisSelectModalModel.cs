/*
 * Records which analysis template a form uses for the working task and passes that choice to the
 * analysis provider. Submit reads FormId and ModalId from its provider and writes them as a
 * form-to-template pair into the first entry of the Analysis list in the task's TASK_Model
 * dependency record, inserting or updating that record. It then sets FormData with a QueryModal
 * value on the provider named ModelNAnalysis. AnalysisFormEditorBase reads the same record back.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class AnalysisSelectModalModel : Core.Model
    {
        //配置供选择的报表分析可用模板
        public override void Action(string name)
        {
            // Only the Submit action does anything; other names are ignored.
            switch(name)
            {
                case "Submit":
                    Submit();
                    break;
            }
        }

        private void Submit()
        { 
            try{
                // Missing or non-numeric ids stay 0, which the check below turns into the
                // template-id alert.
                int formId =0;
                int modalId = 0;
                if (Provider["FormId"] != null)
                {
                    int.TryParse(Provider["FormId"].ToString(), out formId);
                }

                if (Provider["ModalId"] != null)
                {
                    int.TryParse(Provider["ModalId"].ToString(), out modalId);
                }  

                IModel pfsModel = Domain.FindModel<IPFSServices>();
                IPFSServices pfs= pfsModel.Origin<IPFSServices>();
                if (pfs != null && formId > 0 && modalId> 0)
                {
                    int taskId = pfs.WorkingTask.ID;
                    ITaskDependRuntimeController taskDependController = TaskDependManagerFactory.NewInstance().getRuntimeController();
                    ITaskDepend taskDepend = taskDependController.QueryOneTaskDepend(taskId, TaskDependFunType.TASK_Model);
                    if (taskDepend == null)
                    {
                        taskDepend = new TaskDepend();
                        taskDepend.TaskId = taskId;
                        taskDepend.FunType = TaskDependFunType.TASK_Model;
                        // For formId 12 and modalId 3 this gives "12":"3", wrapped as
                        // {Analysis:[{"12":"3"}]}. The id is written as a string here but as an
                        // int on update.
                        string str = string.Format("\"{0}\":\"{1}\"", formId, modalId);
                        JsonObject jsonObj = (JsonObject)("{Analysis:[{" + str + "}]}");
                        taskDepend.Data = jsonObj.ToString();
                        taskDependController.TaskDependInsert(taskDepend);
                    }
                    else
                    {
                        // Only the first object in the Analysis list is read or changed; other
                        // form ids in it keep their templates.
                        if (!String.IsNullOrEmpty(taskDepend.Data) && taskDepend.Data.IndexOf("Analysis") > 0)
                        {
                            JsonObject jsonObj = (JsonObject)(taskDepend.Data);
                            IList analysis = (IList)jsonObj["Analysis"];
                            Dictionary<string, object> item = (Dictionary<string, object>)analysis[0];
                            object obj;
                            item.TryGetValue(formId.ToString(), out obj);
                            // Either branch leaves exactly one entry for the form id, replacing
                            // any earlier template.
                            if (obj != null)
                            {
                                item[formId.ToString()] = modalId;
                            }
                            else
                            {
                                item.Add(formId.ToString(), modalId);
                            }

                            taskDepend.Data = jsonObj.ToString();
                        }
                        else
                        {

                            // A record without Analysis data has its whole Data text replaced by a
                            // fresh single-pair Analysis object.
                            string str = string.Format("\"{0}\":\"{1}\"", formId, modalId);
                            JsonObject jsonObj = (JsonObject)("{Analysis:[{" + str + "}]}");
                            taskDepend.Data =jsonObj.ToString();
                        }
                        taskDependController.TaskDependUpdate(taskDepend);
                    }

                    // The chosen id is also passed at once to the ModelNAnalysis provider as fixed
                    // form data under QueryModal. AnalysisFormEditorBase sets the same key from
                    // the stored record.
                    Dictionary<string, object> QueryModal = new Dictionary<string, object>();
                    QueryModal.Add("QueryModal", modalId);
                    FormData fdata = new FormData();
                    fdata.Fixed = new FormDataFixed(QueryModal);
                    IProvider myReportAnalysis = Domain.FindProvider("ModelNAnalysis");
                    myReportAnalysis["FormData"]=fdata;
                }
                else
                {
                    Provider["AlertMsg"] = "获取模板Id失败。";
                }
            }catch(Exception er)
            {
                // Any exception from the lookups, JSON casts or record updates is reported through
                // AlertMsg with its message.
                Provider["AlertMsg"] = "设置模板失败，原因是"+er.Message;
            }
        }
    }
}
