/*
 * Renders unoffset ledger entries and grouped offset entries into grid controls, and flags offset
 * groups whose debit and credit amounts do not balance. showGridInfo and ShowCttSIList rebuild a
 * grid from scratch on each call, while UpdateNonCttUI appends to jqgvSrcNonCtt over successive
 * calls, continuing the row numbering and the running total in currentNonCttCount. Each record is
 * first filtered through GetRecordsByComp. All grid writers read shared form state: the column
 * index fields, subjectDirecRuleGroup for direction and rule lookups, and companyState with
 * CompanyNodeUpSbState for link styling. GetErrorSi sets IsError on the groups it returns, and
 * ShowCttSIList passes that flag to its row colouring.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using CaltaFen.Framework.LogManager;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Common;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.Common;
using CaltaFen.ROL.Client.Common.QueryPanel.Control.Sql;
using CaltaFen.ROL.Client.Common.UIHelper.GridHelper;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.WinMain.Common.UI;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Service.Common.Helper;
using CaltaFen.GridViewComm.Tools;
using CaltaFen.GridViewComm;
using CaltaFen.GridViewComm.GridOpts;
using System.Drawing;
using CaltaFen.ROL.Client.CFS.Common.Manager;
using CaltaFen.ROL.Client.Query;
using JQGridViewControl;
using AxJQGridViewControl;
using CaltaFen.ROL.Client.CFS.ProBar;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CaltaFen.ROL.Client.CFS.CfsUserControlBaseNew
    {
        #region 授信业务逻辑处理

        /// <summary>
        /// 显示抵方或贷方单位试算平衡 在未抵消的分录行
        /// </summary>
        /// <param name="list"></param>
        /// <param name="gridView"></param>
        /// <param name="isHide">是否要显示checkbox ，当为单一单位模式时 该参数传入为 true ，否则为 false </param>
        private void showGridInfo(List<CommonCldModel> list, AxJQGridView gridView, bool isHide)
        {
            //清除数据
            gridView.RowCount = 2;
            // Shrinking RowCount to 2 first leaves header row 0 and a single data row, so this
            // Clear only has to empty row 1 before the grid is resized for the new list.
            gridView.GridData.Clear(0, 1, gridView.ColCount - 1, gridView.RowCount - 1, true);

            if (list == null || list.Count == 0)
            {
                // With no records the header select cell becomes plain text, so no select-all
                // checkbox sits above an empty grid.
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = TxCellDataType.CELLTYPE_NORMAL;
                return;
            }

            if (list.Count > 0)
            {
                // Row 0 is the header, so 4 records give RowCount 5 with data in rows 1 to 4.
                gridView.RowCount = list.Count + 1;
            }

            // isHide picks read-only numbering mode; otherwise the header turns into an enabled
            // select-all checkbox.
            if (isHide)
            {
                //首行 序号显示
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).CellData = "序号";
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = TxCellDataType.CELLTYPE_NORMAL;
            }
            else
            {
                //首行  选择 复选框
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).CellData = "选择";
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = TxCellDataType.CELLTYPE_CHECKBOX;

                //设置column所有列的checkbox状态
                ((IJQGridCell)gridView.GridData.GetCell(jqgvNonCttSelectCol, 0)).ConvertToControlCell().state = TControlCellStatus.CELLCONTROL_ENABLE;
            }

            // row is incremented before any write, so the first record lands in row 1 and row
            // always equals the record's 1-based position.
            int row = 0;

            //对获取结果进行排序 保证标记为借方的 先显示在上方
            list = list.OrderBy(s => s.Ccct_Direct).ToList();

            // BeginUpdate and EndUpdate bracket all per-cell writes of the loop.
            gridView.BeginUpdate();

            foreach (CommonCldModel dr in list)
            {
                row++;

                if (isHide)
                {
                    // In numbering mode the select column shows the row's 1-based position,
                    // centred.
                    gridView.GridData.GetCell(jqgvNonCttSelectCol, row).CellData = row.ToString();
                    gridView.GridData.GetCell(jqgvNonCttSelectCol, row).HorzAlign = TxCellTextAlign.JG_ALIGN_CENTER;
                    gridView.GridData.GetCell(jqgvNonCttSelectCol, row).DataType = TxCellDataType.CELLTYPE_NORMAL;
                }
                else
                {
                    // In selection mode each row gets its own checkbox, and the destination
                    // company is drawn as a blue underlined link.
                    gridView.GridData.GetCell(jqgvNonCttSelectCol, row).DataType = TxCellDataType.CELLTYPE_CHECKBOX;
                    gridView.GridData.GetCell(jqgvNonCttDstCompCol, row).DataType = TxCellDataType.CELLTYPE_HYPERLINK;
                    gridView.GridData.GetCell(jqgvNonCttDstCompCol, row).FontColor = GridViewHelper.ColorToUint(Color.Blue);
                    gridView.GridData.GetCell(jqgvNonCttDstCompCol, row).FontUnderLine = true;
                }
                // Both companies go through the same SetCompCell and SetQcItemText pair, on the
                // same row but different columns.
                SetCompCell(gridView.GridData.GetCell(jqgvNonCttSrcCompCol, row), dr.Ccct_Srccomp, dr.Ccct_SrccompName);
                SetCompCell(gridView.GridData.GetCell(jqgvNonCttDstCompCol, row), dr.Ccct_Dstcomp, dr.Ccct_DstcompName);

                SetQcItemText(gridView, row, dr.Ccct_Srccomp, jqgvNonCttSrcCompCol);
                SetQcItemText(gridView, row, dr.Ccct_Dstcomp, jqgvNonCttDstCompCol);

                //科目
                SetSubjectCell(gridView.GridData.GetCell(jqgvNonCttSubjectCodeCol, row), dr.Cfs_T1CodeName, dr.Cfs_T1Code);

                //过滤 不在末级公司中显示为财务公司的记录
                if (!CompanyNodeUpSbState && companyState[dr.DWZDM])
                {
                    // Reached only when CompanyNodeUpSbState is false and companyState is true for
                    // the record's DWZDM; the source company then becomes a green underlined link,
                    // distinct from the blue destination link.
                    gridView.GridData.GetCell(jqgvNonCttSrcCompCol, row).DataType = TxCellDataType.CELLTYPE_HYPERLINK;
                    gridView.GridData.GetCell(jqgvNonCttSrcCompCol, row).FontColor = GridViewHelper.ColorToUint(Color.Green);
                    gridView.GridData.GetCell(jqgvNonCttSrcCompCol, row).FontUnderLine = true;
                }

                //只显示抵销方0--借方，1--贷方 -1--不存在于科目规则方向中
                JQGridCell debitMoneyCell = null;

                // Element 0 of a subjectDirecRuleGroup entry is read as a DebitCreditDirection.
                // The amount goes to the debit column when the subject has no rule or its rule
                // direction is Debit, and to the credit column otherwise, so each amount appears
                // in exactly one of the two.
                if (!subjectDirecRuleGroup.ContainsKey(dr.Cfs_T1Code) || ((DebitCreditDirection)subjectDirecRuleGroup[dr.Cfs_T1Code][0]).Equals(DebitCreditDirection.Debit))
                {
                    debitMoneyCell = gridView.GridData.GetCell(jqgvNonCttDebitMoneyCol, row);
                }
                else
                {
                    debitMoneyCell = gridView.GridData.GetCell(jqgvNonCttCreditMoneyCol, row);
                }

                // The amount is written as text with the record's own fraction digit count.
                CttSIHandler.SetMoneyCell(debitMoneyCell, dr.Ccct_Money.ToString(), dr.FractionDigits_Money);

                // Null descriptions are written as empty strings; the flag cell below then stores
                // TableID and RowNum joined by a pipe.
                gridView.GridData.GetCell(jqgvNonCttDescCol, row).CellData = dr.Ccct_Desc == null ? string.Empty : dr.Ccct_Desc;

                //给每一列设置标记 等勾选时 处理
                gridView.GridData.GetCell(jqgvNonCttFlagCol, row).CellData = dr.TableID + "|" + dr.RowNum;

                //获取该科目匹配的是规则中的Id,用于生成授信记录时的判断 对应SUBITEMINFO.CCSS_RULEID
                if (subjectDirecRuleGroup.ContainsKey(dr.Cfs_T1Code))
                {
                    // Element 2 of the same rule entry supplies the rule id; subjects without a
                    // rule get an empty cell.
                    gridView.GridData.GetCell(jqgvNonCttRuleCol, row).CellData = subjectDirecRuleGroup[dr.Cfs_T1Code][2].ToString();
                }
                else
                {
                    gridView.GridData.GetCell(jqgvNonCttRuleCol, row).CellData = string.Empty;
                }

                //显示行
                gridView.set_RowVisible(row, true);
            }

            gridView.EndUpdate();
        }

        /// <summary>
        /// 显示分录抵消集合
        /// </summary>
        /// <param name="list">分录抵消集合</param>
        private void ShowCttSIList(List<CttSubItems> list)
        {
            // Same reset as showGridInfo: shrink to two rows and clear row 1.
            jqgvCttSI.RowCount = 2;
            jqgvCttSI.GridData.Clear(0, 1, jqgvCttSI.ColCount - 1, jqgvCttSI.RowCount - 1, true);

            if (list == null || list.Count == 0)
            {
                jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, 0).DataType = TxCellDataType.CELLTYPE_NORMAL;
                return;
            }
            // Each entry of every group writes its own row, so the count from CalcGridRowCount has
            // to cover all of them; a count of 0 leaves RowCount at 2.
            int totalRowCount = CttSIHandler.CalcGridRowCount(list);

            if (totalRowCount > 0)
            {
                jqgvCttSI.RowCount = totalRowCount + 1;
            }
            // mergeBeginRow is the first row of the current group, row is the next row to write,
            // and currentNum is the 1-based group number.
            int mergeBeginRow = 1, row = 1, currentNum = 0;

            // Unlike showGridInfo, this grid always uses checkbox mode for its header.
            jqgvCttSI.BeginUpdate();
            //首行  选择 复选框
            jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, 0).DataType = TxCellDataType.CELLTYPE_CHECKBOX;
            ((IJQGridCell)jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, 0)).ConvertToControlCell().state = TControlCellStatus.CELLCONTROL_ENABLE;

            //对分录数量进行排序 让展示更美观 让较大数据集合 尽快渲染
            IOrderedEnumerable<CttSubItems> lstTemp = list.OrderByDescending(s => s.SIInfo.Count);

            List<CommonCldModel> lstSortTemp;
            // Groups are drawn largest first; OrderByDescending is stable, so groups of equal size
            // keep their input order.
            foreach (CttSubItems dr in lstTemp)
            {
                //每次循环 需要 获取分组后的分录 用于计算 金钱差额
                //对获取结果进行排序 保证标记为借方的 先显示在上方
                lstSortTemp = dr.SIInfo.OrderBy(s => s.Ccct_Direct).ToList();

                // currentNum 用于生成flag
                currentNum++;

                // Each entry takes one row. Its margin, description, Ccss_Id, the group's Ccr_Id
                // and the group number are written on every row of the group.
                foreach (CommonCldModel dr2 in lstSortTemp)
                {
                    //设置借贷方的单位和科目
                    if (dr2.Ccct_Direct.Equals(DebitCreditDirection.Debit))
                    {
                        // Debit entries fill only the debit company, subject and amount columns,
                        // using Ccct_Cttmoney with its own fraction digits.
                        SetCompCell(jqgvCttSI.GridData.GetCell(jqgvCttSIDebitCompCol, row), dr2.Ccct_Srccomp, dr2.Ccct_SrccompName);
                        SetQcItemText(jqgvCttSI, row, dr2.Ccct_Srccomp, jqgvCttSIDebitCompCol);
                        SetSubjectCell(jqgvCttSI.GridData.GetCell(jqgvCttSIDebitSubjectCol, row), dr2.Cfs_T1CodeName, dr2.Cfs_T1Code);
                        CttSIHandler.SetMoneyCell(jqgvCttSI.GridData.GetCell(jqgvCttSIDebitMoneyCol, row),
                            dr2.Ccct_Cttmoney.ToString(), dr2.FractionDigits_CttMoney);
                    }
                    else
                    {
                        // Every direction other than Debit lands on the credit side columns.
                        SetCompCell(jqgvCttSI.GridData.GetCell(jqgvCttSICreditCompCol, row), dr2.Ccct_Srccomp, dr2.Ccct_SrccompName);
                        SetQcItemText(jqgvCttSI, row, dr2.Ccct_Srccomp, jqgvCttSICreditCompCol);
                        SetSubjectCell(jqgvCttSI.GridData.GetCell(jqgvCttSICreditSubjectCol, row), dr2.Cfs_T1CodeName, dr2.Cfs_T1Code);
                        CttSIHandler.SetMoneyCell(jqgvCttSI.GridData.GetCell(jqgvCttSICreditMoneyCol, row),
                            dr2.Ccct_Cttmoney.ToString(), dr2.FractionDigits_CttMoney);
                    }

                    //金额设置
                    CttSIHandler.SetMoneyCell(jqgvCttSI.GridData.GetCell(jqgvCttSISubMoneyCol, row),
                        dr2.Ccct_Cttmargin.ToString(), dr2.FractionDigits_Cttmargin);

                    // Null descriptions become empty strings, as in the unoffset grids.
                    jqgvCttSI.GridData.GetCell(jqgvCttSIDescCol, row).CellData = dr2.Ccct_Desc == null ? string.Empty : dr2.Ccct_Desc;
                    //授信Id
                    jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, row).CellData = dr2.Ccss_Id.ToString();
                    //记录规则编号
                    jqgvCttSI.GridData.GetCell(jqgvCttSIRuleIdCol, row).CellData = dr.Ccr_Id.ToString();
                    //设置分组标记
                    jqgvCttSI.GridData.GetCell(jqgvCttSIFlagCol, row).CellData = currentNum.ToString();

                    // Rows are shown one by one as they are filled.
                    jqgvCttSI.set_RowVisible(row, true);

                    //行数自加1
                    row++;
                }

                //List中的Splitn给合并单元格
                SetMergeCells(jqgvCttSI, jqgvCttSISelectCol, mergeBeginRow, jqgvCttSISelectCol, row -= 1, dr.Ccss_Mode);
                // The `row -= 1` in the call above steps back from the next free row to the
                // group's last row. For example, a 3-entry group starting at row 1 leaves row at
                // 4, which becomes 3, so rows 1 to 3 are merged in the select column and coloured
                // across all columns by group number, IsError and Ccss_Status.
                SetGridBackColor(currentNum, jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, mergeBeginRow, jqgvCttSI.ColCount - 1, row), dr.IsError, dr.Ccss_Status);
                // The next group starts one row below this group's last row; in the example, both
                // become 4.
                mergeBeginRow = row = row + 1;
            }

            // Closes the BeginUpdate opened before the first group.
            jqgvCttSI.EndUpdate();
        }

        /// <summary>
        /// 获取未期初单位过滤后的记录，当要抵消掉的记录 当抵方单位为未末级单位时不显示在未抵消记录中
        /// </summary>
        /// <param name="cldModels"></param>
        /// <param name="isShow"></param>
        /// <returns></returns>
        private List<CommonCldModel> GetRecordsByComp(List<CommonCldModel> cldModels, bool isShow)
        {
            // Empty input returns null rather than an empty list.
            if (cldModels == null || cldModels.Count == 0)
                return null;

            // When isShow is true the input list itself is returned unfiltered.
            if (!isShow)
            {
                return cldModels.Where(s =>
                {
                    // A record is kept if its destination company is in allCompanies, or equals a
                    // non-null _marginCompInfo, or failing both, equals a non-null
                    // _currentCompanyNode. For example, a destination outside allCompanies that
                    // matches only _currentCompanyNode is kept.
                    if (!allCompanies.ContainsKey(s.Ccct_Dstcomp))
                        if (_marginCompInfo == null || !_marginCompInfo.Equals(s.Ccct_Dstcomp))
                            return _currentCompanyNode != null && _currentCompanyNode.Equals(s.Ccct_Dstcomp);
                    return true;
                }).ToList();
            }
            else
            {
                return cldModels;
            }
        }

        /// <summary>
        /// 刷新未抵消记录UI 界面控件处理
        /// </summary>
        /// <param name="list"></param>
        private void UpdateNonCttUI(List<CommonCldModel> list, bool isEnabled)
        {
            // The checkbox state decides whether destination companies are filtered.
            list = GetRecordsByComp(list, chkShowNonCtt.Checked);

            if (list == null || list.Count == 0)
            {
                // With nothing new to add, the label still refreshes with the unchanged running
                // total; isEnabled adds the loading prefix.
                if (isEnabled)
                    lblSrcNonCtt.Text = "正在加载中...... 已加载 " + tvwCompany.SelectedNode.Text + "-未抵销记录 " + currentNonCttCount + " 条";
                else
                    lblSrcNonCtt.Text = tvwCompany.SelectedNode.Text + "-未抵销记录 " + currentNonCttCount + " 条";
                return;
            }

            // row is later set to the last sequence number already in the grid, so numbering
            // continues across calls.
            int row = 0;

            //获取总条数
            int currentNewNonCttCount = list.Count;

            //对获取结果进行排序 保证标记为借方的 先显示在上方
            list = list.OrderBy(s => s.Ccct_Direct).ToList();

            //记录处理条数
            currentNonCttCount += currentNewNonCttCount;

            // currentNonCttCount is only added to here, so it accumulates over successive calls.
            if (isEnabled)
                lblSrcNonCtt.Text = "正在加载中...... 已加载 " + tvwCompany.SelectedNode.Text + "-未抵销记录 " + currentNonCttCount + " 条";
            else
                lblSrcNonCtt.Text = tvwCompany.SelectedNode.Text + "-未抵销记录 " + currentNonCttCount + " 条";

            //获取当前表格的记录行数
            string currentRow = jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, jqgvSrcNonCtt.RowCount - 1).CellData;

            // The last row's sequence cell shows whether earlier records exist. For example, rows
            // 1 to 5 filled and 3 new records give RowCount 6 + 3 = 9, and the new records are
            // written to rows 6 to 8.
            if (string.IsNullOrEmpty(currentRow))
            {
                //先前没有记录
                jqgvSrcNonCtt.RowCount = currentNewNonCttCount + 1;
            }
            else
            {
                //先前存在记录
                row = Convert.ToInt32(currentRow);
                // The grid grows by exactly the number of new records, so the last row stays
                // numbered for the next call.
                jqgvSrcNonCtt.RowCount = jqgvSrcNonCtt.RowCount + currentNewNonCttCount;
            }

            //首行 序号显示
            jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, 0).CellData = "序号";
            // The header always reads as a sequence column; this grid has no checkbox mode.
            jqgvSrcNonCtt.BeginUpdate();

            foreach (CommonCldModel dr in list)
            {
                row++;

                // Each new row carries its running sequence number, which the next call reads
                // back.
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, row).CellData = row.ToString();
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, row).HorzAlign = TxCellTextAlign.JG_ALIGN_CENTER;
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, row).DataType = TxCellDataType.CELLTYPE_NORMAL;

                SetCompCell(jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSrcCompCol, row), dr.Ccct_Srccomp, dr.Ccct_SrccompName);
                SetCompCell(jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttDstCompCol, row), dr.Ccct_Dstcomp, dr.Ccct_DstcompName);

                SetQcItemText(jqgvSrcNonCtt, row, dr.Ccct_Srccomp, jqgvNonCttSrcCompCol);
                SetQcItemText(jqgvSrcNonCtt, row, dr.Ccct_Dstcomp, jqgvNonCttDstCompCol);

                //科目
                SetSubjectCell(jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSubjectCodeCol, row), dr.Cfs_T1CodeName, dr.Cfs_T1Code);

                //过滤 不在末级公司中显示为财务公司的记录
                if (!CompanyNodeUpSbState && companyState[dr.DWZDM])
                {
                    // Same green link rule as showGridInfo.
                    jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSrcCompCol, row).DataType = TxCellDataType.CELLTYPE_HYPERLINK;
                    jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSrcCompCol, row).FontColor = GridViewHelper.ColorToUint(Color.Green);
                    jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSrcCompCol, row).FontUnderLine = true;
                }

                //只显示抵销方0--借方，1--贷方 -1--不存在于科目规则方向中
                JQGridCell debitMoneyCell = null;

                // Same debit or credit column choice as showGridInfo; no rule id column is written
                // here.
                if (!subjectDirecRuleGroup.ContainsKey(dr.Cfs_T1Code) ||
                    ((DebitCreditDirection)subjectDirecRuleGroup[dr.Cfs_T1Code][0]).Equals(DebitCreditDirection.Debit))
                {
                    debitMoneyCell = jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttDebitMoneyCol, row);
                }
                else
                {
                    debitMoneyCell = jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttCreditMoneyCol, row);
                }

                CttSIHandler.SetMoneyCell(debitMoneyCell, dr.Ccct_Money.ToString(), dr.FractionDigits_Money);

                // Null descriptions become empty strings; the flag cell below stores TableID and
                // RowNum.
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttDescCol, row).CellData = dr.Ccct_Desc == null ? string.Empty : dr.Ccct_Desc;

                //给每一列设置标记 等勾选时 处理
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttFlagCol, row).CellData = dr.TableID + "|" + dr.RowNum;

                //显示行
                jqgvSrcNonCtt.set_RowVisible(row, true);
            }

            // Closes the BeginUpdate opened before the loop.
            jqgvSrcNonCtt.EndUpdate();
        }

        /// <summary>
        /// 初步判断是否有借贷方不平衡的情况 针对本单位单边过滤 不去进行计算公司之间的借贷方余额比较
        /// </summary>
        /// <param name="alist"></param>
        /// <returns></returns>
        private List<CttSubItems> GetErrorSi(List<CttSubItems> alist)
        {
            // Collects flagged groups. IsError is only ever set to true here, never cleared, so
            // unflagged groups keep their earlier value.
            List<CttSubItems> sl = new List<CttSubItems>();
            foreach (CttSubItems c in alist)
            {
                // A group with a single entry is always flagged.
                if (c.SIInfo.Count == 1)
                {
                    c.IsError = true;
                    sl.Add(c);
                    continue;
                }
                // When every entry shares one direction, the group is flagged unless its
                // Ccct_Cttmoney values sum to zero.
                if (c.SIInfo.GroupBy(s => s.Ccct_Direct).Count() == 1)
                {
                    if (c.SIInfo.Sum(s => s.Ccct_Cttmoney) != 0)
                    {
                        c.IsError = true;
                        sl.Add(c);
                    }
                }
                else if (c.SIInfo.Where(s => s.Ccct_Direct.Equals(DebitCreditDirection.Debit)).Sum(m => m.Ccct_Cttmoney)
                    != c.SIInfo.Where(s => s.Ccct_Direct.Equals(DebitCreditDirection.Credit)).Sum(m => m.Ccct_Cttmoney))
                {
                    // For mixed directions, the Debit sum is compared with the Credit sum. Debit
                    // 100 against Credit 60 + 40 passes, while Debit 100 against Credit 90 is
                    // flagged; entries with any other direction count in neither sum.
                    c.IsError = true;
                    sl.Add(c);
                }
            }

            // Only the flagged groups are returned, in input order.
            return sl;
        }

        #endregion
    }
}
