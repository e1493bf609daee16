/*
 * Dialog for building input-adjustment offset entries in the upper grid and saving them under a
 * chosen rule. Entries come in two ways: one at a time through frmSingleSI, or by applying saved
 * common entries from the lower grid. The caller sets RuleGroups and QueryArgs before the form
 * loads, and the Load handler uses both to fill the rule tree and fetch the common entries. Each
 * entry occupies consecutive grid rows that share an id in column 9; GetInputSIList expects these
 * ids to run 1, 2, 3 and groups rows by them when confirm builds CttSubItems for
 * CttSIHandler.ModifyInputSI. Unit and subject cells store name|code, and only the name is
 * displayed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Client.CFS.Task.Task;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 输入调整分录界面
    /// </summary>
    public class frmInputAdjust : Form
    {
        /// <summary>
        /// 规则ID
        /// </summary>
        private int _ruleId;

        /// <summary>
        /// 规则分组
        /// </summary>
        public List<CFSRuleGroup> RuleGroups { private get; set; }

        /// <summary>
        /// 抵销查询参数
        /// </summary>
        public CttQueryArgs QueryArgs { private get; set; }

        /// <summary>
        /// 常用分录
        /// </summary>
        private List<CommonSubItem> CommonSubItems = new List<CommonSubItem>();

        /// <summary>
        /// 输入调整分录界面
        /// </summary>
        public frmInputAdjust()
        {
            // The designer creates the controls first; every statement below uses controls it
            // creates.
            InitializeComponent();
            // The common-entry pane starts hidden; chkShowCommon_CheckedChanged toggles the same
            // Panel2Collapsed flag later.
            chkShowCommon.Checked = false;
            this.splitContainer1.Panel2Collapsed = true;

            // Image indexes follow the key order set in InitializeComponent: 0 add, 1 apply, 2
            // delete, 3 edit, so both delete buttons share image 2.
            this.picAddAdjust.Image = this.imageList.Images[0];
            this.picApplyCommon.Image = this.imageList.Images[1];
            this.picDeleteAdjust.Image = this.imageList.Images[2];
            this.picModifyAdjust.Image = this.imageList.Images[3];
            this.picDeleteCommon.Image = this.imageList.Images[2];

            // Both grids get headers, locked columns and widths before the Load handler puts any
            // data in them.
            CttGridViewInit();
            CommonCttGridViewInit();
            // Both grids use the same display rule, so columns 2 to 5 show only the name part of
            // their name|code text.
            this.jqgvCommon.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvCommon_OnConvertShowText);
            this.jqgvAdjust.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvAdjust_OnConvertShowText);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The caller sees Cancel, and rows built in this dialog are not saved.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void frmInputAdjust_Load(object sender, EventArgs e)
        {
            try
            {
                // The rule tree is bound before the common entries are fetched, so if the fetch
                // throws, the tree is already filled but the common grid stays empty.
                BindRuleGroups();
                //常用分录
                CommonSubItems = CttSIHandler.GetCommonSI(QueryArgs.CldCompInfo.DWZDM, QueryArgs.TaskID, QueryArgs.CurrentPeriod);
                // The fetched list is also kept in CommonSubItems, because applying entries later
                // looks them up there by id instead of rereading the grid.
                this.LoadCommonSIGridData(this.CommonSubItems);
            }
            catch (Exception ex)
            {
                // Any failure in binding or loading is reported through MessageForm, and the
                // dialog stays open.
                CaltaFen.ROL.CFS.Service.Common.MessageForm.Show(ex, this);
            }
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // _ruleId is set only from the rule tree combo, so a value below 1 means nothing has
            // been picked yet.
            if (_ruleId < 1)
            {
                MessageBox.Show("请选择规则分组", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // An empty list (blank grid) and a null result (GetInputSIList stopped on a missing
            // main company) both end here, before anything is saved.
            var CttSIs = GetInputSIList();
            if (CttSIs == null || CttSIs.Count == 0)
            {
                MessageBox.Show("请录入抵销分录", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // ModifyInputSI receives the task, data area, unit and period from QueryArgs; a null
            // or empty result is treated as a failed insert and the dialog stays open.
            List<CttSubItems> cttsis = CttSIHandler.ModifyInputSI(CttSIs, QueryArgs.TaskID, QueryArgs.DataAreaCode, QueryArgs.CldCompInfo.DWZDM, QueryArgs.CurrentPeriod);
            if (cttsis != null && cttsis.Count > 0)
            {
                // Saved entries are appended to the handler's static CttSIList, so they remain
                // reachable through CttSIHandler after this dialog closes with OK.
                CttSIHandler.CttSIList.AddRange(cttsis);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show("数据库插入出错", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


        }

        /// <summary>
        /// 规则分组选择后得到对应的_ruleId
        /// </summary>
        private void combRuleGroup_TextChanged(object sender, EventArgs e)
        {
            // Tag is read as the selected id; when it is null, the previous _ruleId is kept.
            if (this.combRuleGroup.Tag != null)
            {
                _ruleId = System.Convert.ToInt32(this.combRuleGroup.Tag);
            }
        }
        #region 按钮事件
        /// <summary>
        /// 鼠标移到按钮上会出现提示信息
        /// </summary>
        private void ShowToolTip(CttSIHandler.BtnTypeEnum typeEnum,IWin32Window controlBtn)
        {
            // The tooltip text is the enum member's name, so each button's hint is the member name
            // from BtnTypeEnum.
            this.toolTip1.Show(typeEnum.ToString(), controlBtn);

        }

        private void picAddAdjust_MouseHover(object sender, EventArgs e)
        {
            // sender is the picture box itself; as a Control it is an IWin32Window the tooltip can
            // anchor to.
            ShowToolTip(CttSIHandler.BtnTypeEnum.新增, (IWin32Window)sender);

        }

        private void picModifyAdjust_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.修改, (IWin32Window)sender);

        }

        private void picDeleteAdjust_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.删除, (IWin32Window)sender);

        }

        private void picDeleteCommon_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.删除, (IWin32Window)sender);

        }

        private void picApplyCommon_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.应用, (IWin32Window)sender);

        }

        //应用到抵销分录
        private void picApplyCommon_Click(object sender, EventArgs e)
        {
            //获取选中的常用分录
            List<int> idList = GetSelectedCommonSIIDList();
            // With no checked rows in the common grid, a prompt is shown and nothing is applied.
            if (idList == null || idList.Count == 0)
            {
                MessageBox.Show("请选择要应用的常用分录", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            //常用分录筛选
            var selectedCommonSItemQuery = from s in CommonSubItems where idList.Contains(s.Ccsi_Id) select s;
            // The query keeps the order of CommonSubItems, not the order of the checked rows, so
            // applied entries are appended in load order.
            List<CommonSubItem> selectedCommonSItemList = selectedCommonSItemQuery.ToList();

            ApplyCommonSI(selectedCommonSItemList);

        }

        //删除常用分录
        private void picDeleteCommon_Click(object sender, EventArgs e)
        {
            // These are the stored common-entry ids from column 9, one per entry even when the
            // entry spans several rows.
            List<int> idList = GetSelectedCommonSIIDList();
            if (idList == null || idList.Count == 0)
            {
                MessageBox.Show("请选择要删除的常用分录", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Answering No leaves both the database and the grid unchanged.
            if (MessageBox.Show("确定删除选中的常用分录吗？", "提示",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // The grid is changed only after the database delete succeeds, so a failure leaves
            // every row in place.
            bool isSuccessDelete = CttSIHandler.DeleteCommonSI(idList, QueryArgs.CldCompInfo.DWZDM, QueryArgs.CurrentPeriod);
            if (!isSuccessDelete)
            {
                MessageBox.Show("数据库删除更新操作失败", "提示",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            //ocx清除相应行
            foreach (var id in idList)
            {
                // Rows are walked bottom-up so that DeleteRow does not shift the indexes still to
                // be checked.
                for (int i = this.jqgvCommon.RowCount - 1; i >= 1; i--)
                {
                    // Column 9 holds the id as text, so the comparison is made on the string form.
                    // Every row of a multi-row entry carries the same id and is removed.
                    if (this.jqgvCommon.GridData.GetCell(9, i).CellData.Equals(id.ToString()))
                    {
                        // The only remaining data row is cleared rather than deleted, so the grid
                        // keeps header row 0 plus one blank row (RowCount 2).
                        if (i == 1 && this.jqgvCommon.RowCount == 2)
                        {
                            this.jqgvCommon.GridData.Clear(0, 1, this.jqgvCommon.GridData.ColCount - 1, this.jqgvCommon.GridData.RowCount - 1, true);
                            this.jqgvCommon.RowCount = 2;
                            break;
                        }
                        this.jqgvCommon.GridData.DeleteRow(i);
                    }
                }
            }

            //重新设置序号
            refreshOcx(this.jqgvCommon, 10);
        }

        //是否展示常用分录
        private void chkShowCommon_CheckedChanged(object sender, EventArgs e)
        {
            // The check box only shows or hides the lower pane; the common grid keeps its data
            // either way.
            if (this.chkShowCommon.Checked)
            {
                this.splitContainer1.Panel2Collapsed = false;
            }
            else
            {
                this.splitContainer1.Panel2Collapsed = true;
            }
        }

        private void picDeleteAdjust_Click(object sender, EventArgs e)
        {
            // Each row whose column-1 check box is on is removed. The loop runs bottom-up so
            // deletions do not shift rows it has yet to visit.
            for (int i = this.jqgvAdjust.RowCount - 1; i >= 1; i--)
            {
                //非空判断,该单元格类型为3的,对应复选框类型
                if (this.jqgvAdjust.GridData.GetCell(1, i).ConvertToControlCell() != null &&
                    this.jqgvAdjust.GridData.GetCell(1, i).ConvertToControlCell().state == TControlCellStatus.ccsOn)
                {
                    // Same guard as the common grid: the last data row is blanked instead of
                    // deleted, leaving the grid at header plus one row.
                    if (i == 1 && this.jqgvAdjust.RowCount == 2)
                    {
                        this.jqgvAdjust.GridData.Clear(0, 1, this.jqgvAdjust.GridData.ColCount - 1, this.jqgvAdjust.GridData.RowCount - 1, true);
                        this.jqgvAdjust.RowCount = 2;
                        break;
                    }
                    this.jqgvAdjust.GridData.DeleteRow(i);
                }

            }
            // Remaining entries are renumbered from 1 in column 9 and recoloured, which the
            // grouping in GetInputSIList depends on.
            refreshOcx(this.jqgvAdjust, 9);
        }

        private void picAddAdjust_Click(object sender, EventArgs e)
        {
            // For a new entry no models are passed in; frmSingleSI hands its rows back through
            // AddDataDelegate, and AddAdjustInfo appends them at the bottom.
            using (var frm = new frmSingleSI())
            {
                frm.AddDataDelegate += AddAdjustInfo;
                frm.QueryArgs = QueryArgs;
                frm.ShowDialog();
            }
        }

        private void picModifyAdjust_Click(object sender, EventArgs e)
        {
            // Only the first checked entry is collected, even if rows from several entries are
            // checked.
            List<CommonCldModel> cldModelList = GetModifyAdjustSI();

            if (cldModelList == null || cldModelList.Count == 0)
            {
                MessageBox.Show("请选择要修改的输入调整分录", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            using (var frm = new frmSingleSI())
            {
                frm.AddDataDelegate += AddAdjustInfo;
                // The chosen rows seed the edit dialog, and any rows it sends back through
                // AddAdjustInfo are appended as a new entry at the bottom.
                frm.CommonCldModelList = cldModelList;
                frm.QueryArgs = QueryArgs;
                frm.ShowDialog();

                //单行修改成功后删除原来的输入调整选中行
                if (frm.DialogResult == DialogResult.OK)
                {
                    // On OK, the original rows of the edited entry, found by their checks and
                    // their old id, are removed and the grid is renumbered.
                    UpdateSingleSeletedInputAdjust();
                }

            }
        }
        #endregion

        void jqgvAdjust_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            // Cells in columns 2 to 5 hold name|code, and only the part before the first bar is
            // displayed, so name|code shows as name. Header row 0 and all other columns are left
            // unchanged.
            if (!string.IsNullOrEmpty(e.data) && e.col < 6 && e.col > 1 && e.row > 0)
            {
                e.show = e.data.Split('|')[0];
            }

        }

        void jqgvCommon_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (!string.IsNullOrEmpty(e.data) && e.col < 6 && e.col > 1 && e.row > 0)
            {
                e.show = e.data.Split('|')[0];
            }

        }

        #region 方法

        #region 绑定规则

        /// <summary>
        /// 绑定规则分组
        /// </summary>
        private void BindRuleGroups()
        {
            // With no groups, the rule tree stays empty.
            if (RuleGroups == null || RuleGroups.Count == 0) return;

            // Top-level groups are the ones with a negative ParentGroupID.
            var ruleGroupQuery = from s in RuleGroups where s.ParentGroupID < 0 select s;
            List<CFSRuleGroup> FirstLevelRuleGroupList = ruleGroupQuery.ToList();

            var ruleTreeView = this.combRuleGroup.TreeView;
            ruleTreeView.BeginUpdate();
            foreach (var ruleGroup in FirstLevelRuleGroupList)
            {
                TreeNode node = new TreeNode();
                node.Text = ruleGroup.Title;
                node.Name = ruleGroup.ID.ToString();
                node.Tag = "规则分组";
                // Both groups and rules store their id in Name, so Tag is what marks a node as a
                // group or a rule.
                AddRuleBranch(node, ruleGroup.ID);

                ruleTreeView.Nodes.Add(node);
            }
            ruleTreeView.EndUpdate();
            this.combRuleGroup.WidthIncrement = 200;
            this.combRuleGroup.HeightIncrement = 200;
        }

        /// <summary>
        /// 绑定规则结点
        /// </summary>
        private void AddRuleBranch(TreeNode node, int parentID)
        {
            //下一级规则分组
            var ruleGroupQuery = from s in RuleGroups where s.ParentGroupID == parentID select s;
            // Subgroups are added before the group's own rules, recursing through each level of
            // ParentGroupID links.
            foreach (var ruleGroup in ruleGroupQuery)
            {
                TreeNode child = new TreeNode();
                child.Text = ruleGroup.Title;
                child.Name = ruleGroup.ID.ToString();
                child.Tag = "规则分组";
                // child.Name is the group ID as text, so the conversion just recovers
                // ruleGroup.ID.
                AddRuleBranch(child, System.Convert.ToInt32(child.Name));
                node.Nodes.Add(child);
            }

            //该分组下的规则
            List<CFSRule> rules = CttSIHandler.GetRulesByGroupID(parentID);
            // GetRulesByGroupID is called once per group, top-level groups included; a null or
            // empty result adds no rule nodes.
            if (rules != null && rules.Count > 0)
            {
                // Rules are listed by their Order value, after all subgroups of the same node.
                rules = rules.OrderBy(rule => rule.Order).ToList<CFSRule>();

                TreeNode child;
                foreach (var rule in rules)
                {
                    child = new TreeNode();
                    child.Text = rule.Title;
                    child.Name = rule.ID.ToString();
                    child.Tag = "规则";
                    node.Nodes.Add(child);
                }
            }


        }

        #endregion

        #region Grid初始化和显示
        private void CttGridViewInit()
        {
            // The rest of the form reads these titles as columns 1 to 9: column 1 is the check
            // box, 2 and 3 the debit unit and subject, 4 and 5 the credit unit and subject, 6 and
            // 7 the debit and credit amounts, 8 the description and 9 the entry id.
            string[] strTitle = new string[] { "选择", "借方单位", "借方科目", "贷方单位", "贷方科目", "借方金额", "贷方金额", "描述", "分录标识" };
            int[] lockCols = new int[] { 0, 9 };

            CttSIHandler.InitGridView(this.jqgvAdjust, strTitle, lockCols);
            // Each key is a list of column indexes sharing one width: column 1 is 50; columns 2, 4
            // and 8 are 200; columns 3 and 5 are 120; columns 6 and 7 are 100.
            Dictionary<List<int>, int> geridWidthDic = new Dictionary<List<int>, int>();
            List<int> cols = new List<int> { 1 };
            geridWidthDic.Add(cols, 50);
            cols = new List<int> { 2, 4, 8 };
            geridWidthDic.Add(cols, 200);
            cols = new List<int> { 3, 5 };
            geridWidthDic.Add(cols, 120);
            cols = new List<int> { 6, 7 };
            geridWidthDic.Add(cols, 100);
            CttSIHandler.SetGridColWidth(this.jqgvAdjust, geridWidthDic);
        }

        private void CommonCttGridViewInit()
        {
            // Same layout as the adjust grid plus column 10, a displayed sequence number. Here
            // column 9 holds the stored common-entry id used by apply and delete.
            string[] strTitle = new string[] { "选择", "借方单位", "借方科目", "贷方单位", "贷方科目", "借方金额", "贷方金额", "描述", "分录标识", "序号" };
            int[] lockCols = new int[] { 0, 9, 10 };

            CttSIHandler.InitGridView(this.jqgvCommon, strTitle, lockCols);
            Dictionary<List<int>, int> geridWidthDic = new Dictionary<List<int>, int>();
            List<int> cols = new List<int> { 1 };
            geridWidthDic.Add(cols, 50);
            cols = new List<int> { 2, 4, 8 };
            geridWidthDic.Add(cols, 200);
            cols = new List<int> { 3, 5 };
            geridWidthDic.Add(cols, 120);
            cols = new List<int> { 6, 7 };
            geridWidthDic.Add(cols, 100);
            CttSIHandler.SetGridColWidth(this.jqgvCommon, geridWidthDic);
        }

        /// <summary>
        /// 导入界面时读取数据库常用分录显示   仅复制到后面，id+1。
        /// </summary>
        private void LoadCommonSIGridData(List<CommonSubItem> commonSubItems)
        {
            // Nothing is drawn for a null or empty list, so the grid stays as
            // CommonCttGridViewInit left it.
            if (commonSubItems == null || commonSubItems.Count == 0) return;

            // count is taken as the number of data rows; one more is added for header row 0. A
            // count of zero or less leaves RowCount unchanged.
            int count = CttSIHandler.CalcGridRowCount(commonSubItems);
            if (count > 0)
            {
                this.jqgvCommon.RowCount = count + 1;
            }
            // startRow and endRow bound the current entry's block of rows, and id is the 1-based
            // entry number used for column 10 and the alternating shade.
            int startRow = 1;
            int endRow = 1;
            int id = 0;
            this.jqgvCommon.BeginUpdate();
            foreach (var subitem in commonSubItems)
            {
                id = id + 1;
                //按照借贷方向分别填充借贷方向的值，单位编码科目编码隐藏于单位名称和科目名称后的竖线后
                //要求代码，名称一致，否则或出现对应错误
                List<CommonSiDetail> details = subitem.commonSiDetails.OrderBy(s => s.Ccsid_Direct).ToList<CommonSiDetail>();
                // Each detail gets one row. Details are sorted by direction so an entry's rows are
                // grouped by side, and each row fills only its own side's unit, subject and amount
                // columns.
                foreach (var detail in details)
                {
                    JQGridViewControl.JQGridCell cell = null;
                    if (detail.Ccsid_Direct.Equals(DebitCreditDirection.借方))
                    {
                        this.jqgvCommon.GridData.GetCell(2, endRow).CellData = detail.DWName + "|" + detail.DWZDM;
                        this.jqgvCommon.GridData.GetCell(3, endRow).CellData = detail.Ccsid_SujectName + "|" + detail.Ccsid_Sujectcode;
                        cell = this.jqgvCommon.GridData.GetCell(6, endRow);
                    }
                    else
                    {
                        this.jqgvCommon.GridData.GetCell(4, endRow).CellData = detail.DWName + "|" + detail.DWZDM;
                        this.jqgvCommon.GridData.GetCell(5, endRow).CellData = detail.Ccsid_SujectName + "|" + detail.Ccsid_Sujectcode;
                        cell = this.jqgvCommon.GridData.GetCell(7, endRow);
                    }
                    // The amount goes to column 6 for a debit or column 7 for a credit, with 2
                    // decimal places.
                    CttSIHandler.SetMoneyCell(cell, detail.Ccsid_Money.ToString(), 2);
                    this.jqgvCommon.GridData.GetCell(8, endRow).CellData = detail.Ccsid_Desc;
                    // Column 9 gets the detail's Ccsi_Id, which picApplyCommon_Click matches
                    // against CommonSubItem.Ccsi_Id, so the column identifies the stored entry.
                    this.jqgvCommon.GridData.GetCell(9, endRow).CellData = detail.Ccsi_Id.ToString();
                    this.jqgvCommon.GridData.GetCell(10, endRow).CellData = id.ToString();
                    this.jqgvCommon.GridData.set_RowAutoSize(endRow, true);

                    endRow += 1;
                }
                //合并一个抵销分录的摘要单元格
                this.jqgvCommon.GridData.Merge(1, startRow, 1, endRow -= 1);
                //插入编号用以合并借贷方的中间分录一组数据
                this.jqgvCommon.GridData.GetCells(1, startRow, 1, endRow).DataType = TxCellDataType.DT_STRING;
                // The merge call above moved endRow back to the entry's last row, so the title
                // fills the merged column-1 cell. For an entry with 2 details starting at row 1,
                // the merge covers rows 1 to 2.
                this.jqgvCommon.GridData.GetCell(1, startRow).CellData = subitem.Ccsi_Title;
                //设置单元格背景色
                if (id % 2 == 0)
                {
                    // Even-numbered entries get the shaded colour and odd ones white, from column
                    // 1 to the last column.
                    this.jqgvCommon.GridData.GetCells(1, startRow, this.jqgvCommon.ColCount - 1, endRow).BackStyle = TxCellBGStyle.BS_COLOR;
                    this.jqgvCommon.GridData.GetCells(1, startRow, this.jqgvCommon.ColCount - 1, endRow).BackColor = GridViewHelper.ColorToUint(Color.FromArgb(14737632));
                }
                else
                {
                    this.jqgvCommon.GridData.GetCells(1, startRow, this.jqgvCommon.ColCount - 1, endRow).BackStyle = TxCellBGStyle.BS_NONE;
                    this.jqgvCommon.GridData.GetCells(1, startRow, this.jqgvCommon.ColCount - 1, endRow).BackColor = GridViewHelper.ColorToUint(Color.White);
                }

                // endRow is stepped past the merged block and the next entry starts there; in the
                // 2-detail example, both become 3.
                startRow = endRow = endRow += 1;
            }
            this.jqgvCommon.EndUpdate();
        }
        #endregion

        #region 按钮点击

        /// <summary>
        /// 获取选中的常用分录
        /// </summary>
        private List<int> GetSelectedCommonSIIDList()
        {
            List<int> IDList = new List<int>();
            // Row 0 is the header, so the scan starts at row 1.
            for (int row = 1; row < this.jqgvCommon.RowCount; row++)
            {
                if (this.jqgvCommon.GridData.GetCell(1, row).ConvertToControlCell() != null &&
                    this.jqgvCommon.GridData.GetCell(1, row).ConvertToControlCell().state == TControlCellStatus.ccsOn)
                {
                    // Every checked row of a multi-row entry yields the same id, and the Contains
                    // check keeps each id only once.
                    int id = System.Convert.ToInt32(this.jqgvCommon.GridData.GetCell(9, row).CellData);
                    if (!IDList.Contains(id))
                    {
                        IDList.Add(id);
                    }
                }
            }
            return IDList;
        }

        /// <summary>
        /// 应用常用分录到抵销分录
        /// </summary>
        private void ApplyCommonSI(List<CommonSubItem> commonSubItems)
        {
            // A null or empty selection leaves the adjust grid untouched.
            if (commonSubItems == null || commonSubItems.Count == 0) return;

            int cttSubID;
            int startRow, endRow;
            //抵销表串通分录
            if (this.jqgvAdjust.RowCount > 2 || this.jqgvAdjust.GridData.GetCell(9, 1).CellData != null)
            {
                // With any filled data row, numbering continues from the last row's id and new rows
                // go after the last row. For example, four data rows ending with id 2 put the
                // first applied entry at row 5 with id 3.
                cttSubID = System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, this.jqgvAdjust.RowCount - 1).CellData);
                cttSubID += 1;
                startRow = this.jqgvAdjust.GridData.RowCount;
                endRow = this.jqgvAdjust.GridData.RowCount;
            }
            else
            {
                // On a grid holding only its blank row, numbering starts at 1 and the first detail
                // goes into row 1.
                cttSubID = 1;
                // With RowCount 2, RowCount - 1 is row 1, the existing blank row.
                startRow = this.jqgvAdjust.GridData.RowCount - 1;
                endRow = this.jqgvAdjust.GridData.RowCount - 1;
            }

            foreach (var subitem in commonSubItems)
            {
                // Details are ordered by direction, as in the common grid, so each applied entry
                // keeps the row order it had there.
                var details = from s in subitem.commonSiDetails orderby s.Ccsid_Direct select s;
                foreach (var detail in details)
                {

                    // Row 1 is filled without inserting. Once row 1 has an id, every later detail
                    // first inserts a row at endRow, so on an empty grid two details fill row 1
                    // and then insert row 2.
                    if (this.jqgvAdjust.GridData.GetCell(9, 1).CellData != null)
                    {
                        //按固定行数一直向往插入行停止位endRow++
                        this.jqgvAdjust.GridData.InsertRow(endRow);
                    }

                    //按照借贷方向分别填充借贷方向的值，单位编码科目编码隐藏于单位名称和科目名称后的竖线后
                    //要求代码，名称一致，否则或出现对应错误
                    JQGridViewControl.JQGridCell cell = null;
                    if (detail.Ccsid_Direct.Equals(DebitCreditDirection.借方))
                    {
                        this.jqgvAdjust.GridData.GetCell(2, endRow).CellData = detail.DWName + "|" + detail.DWZDM;
                        this.jqgvAdjust.GridData.GetCell(3, endRow).CellData = detail.Ccsid_SujectName + "|" + detail.Ccsid_Sujectcode;
                        cell = this.jqgvAdjust.GridData.GetCell(6, endRow);
                    }
                    else
                    {
                        this.jqgvAdjust.GridData.GetCell(4, endRow).CellData = detail.DWName + "|" + detail.DWZDM;
                        this.jqgvAdjust.GridData.GetCell(5, endRow).CellData = detail.Ccsid_SujectName + "|" + detail.Ccsid_Sujectcode;
                        cell = this.jqgvAdjust.GridData.GetCell(7, endRow);
                    }
                    // Amounts from common entries always use 2 decimal places.
                    CttSIHandler.SetMoneyCell(cell, detail.Ccsid_Money.ToString(), 2);
                    this.jqgvAdjust.GridData.GetCell(8, endRow).CellData = detail.Ccsid_Desc;
                    // All rows of this entry get the same cttSubID, which refreshOcx renumbers at
                    // the end.
                    this.jqgvAdjust.GridData.GetCell(9, endRow).CellData = cttSubID.ToString();
                    this.jqgvAdjust.GridData.set_RowAutoSize(endRow, true);

                    endRow++;
                }
                //合并一个抵销分录的摘要单元格
                this.jqgvAdjust.GridData.Merge(1, startRow, 1, endRow - 1);
                //插入编号用以合并借贷方的中间分录一组数据
                this.jqgvAdjust.GridData.GetCells(1, startRow, 1, endRow - 1).DataType = TxCellDataType.DT_STRING;
                //设置单元格背景色
                if (cttSubID % 2 == 0)
                {
                    this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackStyle = TxCellBGStyle.BS_COLOR;
                    this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackColor = GridViewHelper.ColorToUint(Color.FromArgb(14737632));
                }
                else
                {
                    this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackStyle = TxCellBGStyle.BS_NONE;
                    this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackColor = GridViewHelper.ColorToUint(Color.White);
                }
                // The next entry starts on the row right after this one, with the next id.
                startRow = endRow;
                cttSubID = cttSubID + 1;
            }
            //重新计算序号
            refreshOcx(this.jqgvAdjust, 9);
        }

        /// <summary>
        /// 重新计算序号
        /// </summary>
        private void refreshOcx(AxJQGridViewControl.AxJQGridView gridView, int flagColNum)
        {
            // showId is the sequence written back into the column, and masterId holds the original
            // value of the current block.
            int showId = 1;
            string masterId = string.Empty;
            // A blank first id means there is nothing to renumber, so the colours are left as they
            // are as well.
            if (gridView.GridData.GetCell(flagColNum, 1) == null || string.IsNullOrEmpty(gridView.GridData.GetCell(flagColNum, 1).CellData))
            {
                return;
            }
            else
            {
                masterId = gridView.GridData.GetCell(flagColNum, 1).CellData;
            }
            for (int row = 1; row < gridView.RowCount; row++)
            {
                // masterId keeps the block's original text, not the renumbered value, so
                // comparisons still find each change. For ids 3,3,5,5,5 the column becomes
                // 1,1,2,2,2. Equal ids that are not adjacent get different numbers.
                if (gridView.GridData.GetCell(flagColNum, row).CellData != masterId)
                {
                    masterId = gridView.GridData.GetCell(flagColNum, row).CellData;
                    showId++;
                }
                gridView.GridData.GetCell(flagColNum, row).CellData = showId.ToString();
                //设置奇偶背景色
                if (showId % 2 == 0)
                {
                    // Shading follows the new sequence, so blocks alternate between white and
                    // shaded after any delete or apply.
                    gridView.GridData.GetCells(1, row, gridView.ColCount - 1, row).BackStyle = TxCellBGStyle.BS_COLOR;
                    gridView.GridData.GetCells(1, row, gridView.ColCount - 1, row).BackColor = GridViewHelper.ColorToUint(Color.FromArgb(14737632));
                }
                else
                {
                    gridView.GridData.GetCells(1, row, gridView.ColCount - 1, row).BackStyle = TxCellBGStyle.BS_NONE;
                    gridView.GridData.GetCells(1, row, gridView.ColCount - 1, row).BackColor = GridViewHelper.ColorToUint(Color.White);
                }
            }
        }

        /// <summary>
        /// 刷新界面数据
        /// </summary>
        private delegate void AddRowsDeletate();
        /// <summary>
        /// Appends one entry made of every row in list, all under the id after the current last one
        /// (1 on an empty grid). Amounts use each row's FractionDigits_CttMoney, and the method
        /// itself does not call refreshOcx.
        /// </summary>
        private void RefreshData(List<CommonCldModel> list)
        {
            int cttSubID;
            int startRow, endRow;
            //抵销表串通分录
            if (jqgvAdjust.RowCount > 2 || this.jqgvAdjust.GridData.GetCell(9, 1).CellData != null)
            {
                // cttSubID is the current last id, and the +1 is applied when writing, so with
                // three entries present the new entry gets id 4.
                cttSubID = System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, this.jqgvAdjust.RowCount - 1).CellData);
                startRow = this.jqgvAdjust.GridData.RowCount;
                endRow = this.jqgvAdjust.GridData.RowCount;
            }
            else
            {
                // On a blank grid, writing cttSubID + 1 gives the entry id 1.
                cttSubID = 0;
                startRow = this.jqgvAdjust.GridData.RowCount - 1;
                endRow = this.jqgvAdjust.GridData.RowCount - 1;
            }
            foreach (var detail in list)
            {
                // Same fill rule as ApplyCommonSI: blank row 1 is reused, and each later row is
                // inserted at endRow.
                if (this.jqgvAdjust.GridData.GetCell(9, 1).CellData != null)
                {
                    //按固定行数一直向往插入行停止位endRow++
                    this.jqgvAdjust.GridData.InsertRow(endRow);
                }

                //按照借贷方向分别填充借贷方向的值，单位编码科目编码隐藏于单位名称和科目名称后的竖线后
                //要求代码，名称一致，否则或出现对应错误
                JQGridViewControl.JQGridCell cell = null;
                if (detail.Ccct_Direct.Equals(DebitCreditDirection.借方))
                {
                    this.jqgvAdjust.GridData.GetCell(2, endRow).CellData = detail.Ccct_SrccompName + "|" + detail.Ccct_Srccomp;
                    this.jqgvAdjust.GridData.GetCell(3, endRow).CellData = detail.Cfs_T1CodeName + "|" + detail.Cfs_T1Code;
                    cell = this.jqgvAdjust.GridData.GetCell(6, endRow);
                }
                else
                {
                    this.jqgvAdjust.GridData.GetCell(4, endRow).CellData = detail.Ccct_SrccompName + "|" + detail.Ccct_Srccomp;
                    this.jqgvAdjust.GridData.GetCell(5, endRow).CellData = detail.Cfs_T1CodeName + "|" + detail.Cfs_T1Code;
                    cell = this.jqgvAdjust.GridData.GetCell(7, endRow);
                }
                // Decimal places come from each model, not a fixed 2.
                CttSIHandler.SetMoneyCell(cell, detail.Ccct_Cttmoney.ToString(), detail.FractionDigits_CttMoney);
                this.jqgvAdjust.GridData.GetCell(8, endRow).CellData = detail.Ccct_Desc;
                this.jqgvAdjust.GridData.GetCell(9, endRow).CellData = (cttSubID + 1).ToString();

                endRow++;
            }
            //合并一个抵销分录的摘要单元格
            this.jqgvAdjust.GridData.Merge(1, startRow, 1, endRow - 1);
            //插入编号用以合并借贷方的中间分录一组数据
            this.jqgvAdjust.GridData.GetCells(1, startRow, 1, endRow - 1).DataType = TxCellDataType.DT_STRING;
            //设置单元格背景色
            if (System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, (endRow - 1)).CellData) % 2 == 0)
            {
                // The shade is chosen from the id just written on the last row, so this entry
                // alternates with the one above it.
                this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackStyle = TxCellBGStyle.BS_COLOR;
                this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackColor = GridViewHelper.ColorToUint(Color.FromArgb(14737632));
            }
            else
            {
                this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackStyle = TxCellBGStyle.BS_NONE;
                this.jqgvAdjust.GridData.GetCells(1, startRow, this.jqgvAdjust.ColCount - 1, endRow - 1).BackColor = GridViewHelper.ColorToUint(Color.White);
            }
        }

        /// <summary>
        /// 获取修改调整分录
        /// </summary>
        private List<CommonCldModel> GetModifyAdjustSI()
        {
            List<CommonCldModel> commonModelList = new List<CommonCldModel>();

            // -1 means no checked row; the method then returns null, which picModifyAdjust_Click
            // treats as nothing selected.
            int cttSubID = -1;
            //确定选中行的调整分录
            for (int row = 1; row < this.jqgvAdjust.RowCount; row++)
            {
                if (this.jqgvAdjust.GridData.GetCell(1, row).ConvertToControlCell() != null &&
                    this.jqgvAdjust.GridData.GetCell(1, row).ConvertToControlCell().state == TControlCellStatus.ccsOn)
                {
                    // The first checked row decides which entry is edited.
                    cttSubID = System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, row).CellData);
                    break;
                }
            }
            if (cttSubID == -1)
            {
                return null;
            }

            // Only rows that are both checked and carry that id are taken, so an unchecked row of
            // the same entry is left out.
            for (int j = 1; j < this.jqgvAdjust.RowCount; j++)
            {
                CommonCldModel ccm = new CommonCldModel();
                if (this.jqgvAdjust.GridData.GetCell(1, j).ConvertToControlCell() != null &&
                    this.jqgvAdjust.GridData.GetCell(1, j).ConvertToControlCell().state == TControlCellStatus.ccsOn
                    && System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, j).CellData) == cttSubID)
                {
                    if (!string.IsNullOrEmpty(this.jqgvAdjust.GridData.GetCell(2, j).CellData))
                    {
                        // Cells hold name|code: index 1 is the code and index 0 the name. A filled
                        // debit unit cell marks a debit row; otherwise the credit columns are
                        // read.
                        ccm.Ccct_Srccomp = this.jqgvAdjust.GridData.GetCell(2, j).CellData.Split('|')[1];
                        ccm.Ccct_SrccompName = this.jqgvAdjust.GridData.GetCell(2, j).CellData.Split('|')[0];
                        ccm.Cfs_T1Code = this.jqgvAdjust.GridData.GetCell(3, j).CellData.Split('|')[1];
                        ccm.Cfs_T1CodeName = this.jqgvAdjust.GridData.GetCell(3, j).CellData.Split('|')[0];
                        ccm.Ccct_Money = System.Convert.ToDecimal(this.jqgvAdjust.GridData.GetCell(6, j).CellData);
                        ccm.Ccct_Cttmoney = ccm.Ccct_Money;
                        ccm.Ccct_Direct = DebitCreditDirection.借方;
                        ccm.Ccct_Desc = this.jqgvAdjust.GridData.GetCell(8, j).CellData;
                    }
                    else
                    {
                        ccm.Ccct_Srccomp = this.jqgvAdjust.GridData.GetCell(4, j).CellData.Split('|')[1];
                        ccm.Ccct_SrccompName = this.jqgvAdjust.GridData.GetCell(4, j).CellData.Split('|')[0];
                        ccm.Cfs_T1Code = this.jqgvAdjust.GridData.GetCell(5, j).CellData.Split('|')[1];
                        ccm.Cfs_T1CodeName = this.jqgvAdjust.GridData.GetCell(5, j).CellData.Split('|')[0];
                        ccm.Ccct_Money = System.Convert.ToDecimal(this.jqgvAdjust.GridData.GetCell(7, j).CellData);
                        ccm.Ccct_Cttmoney = ccm.Ccct_Money;
                        ccm.Ccct_Direct = DebitCreditDirection.贷方;
                        ccm.Ccct_Desc = this.jqgvAdjust.GridData.GetCell(8, j).CellData;
                    }
                    ccm.Ccct_Srctype = CommonTableSrc.输入调整;

                    commonModelList.Add(ccm);
                }

            }
            // The list holds one model per selected row, in grid order.
            return commonModelList;
        }

        /// <summary>
        /// 修改选中调整分录的集合
        /// </summary>
        private void UpdateSingleSeletedInputAdjust()
        {
            // This repeats GetModifyAdjustSI's choice of the first checked row, so it targets the
            // entry sent for editing as long as the checks were not changed meanwhile.
            int cttSubID = -1;
            for (int row = 1; row < this.jqgvAdjust.RowCount; row++)
            {
                if (this.jqgvAdjust.GridData.GetCell(1, row).ConvertToControlCell() != null &&
                    this.jqgvAdjust.GridData.GetCell(1, row).ConvertToControlCell().state == TControlCellStatus.ccsOn)
                {
                    cttSubID = System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, row).CellData);
                    break;
                }
            }
            // Bottom-up, so deleting a row does not shift the rows still to be checked.
            for (int i = this.jqgvAdjust.RowCount - 1; i >= 1; i--)
            {
                //选中行下标
                if (this.jqgvAdjust.GridData.GetCell(1, i).ConvertToControlCell() != null &&
                    this.jqgvAdjust.GridData.GetCell(1, i).ConvertToControlCell().state == TControlCellStatus.ccsOn &&
                    System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, i).CellData) == cttSubID)
                {
                    if (i == 1 && this.jqgvAdjust.RowCount == 2)
                    {
                        // Here Clear starts at column 1, while the two delete handlers clear from
                        // column 0.
                        this.jqgvAdjust.GridData.Clear(1, 1, this.jqgvAdjust.GridData.ColCount - 1, this.jqgvAdjust.GridData.RowCount - 1, true);
                        this.jqgvAdjust.RowCount = 2;
                        break;
                    }
                    this.jqgvAdjust.GridData.DeleteRow(i);
                }

            }
            refreshOcx(this.jqgvAdjust, 9);
        }

        /// <summary>
        /// 获取输入调整抵销分录集合
        /// </summary>
        private List<CttSubItems> GetInputSIList()
        {
            // The result holds one CttSubItems per entry in grid order, and each entry's rows
            // become CommonCldModel items in its SIInfo.
            List<CttSubItems> ctsiList = new List<CttSubItems>();
            // Header plus one row with no id is the blank grid, which gives an empty list.
            if (this.jqgvAdjust.RowCount == 2 && (this.jqgvAdjust.GridData.GetCell(9, 1).CellData == null))
            {
                return ctsiList;
            }

            CttSubItems ctsi;

            //一条抵销分录中的分录信息
            List<CommonCldModel> ccmList = new List<CommonCldModel>();
            // Ids must start at 1 and rise by one per block, as refreshOcx and RefreshData leave
            // them, because rows are grouped by matching this counter.
            int cttSubID = 1;
            //当前抵销分录所有分录的借贷方单位列表无重复，一个抵销分录中的所有三层分录借贷方单位是抵销单位list
            //管理人员作业界面作用，向该分录赋值的是借贷方客户端单位当两个不同单位只有2个时，分录数两个
            //出现3个及以上单位时，赋值依旧来自于双方单位，但分录个数变为3条，分录来源树状关系下的所有必须被抵销的内部交易
            List<string> ccmSrccompList = new List<string>();

            // For ids 1,1,2,2,2: rows 1 and 2 form entry 1. At row 3 the id differs, so entry 1 is
            // closed, the counter moves to 2 and row 3 is read again. Reaching the last row closes
            // entry 2.
            for (int i = 1; i < this.jqgvAdjust.RowCount; i++)
            {
                CommonCldModel ccm = new CommonCldModel();
                if (System.Convert.ToInt32(this.jqgvAdjust.GridData.GetCell(9, i).CellData) == cttSubID)
                {
                    // Each row is stamped with the unit from MarginCompInfo, the current time,
                    // unaudited status, the period and the chosen rule.
                    ccm.DWZDM = QueryArgs.MarginCompInfo.DWZDM;
                    ccm.Ccct_Createtime = DateTime.Now;
                    ccm.Ccct_Srctype = CommonTableSrc.输入调整;
                    ccm.Ccct_Cttstatus = CttStatus.未审核;
                    //借方分录有代码会有名称而贷方分录的名称格会为空
                    if (!string.IsNullOrEmpty(this.jqgvAdjust.GridData.GetCell(2, i).CellData))
                    {
                        ccm.Ccct_Srccomp = this.jqgvAdjust.GridData.GetCell(2, i).CellData.Split('|')[1];
                        ccm.Cfs_T1Code = this.jqgvAdjust.GridData.GetCell(3, i).CellData.Split('|')[1];
                        ccm.Ccct_Money = System.Convert.ToDecimal(this.jqgvAdjust.GridData.GetCell(6, i).CellData);
                        ccm.Ccct_Cttmoney = System.Convert.ToDecimal(this.jqgvAdjust.GridData.GetCell(6, i).CellData);
                        ccm.Ccct_Direct = DebitCreditDirection.借方;
                    }
                    else
                    {
                        ccm.Ccct_Srccomp = this.jqgvAdjust.GridData.GetCell(4, i).CellData.Split('|')[1];
                        ccm.Cfs_T1Code = this.jqgvAdjust.GridData.GetCell(5, i).CellData.Split('|')[1];
                        ccm.Ccct_Money = System.Convert.ToDecimal(this.jqgvAdjust.GridData.GetCell(7, i).CellData);
                        ccm.Ccct_Cttmoney = System.Convert.ToDecimal(this.jqgvAdjust.GridData.GetCell(7, i).CellData);
                        ccm.Ccct_Direct = DebitCreditDirection.贷方;
                    }
                    // ccmSrccompList collects the distinct source units of the current entry, and
                    // its size selects the counterparty rule when the entry is closed.
                    if (!ccmSrccompList.Contains(ccm.Ccct_Srccomp))
                    {
                        ccmSrccompList.Add(ccm.Ccct_Srccomp);
                    }
                    ccm.Ccct_Desc = this.jqgvAdjust.GridData.GetCell(8, i).CellData;

                    ccm.SQ = QueryArgs.CurrentPeriod;
                    ccm.Ccr_Id = _ruleId;
                    ccmList.Add(ccm);
                }
                else
                {
                    // i is stepped back so the loop's i++ revisits this row as the first row of
                    // the next entry.
                    cttSubID = cttSubID + 1;
                    i = i - 1;
                    ctsi = new CttSubItems();
                    ctsi.Ccss_Mode = ProduceType.人机交互;
                    ctsi.Ccss_Clded = false;
                    ctsi.Ccss_Ctttime = DateTime.Now;
                    ctsi.Ccss_Status = true;
                    ctsi.Ccss_Id = -1;
                    // The finished rows become this entry's SIInfo; ccmList is replaced with a new
                    // list afterwards, so two entries never share rows.
                    ctsi.SIInfo = ccmList;
                    //该抵销分录分录条数两条时类型为单条，两条以上为复合型，
                    //异号多条单位
                    if (ccmList.Count > 2)
                    {
                        // More than two rows make a composite entry, and one or two rows make a
                        // single entry.
                        ctsi.Ccss_Type = CldCttModeType.复合型;
                    }
                    else
                    {
                        ctsi.Ccss_Type = CldCttModeType.单条;
                    }

                    //当前抵销分录所有分录的借贷方单位列表无重复，必然是双方单位，对应两条分录表示一条分录
                    if (ccmSrccompList.Count == 2)
                    {
                        // With exactly two units, each row's counterparty is the other unit: rows
                        // of unit A get B, and rows of B get A.
                        foreach (var s in ctsi.SIInfo)
                        {
                            if (s.Ccct_Srccomp.Equals(ccmSrccompList[0]))
                            {
                                s.Ccct_Dstcomp = ccmSrccompList[1];//另外的分录表示的抵销对方单位标记
                            }
                            else
                            {
                                s.Ccct_Dstcomp = ccmSrccompList[0];
                            }
                        }
                    }
                    else if (ccmSrccompList.Count == 1)
                    {
                        // With one unit, every row names that unit as its own counterparty.
                        foreach (var s in ccmList)
                        {
                            s.Ccct_Dstcomp = ccmSrccompList[0];
                        }
                    }
                    else
                    {
                        // Three or more units send every row to the main company; if there is
                        // none, the whole build stops and returns null.
                        if (QueryArgs.MainCompInfo == null || string.IsNullOrEmpty(QueryArgs.MainCompInfo.DWZDM))
                        {
                            MessageBox.Show("本部单位不存在,不能进行输入调整", "提示",
                                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return null;
                        }

                        //如果不是两个单位对应一条分录表示，那么属于多对一的形式，必须存在于调整单位中
                        //解决方案一将调整公司视作固定存在；解决方案二，在下方界面中进行判断 ，判断结果不存在与多于未设置调整公司返回没有和提示
                        foreach (var s in ctsi.SIInfo)
                        {
                            s.Ccct_Dstcomp = QueryArgs.MainCompInfo.DWZDM;
                        }
                    }

                    // Cleared for each entry so the next entry counts only its own units.
                    ccmSrccompList.Clear();

                    // Rule, system id and period are the same for every entry in one save.
                    ctsi.Ccr_Id = _ruleId;
                    ctsi.Ccsi_Id = System.Convert.ToInt32(QueryArgs.CldSystemID);
                    ctsi.Ccss_Curperiod = QueryArgs.CurrentPeriod;
                    ctsiList.Add(ctsi);
                    ccmList = new List<CommonCldModel>();
                }

                // The last row closes the current entry here. When that row has just started a new
                // entry, i was stepped back above, so this check fails until the row is read
                // again.
                if (i == this.jqgvAdjust.RowCount - 1)
                {
                    // These are the same closing steps as the branch above, applied to the final
                    // entry.
                    ctsi = new CttSubItems();
                    ctsi.Ccss_Mode = ProduceType.人机交互;
                    ctsi.Ccss_Clded = false;
                    ctsi.Ccss_Ctttime = DateTime.Now;
                    ctsi.Ccss_Status = true;
                    ctsi.Ccss_Id = -1;
                    ctsi.SIInfo = ccmList;
                    if (ccmList.Count > 2)
                    {
                        ctsi.Ccss_Type = CldCttModeType.复合型;
                    }
                    else
                    {
                        ctsi.Ccss_Type = CldCttModeType.单条;
                    }
                    //当前抵销分录所有分录的借贷方单位列表无重复，必然是双方单位，对应两条分录表示一条分录
                    if (ccmSrccompList.Count == 2)
                    {
                        foreach (var s in ctsi.SIInfo)
                        {
                            if (s.Ccct_Srccomp.Equals(ccmSrccompList[0]))
                            {
                                s.Ccct_Dstcomp = ccmSrccompList[1];
                            }
                            else
                            {
                                s.Ccct_Dstcomp = ccmSrccompList[0];
                            }
                        }
                    }
                    else if (ccmSrccompList.Count == 1)
                    {
                        //只存在该自行编制分录抵销方单位填充为自己,由管理人员进行查看并进行核对
                        foreach (var s in ccmList)
                        {
                            // A single unit is its own counterparty here.
                            s.Ccct_Dstcomp = ccmSrccompList[0];
                        }
                    }
                    else
                    {
                        if (QueryArgs.MainCompInfo == null || string.IsNullOrEmpty(QueryArgs.MainCompInfo.DWZDM))
                        {
                            MessageBox.Show("本部单位不存在,不能进行输入调整", "提示",
                                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return null;
                        }

                        //如果不是两个单位对应一条分录表示，那么属于多对一的形式，必须存在于调整单位中
                        //解决方案一将调整公司视作固定存在；解决方案二，在下方界面中进行判断 ，判断结果不存在与多于未设置调整公司返回没有和提示
                        foreach (var s in ctsi.SIInfo)
                        {
                            s.Ccct_Dstcomp = QueryArgs.MainCompInfo.DWZDM;
                        }
                    }
                    ccmSrccompList.Clear();

                    ctsi.Ccr_Id = _ruleId;
                    ctsi.Ccsi_Id = System.Convert.ToInt32(QueryArgs.CldSystemID);
                    ctsi.Ccss_Curperiod = QueryArgs.CurrentPeriod;
                    ctsiList.Add(ctsi);
                }

            }

            return ctsiList;
        }


        /// <summary>
        /// 修改或添加后填充数据显示
        /// </summary>
        private void AddAdjustInfo(List<CommonCldModel> list)
        {
            // A null or empty list from frmSingleSI adds nothing.
            if (list == null || list.Count == 0) return;
            // The callback may arrive on another thread; Invoke runs RefreshData on the grid's UI
            // thread and waits for it to finish.
            if (this.InvokeRequired)
            {
                AddRowsDeletate updategvDelegate = () =>
                {
                    RefreshData(list);
                    return;
                };

                jqgvAdjust.Invoke(updategvDelegate);
            }
            else
            {
                RefreshData(list);
            }

        }
        #endregion

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the image list and tooltip that InitializeComponent creates with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInputAdjust));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.combRuleGroup = new ComboTree(false);
            this.panel3 = new System.Windows.Forms.Panel();
            this.jqgvAdjust = new AxJQGridViewControl.AxJQGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.picAddAdjust = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkShowCommon = new System.Windows.Forms.CheckBox();
            this.picModifyAdjust = new System.Windows.Forms.PictureBox();
            this.picDeleteAdjust = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.panel5 = new System.Windows.Forms.Panel();
            this.jqgvCommon = new AxJQGridViewControl.AxJQGridView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.picDeleteCommon = new System.Windows.Forms.PictureBox();
            this.picApplyCommon = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel6 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvAdjust)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAddAdjust)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picModifyAdjust)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteAdjust)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvCommon)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteCommon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picApplyCommon)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel3);
            this.groupBox1.Controls.Add(this.panel2);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Font = new System.Drawing.Font("宋体", 9F);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(792, 265);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "";
            // 
            // combRuleGroup
            // 
            this.combRuleGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.combRuleGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combRuleGroup.FormattingEnabled = true;
            this.combRuleGroup.Location = new System.Drawing.Point(50, 2);
            this.combRuleGroup.Name = "combRuleGroup";
            this.combRuleGroup.Size = new System.Drawing.Size(138, 20);
            this.combRuleGroup.TabIndex = 1;
            this.combRuleGroup.TextChanged += new System.EventHandler(this.combRuleGroup_TextChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.jqgvAdjust);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 42);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(786, 220);
            this.panel3.TabIndex = 1;
            // 
            // jqgvAdjust
            // 
            this.jqgvAdjust.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvAdjust.Location = new System.Drawing.Point(0, 0);
            this.jqgvAdjust.Name = "jqgvAdjust";
            this.jqgvAdjust.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvAdjust.OcxState")));
            this.jqgvAdjust.Size = new System.Drawing.Size(786, 220);
            this.jqgvAdjust.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.combRuleGroup);
            this.panel2.Controls.Add(this.picAddAdjust);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.chkShowCommon);
            this.panel2.Controls.Add(this.picModifyAdjust);
            this.panel2.Controls.Add(this.picDeleteAdjust);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 17);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(786, 25);
            this.panel2.TabIndex = 0;
            // 
            // picAddAdjust
            // 
            this.picAddAdjust.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picAddAdjust.Dock = System.Windows.Forms.DockStyle.Right;
            this.picAddAdjust.Location = new System.Drawing.Point(711, 0);
            this.picAddAdjust.Name = "picAddAdjust";
            this.picAddAdjust.Size = new System.Drawing.Size(25, 25);
            this.picAddAdjust.TabIndex = 5;
            this.picAddAdjust.TabStop = false;
            this.picAddAdjust.Click += new System.EventHandler(this.picAddAdjust_Click);
            this.picAddAdjust.MouseHover += new System.EventHandler(this.picAddAdjust_MouseHover);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "规则：";
            // 
            // chkShowCommon
            // 
            this.chkShowCommon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowCommon.AutoSize = true;
            this.chkShowCommon.Location = new System.Drawing.Point(222, 7);
            this.chkShowCommon.Name = "chkShowCommon";
            this.chkShowCommon.Size = new System.Drawing.Size(96, 16);
            this.chkShowCommon.TabIndex = 2;
            this.chkShowCommon.Text = "显示常用分录";
            this.chkShowCommon.UseVisualStyleBackColor = true;
            this.chkShowCommon.CheckedChanged += new System.EventHandler(this.chkShowCommon_CheckedChanged);
            // 
            // picModifyAdjust
            // 
            this.picModifyAdjust.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picModifyAdjust.Dock = System.Windows.Forms.DockStyle.Right;
            this.picModifyAdjust.Location = new System.Drawing.Point(736, 0);
            this.picModifyAdjust.Name = "picModifyAdjust";
            this.picModifyAdjust.Size = new System.Drawing.Size(25, 25);
            this.picModifyAdjust.TabIndex = 4;
            this.picModifyAdjust.TabStop = false;
            this.picModifyAdjust.Click += new System.EventHandler(this.picModifyAdjust_Click);
            this.picModifyAdjust.MouseHover += new System.EventHandler(this.picModifyAdjust_MouseHover);
            // 
            // picDeleteAdjust
            // 
            this.picDeleteAdjust.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picDeleteAdjust.Dock = System.Windows.Forms.DockStyle.Right;
            this.picDeleteAdjust.Location = new System.Drawing.Point(761, 0);
            this.picDeleteAdjust.Name = "picDeleteAdjust";
            this.picDeleteAdjust.Size = new System.Drawing.Size(25, 25);
            this.picDeleteAdjust.TabIndex = 1;
            this.picDeleteAdjust.TabStop = false;
            this.picDeleteAdjust.Click += new System.EventHandler(this.picDeleteAdjust_Click);
            this.picDeleteAdjust.MouseHover += new System.EventHandler(this.picDeleteAdjust_MouseHover);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(689, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirm.Location = new System.Drawing.Point(608, 6);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 3;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.jqgvCommon);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(3, 39);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(786, 231);
            this.panel5.TabIndex = 1;
            // 
            // jqgvCommon
            // 
            this.jqgvCommon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvCommon.Location = new System.Drawing.Point(0, 0);
            this.jqgvCommon.Name = "jqgvCommon";
            this.jqgvCommon.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvCommon.OcxState")));
            this.jqgvCommon.Size = new System.Drawing.Size(786, 231);
            this.jqgvCommon.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.picDeleteCommon);
            this.panel4.Controls.Add(this.picApplyCommon);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(3, 17);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(786, 22);
            this.panel4.TabIndex = 0;
            // 
            // picDeleteCommon
            // 
            this.picDeleteCommon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picDeleteCommon.Dock = System.Windows.Forms.DockStyle.Right;
            this.picDeleteCommon.Location = new System.Drawing.Point(736, 0);
            this.picDeleteCommon.Name = "picDeleteCommon";
            this.picDeleteCommon.Size = new System.Drawing.Size(25, 22);
            this.picDeleteCommon.TabIndex = 4;
            this.picDeleteCommon.TabStop = false;
            this.picDeleteCommon.Click += new System.EventHandler(this.picDeleteCommon_Click);
            this.picDeleteCommon.MouseHover += new System.EventHandler(this.picDeleteCommon_MouseHover);
            // 
            // picApplyCommon
            // 
            this.picApplyCommon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picApplyCommon.Dock = System.Windows.Forms.DockStyle.Right;
            this.picApplyCommon.Location = new System.Drawing.Point(761, 0);
            this.picApplyCommon.Name = "picApplyCommon";
            this.picApplyCommon.Size = new System.Drawing.Size(25, 22);
            this.picApplyCommon.TabIndex = 2;
            this.picApplyCommon.TabStop = false;
            this.picApplyCommon.Click += new System.EventHandler(this.picApplyCommon_Click);
            this.picApplyCommon.MouseHover += new System.EventHandler(this.picApplyCommon_MouseHover);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(792, 542);
            this.splitContainer1.SplitterDistance = 265;
            this.splitContainer1.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panel5);
            this.groupBox2.Controls.Add(this.panel4);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Font = new System.Drawing.Font("宋体", 9F);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(792, 273);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "常用分录";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "调整抵销-新增图标.gif");
            this.imageList.Images.SetKeyName(1, "调整抵销-应用.gif");
            this.imageList.Images.SetKeyName(2, "调整抵销-删除图标.gif");
            this.imageList.Images.SetKeyName(3, "调整抵销-编辑.gif");
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btnCancel);
            this.panel6.Controls.Add(this.btnConfirm);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(0, 542);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(792, 32);
            this.panel6.TabIndex = 4;
            // 
            // frmInputAdjust
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 574);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel6);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "frmInputAdjust";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "输入调整界面";
            this.Load += new System.EventHandler(this.frmInputAdjust_Load);
            this.groupBox1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvAdjust)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAddAdjust)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picModifyAdjust)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteAdjust)).EndInit();
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvCommon)).EndInit();
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picDeleteCommon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picApplyCommon)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox picDeleteAdjust;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel3;
        /// <summary>
        /// Upper grid of the entries being entered; column 9 holds each entry's id.
        /// </summary>
        private AxJQGridViewControl.AxJQGridView jqgvAdjust;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox picAddAdjust;
        private System.Windows.Forms.PictureBox picModifyAdjust;
        private System.Windows.Forms.Panel panel5;
        /// <summary>
        /// Lower grid of saved common entries; column 9 holds the stored id and column 10 the
        /// displayed sequence.
        /// </summary>
        private AxJQGridViewControl.AxJQGridView jqgvCommon;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.PictureBox picDeleteCommon;
        private System.Windows.Forms.PictureBox picApplyCommon;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnConfirm;
        /// <summary>
        /// Drop-down tree of rule groups and rules; its Tag is read as the chosen rule id.
        /// </summary>
        private ComboTree combRuleGroup;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.CheckBox chkShowCommon;
    }
}
