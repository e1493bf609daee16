/*
 * Lets the user move report forms from an available list into a selected list, with a combo box to
 * choose the form group. The state lives in two dictionaries. FormList holds the available forms,
 * read after the named model actions run, and FormSelectResult holds the chosen forms, keyed by
 * Id. The list boxes are only views rebuilt from these through chkName_CheckedChanged, which picks
 * one of three render methods from the two display check boxes. Loading creates both dictionaries
 * and runs Init, which requests data, fills the group combo and sets its index; the resulting
 * change event renders the lists. The select, double-click, delete and clear handlers edit
 * FormSelectResult, then re-render or remove the shown copy, and update the count label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.CommonControl;
using CaltaFen.ROL.FmlRun.CS;
namespace CaltaFen.ROL.Client.GuideCommon
{
    /// <summary>
    /// 报表选择器。
    /// </summary>
    public partial class ReportSelector : UIControl
    {
        /// <summary>
        /// False until the first group-combo change after a load. That first change, raised by
        /// Init, only renders what the init action loaded instead of running the group-change
        /// action a second time. ReportSelector_Load resets it to false, so Reload repeats the same
        /// sequence.
        /// </summary>
        private bool IsPostBack = false; //页面是否为回传。
        #region Binding property
        /// <summary>
        /// 任务编号。
        /// </summary>
        public Int32 TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 单位分组编号。
        /// </summary>
        public Int32 GroupId
        {
            get;
            set;
        }

        /// <summary>
        /// 单位分组。
        /// </summary>
        public Dictionary<Int32, String> GroupList
        {
            get;
            set;
        }

        /// <summary>
        /// 报表列表。
        /// </summary>
        public Dictionary<Int32, ListBoxFormItem> FormList
        {
            // Available forms of the current group, keyed by Id. The select handlers look up
            // FormList[item.Id] so that they keep the stored item rather than the display copy
            // held by the list box. ReportSelector_Load replaces it with an empty dictionary
            // before Init runs.
            get;
            set;
        }

        /// <summary>
        /// 报表过滤器。
        /// </summary>
        public FormSelectFilter FormFilter
        {
            get;
            set;
        }

        /// <summary>
        /// 全部报表数量。
        /// </summary>
        public Int32 AllFormCount
        {
            get;
            set;
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperateType { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 实体Key
        /// </summary>
        public string EntityKey { get; set; }

        #endregion
        #region Property
        /// <summary>
        /// 数据面代码
        /// </summary>
        public string DataAreaCode { get; set; }
        /// <summary>
        /// 弹出表单选择的标题
        /// </summary>
        public string CallFormChooseTitle { get; set; }
        /// <summary>
        /// 支持循环报表自动防冲 提交动作
        /// 再次选择表单进行初始化展现所用
        /// </summary>
        public Dictionary<int, ListBoxFormItem> FormSelectResult { get; set; }
        #endregion
        #region Pulic Method
        /// <summary>
        /// 是否打印空表
        /// </summary>
        public bool IsPrintEmptyForm
        {
            get
            {
                // True when the check box is hidden or unchecked, so empty forms count as
                // printable unless the box is both shown and checked. With the designer defaults
                // (hidden, checked) this returns true.
                return (this.chkPrintForm.Visible == false || this.chkPrintForm.Checked == false);
            }
        }
        /// <summary>
        /// 是否打印空表可见性
        /// </summary>
        [Description("是否打印空表可见性"), DefaultValue(false)]
        public bool ChkPrintFormVisible
        {
            get
            {
                return this.chkPrintForm.Visible;
            }

            set
            {
                // Only visibility changes here; the box keeps its checked state. Showing it while
                // it is still checked by default makes IsPrintEmptyForm return false until the
                // user unchecks it.
                this.chkPrintForm.Visible = value;
            }
        }
        #endregion
        
        #region Private Method
        /// <summary>
        /// 构造函数。
        /// </summary>
        public ReportSelector()
        {
            // InitializeComponent must run first because InitEvent attaches handlers to the
            // controls it creates. No data is requested here; that waits for the Load event.
            InitializeComponent();
            InitEvent();
        }

        /// <summary>
        /// 初始化事件。
        /// </summary>
        private void InitEvent()
        {
            btnAllDelete.Click += new EventHandler(btnAllDelete_Click);
            btnAllSelect.Click += new EventHandler(btnAllSelect_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
            btnSelect.Click += new EventHandler(btnSelect_Click);
            cmbFormGroup.SelectedIndexChanged += new EventHandler(cmbFormGroup_SelectedIndexChanged);
            chkName.CheckedChanged += new EventHandler(chkName_CheckedChanged);
            chkTitle.CheckedChanged += new EventHandler(chkTitle_CheckedChanged);
            lstFormList.MouseDoubleClick += new MouseEventHandler(lstFormList_MouseDoubleClick);
            lstFormList.SelectedIndexChanged += new EventHandler(lstFormList_SelectedIndexChanged);
            lstResult.MouseDoubleClick += new MouseEventHandler(lstResult_MouseDoubleClick);
            lstResult.SelectedIndexChanged += new EventHandler(lstResult_SelectedIndexChanged);
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        private void Init()
        {
            // FormList must be non-null here. Init is only reached through ReportSelector_Load,
            // which has just created it.
            FormList.Clear();
            // A non-empty CallFormChooseTitle selects the upload-state variant of this init action
            // and also of the group-change action in cmbFormGroup_SelectedIndexChanged.
            if (string.IsNullOrEmpty(CallFormChooseTitle))
            {
                Action("ModelNReportSelector.Init");    
            }
            else
            {
                Action("ModelNReportSelector.InitWithUploadState");
            }
            // Drawing of all three controls is suspended until the finally block, which ends the
            // updates even if a step in between throws.
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();
            cmbFormGroup.BeginUpdate();
            try
            {
                lstResult.Items.Clear();
                cmbFormGroup.Items.Clear();
                // The first combo entry stands for all forms with the value -1, so a GroupList key
                // of -1 is skipped below to keep it from appearing twice.
                cmbFormGroup.Items.Add(new ListBoxItem("-1", "所有表单"));
                if (GroupList != null && GroupList.Count > 0)
                {
                    foreach (KeyValuePair<Int32, String> kvp in GroupList)
                    {
                        if (kvp.Key != -1)
                        {
                            cmbFormGroup.Items.Add(new ListBoxItem(kvp.Key.ToString(), kvp.Value));
                        }
                    }
                }
                // This assignment raises cmbFormGroup_SelectedIndexChanged, and that call is
                // the one that fills both list boxes on load.
                cmbFormGroup.SelectedIndex = 0;
                // Called directly so that btnSelect and btnDelete match the selections of the
                // freshly built lists. With nothing selected after the rebuild, both buttons come
                // out disabled.
                lstFormList_SelectedIndexChanged(lstFormList, new EventArgs());
                lstResult_SelectedIndexChanged(lstResult, new EventArgs());
                // The counts are read after the combo change has rendered the lists, so they
                // reflect the forms just loaded.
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

        /// <summary>
        /// 默认选择列表。
        /// </summary>
        public Dictionary<Int32, ListBoxFormItem> DefaultSelect
        {
            set
            {
                // Merges the given forms into FormSelectResult without replacing existing entries,
                // so a key that is already present keeps its old item. FormSelectResult must
                // already exist, which ReportSelector_Load ensures, so set this after the control
                // has loaded or after Reload. A null value changes nothing.
                Dictionary<Int32, ListBoxFormItem> d = value;
                if (d != null)
                {
                    try
                    {
                        this.lstResult.BeginUpdate();
                        foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in d)
                        {
                            if (!FormSelectResult.ContainsKey(kvp.Key))
                            {
                                FormSelectResult.Add(kvp.Key, kvp.Value);
                            }
                        }
                        // Rebuilds both lists in the current display mode so the merged entries
                        // appear, then the label counts the rebuilt lstResult.
                        chkName_CheckedChanged(this, new EventArgs());
                        this.lblResult.Text = string.Format("已选报表：{0}个 ", this.lstResult.Items.Count);
                    }
                    finally
                    {
                        this.lstResult.EndUpdate();
                    }
                }
            }
        }
        #endregion
        #region Event Handler
        private void ReportSelector_Load(object sender, EventArgs e)
        {
            // Both dictionaries are replaced, so loading or Reload drops any earlier selection;
            // DefaultSelect can restore one afterwards.
            this.FormList = new Dictionary<Int32, ListBoxFormItem>();
            this.FormSelectResult = new Dictionary<int, ListBoxFormItem>();
            this.IsPostBack = false;
            this.Init();
        }
        /// <summary>
        /// 再次加载报表选择器
        /// </summary>
        public void Reload()
        {
            // Runs the whole load sequence again: fresh dictionaries, IsPostBack back to false,
            // and Init, which requests the data again.
            this.ReportSelector_Load(this, new EventArgs());
        }
        /// <summary>
        /// 表单分组选择。
        /// </summary>
        private void cmbFormGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This is the first change after a load, raised by Init setting index 0. It marks
            // later changes as real group changes and only renders what the init action already
            // loaded.
            if (!this.IsPostBack)
            {
                this.IsPostBack = true;
                chkName_CheckedChanged(this, new EventArgs());
                return;
            }
            // GroupId is parsed from the chosen item's Name before the action runs. For the
            // all-forms entry this is -1; for the other entries it is the GroupList key they were
            // built from.
            ListBoxItem lbi = (ListBoxItem)this.cmbFormGroup.SelectedItem;
            this.GroupId = Convert.ToInt32(lbi.Name);
            if (string.IsNullOrEmpty(CallFormChooseTitle))
            {   
                Action("ModelNReportSelector.GroupChange");
            }
            else
            {
                Action("ModelNReportSelector.GroupChangeWithUploadState");    
            }
            // Re-renders from the FormList the action left while keeping FormSelectResult, so
            // forms chosen under other groups stay in the result list.
            chkName_CheckedChanged(this, new EventArgs() );
            lblFormSelect.Text = string.Format("可选报表：{0}个", lstFormList.Items.Count);
        }

        /// <summary>
        /// 是否显示表单编号。
        /// </summary>
        private void chkName_CheckedChanged(object sender, EventArgs e)
        {
            // Picks the renderer from both boxes. Name and title give "[key]title", name only
            // gives "[key]", and title only or neither gives just the title.
            // chkTitle_CheckedChanged maps the same four cases to the same renderers.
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

        /// <summary>
        /// 是否显示表单标题。
        /// </summary>
        private void chkTitle_CheckedChanged(object sender, EventArgs e)
        {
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
        /// 报表列表显示表单标识和标题。
        /// </summary>
        private void ShowCodeAndTitleOfList()
        {
            // Clears both lists and refills them from the two dictionaries with new
            // ListBoxFormItem copies whose text is formatted here; the stored items are not
            // changed. For example, Key A01 with Title Income is shown as "[A01]Income".
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();
            try
            {
                lstFormList.Items.Clear();
                if (FormList != null && FormList.Count > 0)
                {
                    foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in FormList)
                    {
                        ListBoxFormItem item = kvp.Value;
                        // The entry stored under dictionary key 0 is shown by its plain title,
                        // without a bracketed key.
                        if (kvp.Key == 0)
                        {
                            lstFormList.Items.Add(new ListBoxFormItem(item.Id, item.Title, item.Key, item.Tag));
                        }
                        else
                        {
                            String str = string.Format("[{0}]{1}", item.Key, item.Title);
                            lstFormList.Items.Add(new ListBoxFormItem(item.Id, str, item.Key, item.Tag));
                        }
                    }
                }
                lstResult.Items.Clear();
                if (FormSelectResult != null && FormSelectResult.Count > 0)
                {
                    foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in FormSelectResult)
                    {
                        ListBoxFormItem item = kvp.Value;
                        if (kvp.Key == 0)
                        {
                            lstResult.Items.Add(new ListBoxFormItem(item.Id, item.Title, item.Key, item.Tag));
                        }
                        else
                        {
                            String str = string.Format("[{0}]{1}", item.Key, item.Title);
                            lstResult.Items.Add(new ListBoxFormItem(item.Id, str, item.Key, item.Tag));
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
        /// 报表列表只显示表单标题。
        /// </summary>
        private void ShowTitleOfList()
        {
            // Same rebuild as ShowCodeAndTitleOfList, except that every entry, the key-0 entry
            // included, shows only its title.
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();
            try
            {
                lstFormList.Items.Clear();
                if (FormList != null && FormList.Count > 0)
                {
                    foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in FormList)
                    {
                        ListBoxFormItem item = kvp.Value;
                        String str = string.Format("{0}", item.Title);
                        lstFormList.Items.Add(new ListBoxFormItem(item.Id, str, item.Key, item.Tag));
                    }
                }
                lstResult.Items.Clear();
                if (FormSelectResult != null && FormSelectResult.Count > 0)
                {
                    foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in FormSelectResult)
                    {
                        ListBoxFormItem item = kvp.Value;
                        String str = string.Format("{0}", item.Title);
                        lstResult.Items.Add(new ListBoxFormItem(item.Id, str, item.Key, item.Tag));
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
        /// 报表列表只显示表单标识。
        /// </summary>
        private void ShowCodeOfList()
        {
            // Same rebuild, showing the bracketed key alone, e.g. "[A01]"; the key-0 entry still
            // shows its title.
            lstFormList.BeginUpdate();
            lstResult.BeginUpdate();
            try
            {
                lstFormList.Items.Clear();
                if (FormList != null && FormList.Count > 0)
                {
                    foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in FormList)
                    {
                        ListBoxFormItem item = kvp.Value;
                        if (kvp.Key == 0)
                        {
                            lstFormList.Items.Add(new ListBoxFormItem(item.Id, item.Title, item.Key, item.Tag));
                        }
                        else
                        {
                            String str = string.Format("[{0}]", item.Key);
                            lstFormList.Items.Add(new ListBoxFormItem(item.Id, str, item.Key, item.Tag));
                        }
                    }
                }
                lstResult.Items.Clear();
                if (FormSelectResult != null && FormSelectResult.Count > 0)
                {
                    foreach (KeyValuePair<Int32, ListBoxFormItem> kvp in FormSelectResult)
                    {
                        ListBoxFormItem item = kvp.Value;
                        if (kvp.Key == 0)
                        {
                            lstResult.Items.Add(new ListBoxFormItem(item.Id, item.Title, item.Key, item.Tag));
                        }
                        else
                        {
                            String str = string.Format("[{0}]", item.Key);
                            lstResult.Items.Add(new ListBoxFormItem(item.Id, str, item.Key, item.Tag));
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
        /// 选择表单。
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Adds each selected available form, fetched from FormList by Id so the stored item
            // rather than the display copy is kept. Forms already chosen are skipped, and then
            // both lists are re-rendered.
            lstResult.BeginUpdate();
            try
            {
                if (lstFormList.SelectedItems.Count > 0)
                {
                    foreach (Object obj in lstFormList.SelectedItems)
                    {
                        ListBoxFormItem item = FormList[((ListBoxFormItem)obj).Id];
                        if (!FormSelectResult.ContainsKey(item.Id))
                        {
                            FormSelectResult.Add(item.Id, item);
                        }
                    }
                    chkName_CheckedChanged(this, new EventArgs());
                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
                else
                {
                    // Nothing is selected, so only a message is shown and neither list changes.
                    CommonMsgDlg.MsgDlg("请选择表单。");
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 全部选择表单。
        /// </summary>
        private void btnAllSelect_Click(object sender, EventArgs e)
        {
            lstResult.BeginUpdate();
            try
            {
                // Takes every form currently shown in lstFormList, which mirrors the current
                // FormList; Ids that are already chosen are skipped.
                foreach (Object obj in lstFormList.Items)
                {
                    ListBoxFormItem item = FormList[((ListBoxFormItem)obj).Id];
                    if (!FormSelectResult.ContainsKey(item.Id))
                    {
                        FormSelectResult.Add(item.Id, item);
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
        /// 删除表单。
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            lstResult.BeginUpdate();
            try
            {
                if (lstResult.SelectedItems.Count > 0)
                {
                    // Walks backwards because removing an item from lstResult also removes it from
                    // SelectedItems, and a forward walk would skip entries. The shown copy is
                    // removed directly, so no re-render is needed.
                    for (int i = lstResult.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        ListBoxFormItem item = (ListBoxFormItem)lstResult.SelectedItems[i];
                        if (FormSelectResult.ContainsKey(item.Id))
                        {
                            FormSelectResult.Remove(item.Id);
                            lstResult.Items.Remove(item);
                        }
                    }
                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
                else
                {
                    CommonMsgDlg.MsgDlg("请选择需要删除的表单。");
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 全部删除表单。
        /// </summary>
        private void btnAllDelete_Click(object sender, EventArgs e)
        {
            lstResult.BeginUpdate();
            try
            {
                // Clears both the data and its view; lstFormList is left as it is.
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
        /// 选择列表双击事件。
        /// </summary>
        private void lstFormList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            lstResult.BeginUpdate();
            try
            {
                if (lstFormList.SelectedItem != null)
                {
                    // The index is saved because re-rendering clears and refills lstFormList,
                    // which loses its selection. Setting it back keeps the same row selected; for
                    // example, double-clicking row 3 adds that form and leaves row 3 highlighted.
                    int sIndex = lstFormList.SelectedIndex;
                    ListBoxFormItem item = FormList[((ListBoxFormItem)lstFormList.SelectedItem).Id];
                    if (!FormSelectResult.ContainsKey(item.Id))
                    {
                        FormSelectResult.Add(item.Id, item);
                    }
                    chkName_CheckedChanged(this, new EventArgs());
                    lstFormList.SelectedIndex = sIndex;
                    lblResult.Text = string.Format("已选报表：{0}个 ", lstResult.Items.Count);
                }
            }
            finally
            {
                lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// 结果列表双击事件。
        /// </summary>
        private void lstResult_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            lstResult.BeginUpdate();
            try
            {
                if (lstResult.SelectedItem != null)
                {
                    // Removes the double-clicked entry directly, as btnDelete does for a single
                    // item, without re-rendering the lists.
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
        /// 选择列表选择事件。
        /// </summary>
        private void lstFormList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // btnSelect stays enabled only while some row of lstFormList is selected; an index of
            // -1 means no row is selected.
            if (lstFormList.SelectedIndex == -1)
            {
                this.btnSelect.Enabled = false;
            }
            else
            {
                this.btnSelect.Enabled = true;
            }
        }

        /// <summary>
        /// 结果列表选择事件。
        /// </summary>
        private void lstResult_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule for btnDelete, applied to the selection in lstResult.
            if (lstResult.SelectedIndex == -1)
            {
                this.btnDelete.Enabled = false;
            }
            else
            {
                this.btnDelete.Enabled = true;
            }
        }
        #endregion
    }
}
