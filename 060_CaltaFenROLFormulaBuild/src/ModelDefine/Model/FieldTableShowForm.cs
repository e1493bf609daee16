/*
 * Holds the field picker's display options and task selector, and starts task switches. On
 * MsgInitField with a non-empty task id list, it shows the selector and fills TaskOptions with one
 * JSON text per task, the current task first. The ExchangeSelTask command stores the chosen id
 * under FieldTaskId and sends MsgTaskChange, which FieldTableGroupTab handles by rebuilding its
 * tabs.
 */
using System;
using System.Text;
using System.Linq;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.Nep;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    public class FieldTableShowFormProvider : WebFromProvider, IFieldTableShowFormProvider
    {
        public string selShowContext { get; set; }

        public string selDesStyle { get; set; }

        public bool ShowTaskSelect { get; set; }

        public string[] TaskOptions { get; set; }
    }

    [ModelAttribute]
    public class FieldTableShowForm : WebForm<IFieldTableShowFormProvider>
    {
        public FieldTableShowForm(string name,ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            Register<MsgInitField>(InitTaskSelect);
        }

        public override void Command()
        {
            switch (Provider.CommandName)
            {
                case "ExchangeSelTask":
                    // The command argument is read as an integer task id; a non-numeric value
                    // throws.
                    Domain.UserState["FieldTaskId"] = Convert.ToInt32(Provider.CommandArgs);
                    SendMessage(new MsgTaskChange(Convert.ToInt32(Provider.CommandArgs)));
                    break;
            }
        }

        protected void InitTaskSelect(object sender, MsgInitField fieldInfo)
        {
            var taskId =fieldInfo.FieldAccesses.TaskId;
            var dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            if (fieldInfo.FieldAccesses.TaskIdList != null && fieldInfo.FieldAccesses.TaskIdList.Count > 0)
            {
                // Only a negative task id is resolved through GetCustomTask here.
                if (taskId < 0)
                {
                    taskId = dataOperation.GetCustomTask(fieldInfo.FieldAccesses.TaskIdList).ID;
                }

                Provider.ShowTaskSelect = true;
                var tasks = dataOperation.GetAllTaskDefines(fieldInfo.FieldAccesses.TaskIdList);

                string[] taskJsons = new string[tasks.Count];
                var ind = 0;
                var selectind = -1;
                foreach (var task in tasks)
                {
                    taskJsons[ind] = GetJsonByTask(task);
                    if (task.ID == taskId)
                    {
                        selectind = ind;
                    }
                    ind++;
                }

                // The current task is swapped to the front, not shifted there: tasks 3, 7 and 9
                // with task 9 give 9, 7, 3. If no task matches, the order is unchanged.
                if (selectind != -1)
                {
                    string temp = taskJsons[0];
                    taskJsons[0] = taskJsons[selectind];
                    taskJsons[selectind] = temp;
                }

                Provider.TaskOptions = taskJsons;
            }
         }

        /// <summary>
        /// For ID 4 and title a"b the result is {ID:4,Title:"a\"b"}, and a null title gives an
        /// empty string.
        /// </summary>
        protected string GetJsonByTask(TaskDefine taskDefine)
        {
            StringBuilder json = new StringBuilder(100);
            // Builds a JS object literal with unquoted keys. Backslashes and double quotes in the
            // title are escaped.
            json.Append(@"{ID:").Append(taskDefine.ID).Append(@",Title:""").Append((taskDefine.Title ?? string.Empty).Replace(@"\", @"\\").Replace(@"""", @"\""")).Append(@"""}");
            return json.ToString();
        }
    }
}
