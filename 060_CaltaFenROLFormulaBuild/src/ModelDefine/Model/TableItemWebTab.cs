/*
 * Builds the bottom tab strip that lists the forms of the selected group, and opens a form-search
 * window on request. FormulaTableItemProvider only carries the command name and arguments that
 * Command reads. GetFormItems runs on MsgFormGroupTabChange, and also on MsgFormGroupChange after
 * its group id is adapted. It fills the tabs either from the Formula_ShowFormIds set or from the
 * forms of the current task. It selects the form in Formula_DefaultFormId if one is pending, which
 * is used only once; otherwise it selects the first tab. It then sends MsgFormTabChange, which
 * TableDataWebGrid uses to reload its fields. The last announced tab name is kept in UserState
 * under _TableItemFormName so a repeated selection of the same form sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using System.Web;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Services;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 表表现方式 油层WEbTab
    /// </summary>
    public class FormulaTableItemProvider : WebTabProvider, IFormulaTableItemProvider
    {
        #region IFormulaTableItemProvider 成员

        /// <summary>
        /// Command compares this with "PopFormSelect" to decide whether to open the form-search
        /// window.
        /// </summary>
        public string CommandName
        {
            get;
            set;
        }

        public string CommandArgs
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// iframeitem 的标签页tab
    /// </summary>
    [Model]
    public class TableItemWebTab : WebTab<IFormulaTableItemProvider>,  ICommand
    {
        public TableItemWebTab(string name, ScopeCode scope) : base(name, scope) { }

        /// <summary>
        /// The UserState key that holds the Name of the last announced form tab.
        /// </summary>
        public const string TableItemFormName = "_TableItemFormName";

        public override void OnLoad(HttpContext context)
        {
            Register<MsgFormGroupTabChange>(GetFormItems);
            Register<MsgFormGroupChange>(GetFormItemsInGroup);

            if (!IsPostBack)
            {
                // An empty name matches no tab, so the first form shown after a fresh load is
                // always announced.
                SetFormName("");
            }

            OnClick += TableItemWebTable_OnClick;
        }


        private void SetFormName(string value)
        {
            // Null and empty are both stored as "", the same value that GetFormName returns when
            // the key is missing.
            if (string.IsNullOrEmpty(value))
            {
                Domain.UserState[TableItemFormName] = "";
                return;
            }
            Domain.UserState[TableItemFormName] = value;
        }

        private string GetFormName()
        {
            object formName = null;

            if (Domain.UserState.TryGetValue(TableItemFormName, out formName))
            {
                return formName.ToString();
            }
            return "";
        }

        void TableItemWebTable_OnClick(object sender, WebTabEventArgs e)
        {
            // Only a click on a different form is announced, with the last argument true, unlike
            // the false used for automatic selection.
            if (GetFormName() != Provider.SelectedItem.Name)
            {
                SendMessage<MsgFormTabChange>(new MsgFormTabChange(new TableItemTabInfo(Provider.SelectedItem.Name), Provider.SelectedIndex, true));
                SetFormName(Provider.SelectedItem.Name);
            }
        }

        protected void GetFormItemsInGroup(object sender, MsgFormGroupChange msg)
        {
            // A group change carries a numeric id, which is turned into the string form used by
            // tab names so the same path is reused.
            GetFormItems(sender, new MsgFormGroupTabChange(msg.GroupId.ToString()));
        }

        protected void GetFormItems(object sender, MsgFormGroupTabChange msg)
        {
            WebTabItem[] myItems;

            //检查是否传入了表单数组，如果传入则优先显示 数据统计分析
            object objvalue = null;
            // A null value in Formula_ShowFormIds means "no filter", so all forms of the group
            // that belong to the current task are listed.
            if (this.Domain.UserState.TryGetValue("Formula_ShowFormIds", out objvalue) && objvalue != null)
            {
                var dic = (Dictionary<string, object>)objvalue;
                myItems = GetWebTabItems(msg.FormGroupID, dic);
            }
            else
            {
                myItems = GetWebTabItems(msg.FormGroupID, null);
            }

            Provider.Items = myItems;
            Provider.SelectedIndex = 0;

            //如果定义了 默认表单
            object o = null;

            // A pending default form is always removed once seen, whether or not it was found, so
            // it applies to a single rebuild.
            if (Domain.UserState.TryGetValue("Formula_DefaultFormId", out o))
            {
                int defaultShowFormId = Convert.ToInt32(o);

                if (defaultShowFormId != -1)
                {
                    int index = 0;

                    TableItemTabInfo info = null;
                    foreach (var item in myItems)
                    {
                        var temp = new TableItemTabInfo(item.Name);

                        // Tab names are parsed back into TableItemTabInfo to compare their Id with
                        // the default form id.
                        if (temp.Id == defaultShowFormId)
                        {
                            info = temp;
                            break;
                        }
                        index++;
                    }
                    // If the default form is not in this group, nothing is announced and the
                    // method still returns early, so the first tab is not announced either.
                    if (index < myItems.Length)
                    {
                        Provider.SelectedIndex = index;

                        if (GetFormName() != myItems[index].Name)
                        {
                            SendMessage<MsgFormTabChange>(new MsgFormTabChange(info, index, false));
                            SetFormName(myItems[index].Name);
                        }
                    }
                    Domain.UserState.Remove("Formula_DefaultFormId");
                    return;
                }
                else
                {
                    Domain.UserState.Remove("Formula_DefaultFormId");
                }
            }

            ////默认加载第一个表单  当任务改变和表分组被改变时，都会调用  表分组被改变时的消息中，会包含任务ID
            if (myItems != null && myItems.Length > 0)
            {
                var formDef = new TableItemTabInfo(myItems[0].Name);

                if (GetFormName() != myItems[0].Name)
                {
                    Provider.SelectedIndex = 0;
                    SendMessage<MsgFormTabChange>(new MsgFormTabChange(formDef, 0, false));
                    SetFormName(myItems[0].Name);
                }

            }
        }

        private WebTabItem[] GetWebTabItems(string id, Dictionary<string, object> showFormIds)
        {
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
            IList<FormDefine> formList = null;

            // Without a filter, all child forms of the group are loaded and then narrowed to the
            // forms of the task under FormulaTaskId. With a filter, only the listed ids are
            // requested.
            if (showFormIds == null)
            {
                // FilterByTaskId returns an empty list for a task with no forms.
                formList = dataOperation.GetAllChildFormDefineByIds(id, new List<int>());

                formList = FilterByTaskId(Convert.ToInt32(Domain.UserState["FormulaTaskId"]), formList);
            }
            else
            {
                formList = dataOperation.GetAllChildFormDefineByIds(id, showFormIds.Keys.ToList<string>());
            }

            var list = new List<WebTabItem>();

            var sb = new StringBuilder();

            foreach (var f in formList)
            {
                var item = new WebTabItem() { CanClick = true };
                item.Name = new TableItemTabInfo(f).ToString();

                sb.Length = 0;

                // The tab text follows the display choice on ShowStyleWebForm. An unknown choice
                // throws, which aborts building the whole strip.
                var swf = ((ShowStyleWebForm)Domain["ShowStyleWebForm"]);

                switch (swf.Provider.selShowContext)
                {
                    case "ShowTableTitle":
                        item.Text = f.Title;
                        break;
                    case "ShowTableCode":
                        item.Text = f.Code;
                        break;
                    case "ShowTableBoth":
                        // For example, code "A01" and title "Balance" give "[A01]Balance".
                        sb.Append("[").Append(f.Code).Append("]").Append(f.Title);
                        item.Text = sb.ToString();
                        sb.Remove(0, sb.Length);
                        break;
                    default:
                        throw new Exception("表名称显示方式错误");
                }
                list.Add(item);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Keeps the defines whose ID belongs to the task, in their original order. A task with no
        /// forms yields an empty list, whatever was passed in.
        /// </summary>
        private List<FormDefine> FilterByTaskId(int taskId, IList<FormDefine> defines)
        {
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
            IList<FormDefine> allInTask = dataOperation.GetAllFormByTask(taskId);

            if (allInTask == null || allInTask.Count == 0)
            {
                return new List<FormDefine>();
            }

            Dictionary<int, int> includes = new Dictionary<int, int>(allInTask.Count);

            foreach (var item in allInTask)
            {
                // A form id repeated in the task's list makes Add throw.
                includes.Add(item.ID, item.ID);
            }

            List<FormDefine> newList = new List<FormDefine>(defines.Count);

            foreach (var item in defines)
            {
                if (includes.ContainsKey(item.ID))
                {
                    newList.Add(item);
                }
            }

            return newList;
        }

        public void Command()
        {
            // Only "PopFormSelect" is handled. It opens a fixed-size, non-resizable window through
            // MSGWindowOpen.
            if (Provider.CommandName == "PopFormSelect")
            {
                string url = "";

                object membersvalue = null;
                if (this.Domain.UserState.TryGetValue("Formula_ShowFormIds", out membersvalue) && membersvalue != null)
                {
                    var dic = membersvalue as Dictionary<string, object>;

                    var list = new List<int>(dic.Count);

                    foreach (string key in dic.Keys)
                    {
                        // The keys are form ids stored as strings by Updata or InitFormGroup, so
                        // each one converts back to an int.
                        list.Add(Convert.ToInt32(key));
                    }

                    url = FormTreeWithSearchService.GetFormTreeWithSearchUrl(Domain.Id, "formula", list); //公式器中检索，如果存在membersShowFormIds
                }
                else
                {
                    // Without a form filter, the search is scoped to the current task id.
                    url = FormTreeWithSearchService.GetFormTreeWithSearchUrl(Domain.Id, Convert.ToInt32(Domain.UserState["CurrentFmlTaskId"]), "formula");
                }

                var define = new WebWindowDefine("报表选择", ResolveControlUrl(url), true);
                define.Width = FormTreeWithSearchService.FormSearchChooseWidth;
                define.Height = FormTreeWithSearchService.FormSearchChooseHeight;
                define.Resizable = false;

                SendMessage<MSGWindowOpen>(new MSGWindowOpen(define));
            }
        }
    }
}
