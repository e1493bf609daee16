/*
 * Drives the upper part of the formula panel: it decides whether the task is shown as a drop-down
 * or as static text, fills the task drop-down, and handles task changes. OnLoad registers the
 * MsgInitFormula and MsgFmlTaskChange handlers and, on the first request only, sets ShowTaskSelect
 * from the access list in Domain.UserState. A task change comes either as MsgFmlTaskChange or as
 * the "TaskChange" command. Both paths run Updata, which rewrites the shared UserState keys for
 * the current task, its allowed forms and its default form. They then broadcast MsgTaskChange,
 * which TableGroupWebTab uses to rebuild its group tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Services;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Definitions;
using System.Text;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.JavaLib;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 表现方式 指标面板 上层装饰框
    ///上层用来定义公式的任务，公式所在表，以及显示样式
    /// </summary>
    [Model]
    public class ShowStyleWebForm : WebForm<IShowStyleFormProvider>,  ICommand
    {
        public ShowStyleWebForm(string name, ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            Register<MsgInitFormula>(OnInitFormula);
            Register<MsgFmlTaskChange>(OnFmlTaskChange);
            //初始化显示内容
            if (!IsPostBack)
            {
                // Replaces the raw parameter dictionary under FormulaInputParam with the result of
                // ReturnFormulaAccessWithAllTask, and the next line reads that stored value back
                // as a FormulaAccessList.
                Domain.UserState["FormulaInputParam"] = DataRunOperation.ReturnFormulaAccessWithAllTask((Dictionary<string, object>)Domain.UserState["FormulaInputParam"], Context);

                FormulaAccessList formulaAccess;
                formulaAccess = (FormulaAccessList)Domain.UserState["FormulaInputParam"];

                // Any TaskIds list, even an empty one, gives the drop-down (1). Only a single
                // positive TaskId with no list gives static text (2). For example, TaskIds null
                // and TaskId 7 gives 2, while TaskIds null and TaskId -1 gives 1.
                if (formulaAccess.TaskIds != null)//任务有多个
                {
                    Provider.ShowTaskSelect = 1;   //任务选择下拉框
                }
                else if (formulaAccess.TaskId > 0)//任务只有一个
                {
                    Provider.ShowTaskSelect = 2;   //单个任务静态显示
                }
                else  //没有任务id
                {
                    Provider.ShowTaskSelect = 1;  //任务选择下拉框
                }
            }
        }

        void OnFmlTaskChange(object sender, MsgFmlTaskChange msg)
        {
            // Task ids of zero or below are ignored, so nothing in the selection or UserState
            // changes for them.
            if (msg.TaskId > 0)
            {
                Provider.SetSelectTask = msg.TaskId;
                // Updata writes this same key again, so the value stored here is overwritten with
                // the same id.
                Domain.UserState["CurrentFmlTaskId"] = msg.TaskId;

                //更新数据
                Updata(msg.TaskId);

                SendMessage(new MsgTaskChange(msg.TaskId));
            }
        }

        /// <summary>
        /// Builds the drop-down options. With no TaskIds list, a negative TaskId loads every task
        /// and any other TaskId (including 0) is looked up alone. With a list, each id is looked up
        /// and ids that return null are skipped.
        /// </summary>
        void OnInitFormula(object sender, MsgInitFormula msg)
        {
            List<TaskDefine> TaskDefineList = null;
            List<int> taskIds = msg.FormulaAccesses.TaskIds;
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
            if (taskIds == null || taskIds.Count == 0)
            {
                if (msg.FormulaAccesses.TaskId < 0)
                {
                    IList<TaskDefine> Tasks = dataOperation.GetAllTaskDefines();
                    TaskDefineList = new List<TaskDefine>(Tasks.Count);
                    foreach (TaskDefine taskDefine in Tasks)
                    {
                        TaskDefineList.Add(taskDefine);
                    }
                }
                else
                {
                    TaskDefine taskDefine = dataOperation.QueryTaskDefine(msg.FormulaAccesses.TaskId);
                    if (taskDefine != null)
                    {
                        TaskDefineList = new List<TaskDefine>(1);
                        TaskDefineList.Add(taskDefine);
                    }
                }
            }
            else
            {
                TaskDefineList = new List<TaskDefine>(taskIds.Count);
                foreach (int taskId in taskIds)
                {
                    TaskDefine taskDefine = dataOperation.QueryTaskDefine(taskId);
                    if (taskDefine != null)
                    {
                        TaskDefineList.Add(taskDefine);
                    }
                }
            }
            {
                StringBuilder sb = new StringBuilder();
                // A null list (single TaskId not found) is treated as empty, so no options are
                // produced.
                foreach (TaskDefine task in TaskDefineList ?? new List<TaskDefine>())
                {
                    // Titles are HTML-encoded for both the title attribute and the visible text,
                    // and the ID is appended as is.
                    sb.Append("<option value='").Append(task.ID);
                    sb.Append("' title='").Append(HttpUtility.HtmlEncode(task.Title));
                    sb.Append("'>").Append(HttpUtility.HtmlEncode(task.Title)).Append("</option>");
                }
                // When no option was built, SelTaskInit and SetSelectTask keep their previous
                // values.
                if (sb.Length != 0)
                {
                    Provider.SelTaskInit = sb.ToString();
                    // Preselects the message's TaskId, which can be -1 when the options came from
                    // a TaskIds list or from all tasks.
                    Provider.SetSelectTask = msg.FormulaAccesses.TaskId;
                }
            }
        }

        //选择任务，显示表单
        public override void Command()
        {
            // Only the "TaskChange" command is handled. Unlike OnFmlTaskChange, there is no check
            // that the id is positive.
            if (Provider.CommandName == "TaskChange")
            {
                // Convert.ToInt32 turns a null selTask into 0 and throws FormatException on
                // non-numeric text.
                int taskId = Convert.ToInt32(Provider.selTask);//任务id

                //更新数据  
                Updata(taskId);

                SendMessage<MsgTaskChange>(new MsgTaskChange(taskId));
            }
        }

        /// <summary>
        /// Stores taskId as the current task under CurrentFmlTaskId and FormulaTaskId, then sets
        /// Formula_ShowFormIds to the task's allowed forms or to null. TableItemWebTab reads null
        /// as "show every form of the task". For example, with ShowFormLists {5: [10, 12]}, task 5
        /// stores {"10":"10", "12":"12"} and task 6 stores null.
        /// </summary>
        private void Updata(int taskId)
        {
            Domain.UserState["FormulaInputParam"] = DataRunOperation.ReturnFormulaAccessWithAllTask((Dictionary<string, object>)Domain.UserState["FormulaInputParam"], Context);

            FormulaAccessList formulaAccess = (FormulaAccessList)Domain.UserState["FormulaInputParam"];
            Domain.UserState["CurrentFmlTaskId"] = taskId;//当前选中任务id 
            Domain.UserState["FormulaTaskId"] = taskId;

            Dictionary<int, List<int>> showFormIds = formulaAccess.ShowFormLists;

            if (showFormIds != null)//task-tableId 存在
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();

                List<int> tableIds = null;

                if (showFormIds.TryGetValue(taskId, out tableIds))
                {
                    foreach (int formId in tableIds)
                    {
                        // Keys and values are the same form id as a string. A repeated form id in
                        // the task's list makes Dictionary.Add throw.
                        dictionary.Add(formId.ToString(), formId.ToString());
                    }

                    Domain.UserState["Formula_ShowFormIds"] = dictionary;
                }
                else
                {//显示所有表单
                    Domain.UserState["Formula_ShowFormIds"] = null;
                }
            }
            else//显示所有表单
            {
                Domain.UserState["Formula_ShowFormIds"] = null;
            }

            Domain.UserState["CurrentFmlTaskId"] = taskId;
            // A task with no entry in DefaultShowFormIds gets -1, the same as when the map is
            // missing.
            Domain.UserState["Formula_DefaultFormId"] = formulaAccess.DefaultShowFormIds == null || !formulaAccess.DefaultShowFormIds.ContainsKey(taskId) ? -1 : formulaAccess.DefaultShowFormIds[taskId];

        }
    }
}
