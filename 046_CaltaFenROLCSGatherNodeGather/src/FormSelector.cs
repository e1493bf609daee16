/*
 * Lets the user pick report forms in a two-list picker. The left list shows the forms of the group
 * chosen in the combo box, the right list shows the forms picked so far, and Confirm hands the
 * picked form ids back through FormIdList. FormList and FormSelectResult, both keyed by form id,
 * hold the data; the list boxes are views rebuilt from them by one of three render methods, chosen
 * from the two check boxes through chkName_CheckedChanged. Load runs Init, which invokes the
 * model's Init action and builds the group combo; setting its index to 0 there triggers the first
 * fill of both lists. Adding changes FormSelectResult and then re-renders, while removing changes
 * it and takes out the matching list item directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.FmlRun.CS;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Events;
using CaltaFen.ROL.UI.Window.DataBind;


namespace CaltaFen.ROL.CS.Gather.NodeGather
{
    public partial class FormSelector : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// Starts false and is reset by Load; the first SelectedIndexChanged of cmbFormGroup,
        /// raised inside Init, flips it to true, and only after that do group changes invoke the
        /// GroupChange action.
        /// </summary>
        private bool IsPostBack;

        /// <summary>
        /// gatherType is kept in GatherType; a value of 1 makes Load add every listed form to the
        /// selection right after the first fill.
        /// </summary>
        public FormSelector(int gatherType)
        {
            InitializeComponent();
            GatherType = gatherType;
        }

        /// <summary>
        /// TaskId and GroupId are bound by the same member names to providerReportSelector in the
        /// designer; GroupId is set from the combo before each GroupChange action.
        /// </summary>
        public int TaskId { get; set; }
        public int GroupId { get; set; }

        /// <summary>
        /// Maps group id to display name and is bound to the provider; an entry under -1 is skipped
        /// by Init because the combo always starts with its own -1 item for all forms.
        /// </summary>
        public Dictionary<int, string> GroupList { get; set; }

        /// <summary>
        /// Forms of the current group, keyed by form id. Every selection path looks an item up here
        /// by the list item's Id, so each entry must be stored under its own Id or the indexer
        /// throws KeyNotFoundException. Load replaces it with an empty dictionary.
        /// </summary>
        public Dictionary<int, ListBoxFormItem> FormList { get; set; }

        /// <summary>
        /// These flags are bound to providerReportSelector by member name, as are TaskId, GroupId,
        /// GroupList, FormList and AllFormCount.
        /// </summary>
        public bool HasFormFormula { get; set; }
        public bool HasDocument { get; set; }
        public bool HasTextInfoForm { get; set; }
        public bool IsOnlyWrite { get; set; }

        /// <summary>
        /// The picked forms, keyed by form id, so a form picked twice is kept once. Load keeps a
        /// dictionary assigned before it, which lets a caller preselect forms, and only creates an
        /// empty one when it is null.
        /// </summary>
        public Dictionary<int, ListBoxFormItem> FormSelectResult { get; set; }

        /// <summary>
        /// Filled by Confirm with the picked ids as strings, appended to whatever the list already
        /// holds.
        /// </summary>
        public List<string> FormIdList = new List<string>();

        public int AllFormCount { get; set; }

        public int GatherType { get; set; }

        #region Business Methods 业务方法

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void InitData()
        {
            // Invokes the model's Init action without touching the controls; Init below invokes
            // the same action and then rebuilds the combo and the lists.
            Action("ModelNReportSelector.Init");
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The action runs before the combo is rebuilt, so whatever GroupList and FormList hold
            // afterwards is what the first render shows.
            Action("ModelNReportSelector.Init");

            // Repainting is suspended on all three controls while items are rebuilt; the finally
            // block ends each update even if building throws.
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();
            cmbFormGroup.BeginUpdate();

            try
            {
                // Only the right list is cleared here; the left list is rebuilt by the render that
                // the index change below triggers.
                lstResult.Items.Clear();

                cmbFormGroup.Items.Clear();
                // The -1 entry always sits at index 0, so the combo is never empty and index 0 is
                // always valid.
                cmbFormGroup.Items.Add(new ListBoxItem("-1", "所有表单"));
                if (GroupList != null && GroupList.Count > 0)
                {
                    foreach (var item in GroupList)
                    {
                        if (item.Key != -1)
                        {
                            cmbFormGroup.Items.Add(new ListBoxItem(item.Key.ToString(), item.Value));
                        }
                    }
                }
                // Going from -1 after Clear to 0 raises SelectedIndexChanged, which renders both
                // lists without the GroupChange action. Example: GroupList {3:"A", -1:"B"} gives
                // combo items -1 and 3, and index 0 selects the -1 entry.
                cmbFormGroup.SelectedIndex = 0;

                // This count is taken after setting the index above has filled lstFormList.
                lblFormSelect.Text = string.Format("可选报表：{0}个", lstFormList.Items.Count);
                lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);

            }
            finally
            {
                cmbFormGroup.EndUpdate();
                lstResult.EndUpdate();
                lstFormList.EndUpdate();
            }
        }
        #endregion

        #region Event Handlers 事件处理
        
        /// <summary>
        /// 窗口打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportSelector_Load(object sender, EventArgs e)
        {
            // FormList is reset to an empty dictionary before Init, so the left list stays empty
            // unless the Init action assigns or fills it.
            FormList = new Dictionary<int, ListBoxFormItem>();
            if (FormSelectResult == null)
            {
                FormSelectResult=new Dictionary<int, ListBoxFormItem>();
            }

            IsPostBack = false;
            Init();
            // GatherType 1 moves every form shown after the first fill into the selection, the
            // same as pressing the select-all button.
            if (GatherType == 1)
            {
                SelectAllForms();
            }
        }

        /// <summary>
        /// 选择分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFormGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The first change comes from Init setting SelectedIndex to 0. That pass only fills
            // the lists from FormList and skips the GroupChange action. Later changes reload
            // FormList for the chosen group.
            if (!this.IsPostBack)
            {
                IsPostBack = true;
                this.chkName_CheckedChanged(this, new EventArgs());
                return;
            }

            // The cast relies on Init putting only ListBoxItem objects in the combo; Name is
            // parsed with Convert.ToInt32, so it must be a whole number.
            ListBoxItem item = (ListBoxItem)cmbFormGroup.SelectedItem;
            this.GroupId = Convert.ToInt32(item.Name);
            // The action runs after GroupId is set and before both lists are rebuilt; the left
            // count label is refreshed here because Init's label update does not run on later
            // changes.
            Action("ModelNReportSelector.GroupChange");

            this.chkName_CheckedChanged(this, new EventArgs());
            lblFormSelect.Text= string.Format("可选报表：{0}个", lstFormList.Items.Count);
        }

        /// <summary>
        /// 显示方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkName_CheckedChanged(object sender, EventArgs e)
        {
            // With the name box unchecked, titles alone are shown whatever chkTitle says. The
            // other handlers call this method as the common way to re-render both lists in the
            // current mode.
            if (chkName.Checked)
            {
                if (chkTitle.Checked)
                {
                    ShowCodeAndTitleOfList();
                }
                else
                {
                    ShowCodeOfList();
                }
            }
            else
            {
              ShowTitleOfList();  
            }
        }

        private void chkTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Resolves to the same mode as chkName_CheckedChanged: both checked gives code and
            // title, name alone gives code, anything else gives title only.
            if (chkTitle.Checked)
            {
                if (chkName.Checked)
                {
                    ShowCodeAndTitleOfList();
                }
                else
                {
                    ShowTitleOfList();
                }
            }
            else
            {
                if (chkName.Checked)
                {
                    ShowCodeOfList();
                }
                else
                {
                    ShowTitleOfList();
                }
               
            }
        }

        /// <summary>
        /// 显示标识和信息
        /// </summary>
        private void ShowCodeAndTitleOfList()
        {
            // Rebuilds both lists from the dictionaries with new ListBoxFormItem objects that copy
            // Id, Key and Tag and carry the display text. Example: Key "A01" with Title "Cash"
            // shows as "[A01]Cash".
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();

            try
            {
                // 列表-表单列表
                lstFormList.Items.Clear();
                if (FormList!=null&&FormList.Count>0)
                {
                    foreach (var item in FormList)
                    {
                        var value = item.Value;
                        // The entry under dictionary key 0 shows its title alone, without the
                        // bracketed Key, both in this mode and in the code-only mode.
                        if (item.Key == 0)
                        {
                            lstFormList.Items.Add(new ListBoxFormItem(value.Id, value.Title, value.Key, value.Tag));
                        }
                        else
                        {
                            string text = string.Format("[{0}]{1}", value.Key, value.Title);
                            lstFormList.Items.Add(new ListBoxFormItem(value.Id, text, value.Key, value.Tag));    
                        }
                       
                    }
                }

                // 列表-已选表单
                lstResult.Items.Clear();
                if (FormSelectResult != null && FormSelectResult.Count > 0)
                {
                    foreach (var item in FormSelectResult)
                    {
                        var value = item.Value;
                        if (item.Key == 0)
                        {
                            lstResult.Items.Add(new ListBoxFormItem(value.Id, value.Title, value.Key, value.Tag));
                        }
                        else
                        {
                            string text = string.Format("[{0}]{1}", value.Key, value.Title);
                            lstResult.Items.Add(new ListBoxFormItem(value.Id, text, value.Key, value.Tag));   
                        }
                       
                    }
                }
            }
            finally
            {
                lstFormList.EndUpdate();
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 显示信息
        /// </summary>
        private void ShowTitleOfList()
        {
            // Same rebuild as the other render methods, but every entry, including key 0, shows
            // only its Title.
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();

            try
            {
                // 列表-表单列表
                lstFormList.Items.Clear();
                if (FormList != null && FormList.Count > 0)
                {
                    foreach (var item in FormList)
                    {
                        var value = item.Value;
                        string text = string.Format("{0}", value.Title);
                        lstFormList.Items.Add(new ListBoxFormItem(value.Id, text, value.Key, value.Tag));
                    }
                }

                // 列表-已选表单
                lstResult.Items.Clear();
                if (FormSelectResult != null && FormSelectResult.Count > 0)
                {
                    foreach (var item in FormSelectResult)
                    {
                        var value = item.Value;
                        string text = string.Format("{0}", value.Title);
                        lstResult.Items.Add(new ListBoxFormItem(value.Id, text, value.Key, value.Tag));
                    }
                }
            }
            finally
            {
                lstFormList.EndUpdate();
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 显示标识
        /// </summary>
        private void ShowCodeOfList()
        {
            // Shows only the bracketed Key, e.g. "[A01]", except for the key 0 entry, which keeps
            // its title.
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();

            try
            {
                // 列表-表单列表
                lstFormList.Items.Clear();
                if (FormList != null && FormList.Count > 0)
                {
                    foreach (var item in FormList)
                    {
                        var value = item.Value;
                        if (item.Key == 0)
                        {
                            lstFormList.Items.Add(new ListBoxFormItem(value.Id, value.Title, value.Key, value.Tag));
                        }
                        else
                        {
                            string text = string.Format("[{0}]", value.Key);
                            lstFormList.Items.Add(new ListBoxFormItem(value.Id, text, value.Key, value.Tag));
                        }
                    }
                }

                // 列表-已选表单
                lstResult.Items.Clear();
                if (FormSelectResult != null && FormSelectResult.Count > 0)
                {
                    foreach (var item in FormSelectResult)
                    {
                        var value = item.Value;
                        if (item.Key == 0)
                        {
                            lstResult.Items.Add(new ListBoxFormItem(value.Id, value.Title, value.Key, value.Tag));
                        }
                        else
                        {
                            string text = string.Format("[{0}]", value.Key);
                            lstResult.Items.Add(new ListBoxFormItem(value.Id, text, value.Key, value.Tag));
                        }
                    }
                }
            }
            finally
            {
                lstFormList.EndUpdate();
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 选择列表框中的行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Each selected left item is mapped back to its FormList entry through its Id, and ids
            // already picked are skipped, so selecting the same form again adds nothing.
            lstResult.BeginUpdate();

            try
            {
                if (lstFormList.SelectedItems.Count > 0)
                {
                    foreach (var item in lstFormList.SelectedItems)
                    {
                        ListBoxFormItem tempItem = FormList[(((ListBoxFormItem)item).Id)];
                        if (FormSelectResult.ContainsKey(tempItem.Id) == false)
                        {
                            FormSelectResult.Add(tempItem.Id, tempItem);
                        }

                    }

                    // The re-render comes after the loop because it clears lstFormList.Items,
                    // which would change SelectedItems during the enumeration; the rebuild also
                    // drops the left selection, and the count is read after it.
                    chkName_CheckedChanged(this, new EventArgs());
                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 选择列表框中的所有行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllSelect_Click(object sender, EventArgs e)
        {
            SelectAllForms();
        }

        public void SelectAllForms()
        {
            // Takes every item currently in lstFormList, so only forms of the selected group are
            // added; with an empty list it still re-renders and the count stays the same.
            lstResult.BeginUpdate();

            try
            {
                foreach (var item in lstFormList.Items)
                {
                    ListBoxFormItem tempItem = FormList[(((ListBoxFormItem)item).Id)];
                    if (FormSelectResult.ContainsKey(tempItem.Id) == false)
                    {
                        FormSelectResult.Add(tempItem.Id, tempItem);
                    }
                }
                chkName_CheckedChanged(this, new EventArgs());
                lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 删除已选报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            lstResult.BeginUpdate();

            try
            {
                if (lstResult.SelectedItems.Count > 0)
                {
                    // Walks the selection from the end because each removal from lstResult.Items
                    // also drops that item from SelectedItems; going backwards keeps the lower
                    // indexes valid. Example: with rows 0, 1 and 2 selected, removing 2 first
                    // leaves 0 and 1 where they were.
                    for (int i = lstResult.SelectedItems.Count-1; i >=0 ; i--)
                    {
                        ListBoxFormItem item = (ListBoxFormItem)lstResult.SelectedItems[i];
                        if (FormSelectResult.ContainsKey(((ListBoxFormItem)item).Id))
                        {
                            FormSelectResult.Remove(item.Id);
                            // The list item is removed directly instead of re-rendering, so the
                            // left list and the display mode stay as they are.
                            lstResult.Items.Remove(item);
                        }
                    }

                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 删除所有已选报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllDelete_Click(object sender, EventArgs e)
        {
            lstResult.BeginUpdate();

            try
            {
                // The dictionary and the view are cleared together so the count label matches the
                // selection.
                FormSelectResult.Clear();
                lstResult.Items.Clear();

                lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 通过鼠标双击左侧表项将选中的表项移到右侧列表中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstFormList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            lstResult.BeginUpdate();

            try
            {
                // Only SelectedItem is moved, not every highlighted row; nothing happens when the
                // double-click leaves no selection.
                if (lstFormList.SelectedItem != null)
                {
                    ListBoxFormItem tempItem = FormList[(((ListBoxFormItem)lstFormList.SelectedItem).Id)];
                    if (FormSelectResult.ContainsKey(tempItem.Id) == false)
                    {
                        FormSelectResult.Add(tempItem.Id, tempItem);
                    }

                    chkName_CheckedChanged(this, new EventArgs());
                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 通过鼠标双击右侧表项将选中的表项从已选列表中移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstResult_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            lstResult.BeginUpdate();

            try
            {
                // Removes the item the same way Delete does, first from FormSelectResult and then
                // from the list; the count label updates even when the id was not in the
                // dictionary.
                if (lstResult.SelectedItem != null)
                {
                    ListBoxFormItem item = (ListBoxFormItem)lstResult.SelectedItem;
                    if (FormSelectResult.ContainsKey(item.Id))
                    {
                        FormSelectResult.Remove(item.Id);
                        lstResult.Items.Remove(item);
                    }


                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 确定选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Ids are converted to strings in the dictionary's enumeration order.
            foreach (var item in FormSelectResult.Keys)
            {
                FormIdList.Add(item.ToString());
            }

            // When the control is hosted in a form, OK is reported through that form's
            // DialogResult before FormClose runs.
            if (this.ParentForm != null)
            {
                this.ParentForm.DialogResult = DialogResult.OK;
            }
            FormClose();
        }

        /// <summary>
        /// 取消选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves FormIdList untouched but does not undo changes made to
            // FormSelectResult while the picker was open.
            if (this.ParentForm != null)
            {
                this.ParentForm.DialogResult = DialogResult.Cancel;
            }
            FormClose();
        }

        #endregion
    }
}
