/*
 * Builds the middle tab strip that lists the form groups of the current task. The strip is rebuilt
 * on MsgInitFormula with the initial access list and on MsgTaskChange with no form filter. Item 0
 * is always the fixed "[指标选择]" field-choice tab, followed by one tab per group. After building, it
 * picks the starting tab and announces it with MsgFormGroupTabChange, which TableItemWebTab uses
 * to list that group's forms. The last announced tab index is kept in UserState under
 * _TableGroupIndex, where -2 means none, so a click on the tab that is already active sends
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 表表现方式 下层表分组装饰
    /// </summary>
    [Model]
    public class TableGroupWebTab : WebTab
    {
        public TableGroupWebTab(string name, ScopeCode scope) : base(name, scope)
        {

        }

        /// <summary>
        /// The UserState key that holds the last announced group tab index.
        /// </summary>
        public const string _TableGroupIndex = "_TableGroupIndex";        

        public override void OnLoad(HttpContext context)
        {
            Register<MsgInitFormula>(InitFormGroup);
            Register<MsgFormTreeSelect>(SetGroupTabByFormTree);
            Register<MsgTaskChange>(OnTaskChange);

            if (!IsPostBack)
            {
                // -2 matches no real tab, so the first click on any group tab after a fresh load
                // is always announced.
                SetIndex(-2);
            }

            OnClick += TableGroupWebTab_OnClick;
        }


        void OnTaskChange(object sender, MsgTaskChange msg)
        {
            // Resets the remembered index and rebuilds without a form filter or default form (-1),
            // so the current Formula_ShowFormIds written by Updata stays in force.
            SetIndex(-2);
            InitFormGroup(msg.TaskId, null, -1);
        }

        private void InitFormGroup(int taskId, List<int> formIds, int defaultShowFormId)
        {
            // Only a non-empty list overwrites Formula_ShowFormIds. A null or empty list leaves
            // the earlier value in place, and a duplicate form id makes Add throw.
            if (formIds != null && formIds.Count != 0)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (int formId in formIds)
                {
                    dictionary.Add(formId.ToString(), formId.ToString());
                }
                Domain.UserState["Formula_ShowFormIds"] = dictionary;
            }

            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
            IList<FormGroup> formGroup = dataOperation.GetAllFormGroupByTaskFormIds(taskId, formIds);
            //处理 所有表单分组
            DataOptions dataOptions = new DataOptions(taskId);
            // When the option is off, the "所有表单分组" entry is removed, but only if it is first in
            // the list.
            if (dataOptions.ShowAllFormGroupItem == false)
            {
                // An empty list is skipped; this assumes the "all groups" entry, if
                // any, comes first.
                if (formGroup.Count > 0 && formGroup[0].Title.Equals("所有表单分组"))
                {
                    formGroup.RemoveAt(0);
                }
            }

            //表单分组树同时隐藏表单分组
            if (dataOptions.ShowFormTreeInSelectFields == false && dataOptions.ShowAllFormGroupItem == false && formGroup.Count <= 1)
            {
                // Hides the group strip on the client when the form tree is off, the all-groups
                // item is off and at most one group remains. The script is appended, so each
                // rebuild adds another call.
                Domain.AfterScript += " $.m('TableGroupWebTab').onSetFormGroupHide();";
            }
            else
            {
                Domain.AfterScript += " $.m('TableGroupWebTab').onSetFormGroupShow();";
            }

            int i = 0;

            // There is one slot per group plus the field-choice tab; for example, 3 groups give 4
            // items, with groups at indexes 1 to 3.
            int formGroupCount = 1 + formGroup.Count;
            WebTabItem[] myItems = new WebTabItem[formGroupCount];
            myItems[0] = new WebTabItem("FieldChooseTab", "[指标选择]", true);
            if (taskId <= 0)
            {
                // Without a task, the field-choice tab is shown but cannot be clicked.
                myItems[0].CanClick = false;
            }
            i++;
            foreach (FormGroup fmGroup in formGroup)
            {
                myItems[i++] = new WebTabItem(fmGroup.ID.ToString(), fmGroup.Title, true);
            }
            Provider.Items = myItems;
            Provider.SelectedIndex = 0;

            //表单定义跳转过来的 这个值有值
            int cdefaultshowfromId = Convert.ToInt32(defaultShowFormId);

            //任务对应的  根据任务选择指标  根据科目选择指标
            bool flag = true;
            List<FieldGroup> fieldGroup;

            //任务对应的指标
            if (taskId > 0)
            {
                // The field-choice tab only counts as usable when the task has root field groups
                // and ShowFormTreeInSelectFields is on. With no task, flag stays true here, but
                // the taskId test below already covers that case.
                fieldGroup = dataOperation.GetRootFieldGroup(taskId);
                if (fieldGroup == null || fieldGroup.Count == 0)
                {
                    flag = false;
                }
            }

            flag &= dataOptions.ShowFormTreeInSelectFields;

            //默认表      
            if (cdefaultshowfromId == -1)
            {
                //默认显示第一个,如果第一个表格是所有表单分组内容
                if (taskId <= 0 || flag == false)
                {
                    // With no default form, the first group tab is selected and announced when
                    // there is no task or the field-choice tab is not usable. Otherwise, or when
                    // there are no groups, the strip stays on tab 0 and no message is sent.
                    if (myItems.Length > 1)
                    {
                        Provider.SelectedIndex = 1;
                        SendMessage<MsgFormGroupTabChange>(new MsgFormGroupTabChange(myItems[1].Name));
                    }
                }

            }
            else
            {
                // Looks up the group that holds the default form. A result of -1 means the form is
                // in no group and aborts with an ApplicationException.
                string id = dataOperation.QueryFirstFormGroupId(cdefaultshowfromId, taskId).ToString();

                if (id != "-1")
                {
                    int index = 0;
                    // This is a linear search by tab Name. If no tab matches, index ends equal to
                    // the array length and the selection and messages are left alone.
                    foreach (WebTabItem item in myItems)
                    {
                        if (item.Name == id)
                            break;
                        index++;
                    }
                    if (index < myItems.Length)
                    {
                        Provider.SelectedIndex = index;
                        SendMessage<MsgFormGroupTabChange>(new MsgFormGroupTabChange(myItems[index].Name));
                    }
                }
                else
                {
                    throw new ApplicationException("默认表单ID不在传入的表单列表ID中");
                }
            }
        }

        protected void InitFormGroup(object sender, MsgInitFormula msg)
        {
            // Passes on the caller's task, allowed form list and default form from the initial
            // access list.
            InitFormGroup(msg.FormulaAccesses.TaskId, msg.FormulaAccesses.ShowFormList, msg.FormulaAccesses.DefaultShowFormId);
        }

        private void SetIndex(int value)
        {
            Domain.UserState[_TableGroupIndex] = value;
        }

        /// <summary>
        /// Returns -2, the "nothing announced" value, when the key has never been set.
        /// </summary>
        private int GetIndex()
        {
            object index = null;

            if (Domain.UserState.TryGetValue(_TableGroupIndex, out index))
            {
                return Convert.ToInt32(index);
            }
            return -2;
        }

        /// <summary>
        /// Selects the group chosen in the form tree and stores its form id as
        /// Formula_DefaultFormId, so TableItemWebTab opens that form once the group change arrives.
        /// </summary>
        private void SetGroupTabByFormTree(object sender, MsgFormTreeSelect msg)
        {
            //激活TableGroupWebTab 的指定的表分组
            SetIndex(Convert.ToInt32(msg._pIndex));
            Provider.SelectedIndex = GetIndex();
            Domain.UserState["Formula_DefaultFormId"] = msg._gId;
            SendMessage<MsgFormGroupTabChange>(new MsgFormGroupTabChange(msg._pId));
        }

        void TableGroupWebTab_OnClick(object sender, WebTabEventArgs e)
        {
            // Clicks on the field-choice tab (index 0) and on the already announced tab are
            // ignored.
            if (Provider.SelectedIndex > 0 && Provider.SelectedIndex != GetIndex())
            {
                SendMessage<MsgFormGroupTabChange>(new MsgFormGroupTabChange(Provider.SelectedItem.Name));
                SetIndex(Provider.SelectedIndex);
            }
        }
    }
}
