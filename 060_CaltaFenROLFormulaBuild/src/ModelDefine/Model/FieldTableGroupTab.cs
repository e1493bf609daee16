/*
 * Builds the form-group tab strip of the field picker and keeps it in step with task, field-init
 * and form-tree messages. InitTabGroup is reached from MsgInitField and MsgTaskChange. It loads
 * the task's form groups, puts a fixed field-choice item at index 0 followed by one item per
 * group, and may select a group and send MsgFormGroupTabChange. The last clicked index lives in
 * Domain.UserState under FieldTableGroupIndex, with -2 meaning none, and clicks are compared
 * against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [ModelAttribute]
    public class FieldTableGroupTab : WebTab
    {
        public const string _FieldTableGroupIndex = "FieldTableGroupIndex";

        public FieldTableGroupTab(string name, ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
            Register<MsgInitField>(InitFormGroup);
            Register<MsgTaskChange>(OnTaskChange);
            Register<MsgFormTreeSelect>(SetGroupTabByFormTree);
            if (!this.IsPostBack)
            {
                // -2 matches GetIndex's default for a missing key, so the first click on any group
                // counts as a change.
                SetIndex(-2);
            }
            OnClick += new EventHandler<WebTabEventArgs>(FieldTableGroupTab_OnClick);
        }

        protected void OnTaskChange(object sender, MsgTaskChange msgTaskChange)
        {
            SetIndex(-2);
            InitTabGroup(msgTaskChange.TaskId, null, -1);
        }

        private void InitTabGroup(int taskId, List<int> formIds, int defaultShowFormId)
        {
            // Only a non-empty form list is written to Field_ShowFormIds. Keys and values are the
            // same id string, so ids 4 and 9 give {"4":"4","9":"9"}. FieldTableItemTab reads the
            // keys to limit its forms and the pop-up.
            if ((formIds != null) && (formIds.Count != 0))
            {
                var keyValues = new Dictionary<string, object>();
                foreach (var id in formIds)
                {
                    keyValues.Add(id.ToString(), id.ToString());
                }
                Domain.UserState["Field_ShowFormIds"] = keyValues;
            }

            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            var formGroups = dataOperation.GetAllFormGroupByTaskFormIds(taskId, formIds);//获取Task组，以及最上级的表单分组
            var dataOpts = new DataOptions(taskId);
            // An empty list is skipped.
            if (!dataOpts.ShowAllFormGroupItem && formGroups.Count > 0 && formGroups[0].Title.Equals(@"所有表单分组"))
            {
                formGroups.RemoveAt(0);
            }

            // The group area is hidden only when the form tree and the all-groups item are both
            // disabled and at most one group is left. The script is appended to AfterScript for
            // the client to run.
            if ( !dataOpts.ShowFormTreeInSelectFields && !dataOpts.ShowAllFormGroupItem && formGroups.Count <= 1)
            {
                Domain.AfterScript += " $.m('FieldTableGroupTab').onSetFormGroupHide();";
            }
            else
            {
                Domain.AfterScript += " $.m('FieldTableGroupTab').onSetFormGroupShow();";
            }

            var i = 0;
            // One slot more than the group count, because index 0 is the field-choice item and
            // groups start at index 1.
            var itemsCount = 1 + formGroups.Count;

            var items = new WebTabItem[itemsCount];
            items[0] = new WebTabItem("FieldChooseTab", @"[指标选择]", true);

            object canntClickTree = null;
            if (Domain.UserState.TryGetValue("CanntClickTree", out canntClickTree) && Convert.ToBoolean(canntClickTree))
            {
                items[0].CanClick = false;
            }

            i++;
            foreach (FormGroup formGroup in formGroups)
            {
                items[i++] = new WebTabItem(formGroup.ID.ToString(), formGroup.Title, true);
            }
            Provider.Items = items;
            Provider.SelectedIndex = 0;

            int showFormId = Convert.ToInt32(defaultShowFormId);

            bool showTreeArea = true;

            // A task with no root field groups has no tree to show, and the data options can also
            // turn the tree area off.
            if (taskId > 0)
            {
                List<FieldGroup> tasktrees = dataOperation.GetRootFieldGroup(taskId);
                if (tasktrees == null || tasktrees.Count == 0)
                {
                    showTreeArea = false;
                }
            }

            showTreeArea &= dataOpts.ShowFormTreeInSelectFields;

            // With no default form, a group is auto-selected only when there is no task or no tree
            // area and at least one group exists. In that case index 1 is chosen and announced;
            // otherwise index 0 stays selected.
            if (showFormId == -1)
            {
                if(taskId <=0 || !showTreeArea)
                {
                    if (items.Length > 1)
                    {
                        Provider.SelectedIndex = 1;
                        SendMessage(new MsgFormGroupTabChange(items[1].Name));
                    }
                }
                return;
            }
            // A default form selects the tab of its first form group, and -1 means no group was
            // found. For example, names FieldChooseTab, 12 and 15 with id 15 give j = 2. An id
            // with no match leaves j equal to the length, and nothing is sent.
            var firstForm_FormGroupId = dataOperation.QueryFirstFormGroupId(Convert.ToInt32(showFormId), taskId).ToString();
            if (firstForm_FormGroupId != "-1")
            {
                var j = 0;
                foreach (var item in items)
                {
                    if (item.Name == firstForm_FormGroupId)
                        break;
                    j++;
                }
                if (j < items.Length)
                {
                    Provider.SelectedIndex = j;
                    SendMessage(new MsgFormGroupTabChange(items[j].Name));
                }
            }
        }

        protected void InitFormGroup(object sender, MsgInitField msg)
        {
            var taskId = msg.FieldAccesses.TaskId;
            var dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            // A non-positive task id is replaced by the id of the task GetCustomTask picks from
            // the task id list.
            if (taskId <= 0)
            {
                taskId = dataOperation.GetCustomTask(msg.FieldAccesses.TaskIdList).ID;
            }

            InitTabGroup(taskId, msg.FieldAccesses.ShowFormList, msg.FieldAccesses.DefaultShowFormId);
        }

        void FieldTableGroupTab_OnClick(object sender, WebTabEventArgs e)
        {
            // Index 0 is the field-choice item, so clicking it sends nothing; clicking the stored
            // index again is ignored too.
            if (Provider.SelectedIndex > 0 &&
                Provider.SelectedIndex != GetIndex())
            {
                SendMessage(new MsgFormGroupTabChange(Provider.SelectedItem.Name));
                SetIndex(Provider.SelectedIndex);
            }
        }

        private void SetIndex(int value)
        {
            Domain.UserState[_FieldTableGroupIndex] = value;
        }

        private int GetIndex()
        {
            object o = null;
            if (Domain.UserState.TryGetValue(_FieldTableGroupIndex, out o))
            {
                return Convert.ToInt32(o);
            }
            return -2;
        }

        private void SetGroupTabByFormTree(object sender, MsgFormTreeSelect msg)
        {
            // Driven by a form-tree pick. The group index is stored and selected, and the chosen
            // form id is left in Field_DefaultFormId for FieldTableItemTab to select once the
            // group's forms are loaded.
            SetIndex(Convert.ToInt32(msg._pIndex));
            Provider.SelectedIndex = GetIndex();
            Domain.UserState["Field_DefaultFormId"] = msg._gId;
            SendMessage(new MsgFormGroupTabChange(msg._pId));
        }
    }
}
