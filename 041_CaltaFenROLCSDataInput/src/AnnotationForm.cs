/*
 * A user control that collects annotations for a set of forms, either as one text for the whole
 * table on the first tab or as one text per form in a grid that is built on the second tab. Its
 * public properties are bound through the designer's provider, so the OK handler fills them in
 * before calling the model's submit action. The grid is created once, when the second tab is first
 * selected. It is filled from _lst, and existing text is taken from Commets. _froms maps each grid
 * row back to its form id so the entered text can be keyed by form.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Workflow.Report.ToDo;
using JQGridViewControl;

#endregion

namespace CaltaFen.ROL.CS.DataInput
{
    public sealed partial class AnnotationForm : UIControl
    {

        #region 属性定义
        /// <summary>
        /// 当前操作
        /// 新增
        /// 编辑
        /// </summary>
        public string OperateName { get; set; }

        public WorkItemsInfo CurrentWorkInfo { get; set; }
        public string MultiContent { get; set; }
        public Dictionary<int, string> Commets { get; set; }
        public Dictionary<int, string> EachContents { get; set; }
        public List<WorkItemData> WorkItems { get; set; }
        public Dictionary<int, string> _lst = new Dictionary<int, string>(); //FormId->Text
        /// <summary>
        /// Filled only by SetInformationToWindow. Keys start at 2 because grid row 0 is hidden and
        /// row 1 is the header.
        /// </summary>
        public Dictionary<int, int> _froms = new Dictionary<int, int>(); //RowNum->FormId
        #endregion
        /// <summary>
        /// Button clicks are wired here rather than in the designer code. The other two handlers
        /// are attached in InitializeComponent.
        /// </summary>
        public AnnotationForm()
        {
            InitializeComponent();
            btnOK.Click += BtnOkClick;
            btnCancel.Click += BtnCancelClick;
            
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs the GetComents action on the model named ModelNCsCommentModel, which
            // InitializeComponent registers with providerSource1 as its provider.
            this.Action("ModelNCsCommentModel.GetComents");
        }

        /// <summary>
        /// While "sync all" is checked, an edit to the first data row's content cell (column 2, row
        /// 2) is copied into every later data row.
        /// </summary>
        private void InstanceGridOnSetCellData(object sender, IJQGridViewEvents_OnSetCellDataEvent e)
        {
            if (e.colNum == 2 && e.rowNum == 2 && chksynAll.Checked)
            {
                var data = e.data;
                // The loop covers rows 3 through RowCount-1. For example, with RowCount 5, i takes
                // the values 1 and 2, so rows 3 and 4 are written.
                for (var i = 1; i < this.axJQGridView.GridData.RowCount-2; i++)
                {
                    var npSelect = this.axJQGridView.GridData.GetCell(2, i+2);
                    // The lock is lifted only for the write, so the copied rows stay read-only
                    // while syncing is on.
                    npSelect.CanModify = true;
                    npSelect.CellData = data;
                    npSelect.CanModify = false;
                }
            }
        }

        private void axJQGridView_SizeChanged(object sender, EventArgs e) {
            // Keeps the content column filling the width that is left after 230 is subtracted.
            // That 230 covers the 200 given to the form column in SetInformationToWindow.
            axJQGridView.GridData.set_ColWidths(2, axJQGridView.Width - 230);
        }

        /// <summary>
        /// Keeps the entries of CurrentWorkInfo.Works whose FormId is a key of _lst, in Works
        /// order.
        /// </summary>
        private List<WorkItemData> GetSelectWorkItemForms()
        {
            var workInfo = this.CurrentWorkInfo;
            var workItemDatas = new List<WorkItemData>();
            for (int i = 0; i < workInfo.Works.Length; i++)
            {
                if (_lst.ContainsKey(workInfo.Works[i].FormId))
                {
                    workItemDatas.Add(workInfo.Works[i]);
                }
            }
            return workItemDatas;
        }

        /// <summary>
        /// The values are collected into the bound properties before the OnSubmit action runs, so
        /// the provider reads the current input. The host form is hidden while the submit runs.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            // Returns before anything is collected or hidden, so the dialog stays open for the
            // user to correct.
            if (CurrentWorkInfo.IsMustInputWholeComment && string.IsNullOrEmpty(rtxText.Text))
            {
                CommonMsgDlg.MsgDlg("提示", "必须填写整表批注!");
                return;
            }
            try
            {
                ShowGIFProc.Start("", "操作进行中，请稍候");
                MultiContent = this.rtxText.Text;
                // This is null if the second tab was never opened, because the grid does not exist
                // until then.
                EachContents = GetEachContext();
                WorkItems = GetSelectWorkItemForms();

                if (ParentForm != null) {
                    ParentForm.Hide();
                    ParentForm.Visible = false;
                }

                this.Action("ModelNCsCommentModel.OnSubmit");

                // Reached only if OnSubmit does not throw; on an exception the host is shown again
                // and no DialogResult is set, while the progress display still ends in finally.
                if (ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.OK;
                    ParentForm.Close();
                }
            }
            catch (Exception ex)
            {
                // Shows the host again so the user can retry after reading the warning.
                if (ParentForm != null)
                {
                    ParentForm.Visible = true;
                }
                CommonMsgDlg.WarnDlg(ex.Message);
            }
            finally
            {
                ShowGIFProc.End();
            }
        }     

        /// <summary>
        /// Builds a FormId-to-Title map from the forms of every group titled "所有报表". It returns
        /// null for a null or empty array. A FormId that appears twice makes Dictionary.Add throw.
        /// </summary>
        private static Dictionary<int, string> GetAllForms(CaltaFen.ROL.UI.DataInput.FormSelector.FormGroupItem[] groupItems)
        {
            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            if (groupItems == null || groupItems.Length == 0)
            {
                return null;
            }
            for (int index = 0; index < groupItems.Count(); index++)
            {
                if (groupItems[index].Title == "所有报表")
                {
                    for (int j = 0; j < groupItems[index].Forms.Count(); j++)
                    {
                        dictionary.Add(groupItems[index].Forms[j].FormId, groupItems[index].Forms[j].Title);
                    }
                }
                if (groupItems[index].Groups != null && groupItems[index].Groups.Count() > 0)
                {
                    GetAllForms(groupItems[index].Groups);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Closes the host with Cancel and sets nothing.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
                ParentForm.Close();
            }
        }

        /// <summary>
        /// Lays out a grid with 3 columns and list.Count+2 rows. Column 0 and row 0 are hidden, row
        /// 1 is the header, and data starts at row 2. For example, 3 forms give Reset(3, 5), data
        /// rows 2–4, and _froms {2→id0, 3→id1, 4→id2}.
        /// </summary>
        public void SetInformationToWindow(Dictionary<int, string> list)
        {
            axJQGridView.BeginUpdate();
            try
            {
                axJQGridView.ActOptions |= (int)(JQGVActEnum.NOACTION_CANTABKEYTO_CANTEMPTYINSEL);
                axJQGridView.ActOptions |= (int)(JQGVActEnum.CANNOTPASTE);
                axJQGridView.GridData.Reset(3, list.Count+2);
                // Hiding column 0 and row 0 makes cell (1,1) the top-left visible cell.
                axJQGridView.set_ColVisible(0, false);
                axJQGridView.set_RowVisible(0, false);
                var firstGridCell = axJQGridView.GridData.GetCell(1, 1);
                firstGridCell.CellData = "表单";
                firstGridCell.SilverHead = true;
                firstGridCell.CanModify = false;
                firstGridCell.HorzAlign = TxCellTextAlign.AlighCenter;
                firstGridCell = axJQGridView.GridData.GetCell(2, 1);
                firstGridCell.CellData = "内容";
                firstGridCell.SilverHead = true;
                firstGridCell.CanModify = false;
                firstGridCell.HorzAlign = TxCellTextAlign.AlighCenter;
                axJQGridView.GridData.set_ColWidths(1, 200);
                axJQGridView.GridData.set_ColWidths(2, axJQGridView.Width - 230);

                // i counts data entries. Entry i goes to grid row i+2.
                int i = 0;
                foreach (var item in list)
                {
                    firstGridCell = axJQGridView.GridData.GetCell(1, i + 2);
                    firstGridCell.CellData = item.Value;
                    firstGridCell.CanModify = false;
                    firstGridCell.HorzAlign = TxCellTextAlign.AlighLeft;
                    firstGridCell = axJQGridView.GridData.GetCell(2, i + 2);
                    firstGridCell.CanModify = true;
                    firstGridCell.WrapLine = true;
                    // Commets must be set before this runs. Forms without a stored comment start
                    // with an empty content cell.
                    if (Commets.ContainsKey(item.Key))
                    {
                        firstGridCell.CellData = Commets[item.Key];
                    }
                    firstGridCell.HorzAlign = TxCellTextAlign.AlighLeft;
                    // _froms is not cleared here, so a second call on the same rows would throw on
                    // duplicate keys. The tab handler calls this only when the grid is first
                    // created.
                    _froms.Add(i + 2, item.Key);
                    i++;
                }
                // Row 1 is marked as a header only when at least one data row exists.
                if (axJQGridView.RowCount > 2)
                {
                    axJQGridView.HeadRowCount = 1;
                }
            }
            finally
            {
                axJQGridView.EndUpdate();
            }
        }

        /// <summary>
        /// Returns true as soon as a Works entry has the given FormId.
        /// </summary>
        private bool IsFormInWork(int formId)
        {
            foreach (var i in CurrentWorkInfo.Works)
            {
                if (formId == i.FormId) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Reads every content cell from row 2 on and keys the non-empty ones by form id through
        /// _froms. It returns null when the grid was never created.
        /// </summary>
        private Dictionary<int, string> GetEachContext()
        {
            var dictionary = new Dictionary<int, string>();
            if (axJQGridView == null)
            {
                return null;
            }
            for (var npRows = 0; npRows < axJQGridView.RowCount - 2; npRows++)
            {
                var npSelect = axJQGridView.GridData.GetCell(2, npRows + 2);
                var val= npSelect.CellData;
                if (!string.IsNullOrEmpty(val))
                {
                    int formid;
                    // If a row has no mapping, formid stays 0.
                    _froms.TryGetValue(npRows+2, out formid);
                    // Form ids do not repeat, because _froms values come from the keys of the
                    // dictionary given to SetInformationToWindow.
                    dictionary.Add(formid,val);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// When checked, copies the first data row's content to all later rows and locks them. When
        /// unchecked, unlocks those rows but keeps their copied text. Row 2 stays editable in both
        /// states.
        /// </summary>
        private void chksynAll_CheckedChanged(object sender, EventArgs e)
        {
            panelcontect.Visible = true;
                if (chksynAll.Checked)
                {
                    var npSelect = this.axJQGridView.GridData.GetCell(2, 2);
                    var data = npSelect.CellData;
                    for (var i = 1; i < this.axJQGridView.GridData.RowCount - 2; i++)
                    {
                        npSelect = this.axJQGridView.GridData.GetCell(2, i+2);
                        npSelect.CellData = data;
                        npSelect.CanModify = false;
                    }
                }
                else
                {
                    var npSelect = this.axJQGridView.GridData.GetCell(2, 2); 
                    for (var i = 1; i < this.axJQGridView.GridData.RowCount - 2; i++)
                    {
                        npSelect = this.axJQGridView.GridData.GetCell(2, i + 2);
                        npSelect.CanModify = true;
                    }
                }           
        }

        /// <summary>
        /// Creates the grid lazily the first time the second tab is selected. On failure the field
        /// is reset to null, so the next selection tries again.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 1 && axJQGridView==null)
            {
                try
                {
                    axJQGridView = new AxJQGridView();
                    axJQGridView.BeginInit();
                    // The ActiveX grid is added to its panel inside the BeginInit/EndInit pair
                    // before being filled.
                    panelcontect.Controls.Add(axJQGridView);               
                    axJQGridView.Dock = DockStyle.Fill;
                    axJQGridView.EndInit();
                    axJQGridView.SizeChanged += axJQGridView_SizeChanged;
                    axJQGridView.OnSetCellData += InstanceGridOnSetCellData;
                    SetInformationToWindow(_lst);

                }
                catch (Exception ex)
                {
                    axJQGridView = null;
                    CommonMsgDlg.WarnDlg(ex.Message);
                }
            }
        }
    }
}
