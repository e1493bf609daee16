/*
 * Lets the user manually set offset amounts for the own-side entries in CttSubItems.SIInfo, shown
 * one per grid row under a header row. On load, each entry's direction is taken from
 * SubjectDirecRuleGroup, the entries are sorted by that direction, the grid is filled, and the
 * debit and credit totals are computed. Checking the small or big radio button then fills the
 * offset and difference columns from the smaller or larger total. The user may edit either of
 * those columns, and each edit recomputes the other from the entry's Ccct_Money. Confirm validates
 * the balances, writes the grid back into SIInfo by row index (grid row i is SIInfo[i - 1]) and
 * saves through CttSIHandler.ManualCtt.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Entities;
using System.Drawing;
using CaltaFen.ROL.Client.CFS.Task;
using CaltaFen.ROL.CFS.Service;
using AxJQGridViewControl;
using JQGridViewControl;
using System.Linq;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 手动抵销(手动调整金额)
    /// </summary>
    public partial class frmManualAdjustCtt : Form
    {
        /// <summary>
        /// 借方金额总和
        /// </summary>
        decimal debitNum;
        /// <summary>
        /// 贷方金额总和
        /// </summary>
        decimal creditNum;
        /// <summary>
        /// 本方抵销金额表物理结构信息集合
        /// </summary>
        public CttSubItems CttSubItems { get; set; }
        /// <summary>
        /// 抵销科目【借贷方向】集合
        /// 判断 科目编码在字典中是否存在 Dictionary(科目编码，方向)
        /// </summary>
        public System.Collections.Generic.Dictionary<string, int[]> SubjectDirecRuleGroup { private get; set; }
        /// <summary>
        /// 抵销试算相关参数封装类
        /// </summary>
        public CttQueryArgs QueryArgs { private get; set; }
        /// <summary>
        /// 输入检验
        /// </summary>
        private bool isCorrectDec = true;

        public frmManualAdjustCtt()
        {
            // The designer controls must exist before GridInit configures the grid.
            this.InitializeComponent();
            this.GridInit();
            this.chkEqual.Checked = false;
            // Handled so that columns 1 to 4 show only the name part of their "name|code" values.
            jqgvManualCtt.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvManualCtt_OnConvertShowText);
        }

        private void GridInit()
        {
            string[] grdviewTitleStr = 
            {
               "序号","本方单位","对方单位","本方科目","借方金额","贷方金额",
                "抵销金额","差额","描述","顺序号"
            };
            int[] grdviewTitleWidth = { 0, 10 };
            // Columns are indexed from 1 in the order of these titles, and the other methods use
            // those indexes: 5 debit, 6 credit, 7 offset, 8 difference, 9 description, 10 id.
            Task.Task.CttSIHandler.InitGridView(this.jqgvManualCtt, grdviewTitleStr, grdviewTitleWidth);
            // Adds the multi-line cell option while keeping the options InitGridView already set.
            jqgvManualCtt.ActOptions = jqgvManualCtt.ActOptions | (int)TxJQGridActOptions.txActCellMultiLine;
            // Each key lists column indexes and its value is the width given to all of them, so
            // column 1 gets 50 and columns 2, 3 and 9 get 200.
            System.Collections.Generic.Dictionary<System.Collections.Generic.List<int>, int> d = new System.Collections.Generic.Dictionary<System.Collections.Generic.List<int>, int>();
            d.Add(new System.Collections.Generic.List<int>() { 1 }, 50);
            d.Add(new System.Collections.Generic.List<int>() { 2, 3, 9 }, 200);
            d.Add(new System.Collections.Generic.List<int>() { 4 }, 120);
            d.Add(new System.Collections.Generic.List<int>() { 5, 6, 7, 8 }, 100);
            Task.Task.CttSIHandler.SetGridColWidth(jqgvManualCtt, d);
        }
        /// <summary>
        /// 按大/小抵销更新抵销金额
        /// </summary>
        /// <param name="isSmall">true为小抵销 false为大抵销</param>
        private void SetRdoSelectedInfo(bool isSmall)
        {
            // Picks the smaller total for small offset and the larger for big offset. With
            // debitNum 300 and creditNum 500, small calls UpdateCttMoney(300, true) and big calls
            // UpdateCttMoney(500, false); with equal totals both use the debit side.
            if ((isSmall && debitNum <= creditNum) || (!isSmall && debitNum >= creditNum))
            {
                UpdateCttMoney(debitNum, true);
            }
            else
            {
                UpdateCttMoney(creditNum, false);
            }
        }
        /// <summary>
        /// 修改表格中抵销金额,差额
        /// </summary>
        /// <param name="numMoney"></param>
        /// <param name="direc">true为借方 false为贷方 </param>
        private void UpdateCttMoney(decimal numMoney, bool direc)
        {
            // debidCol is the column of the side whose total was chosen and creditCol is the
            // opposite side, whatever the names say.
            int debidCol, creditCol;
            if (direc)
            {
                debidCol = 5;
                creditCol = 6;
            }
            else
            {
                debidCol = 6;
                creditCol = 5;
            }
            // Row 0 is the header, so data rows run from 1 to RowCount - 1.
            for (int i = 1; i < jqgvManualCtt.RowCount; i++)
            {
                JQGridCell cttMoneyCell = jqgvManualCtt.GridData.GetCell(7, i);
                // A row on the chosen side offsets its full amount.
                if (!string.IsNullOrEmpty(jqgvManualCtt.GridData.GetCell(debidCol, i).CellData))
                {
                    cttMoneyCell.CellData = jqgvManualCtt.GridData.GetCell(debidCol, i).CellData;
                }
                else if (i < jqgvManualCtt.RowCount - 1 && jqgvManualCtt.GridData.GetCell(creditCol, i + 1) != null && !string.IsNullOrEmpty(jqgvManualCtt.GridData.GetCell(creditCol, i + 1).CellData))
                {
                    cttMoneyCell.CellData = jqgvManualCtt.GridData.GetCell(creditCol, i).CellData;
                    numMoney -= Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(creditCol, i).CellData);
                }
                else
                {
                    // A row that meets neither condition gets whatever remains, so the opposite
                    // side adds up to the chosen total; in the example the last credit row gets
                    // 100.
                    cttMoneyCell.CellData = numMoney.ToString();
                    numMoney = 0;
                }
                Task.Task.CttSIHandler.SetMoneyCell(cttMoneyCell, cttMoneyCell.CellData, CttSubItems.SIInfo[i - 1].FractionDigits_CttMoney);
                JQGridCell diffMoneyCell = jqgvManualCtt.GridData.GetCell(8, i);
                // The difference is the entry's original amount less its new offset, for example
                // 300 - 100 = 200.
                string diffValue = (CttSubItems.SIInfo[i - 1].Ccct_Money - Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(7, i).CellData)).ToString();
                Task.Task.CttSIHandler.SetMoneyCell(diffMoneyCell, diffValue, CttSubItems.SIInfo[i - 1].FractionDigits_Cttmargin);
            }
        }
        /// <summary>
        /// 判定借贷金额、抵销金额是否相等
        /// </summary>
        /// <returns></returns>
        private bool ValidateData()
        {
            // The debit/credit equality check runs only when the checkbox is ticked.
            if (chkEqual.Checked && !this.debitNum.Equals(this.creditNum))
            {
                MessageBox.Show("借贷金额不相等："
                    + "\n借方：" + debitNum.ToString()
                    + "\n贷方：" + creditNum.ToString()
                    + "\n差额：" + (debitNum - creditNum).ToString()
                    , "提示"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Information);
                return false;
            }
            // Rows with a debit amount add their offset to the debit sum and all other rows add to
            // the credit sum. The two sums must match exactly, whatever the checkbox says.
            decimal rowDebidMoeny = 0, rowCreditMoeny = 0;
            for (int i = 1; i < jqgvManualCtt.RowCount; i++)
            {
                if (!string.IsNullOrEmpty(jqgvManualCtt.GridData.GetCell(5, i).CellData))
                {
                    rowDebidMoeny += Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(7, i).CellData);
                }
                else
                {
                    rowCreditMoeny += Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(7, i).CellData);
                }
            }
            if (rowDebidMoeny != rowCreditMoeny)
            {
                MessageBox.Show("抵销金额不相等", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;

        }
        /// <summary>
        /// 加载GRID信息
        /// </summary>
        private void ShowGridInfo()
        {
            int i = 0;

            var infoList = CttSubItems.SIInfo;
            if (infoList.Count > 0)
            {
                // Adds one row for the header; when the list is empty, RowCount is left as it is.
                jqgvManualCtt.RowCount = infoList.Count + 1;//加上标题行
            }
            for (int j = 0; j < infoList.Count; j++)
            {
                i += 1;

                this.jqgvManualCtt.GridData.GetCell(1, i).CellData = i.ToString();
                this.jqgvManualCtt.GridData.GetCell(1, i).HorzAlign = TxCellTextAlign.txTextHAlignCenter;

                // Stored as "name|code" so the code stays in the cell data while OnConvertShowText
                // shows only the name.
                this.jqgvManualCtt.GridData.GetCell(2, i).CellData = infoList[j].Ccct_SrccompName + '|' + infoList[j].Ccct_Srccomp;

                this.jqgvManualCtt.GridData.GetCell(3, i).CellData = infoList[j].Ccct_DstcompName + '|' + infoList[j].Ccct_Dstcomp;

                this.jqgvManualCtt.GridData.GetCell(4, i).CellData = infoList[j].Cfs_T1CodeName + '|' + infoList[j].Cfs_T1Code;
                JQGridCell moneyCell = null;
                //根据科目借方方向 去指定列（直接修改，方便明了,并不提前什么）
                if (SubjectDirecRuleGroup[infoList[j].Cfs_T1Code][0].Equals((int)DebitCreditDirection.Debit))
                {
                    moneyCell = this.jqgvManualCtt.GridData.GetCell(5, i);
                }
                else
                {
                    moneyCell = this.jqgvManualCtt.GridData.GetCell(6, i);
                }
                Task.Task.CttSIHandler.SetMoneyCell(moneyCell, infoList[j].Ccct_Money.ToString(), infoList[j].FractionDigits_Money);

                // Gives the offset column a blue border, solid at the sides and dashed at top and
                // bottom.
                this.jqgvManualCtt.GridData.GetCell(7, i).LEdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                this.jqgvManualCtt.GridData.GetCell(7, i).REdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                this.jqgvManualCtt.GridData.GetCell(7, i).TEdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                this.jqgvManualCtt.GridData.GetCell(7, i).BEdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                this.jqgvManualCtt.GridData.GetCell(7, i).LEdgeStyle = TxCellEdgeStyle.txCESingle;
                this.jqgvManualCtt.GridData.GetCell(7, i).REdgeStyle = TxCellEdgeStyle.txCESingle;
                this.jqgvManualCtt.GridData.GetCell(7, i).TEdgeStyle = TxCellEdgeStyle.txCESingleDash;
                this.jqgvManualCtt.GridData.GetCell(7, i).BEdgeStyle = TxCellEdgeStyle.txCESingleDash;

                JQGridCell differenceCell = this.jqgvManualCtt.GridData.GetCell(8, i);
                Task.Task.CttSIHandler.SetMoneyCell(differenceCell, infoList[j].Ccct_Cttmargin.ToString(), infoList[j].FractionDigits_Cttmargin);
                this.jqgvManualCtt.GridData.GetCell(9, i).CellData = infoList[j].Ccct_Desc;
                this.jqgvManualCtt.GridData.GetCell(10, i).CellData = infoList[j].Ccct_Id.ToString();
            }
            // Columns 1 to 6 are made read-only; i is now the last data row.
            this.jqgvManualCtt.GridData.GetCells(1, 1, 6, i).CanWrite = false;
            this.jqgvManualCtt.GridData.GetCells(8, 1, 8, i).CanWrite = true;
        }
        /// <summary>
        /// 手动抵销结果赋值给BO中本方抵销信息集合
        /// </summary>
        private void GetCommonCldModelList()
        {
            // The total is reset before the loop, which adds the debit offsets to it.
            this.CttSubItems.Ccss_Cttmoney = 0;
            for (int i = 1; i < this.jqgvManualCtt.RowCount; i++)
            {
                // Grid row i maps to SIInfo[i - 1], which needs the order set in Load and
                // ShowGridInfo to be unchanged.
                this.CttSubItems.SIInfo[i - 1].Ccct_Cttmoney = Convert.ToDecimal(this.jqgvManualCtt.GridData.GetCell(7, i).CellData);
                this.CttSubItems.SIInfo[i - 1].Ccct_Cttmargin = Convert.ToDecimal(this.jqgvManualCtt.GridData.GetCell(8, i).CellData);
                // Each entry is marked as confirmed and stamped with the current time and the
                // source values the save expects.
                this.CttSubItems.SIInfo[i - 1].Ccct_Cttstatus = CttStatus.Confirm;
                this.CttSubItems.SIInfo[i - 1].Ccct_Modifytime = DateTime.Now;
                this.CttSubItems.SIInfo[i - 1].Ccct_Modifysource = CommonTableSrc.Ahead;
                this.CttSubItems.SIInfo[i - 1].Ccct_Srctype = CommonTableSrc.Current;
                // A row with a debit amount adds its offset to Ccss_Cttmoney, which starts from 0;
                // credit rows add nothing.
                if (!string.IsNullOrEmpty(this.jqgvManualCtt.GridData.GetCell(5, i).CellData))
                {
                    this.CttSubItems.Ccss_Cttmoney += CttSubItems.SIInfo[i - 1].Ccct_Cttmoney;
                    // The direction is derived again from which money column is filled, so it
                    // matches the column ShowGridInfo used.
                    this.CttSubItems.SIInfo[i - 1].Ccct_Direct = DebitCreditDirection.Debit;
                }
                else
                {
                    this.CttSubItems.SIInfo[i - 1].Ccct_Direct = DebitCreditDirection.Credit;
                }
                this.CttSubItems.SIInfo[i - 1].Ccct_Desc = this.jqgvManualCtt.GridData.GetCell(9, i).CellData;
                // Every entry takes the parent's Ccr_Id.
                this.CttSubItems.SIInfo[i - 1].Ccr_Id = this.CttSubItems.Ccr_Id;
            }
        }

        #region 控件触发事件

        /// <summary>
        /// 转换特殊列数据显示(单位，科目)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void jqgvManualCtt_OnConvertShowText(object sender, IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (!string.IsNullOrEmpty(e.data))
            {
                // Only columns 1 to 4 of data rows are converted. For a value such as "NameX|001"
                // the grid shows "NameX"; a value with no '|', such as the sequence number, is
                // shown whole.
                if (e.col < 5 && e.col >= 1 && e.row > 0)
                {
                    e.show = e.data.Split('|')[0];
                }
            }
        }
        /// <summary>
        /// 按小抵销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoSmall_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoSmall.Checked)
            {
                // Editing is turned off before the offset column is rewritten.
                this.jqgvManualCtt.Editing = false;
                // Unchecks the other option so only one mode is active.
                rdoBig.Checked = false;
                SetRdoSelectedInfo(true);
            }
        }
        /// <summary>
        /// 按大抵销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoBig_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoBig.Checked)
            {
                this.jqgvManualCtt.Editing = false;
                rdoSmall.Checked = false;
                SetRdoSelectedInfo(false);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// 输入一行字段事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void jqgvManualCtt_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            // An edited offset is reset to 0 when it isn't a decimal, and otherwise rewritten in
            // the form decimal.ToString gives. The difference in the next column is then the
            // original amount less this offset.
            if (e.col == 7 && e.row > 0)
            {
                bool flag = Task.Task.CttSIHandler.IsDecimal(this.jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData);
                if (flag == false)
                {
                    MessageBox.Show("抵销金额输入数据有误,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData = Convert.ToDecimal(0).ToString();
                }
                else
                    jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData = Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData).ToString();
                jqgvManualCtt.GridData.GetCell(e.col + 1, e.row).CellData
                    = (CttSubItems.SIInfo[e.row - 1].Ccct_Money - Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData)).ToString();

            }
            // An edited difference is handled the other way round: if it isn't a decimal it is
            // reset to 0, and the offset column to its left is recomputed as the original amount
            // less the difference.
            if (e.col == 8 && e.row > 0)
            {
                bool flag = Task.Task.CttSIHandler.IsDecimal(this.jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData);
                if (flag == false)
                {
                    MessageBox.Show("差额输入数据有误,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData = Convert.ToDecimal(0).ToString();

                }
                jqgvManualCtt.GridData.GetCell(e.col - 1, e.row).CellData
                    = (CttSubItems.SIInfo[e.row - 1].Ccct_Money - Convert.ToDecimal(jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData)).ToString();
            }
            if (e.col == 9 && e.row > 0)
            {
                // An overlong description is cleared and isCorrectDec is cleared, which
                // btnConfirm_Click checks.
                bool flag = Task.Task.CttSIHandler.IsOverFlow(this.jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData);
                if (flag)
                {
                    MessageBox.Show("描述信息的长度不能超过100个字符,请重新输入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    jqgvManualCtt.GridData.GetCell(e.col, e.row).CellData = string.Empty;
                    isCorrectDec = false;
                }
            }
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmManualAdjustCtt_Load(object sender, EventArgs e)
        {
            try
            {
                #region 调整顺序
                // Sets each entry's direction from its subject's rule before sorting, so the sort
                // groups entries by side and the grid rows follow that order.
                for (int i = 0; i < CttSubItems.SIInfo.Count; i++)
                {
                    if (SubjectDirecRuleGroup[CttSubItems.SIInfo[i].Cfs_T1Code][0].Equals((int)DebitCreditDirection.Debit))
                    {
                        CttSubItems.SIInfo[i].Ccct_Direct = DebitCreditDirection.Debit;
                    }
                    else
                    {
                        CttSubItems.SIInfo[i].Ccct_Direct = DebitCreditDirection.Credit;
                    }
                }
                // SIInfo is replaced by the sorted list, and later row-to-index mapping depends on
                // this order.
                CttSubItems.SIInfo = CttSubItems.SIInfo.OrderBy(s => s.Ccct_Direct).ToList();
                #endregion
                this.ShowGridInfo();
                // The totals are computed per side with the same rule lookup used for the money
                // columns, and they must be set before rdoSmall is checked.
                this.debitNum = CttSubItems.SIInfo.Where(s => SubjectDirecRuleGroup[s.Cfs_T1Code][0].Equals((int)DebitCreditDirection.Debit)).Sum(m => m.Ccct_Money);
                this.creditNum = CttSubItems.SIInfo.Where(s => SubjectDirecRuleGroup[s.Cfs_T1Code][0].Equals((int)DebitCreditDirection.Credit)).Sum(m => m.Ccct_Money);
                // Checking rdoSmall fires its CheckedChanged handler, which does the first fill of
                // the offset and difference columns.
                this.rdoSmall.Checked = true;
            }
            catch (Exception ex)
            {
                // Any failure during loading, such as a missing subject code in the rule
                // dictionary, is shown in a message form and the dialog stays open.
                MessageForm.Show(ex, this);
            }

        }
        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // The flag is reset before editing is ended. If ending the edit fires AfterDataChange
            // for an overlong description, that handler clears the flag again and the check below
            // stops the confirm.
            this.isCorrectDec = true;
            this.jqgvManualCtt.Editing = false;
            if (!isCorrectDec)
            {
                return;
            }
            bool flag = this.ValidateData();
            if (!flag)
            {
                return;
            }
            // The grid values are copied into CttSubItems only after validation passes.
            this.GetCommonCldModelList();
            // A null result counts as a failed save, so the dialog stays open and the user can
            // retry or cancel.
            CttSubItems cttSubItems = Task.Task.CttSIHandler.ManualCtt(CttSubItems, QueryArgs.TaskID, QueryArgs.DataAreaCode, QueryArgs.CldCompInfo.DWZDM, QueryArgs.CurrentPeriod);
            if (cttSubItems != null)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show("数据库操作出错", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        
    }
     
}
