/*
 * Lets the user enter or edit one manual elimination entry as debit rows and credit rows in two
 * grid controls; in each grid row 0 is a header, column 0 is hidden and columns 1 to 4 hold unit,
 * subject, amount and description. On Load, ShowModifyData builds both grids and their drop trees
 * and fills them from CommonCldModelList, and rule groups are bound only when InputCttSI is set.
 * Unit and subject cells hold "name|code" text, which the show-text handlers cut to the name and
 * the set-data handlers screen. GetDetailInfo checks the grids and turns their rows into
 * CommonCldModel records, which the confirm buttons pass to AddDataDelegate or save through
 * CttSIHandler.ModifyInputSI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 单笔抵销分录操作
    /// </summary>
    public partial class frmSingleSI : Form
    {
        /// <summary>
        /// 编辑抵销分录委托
        /// </summary>
        public AddAdjustDataDelegate AddDataDelegate;

        /// <summary>
        /// 组织层次编码最大长度
        /// </summary>
        private int maxCompStrLength;

        /// <summary>
        /// 科目层次编码最大长度
        /// </summary>
        private int maxSubjectStrLength;

        /// <summary>
        /// Acts as a set of the "name|code" node texts of category subjects, filled by
        /// AddSubjectTree with null values; the set-data handlers refuse these texts in the subject
        /// column and the show-text handlers draw them blank.
        /// </summary>
        private Hashtable firstSubject = new Hashtable();

        /// <summary>
        /// Sum of the debit grid's amount cells, computed by CalcMoney and put back to 0 on each
        /// failed check.
        /// </summary>
        private decimal debitMoney;

        /// <summary>
        /// Sum of the credit grid's amount cells, computed by CalcMoney and put back to 0 on each
        /// failed check.
        /// </summary>
        private decimal creditMoney;

        /// <summary>
        /// Result of the last CttSIHandler.IsDecimal check run by either grid's amount-column
        /// change handler; GetDetailInfo reads it only when one of the grids was still editing.
        /// </summary>
        private bool isDecimal;

        /// <summary>
        /// Cleared by either grid's description change handler when the text overflows;
        /// GetDetailInfo sets it back to true before ending edits, so only a change handled during
        /// that call can leave it false.
        /// </summary>
        private bool isCorrectDec = true;

        /// <summary>
        /// 所有通用表数据表数据
        /// </summary>
        public List<CommonCldModel> CommonCldModelList { private get; set; }

        /// <summary>
        /// 抵销调整数据对象
        /// </summary>
        public CttSubItems InputCttSI { private get; set; }

        /// <summary>
        /// 调整抵销分录规则组
        /// </summary>
        public List<CFSRuleGroup> RuleGroups { private get; set; }

        /// <summary>
        /// 抵销调整查询条件
        /// </summary>
        public CttQueryArgs QueryArgs { private get; set; }

        /// <summary>
        /// 初始化 <see cref="frmSingleSI"/> 类的新实例.
        /// </summary>
        public frmSingleSI()
        {
            // Must come first: the image list, picture boxes and grids used below are created
            // here.
            InitializeComponent();
            // Image indices follow the key order set in InitializeComponent: 0 insert, 1 delete, 2
            // up, 3 down.
            picDebitInsertRow.Image = imageList.Images[0];
            picDebitDeleteRow.Image = imageList.Images[1];
            picCreditInsertRow.Image = imageList.Images[0];
            picCreditDeleteRow.Image = imageList.Images[1];
            picUp.Image = imageList.Images[2];
            picDown.Image = imageList.Images[3];
            // These grid events are attached here instead of in InitializeComponent, and they are
            // live before Load fills any cell.
            jqgvCredit.OnConvertShowText +=
                new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvCredit_OnConvertShowText);
            jqgvDebit.OnSetCellData += new AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEventHandler(jqgvDebit_OnSetCellData);
            jqgvDebit.OnConvertShowText +=
                new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvDebit_OnConvertShowText);
            jqgvCredit.OnSetCellData += new AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEventHandler(jqgvCredit_OnSetCellData);
        }

        /// <summary>
        /// 递归增加科目层次结构
        /// </summary>
        /// <param name="treeEditor">The tree editor.</param>
        /// <param name="parentFlag">The parent flag.</param>
        /// <param name="parentCode">The parent code.</param>
        /// <param name="subjectList">The subject list.</param>
        private void AddSubjectTree(TreeEditor treeEditor, int parentFlag, string parentCode,
            Dictionary<string, Subject> subjectList)
        {
            // Picks the direct children of parentCode by scanning the whole dictionary on every
            // call, so each tree level costs one full pass; the ParentCode links must form a tree
            // for the recursion to end.
            var tmpSubject = subjectList.Where(s => s.Value.ParentCode == parentCode);
            foreach (var item in tmpSubject)
            {
                // Spaces in the name become '-' and a '|' joins name and code, e.g. name "Cash at
                // bank" with code 1002 gives "Cash-at-bank|1002"; this text is both the node label
                // and the value later split on '|', so a '|' inside a name would shift the split.
                string str = item.Value.SubjectName.Replace(" ", "-") + (char) ('|') + item.Value.SubjectCode;
                // Counts bytes in the system default code page, so a character that takes two
                // bytes there counts twice; the largest count seen is kept in maxSubjectStrLength.
                int count = Encoding.Default.GetByteCount(str);
                if (count > this.maxSubjectStrLength)
                {
                    this.maxSubjectStrLength = count;
                }

                // The handle returned by Add becomes the parent flag for this subject's own
                // children in the recursive call below.
                int num = treeEditor.Add(parentFlag, str);
                // Only category subjects are recorded; the Contains check keeps Hashtable.Add from
                // throwing when the same text turns up a second time.
                if (!this.firstSubject.Contains(str) && item.Value.IsCategory == IsCategory.Category)
                {
                    this.firstSubject.Add(str, null);
                }

                this.AddSubjectTree(treeEditor, num, item.Value.SubjectCode, subjectList);
            }
        }

        /// <summary>
        /// 递归增加组织层次结构
        /// </summary>
        /// <param name="treeEditor">The tree editor.</param>
        /// <param name="parentFlag">The parent flag.</param>
        /// <param name="parentCode">The parent code.</param>
        /// <param name="cldCompanyModels">The closing units.</param>
        private void AddCompTree(TreeEditor treeEditor, int parentFlag, string parentCode,
            List<CldCompanyModel> cldCompanyModels)
        {
            // Takes the direct children of parentCode, skipping every unit whose DWZDM ends in
            // "1"; skipped units and their subtrees never enter the tree.
            var tmpCldCompInfo = cldCompanyModels.Where(s => s.ParentDwzdm == parentCode && !s.DWZDM.EndsWith("1"));
            foreach (var comp in tmpCldCompInfo)
            {
                // Unlike subject labels, the company name is only trimmed, so inner spaces stay in
                // the "name|code" text.
                var strShow = comp.CompanyName.Trim() + "|" + comp.DWZDM;
                int count = Encoding.Default.GetByteCount(strShow);
                // The widest label in bytes is kept in maxCompStrLength across all recursive
                // calls.
                if (count > this.maxCompStrLength)
                {
                    this.maxCompStrLength = count;
                } 
                // The new node's handle is passed down so the unit's children attach beneath it.
                int flag = treeEditor.Add(parentFlag, strShow);
                AddCompTree(treeEditor, flag, comp.DWZDM, cldCompanyModels);
            }
        }

        #region 辅助函数,设置抵销调整输入界面,初始化用户列表框体,显示修改数据界面

        /// <summary>
        /// 设置单元格信息
        /// </summary>
        /// <param name="gridView">The grid view.</param>
        /// <param name="rowIndex">Index of the row.</param>
        private void setCellInfo(AxJQGridView gridView, int rowIndex)
        {
            // Rows after row 1 reuse the very editor objects taken from row 1, so every row in a
            // grid shares one unit tree and one subject tree; row 1 must already carry its editors
            // from the other overload.
            gridView.SetEditor(1, rowIndex, 1, rowIndex, gridView.GetEitor(1, 1));

            gridView.SetEditor(2, rowIndex, 2, rowIndex, gridView.GetEitor(2, 1));

            // Resets the amount cell to an empty money cell with 2 fraction digits, the same as
            // InitOcxControl does for row 1.
            CttSIHandler.SetMoneyCell(gridView.GridData.GetCell(3, rowIndex), string.Empty, 2);
            // Marks the unit and subject cells of this row CanInput false, matching what
            // InitOcxControl sets on row 1.
            gridView.GridData.GetCells(1, rowIndex, 2, rowIndex).CanInput = false;
        }

        /// <summary>
        /// 设置第 1 行的单位、科目下拉树：单位树以当前合并单位为根，其下是 allCompInfo 各组里按 ParentDwzdm
        /// 挂在它下面的单位；科目树从无上级科目的科目起。其余行由 setCellInfo(gridView, rowIndex) 照第 1 行复制。
        /// </summary>
        private void setCellInfo(AxJQGridView gridView, Dictionary<string, Dictionary<string, CldCompanyModel>> allCompInfo,
            CldCompanyModel cldCompInfo, Dictionary<string, Subject> subjectList)
        {
            // Flattens every group's units into one list and keeps the first unit seen for each
            // DWZDM, so a unit listed in several groups appears once in the tree.
            List<CldCompanyModel> companies = allCompInfo.Values.SelectMany(s => s.Values)
                .GroupBy(s => s.DWZDM).Select(s => s.First()).ToList();
            object compEditor = gridView.CreateEditor(TxEditMode.emDropTree);
            TreeEditor compTree = (TreeEditor)compEditor;
            compTree.BeginUpdate();
            // The current merged unit is the single root; AddCompTree hangs beneath it the units
            // whose ParentDwzdm chain leads back to it.
            int root = compTree.Add(0, cldCompInfo.CompanyName.Trim() + "|" + cldCompInfo.DWZDM);
            AddCompTree(compTree, root, cldCompInfo.DWZDM, companies);
            compTree.EndUpdate();
            // The editor is attached to row 1 only; other rows get it later by copying from row 1.
            gridView.SetEditor(1, 1, 1, 1, compEditor);

            object subjectEditor = gridView.CreateEditor(TxEditMode.emDropTree);
            TreeEditor subjectTree = (TreeEditor)subjectEditor;
            subjectTree.BeginUpdate();
            // Subject roots are built in two passes, first those whose ParentCode is null and then
            // those whose ParentCode is empty, so both kinds of top-level subject appear, null
            // roots first.
            AddSubjectTree(subjectTree, 0, null, subjectList);
            AddSubjectTree(subjectTree, 0, string.Empty, subjectList);
            subjectTree.EndUpdate();
            // As with the unit tree, only row 1 receives this editor directly.
            gridView.SetEditor(2, 1, 2, 1, subjectEditor);
        }

        /// <summary>
        /// 绑定规则分组
        /// </summary>
        /// <param name="rgId">需要被选中的主键ID</param>
        private void BindRuleGroups(int rgId)
        {
            // With no rule groups the combo tree is left empty and no rule is selected.
            if (this.RuleGroups == null || this.RuleGroups.Count == 0)
            {
                return;
            }

            // Groups with a negative ParentGroupID are treated as top-level; AddRuleBranch fills
            // each one with its subgroups and rules.
            var rootRuleGroups = RuleGroups.Where(s => s.ParentGroupID < 0).ToList();

            TreeView tv = this.combRuleGroup.TreeView;
            // Updates are suspended while every node is added and the default rule is selected,
            // and resumed at the end.
            tv.BeginUpdate();

            foreach (var item in rootRuleGroups)
            {
                TreeNode tmpNode = new TreeNode();
                tmpNode.Text = item.Title;
                tmpNode.Name = item.ID.ToString();
                // The Tag tells group nodes apart from rule nodes, which AddRuleBranch tags "规则".
                tmpNode.Tag = "规则分组";

                AddRuleBranch(tmpNode, item.ID);

                tv.Nodes.Add(tmpNode);
            }

            //选中缺省的规则，目前是传过来某规则的ID,如果需要改为其它类型数据 则需要更改SetRuleInTree中的判断方法..
            SetRuleInTree(tv, tv.Nodes, rgId);

            tv.EndUpdate();

            this.combRuleGroup.WidthIncrement = 200;
            this.combRuleGroup.HeightIncrement = 200;
        }

        /// <summary>
        /// Sets the rule in tree.
        /// </summary>
        /// <param name="tv">The tv.</param>
        /// <param name="nodes">The nodes.</param>
        /// <param name="ruleId">The rule id.</param>
        private void SetRuleInTree(TreeView tv, TreeNodeCollection nodes, int ruleId)
        {
            //已被赋值不再赋值
            if (tv.SelectedNode != null)
            {
                return;
            }

            // Depth-first search: only nodes without children are compared by Name with ruleId,
            // and the first match wins.
            foreach (TreeNode item in nodes)
            {
                if (item.Nodes.Count == 0)
                {
                    if (item.Name != ruleId.ToString())
                    {
                        continue;
                    }

                    // The combo's own AfterSelect handler is then invoked with the matched node,
                    // so the combo runs the same code it runs for a pick made by the user.
                    item.TreeView.SelectedNode = item;
                    this.combRuleGroup.treeView_AfterSelect(null, new TreeViewEventArgs(item));
                    return;
                }

                SetRuleInTree(tv, item.Nodes, ruleId);
            }
        }

        /// <summary>
        /// 添加规则分支
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="parentID">The parent ID.</param>
        private void AddRuleBranch(TreeNode node, int parentID)
        {
            // Subgroups are added first, each filled recursively, so within a group its subgroups
            // come before its rules.
            var rgs = RuleGroups.Where(s => s.ParentGroupID == parentID);
            foreach (var item in rgs)
            {
                TreeNode tmpNode = new TreeNode();
                tmpNode.Text = item.Title;
                tmpNode.Name = item.ID.ToString();
                tmpNode.Tag = "规则分组";

                // The node Name is just item.ID turned to text, so this converts it back to the
                // same ID.
                AddRuleBranch(tmpNode, Convert.ToInt32(tmpNode.Name));
                node.Nodes.Add(tmpNode);
            }

            // One CttSIHandler.GetRulesByGroupID call is made for every group in the tree; a group
            // with no rules keeps only its subgroups.
            var rules = CttSIHandler.GetRulesByGroupID(parentID);
            if (rules == null || rules.Count == 0)
            {
                return;
            }

            // Rules under a group are listed by their Order value, smallest first.
            rules = rules.OrderBy(rule => rule.Order).ToList();
            foreach (var item in rules)
            {
                TreeNode tmpNode = new TreeNode();
                tmpNode.Text = item.Title;
                tmpNode.Name = item.ID.ToString();
                tmpNode.Tag = "规则";
                node.Nodes.Add(tmpNode);
            }
        }

        /// <summary>
        /// 初始化OCX控件
        /// </summary>
        /// <param name="allCompInfo">所有组织的信息.</param>
        /// <param name="cldCompInfo">当前合并单位的信息.</param>
        /// <param name="subjectList">科目列表.</param>
        private void InitOcxControl(Dictionary<string, Dictionary<string, CldCompanyModel>> allCompInfo,
            CldCompanyModel cldCompInfo, Dictionary<string, Subject> subjectList)
        {
            // Each grid gets five columns and two rows: row 0 becomes the header and row 1 the
            // first data row; with HeadRowCount 0 the header is an ordinary row styled through
            // SilverHead below.
            this.jqgvDebit.ColCount = 5;
            this.jqgvDebit.RowCount = 2;
            this.jqgvDebit.HeadRowCount = 0;
            this.jqgvDebit.HeadColCount = 0;
            this.jqgvDebit.ActOptions |= 0x800;
            this.jqgvDebit.ActOptions |= 0x1000;
            this.jqgvDebit.ActOptions |= 0x0002;

            // Any edit still open is ended before the grid's layout and header cells are
            // rewritten.
            if (this.jqgvDebit.Editing)
            {
                this.jqgvDebit.Editing = false;
            }

            // Column 0 is hidden, so the visible columns are 1 to 4.
            this.jqgvDebit.set_ColVisible(0, false);

            this.jqgvDebit.GridData.GetCell(1, 0).CellData = "借方单位";
            this.jqgvDebit.GridData.GetCell(2, 0).CellData = "借方科目";
            this.jqgvDebit.GridData.GetCell(3, 0).CellData = "借方金额";
            this.jqgvDebit.GridData.GetCell(4, 0).CellData = "描述";
            this.jqgvDebit.GridData.set_ColAutoSize(1, true);
            this.jqgvDebit.GridData.set_ColAutoSize(2, true);
            this.jqgvDebit.GridData.set_ColAutoSize(3, true);
            this.jqgvDebit.GridData.set_ColAutoSize(4, true);
            this.jqgvDebit.GridData.GetCells(1, 0, jqgvDebit.ColCount - 1, 0).SilverHead = true;
            // Column widths are set after the autosize flags and the header text.
            SetAntoFitColumn(jqgvDebit);
            this.jqgvCredit.ColCount = 5;
            this.jqgvCredit.RowCount = 2;
            this.jqgvCredit.HeadRowCount = 0;
            this.jqgvCredit.HeadColCount = 0;
            this.jqgvCredit.ActOptions |= 0x800;
            this.jqgvCredit.ActOptions |= 0x1000;
            this.jqgvCredit.ActOptions |= 0x0002;

            if (this.jqgvCredit.Editing)
            {
                this.jqgvCredit.Editing = false;
            }

            this.jqgvCredit.set_ColVisible(0, false);

            this.jqgvCredit.GridData.GetCell(1, 0).CellData = "贷方单位";
            this.jqgvCredit.GridData.GetCell(2, 0).CellData = "贷方科目";
            this.jqgvCredit.GridData.GetCell(3, 0).CellData = "贷方金额";
            this.jqgvCredit.GridData.GetCell(4, 0).CellData = "描述";
            this.jqgvCredit.GridData.set_ColAutoSize(1, true);
            this.jqgvCredit.GridData.set_ColAutoSize(2, true);
            this.jqgvCredit.GridData.set_ColAutoSize(3, true);
            this.jqgvCredit.GridData.set_ColAutoSize(4, true);
            this.jqgvCredit.GridData.GetCells(1, 0, jqgvCredit.ColCount - 1, 0).SilverHead = true;
            SetAntoFitColumn(jqgvCredit);

            // If any input is missing, both grids keep their headers and one blank row but get no
            // drop trees, and the unit, subject and amount cells of row 1 are not set up.
            if (allCompInfo == null || cldCompInfo == null || subjectList == null)
            {
                return;
            }

            // Builds the unit and subject trees on row 1 of each grid; every row added later
            // copies these editors from row 1.
            setCellInfo(jqgvDebit, allCompInfo, cldCompInfo, subjectList);
            setCellInfo(jqgvCredit, allCompInfo, cldCompInfo, subjectList);
            this.jqgvDebit.GridData.GetCells(1, 1, 2, 1).CanInput = false;
            this.jqgvCredit.GridData.GetCells(1, 1, 2, 1).CanInput = false;
            CttSIHandler.SetMoneyCell(this.jqgvDebit.GridData.GetCell(3, 1), string.Empty, 2);
            CttSIHandler.SetMoneyCell(this.jqgvCredit.GridData.GetCell(3, 1), string.Empty, 2);
        }

        /// <summary>
        /// 设置适应列宽
        /// </summary>
        /// <param name="gridView">The grid view.</param>
        private void SetAntoFitColumn(AxJQGridView gridView)
        {
            // Splits the grid width evenly over the visible columns using integer division; e.g.
            // width 656 with 5 columns gives 164, so columns 1, 2 and 4 get 182 and the amount
            // column gets 104, 650 in total.
            int width = gridView.Width/(gridView.ColCount - 1);
            for (int count = 1; count < gridView.ColCount; count++)
            {
                if (count == 3)
                {
                    gridView.GridData.set_ColWidths(count, width - 60);
                }
                else
                {
                    gridView.GridData.set_ColWidths(count, width + 18);
                }
            }
        }

        /// <summary>
        /// 显示待修改的数据
        /// </summary>
        /// <param name="allCompInfo">The all comp info.</param>
        /// <param name="cldCompInfo">The cld comp info.</param>
        /// <param name="subjectList">The subject list.</param>
        private void ShowModifyData(Dictionary<string, Dictionary<string, CldCompanyModel>> allCompInfo,
            CldCompanyModel cldCompInfo, Dictionary<string, Subject> subjectList)
        {
            // Grids are reset and row 1 prepared before any data is written, so row 1 already
            // holds the editors that inserted rows copy.
            InitOcxControl(allCompInfo, cldCompInfo, subjectList);
            int debitIndex = 0;
            int creditIndex = 0;

            // With no list the form stays in add mode with one blank row per grid and the "添加"
            // button still shown.
            if (CommonCldModelList == null)
            {
                return;
            }

            // Editing existing data hides "添加", so only "完成" can save.
            this.btnConfirmAndContinue.Visible = false;
            foreach (var item in CommonCldModelList)
            {
                JQGridCell cell = null;
                if (item.Ccct_Direct == DebitCreditDirection.Debit)
                {
                    // The first debit record fills row 1, which already exists; each later one is
                    // inserted at its index, which equals the current row count, so it lands at
                    // the end; e.g. three debit records fill rows 1, 2 and 3.
                    debitIndex++;
                    if (debitIndex > 1)
                    {
                        this.jqgvDebit.GridData.InsertRow(debitIndex);
                        setCellInfo(this.jqgvDebit, debitIndex);
                    }

                    // Cells are stored as "name|code" so GetDetailInfo can split the code back out
                    // while the show-text handler displays only the name.
                    this.jqgvDebit.GridData.GetCell(1, debitIndex).CellData = item.Ccct_SrccompName + '|' +
                                                                              item.Ccct_Srccomp;
                    this.jqgvDebit.GridData.GetCell(2, debitIndex).CellData = item.Cfs_T1CodeName + '|' +
                                                                              item.Cfs_T1Code;
                    // CanModify on these cells is what the delete buttons check before removing a
                    // row.
                    this.jqgvDebit.GridData.GetCells(1, debitIndex, 2, debitIndex).CanModify = true;
                    this.jqgvDebit.GridData.GetCell(4, debitIndex).CellData = item.Ccct_Desc;
                    cell = this.jqgvDebit.GridData.GetCell(3, debitIndex);
                }
                else
                {
                    // Any direction other than Debit goes to the credit grid.
                    creditIndex++;
                    if (creditIndex > 1)
                    {
                        this.jqgvCredit.GridData.InsertRow(creditIndex);
                        setCellInfo(this.jqgvCredit, creditIndex);
                    }

                    this.jqgvCredit.GridData.GetCell(1, creditIndex).CellData = item.Ccct_SrccompName + '|' +
                                                                                item.Ccct_Srccomp;
                    this.jqgvCredit.GridData.GetCell(2, creditIndex).CellData = item.Cfs_T1CodeName + '|' +
                                                                                item.Cfs_T1Code;
                    this.jqgvCredit.GridData.GetCells(1, creditIndex, 2, creditIndex).CanModify = true;
                    this.jqgvCredit.GridData.GetCell(4, creditIndex).CellData = item.Ccct_Desc;
                    cell = this.jqgvCredit.GridData.GetCell(3, creditIndex);
                }

                // The amount cell takes the record's own fraction digits rather than the default
                // 2.
                CttSIHandler.SetMoneyCell(cell, item.Ccct_Cttmoney.ToString(),
                    item.FractionDigits_CttMoney);
            }
        }

        /// <summary>
        /// 组合多条CommonCldModel抵销调整数据为CttSubItems数据对象
        /// </summary>
        /// <param name="recordList">The record list.</param>
        /// <returns>合并后的抵销调整数据对象</returns>
        private CttSubItems GenerateCttSI(List<CommonCldModel> recordList)
        {
            CttSubItems cttSIInfo = new CttSubItems();
            // Convert.ToInt32 on the combo's Tag gives 0 when the Tag is null, and throws when the
            // Tag holds text that is not a number.
            cttSIInfo.Ccr_Id = Convert.ToInt32(this.combRuleGroup.Tag);
            cttSIInfo.Ccsi_Id = Convert.ToInt32(this.QueryArgs.CldSystemID);
            cttSIInfo.Ccss_Mode = ProduceType.Manual;
            cttSIInfo.Ccss_Curperiod = this.QueryArgs.CurrentPeriod;
            cttSIInfo.Ccss_Clded = false;
            cttSIInfo.Ccss_Ctttime = System.DateTime.Now;
            cttSIInfo.Ccss_Status = true;
            // Ccss_Id -1 marks the header as one not yet stored.
            cttSIInfo.Ccss_Id = -1; 

            //给抵销调整数据的对方单位
            List<string> tmpComp = new List<string>();
            // Collects the distinct source unit codes in order of first appearance.
            foreach (CommonCldModel item in recordList)
            {
                if (!tmpComp.Contains(item.Ccct_Srccomp))
                {
                    tmpComp.Add(item.Ccct_Srccomp);
                }
            }

            //给dstCompany赋值
            if (tmpComp.Count == 2)
            {
                foreach (CommonCldModel item in recordList)
                {
                    if (item.Ccct_Srccomp.Equals(tmpComp[0]))
                    {
                        item.Ccct_Dstcomp = tmpComp[1];
                    }
                    else
                    {
                        item.Ccct_Dstcomp = tmpComp[0];
                    }
                }
            }

            // The list itself is attached, so later changes to recordList are seen through SIInfo.
            cttSIInfo.SIInfo = recordList;
            // More than two records makes the entry multi-level; e.g. one debit and one credit is
            // 2, single-level, while two debits and one credit is 3, multi-level.
            if (cttSIInfo.SIInfo.Count > 2)
            {
                cttSIInfo.Ccss_Type = CldCttModeType.MultiLevel;
            }
            else
            {
                cttSIInfo.Ccss_Type = CldCttModeType.SingleLevel;
            }

            return cttSIInfo;
        }

        /// <summary>
        /// 计算借贷总金额
        /// </summary>
        /// <returns>true 借贷方都已录入数据且借贷方金额相同否则false</returns>
        private bool CalcMoney()
        {
            //借方总金额
            this.debitMoney = 0;
            //贷方总金额
            this.creditMoney = 0;
            // Each flag turns true only once a complete row on its side has been added to the
            // total.
            bool bDebit = false;
            bool bCredit = false;
            // Rows 1 to RowCount-1 are checked; one row missing a unit, subject or amount fails
            // the whole entry, including a blank row left at the end.
            for (int i = 1; i < this.jqgvDebit.RowCount; i++)
            {
                if (string.IsNullOrEmpty(this.jqgvDebit.GridData.GetCell(1, i).CellData) ||
                    string.IsNullOrEmpty(this.jqgvDebit.GridData.GetCell(2, i).CellData) ||
                    string.IsNullOrEmpty(this.jqgvDebit.GridData.GetCell(3, i).CellData))
                {
                    MessageBox.Show("数据录入不完整", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    debitMoney = 0;
                    creditMoney = 0;
                    return false;
                }

                // Convert.ToDecimal throws on text that is not a number; btnConfirm_Click catches
                // that and shows the message.
                this.debitMoney += Convert.ToDecimal(this.jqgvDebit.GridData.GetCell(3, i).CellData);
                bDebit = true;
            }

            for (int i = 1; i < this.jqgvCredit.RowCount; i++)
            {
                if (string.IsNullOrEmpty(this.jqgvCredit.GridData.GetCell(1, i).CellData) ||
                    string.IsNullOrEmpty(this.jqgvCredit.GridData.GetCell(2, i).CellData) ||
                    string.IsNullOrEmpty(this.jqgvCredit.GridData.GetCell(3, i).CellData))
                {
                    MessageBox.Show("数据录入不完整", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    debitMoney = 0;
                    creditMoney = 0;
                    return false;
                }

                this.creditMoney += Convert.ToDecimal(this.jqgvCredit.GridData.GetCell(3, i).CellData);
                bCredit = true;
            }

            // Both sides need at least one complete row.
            if (!bDebit || !bCredit)
            {
                MessageBox.Show("借贷方均要录入数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                debitMoney = 0;
                creditMoney = 0;
                return false;
            }

            // Totals are compared as exact decimals; e.g. debit rows 60 and 40 against one credit
            // row of 100 pass, while 100 against 99.99 fails.
            if (creditMoney != debitMoney)
            {
                MessageBox.Show("借贷方金额不相等", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                debitMoney = 0;
                creditMoney = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取抵销内容信息
        /// </summary>
        /// <returns>获取成功则返回抵销调整通用表数据列表; 否则为null</returns> 
        private List<CommonCldModel> GetDetailInfo()
        {
            // Reset here so that only a description overflow found while ending the edits below
            // can make the check fail.
            isCorrectDec = true;
            // The validity flags are read right after Editing is turned off, so they reflect
            // whatever the change handlers last recorded.
            if (this.jqgvDebit.Editing || this.jqgvCredit.Editing)
            {
                this.jqgvDebit.Editing = false;
                this.jqgvCredit.Editing = false;
                if (!isDecimal || !isCorrectDec)
                {
                    return null;
                }
            }

            // CalcMoney shows its own message on failure, so this only returns null.
            if (!CalcMoney())
            {
                return null;
            }

            List<CommonCldModel> cldList = new List<CommonCldModel>();
            CommonCldModel tmpSICldInfo;
            List<CommonCldModel> listDebit = new List<CommonCldModel>();
            List<CommonCldModel> listCredit = new List<CommonCldModel>();
            for (int i = 1; i < this.jqgvDebit.RowCount; i++)
            {
                tmpSICldInfo = new CommonCldModel();
                // Every record takes its DWZDM from the margin company in QueryArgs, not from the
                // unit chosen in the row.
                tmpSICldInfo.DWZDM = this.QueryArgs.MarginCompInfo.DWZDM;
                // Index 1 of the split is the code and index 0 the name; e.g. "Branch-A|0102"
                // gives code 0102 and name "Branch-A"; a cell without '|' would throw here.
                tmpSICldInfo.Ccct_Srccomp = this.jqgvDebit.GridData.GetCell(1, i).CellData.Split(new char[] {'|'})[1];
                tmpSICldInfo.Ccct_SrccompName = this.jqgvDebit.GridData.GetCell(1, i).CellData.Split(new char[] {'|'})[0];
                tmpSICldInfo.Cfs_T1Code = this.jqgvDebit.GridData.GetCell(2, i).CellData.Split(new char[] {'|'})[1];
                tmpSICldInfo.Cfs_T1CodeName = this.jqgvDebit.GridData.GetCell(2, i).CellData.Split(new char[] {'|'})[0];
                tmpSICldInfo.Ccct_Srctype = CommonTableSrc.User;
                tmpSICldInfo.Ccct_Createtime = System.DateTime.Now;
                tmpSICldInfo.Ccct_Cttstatus = CttStatus.Aduit;
                tmpSICldInfo.Ccr_Id = Convert.ToInt32(this.combRuleGroup.Tag);
                tmpSICldInfo.SQ = this.QueryArgs.CurrentPeriod;
                tmpSICldInfo.Ccct_Money = Convert.ToDecimal(this.jqgvDebit.GridData.GetCell(3, i).CellData);
                // Money and elimination money come from the same cell, so the margin set next is
                // always 0.
                tmpSICldInfo.Ccct_Cttmoney = Convert.ToDecimal(this.jqgvDebit.GridData.GetCell(3, i).CellData);
                tmpSICldInfo.Ccct_Cttmargin = tmpSICldInfo.Ccct_Money - tmpSICldInfo.Ccct_Cttmoney;
                tmpSICldInfo.Ccct_Direct = DebitCreditDirection.Debit;
                tmpSICldInfo.Ccct_Desc = this.jqgvDebit.GridData.GetCell(4, i).CellData;
                listDebit.Add(tmpSICldInfo);
            }

            for (int i = 1; i < this.jqgvCredit.RowCount; i++)
            {
                tmpSICldInfo = new CommonCldModel();
                tmpSICldInfo.DWZDM = this.QueryArgs.MarginCompInfo.DWZDM;
                tmpSICldInfo.Ccct_Srccomp = this.jqgvCredit.GridData.GetCell(1, i).CellData.Split(new char[] {'|'})[1];
                tmpSICldInfo.Ccct_SrccompName = this.jqgvCredit.GridData.GetCell(1, i).CellData.Split(new char[] {'|'})[
                    0];
                tmpSICldInfo.Cfs_T1Code = this.jqgvCredit.GridData.GetCell(2, i).CellData.Split(new char[] {'|'})[1];
                tmpSICldInfo.Cfs_T1CodeName = this.jqgvCredit.GridData.GetCell(2, i).CellData.Split(new char[] {'|'})[
                    0];
                tmpSICldInfo.Ccct_Srctype = CommonTableSrc.User;
                tmpSICldInfo.Ccct_Createtime = System.DateTime.Now;
                tmpSICldInfo.Ccct_Cttstatus = CttStatus.Aduit;
                tmpSICldInfo.SQ = this.QueryArgs.CurrentPeriod;
                tmpSICldInfo.Ccct_Money = Convert.ToDecimal(this.jqgvCredit.GridData.GetCell(3, i).CellData);
                tmpSICldInfo.Ccct_Cttmoney = Convert.ToDecimal(this.jqgvCredit.GridData.GetCell(3, i).CellData);
                tmpSICldInfo.Ccct_Cttmargin = tmpSICldInfo.Ccct_Money - tmpSICldInfo.Ccct_Cttmoney;
                tmpSICldInfo.Ccct_Direct = DebitCreditDirection.Credit;
                tmpSICldInfo.Ccct_Desc = this.jqgvCredit.GridData.GetCell(4, i).CellData;
                tmpSICldInfo.Ccr_Id = Convert.ToInt32(this.combRuleGroup.Tag);
                listCredit.Add(tmpSICldInfo);
            }

            // Debit records come first, then credit records, each in grid row order.
            cldList.AddRange(listDebit);
            cldList.AddRange(listCredit);

            //检查抵销分录是否相同(相同单位,相同科目)
            if (cldList.Select(s => new { s.Cfs_T1Code, s.Ccct_Srccomp }).Distinct().Count() !=
                cldList.Count())
            {
                MessageBox.Show("单位和科目有重复数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }

            List<string> tmpComp = new List<string>();
            //给抵销调整数据的源单位
            foreach (CommonCldModel item in cldList)
            {
                if (!tmpComp.Contains(item.Ccct_Srccomp))
                {
                    tmpComp.Add(item.Ccct_Srccomp);
                }
            }

            //给dstCompany赋值
            if (tmpComp.Count == 2)
            {
                foreach (CommonCldModel item in cldList)
                {
                    if (item.Ccct_Srccomp.Equals(tmpComp[0]))
                    {
                        item.Ccct_Dstcomp = tmpComp[1];
                    }
                    else
                    {
                        item.Ccct_Dstcomp = tmpComp[0];
                    }
                }
            }
            else if (tmpComp.Count == 1)
            {
                foreach (CommonCldModel item in cldList)
                {
                    item.Ccct_Dstcomp = tmpComp[0];
                }
            }
            else //首层 
            {
                // Three or more units all point at the main company from QueryArgs, and the entry
                // is refused when that company or its code is missing.
                if (QueryArgs.MainCompInfo == null || string.IsNullOrEmpty(QueryArgs.MainCompInfo.DWZDM))
                {
                    MessageBox.Show("本部单位不存在,不能进行输入调整", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return null;
                }
                foreach (CommonCldModel item in cldList)
                {
                    item.Ccct_Dstcomp = QueryArgs.MainCompInfo.DWZDM; 
                }
            }

            return cldList;
        }

        private void ShowToolTip(CttSIHandler.BtnTypeEnum typeEnum, IWin32Window controlBtn)
        {
            // The tooltip text is the enum member's name as returned by ToString.
            toolTip1.Show(typeEnum.ToString(), controlBtn);
        }

        private void picDebitInsertRow_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.新增, (IWin32Window) sender);
        }

        private void picDebitDeleteRow_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.删除, (IWin32Window) sender);
        }

        private void picCreditInsertRow_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.新增, (IWin32Window) sender);
        }

        private void picCreditDeleteRow_MouseHover(object sender, EventArgs e)
        {
            ShowToolTip(CttSIHandler.BtnTypeEnum.删除, (IWin32Window) sender);
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 关闭按钮的事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing with Cancel returns without calling AddDataDelegate or saving anything.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 添加行按钮(借方)的事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picDebitInsertRow_Click(object sender, EventArgs e)
        {
            // Inserting at index RowCount appends the new row at the end; it then takes row 1's
            // editors and amount format.
            this.jqgvDebit.GridData.InsertRow(this.jqgvDebit.RowCount);
            setCellInfo(this.jqgvDebit, this.jqgvDebit.RowCount - 1);
            // Setting CanModify on the new row's unit and subject cells lets the delete button
            // remove the row later.
            this.jqgvDebit.GridData.GetCells(1, this.jqgvDebit.RowCount - 1, 2, this.jqgvDebit.RowCount - 1).CanModify =
                true;
        }

        /// <summary>
        /// 添加行按钮(贷方)的事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picCreditInsertRow_Click(object sender, EventArgs e)
        {
            this.jqgvCredit.GridData.InsertRow(this.jqgvCredit.RowCount);
            setCellInfo(this.jqgvCredit, this.jqgvCredit.RowCount - 1);
            this.jqgvCredit.GridData.GetCells(1, this.jqgvCredit.RowCount - 1, 2, this.jqgvCredit.RowCount - 1).CanModify
                = true;
        }


        /// <summary>
        /// 删除行按钮(借方)的事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picDebitDeleteRow_Click(object sender, EventArgs e)
        {
            // The current row is removed only when its unit cell has CanModify set; any COM error
            // raised by the grid is shown instead of being thrown.
            int row = this.jqgvDebit.CurRow;
            try
            {
                if (this.jqgvDebit.GridData.GetCell(1, row).CanModify)
                {
                    this.jqgvDebit.GridData.DeleteRow(row);
                }
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                MessageBox.Show(this, ce.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 删除行按钮的事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picCreditDeleteRow_Click(object sender, EventArgs e)
        {
            // Same rule as the debit side: only rows whose unit cell has CanModify set are
            // deleted, and COM errors are shown.
            int row = this.jqgvCredit.CurRow;
            try
            {
                if (this.jqgvCredit.GridData.GetCell(1, row).CanModify)
                {
                    this.jqgvCredit.GridData.DeleteRow(row);
                }
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                MessageBox.Show(this, ce.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Jqgvs the on cell click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent"/> instance containing the event data.</param>
        private void jqgvDebit_OnCellClick(object sender, IJQGridViewEvents_OnCellClickEvent e)
        {
            // Clicking in one grid ends any edit in the other, so at most one grid is editing at a
            // time.
            this.jqgvCredit.Editing = false;
        }

        /// <summary>
        /// Jqgvs the on cell click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent"/> instance containing the event data.</param>
        private void jqgvCredit_OnCellClick(object sender, IJQGridViewEvents_OnCellClickEvent e)
        {
            this.jqgvDebit.Editing = false;
        }

        /// <summary>
        /// Jqgvs the after data change.把抵销金额小数位数改成JQ控件的格式
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEvent"/> instance containing the event data.</param>
        private void jqgvDebit_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            // Only data rows of the amount column are checked; an emptied amount is left as it is.
            if (e.col == 3 && e.row > 0)
            {
                if (string.IsNullOrEmpty(this.jqgvDebit.GridData.GetCell(3, e.row).CellData))
                {
                    return;
                }

                isDecimal = CttSIHandler.IsDecimal(this.jqgvDebit.GridData.GetCell(3, e.row).CellData);
                if (!isDecimal)
                {
                    MessageBox.Show("抵销金额输入数据有误,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Text that is not a decimal is replaced by "0" after the message.
                    this.jqgvDebit.GridData.GetCell(e.col, e.row).CellData = Convert.ToDecimal(0).ToString();
                }
                else
                {
                    // Valid text is rewritten through decimal parsing under the current culture,
                    // e.g. "0012.50" becomes "12.50", since leading zeros are dropped and the
                    // scale kept.
                    this.jqgvDebit.GridData.GetCell(e.col, e.row).CellData =
                        Convert.ToDecimal(this.jqgvDebit.GridData.GetCell(e.col, e.row).CellData).ToString();
                }
            }

            // Description cells that CttSIHandler.IsOverFlow flags are emptied, and isCorrectDec
            // is cleared so the next GetDetailInfo can refuse the entry.
            if (e.col == 4 && e.row > 0)
            {
                bool overFlow =
                    CttSIHandler.IsOverFlow(this.jqgvDebit.GridData.GetCell(e.col, e.row).CellData);
                if (overFlow)
                {
                    MessageBox.Show("描述信息的长度不能超过100个字符,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.jqgvDebit.GridData.GetCell(e.col, e.row).CellData = string.Empty;
                    isCorrectDec = false;
                }
            }
        }

        /// <summary>
        /// Jqgvs the after data change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEvent"/> instance containing the event data.</param>
        private void jqgvCredit_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            // Same checks as the debit handler, applied to the credit grid.
            if (e.col == 3 && e.row > 0)
            {
                if (string.IsNullOrEmpty(this.jqgvCredit.GridData.GetCell(3, e.row).CellData))
                {
                    return;
                }

                isDecimal = CttSIHandler.IsDecimal(this.jqgvCredit.GridData.GetCell(3, e.row).CellData);
                if (!isDecimal)
                {
                    MessageBox.Show("抵销金额输入数据有误,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.jqgvCredit.GridData.GetCell(e.col, e.row).CellData = Convert.ToDecimal(0).ToString();
                }
                else
                {
                    this.jqgvCredit.GridData.GetCell(e.col, e.row).CellData =
                        Convert.ToDecimal(this.jqgvCredit.GridData.GetCell(e.col, e.row).CellData).ToString();
                }
            }

            // Overflowing credit descriptions are emptied and isCorrectDec is cleared, as on the
            // debit side.
            if (e.col == 4 && e.row > 0)
            {
                bool overFlow =
                    CttSIHandler.IsOverFlow(this.jqgvCredit.GridData.GetCell(e.col, e.row).CellData);
                if (overFlow)
                {
                    MessageBox.Show("描述信息的长度不能超过100个字符,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.jqgvCredit.GridData.GetCell(e.col, e.row).CellData = string.Empty;
                    isCorrectDec = false;
                }
            }
        }

        /// <summary>
        /// 将借方记录移到贷方记录中
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picDown_Click(object sender, EventArgs e)
        {
            int row = this.jqgvDebit.CurRow;
            // Row 0 is the header, and a current row below 1 means nothing to move.
            if (row < 1)
            {
                return;
            }

            try
            {
                // An empty last credit row is reused; otherwise a new row is appended, so the
                // target is always the last row.
                if (!IsEmptyRow(this.jqgvCredit, this.jqgvCredit.RowCount - 1))
                {
                    this.jqgvCredit.GridData.InsertRow(this.jqgvCredit.RowCount);
                }

                // The target row takes row 1's editors and a fresh 2-digit amount cell before the
                // values are copied over it.
                setCellInfo(this.jqgvCredit, this.jqgvCredit.RowCount - 1);
                // Copies columns 1 to 4 together with each cell's CanModify flag, so a moved row
                // can be deleted on the new side only if it could be on the old side.
                for (int i = 1; i < this.jqgvDebit.ColCount; i++)
                {
                    this.jqgvCredit.GridData.GetCell(i, this.jqgvCredit.RowCount - 1).CellData =
                        this.jqgvDebit.GridData.GetCell(i, row).CellData;
                    if (!this.jqgvDebit.GridData.GetCell(i, row).CanModify)
                    {
                        this.jqgvCredit.GridData.GetCell(i, this.jqgvCredit.RowCount - 1).CanModify = false;
                    }
                    else
                    {
                        this.jqgvCredit.GridData.GetCell(i, this.jqgvCredit.RowCount - 1).CanModify = true;
                    }
                }

                // The debit grid keeps at least one data row: with only row 1 left it is cleared
                // instead of deleted.
                if (this.jqgvDebit.RowCount > 2)
                {
                    this.jqgvDebit.GridData.DeleteRow(row);
                }
                else
                {
                    this.jqgvDebit.GridData.Clear(1, row, 4, row, true);
                }
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                MessageBox.Show(this, ce.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 判断当前行是否为空行
        /// </summary>
        /// <param name="gridView">The grid view.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>true 当前行为空,否则为false</returns>
        private bool IsEmptyRow(AxJQGridView gridView, int rowIndex)
        {
            // Every visible column counts, so a row holding only a description is not empty.
            for (int i = 1; i < gridView.ColCount; i++)
            {
                if (!string.IsNullOrEmpty(gridView.GridData.GetCell(i, rowIndex).CellData))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 将贷方记录移到借方记录的事件处理
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void picUp_Click(object sender, EventArgs e)
        {
            // Mirror of picDown_Click: the current credit row moves to the end of the debit grid.
            int row = this.jqgvCredit.CurRow;
            if (row < 1)
            {
                return;
            }

            try
            {
                // An empty last debit row is reused as the target; otherwise one is appended.
                if (!IsEmptyRow(this.jqgvDebit, this.jqgvDebit.RowCount - 1))
                {
                    this.jqgvDebit.GridData.InsertRow(this.jqgvDebit.RowCount);
                }

                setCellInfo(this.jqgvDebit, this.jqgvDebit.RowCount - 1);
                for (int i = 1; i < this.jqgvCredit.ColCount; i++)
                {
                    this.jqgvDebit.GridData.GetCell(i, this.jqgvDebit.RowCount - 1).CellData =
                        this.jqgvCredit.GridData.GetCell(i, row).CellData;
                    if (!this.jqgvCredit.GridData.GetCell(i, row).CanModify)
                    {
                        this.jqgvDebit.GridData.GetCell(i, this.jqgvDebit.RowCount - 1).CanModify = false;
                    }
                    else
                    {
                        this.jqgvDebit.GridData.GetCell(i, this.jqgvDebit.RowCount - 1).CanModify = true;
                    }
                }

                // As with the debit grid, the last remaining credit data row is cleared rather
                // than deleted.
                if (this.jqgvCredit.RowCount > 2)
                {
                    this.jqgvCredit.GridData.DeleteRow(row);
                }
                else
                {
                    this.jqgvCredit.GridData.Clear(1, row, 4, row, true);
                }
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                MessageBox.Show(this, ce.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Trees the科目 editor_ on expanding.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nodeText">The node text.</param>
        private void treeSubjectEditor_OnExpanding(int node, string nodeText)
        {
        }

        /// <summary>
        /// Trees the公司 editor_ on expanding.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nodeText">The node text.</param>
        private void treeCompEditor_OnExpanding(int node, string nodeText)
        { 
        }

        /// <summary>
        /// Jqgvs the credit_ on set cell data.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">a <see cref="AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEvent"/> instance containing the event data.</param>
        private void jqgvCredit_OnSetCellData(object sender, IJQGridViewEvents_OnSetCellDataEvent e)
        {
            // Header-row writes are let through unchecked.
            if (e.rowNum < 1)
            {
                return;
            }

            // A category subject from firstSubject is refused in the subject column with a message
            // and e.handled set.
            if (!string.IsNullOrEmpty(e.data) && e.colNum == 2 && this.firstSubject.Contains(e.data))
            {
                MessageBox.Show("不能添加科目分类", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.handled = true;
            }

            // Choosing the current merged unit, the root of the unit tree, is refused the same
            // way; the code is the part after '|'.
            if (!string.IsNullOrEmpty(e.data) && e.colNum == 1)
            {
                if ((e.data.Split(new char[] {'|'})[1]).Equals(QueryArgs.CldCompInfo.DWZDM))
                {
                    MessageBox.Show("不能选择当前合并单位", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.handled = true;
                }
            }
        }

        /// <summary>
        /// Jqgvs the debit_ on set cell data.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">a <see cref="AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEvent"/> instance containing the event data.</param>
        private void jqgvDebit_OnSetCellData(object sender, IJQGridViewEvents_OnSetCellDataEvent e)
        {
            // Debit counterpart of jqgvCredit_OnSetCellData, with the same two checks.
            if (e.rowNum < 1)
            {
                return;
            }

            // A category subject from firstSubject is refused in the subject column with a message
            // and e.handled set.
            if (!string.IsNullOrEmpty(e.data) && e.colNum == 2 && this.firstSubject.Contains(e.data))
            {
                MessageBox.Show("不能添加科目分类", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.handled = true;
            }

            // The current merged unit, matched by the code after '|', cannot be chosen as a debit
            // unit.
            if (!string.IsNullOrEmpty(e.data) && e.colNum == 1)
            {
                if ((e.data.Split(new char[] {'|'})[1]).Equals(QueryArgs.CldCompInfo.DWZDM))
                {
                    MessageBox.Show("不能选择当前合并单位", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.handled = true;
                }
            }
        }

        /// <summary>
        /// Jqgvs the debit_ on convert show text.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">a <see cref="AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent"/> instance containing the event data.</param>
        private void jqgvDebit_OnConvertShowText(object sender, IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            // Header text is drawn as stored.
            if (e.row < 1)
            {
                return;
            }

            // For unit and subject cells only the name before '|' is shown, e.g. "Branch-A|0102"
            // displays "Branch-A"; amount and description cells are left to the grid.
            if (!string.IsNullOrEmpty(e.data) && e.col < 3)
            {
                // Category subjects and the current merged unit are drawn blank rather than by
                // name.
                if ((e.col == 2 && this.firstSubject.Contains(e.data)) ||
                    (e.col == 1 && (e.data.Split(new char[] {'|'})[1]).Equals(QueryArgs.CldCompInfo.DWZDM)))
                {
                    e.show = string.Empty;
                    return;
                }

                e.show = e.data.Split(new char[] {'|'})[0];
            }
        }

        /// <summary>
        /// Jqgvs the credit_ on convert show text.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">a <see cref="AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent"/> instance containing the event data.</param>
        private void jqgvCredit_OnConvertShowText(object sender, IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            // Credit counterpart of jqgvDebit_OnConvertShowText with the same display rules.
            if (e.row < 1)
            {
                return;
            }

            // For unit and subject cells only the name before '|' is shown; amount and description
            // cells are left to the grid.
            if (!string.IsNullOrEmpty(e.data) && e.col < 3)
            {
                // Category subjects and the current merged unit are drawn blank, as on the debit
                // side.
                if ((e.col == 2 && this.firstSubject.Contains(e.data)) ||
                    (e.col == 1 && (e.data.Split(new char[] {'|'})[1]).Equals(QueryArgs.CldCompInfo.DWZDM)))
                {
                    e.show = string.Empty;
                    return;
                }

                e.show = e.data.Split(new char[] {'|'})[0];
            }
        }

        /// <summary>
        /// Handles the Load event of the frmSingleSI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void frmSingleSI_Load(object sender, EventArgs e)
        {
            try
            {
                // QueryArgs must be set before the form loads; any exception, including one from a
                // missing QueryArgs, is shown through MessageForm and the form stays open.
                ShowModifyData(CttSIHandler.CompaniesDict, this.QueryArgs.CldCompInfo, CttSIHandler.SubjectInfo);

                //输入抵销调整界面(查看调整调整界面没有加载这些控件)
                if (InputCttSI != null)
                {
                    // The rule of the entry being edited is preselected in the combo tree.
                    BindRuleGroups(InputCttSI.Ccr_Id);
                }
                else
                {
                    // Without InputCttSI the rule picker is hidden, and the save path below does
                    // not use it.
                    this.label1.Visible = false;
                    this.combRuleGroup.Visible = false;
                }
            }
            catch (Exception ex)
            {
                MessageForm.Show(ex, this);
            }
        }


        /// <summary>
        /// 添加或修改手工调整数据
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                // GetDetailInfo shows its own messages, so a null result just ends the click.
                List<CommonCldModel> cldList = GetDetailInfo();
                if (cldList == null || cldList.Count == 0)
                {
                    return;
                }

                //新增
                if (InputCttSI == null)
                {
                    if (AddDataDelegate != null)
                    {
                        AddDataDelegate.BeginInvoke(cldList, null, null);
                    }

                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else //修改
                {
                    // Editing needs a rule, since GenerateCttSI reads the rule ID from the combo's
                    // Tag.
                    if (string.IsNullOrEmpty(this.combRuleGroup.Text.ToString()))
                    {
                        MessageBox.Show("请选择规则分组", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    CttSubItems cttSIInfo = GenerateCttSI(cldList);

                    // The new header goes first and the original InputCttSI second in the list
                    // passed to CttSIHandler.ModifyInputSI.
                    List<CttSubItems> operateSIData = new List<CttSubItems>();
                    operateSIData.Add(cttSIInfo);
                    if (InputCttSI != null)
                    {
                        operateSIData.Add(InputCttSI);
                    }

                    List<CttSubItems> modifiedSIData = CttSIHandler.ModifyInputSI(operateSIData,
                        this.QueryArgs.TaskID, this.QueryArgs.DataAreaCode,
                        this.QueryArgs.CldCompInfo.DWZDM, this.QueryArgs.CurrentPeriod);
                    // On success the cached list in CttSIHandler.CttSIList drops the entry with
                    // the original Ccss_Id and gains the first item returned.
                    if (modifiedSIData != null && modifiedSIData.Count > 0)
                    {
                        if (InputCttSI != null)
                        {
                            CttSubItems tmpSIInfo = CttSIHandler.CttSIList.Find(s => s.Ccss_Id == InputCttSI.Ccss_Id);
                            //先删除数据(新增数据时,修改的CCSS_ID不存在,不走这一步) 
                            CttSIHandler.CttSIList.Remove(tmpSIInfo);
                        }

                        var newCttSubItems = modifiedSIData[0];
                        CttSIHandler.CttSIList.Add(newCttSubItems);

                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                    else
                    {
                        // A null or empty result from ModifyInputSI leaves the form open with both
                        // grids unchanged.
                        MessageBox.Show("数据库插入更新操作失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here, such as amount text Convert.ToDecimal cannot parse, are shown
                // as a warning and the form stays open.
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnConfirmAndContinue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnConfirmAndContinue_Click(object sender, EventArgs e)
        {
            // Used only when adding: ShowModifyData hides this button when existing records are
            // loaded.
            var cldList = GetDetailInfo();
            if (cldList == null || cldList.Count == 0)
            {
                return;
            }

            // Without a delegate nothing is handed off and the grids keep their rows.
            if (AddDataDelegate != null)
            {
                AddDataDelegate.BeginInvoke(cldList, null, null);

                // Rows are deleted from the last one down to row 2 so the index of each remaining
                // row stays valid after each deletion; row 1 is kept because later rows copy its
                // editors.
                for (int i = this.jqgvDebit.RowCount - 1; i > 1; i--)
                {
                    this.jqgvDebit.GridData.DeleteRow(i);
                }

                for (int i = this.jqgvCredit.RowCount - 1; i > 1; i--)
                {
                    this.jqgvCredit.GridData.DeleteRow(i);
                }

                // Clearing row 1's data leaves each grid with one blank data row, ready for the
                // next entry.
                this.jqgvDebit.GridData.ClearData(1, 1,this.jqgvDebit.ColCount - 1 , 1, true);
                this.jqgvCredit.GridData.ClearData(1, 1, this.jqgvCredit.ColCount - 1, 1, true); 
            }
        }

        #endregion

        private void frmSingleSI_Move(object sender, EventArgs e)
        {
            // Moving the dialog ends any cell edit in both grids.
            this.jqgvCredit.Editing = false;
            this.jqgvDebit.Editing = false;
        }
    }
}
