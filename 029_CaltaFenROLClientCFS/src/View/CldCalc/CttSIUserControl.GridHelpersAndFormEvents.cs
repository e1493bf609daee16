/*
 * Grid helpers and form event handlers for the offset-entry user control, working mostly on
 * tempGrid and other grids whose flag column holds "TableID|RowNum" keys. Non-offset records are
 * matched by that key: GetFilterNonCttInfo builds the key list from CttSIHandler.NonCttRecordList,
 * FilterNonCttClick hides rows not in it, and GetNonCttSelectedRecords reads the checked keys
 * back. ModifyBaseDataClick opens a modal query form and afterwards refreshes the matching row
 * through UpdateBaseInfo and UpdateGridRow. GetImportGrid copies the visible part of a grid into a
 * new bordered grid with one sequence cell per flag group. Loading clears the handler session and
 * starts two 200 ms timers, which ResetInfo later disposes along with the handler's static lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Common;
using JQGridViewControl;
using AxJQGridViewControl;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Dialog;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.Query;
using System.Linq;
using System.Threading;
namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        /// <summary>
        /// 通用基础资料表录入
        /// </summary>
        private void ModifyBaseDataClick(int[] SelectedTasks, ROL.UI.EntityTree.MSGSelectEntitys msgSelectEntitys, List<ROL.UI.QueryPanel.CS.QuerySelectFieldItem> fieldInfo, string filterStr, CommonCldModel cldModel)
        {
            ROL.Client.Query.SelectModel.SelectModelGuid selectModel
                = new ROL.Client.Query.SelectModel.SelectModelGuid(false);

            ROL.UI.QueryPanel.Common.QueryBlockItem qbi = selectModel.GenerateQueryBlockItem(SelectedTasks, msgSelectEntitys, fieldInfo, 1);

            //generate query form;set parameters
            QueryForm queryForm = new QueryForm();
            queryForm.StartPosition = FormStartPosition.CenterParent;
            queryForm.FunType = QueryFunctionList.BJHZFun;
            queryForm.SetQueryTreeFunType(QueryFunctionList.BJHZFun);
            queryForm.SetNewModalProperty(qbi, SelectedTasks, filterStr, QueryArgs.CurrentPeriod);
            queryForm.FormBorderStyle = FormBorderStyle.Sizable;
            queryForm.MaximizeBox = true;
            queryForm.MinimizeBox = false;
            queryForm.Icon = this.ParentForm.Icon;
            // ShowDialog blocks until the user closes the form, so the re-query below only runs
            // after any edits made in it.
            queryForm.ShowDialog((this.FindForm() as IWin32Window));

            //重新查询
            CommonCldModel commonCldModel = CttSIHandler.QueryBaseData(cldModel, this.QueryArgs.TaskID);
            // A null result leaves the grid untouched; otherwise the row carrying the same table
            // ID and row number is rewritten.
            if (commonCldModel != null)
            {
                //如果发生改变，更新grid内容
                this.UpdateBaseInfo(commonCldModel);
            }
            queryForm.Dispose();
        }

        /// <summary>
        /// Finds the first tempGrid row whose flag cell matches the model's table ID and row number
        /// and rewrites it. Row 0 is skipped as the header, and rows with an empty flag are
        /// ignored. If no row matches, nothing changes.
        /// </summary>
        private void UpdateBaseInfo(CommonCldModel cldModel)
        {
            for (int index = 1; index < tempGrid.RowCount; index++)
            {
                if (!string.IsNullOrEmpty(tempGrid.get_CellData(jqgvNonCttFlagCol, index)))
                {
                    // The flag is split on '|' into table ID and row number, e.g. "12|3" gives
                    // "12" and "3".
                    string[] cellData = tempGrid.get_CellData(jqgvNonCttFlagCol, index).Split(new char[] { '|' });
                    if (cellData[0].Equals(cldModel.TableID.ToString()) && cellData[1].Equals(cldModel.RowNum))
                    {
                        UpdateGridRow(cldModel, index);
                        // Stops at the first match, so when several rows carry the same flag only
                        // the upper one is updated.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites one tempGrid row from the model inside BeginUpdate/EndUpdate so the grid
        /// repaints once: both company cells, the subject, the amount, the description and the flag
        /// key.
        /// </summary>
        private void UpdateGridRow(CommonCldModel cldModel, int rowIndex)
        {
            tempGrid.BeginUpdate();

            SetCompCell(tempGrid.GridData.GetCell(jqgvNonCttSrcCompCol, rowIndex), cldModel.Ccct_Srccomp, cldModel.Ccct_SrccompName);
            SetCompCell(tempGrid.GridData.GetCell(jqgvNonCttDstCompCol, rowIndex), cldModel.Ccct_Dstcomp, cldModel.Ccct_DstcompName);
            SetSubjectCell(tempGrid.GridData.GetCell(jqgvNonCttSubjectCodeCol, rowIndex), cldModel.Cfs_T1CodeName, cldModel.Cfs_T1Code);

            JQGridCell moneyCell = null;
            // The amount goes to the debit column when the subject has no direction rule or its
            // first rule direction is Debit; any other direction puts it in the credit column.
            // Only one of the two columns is written, so the other keeps its previous content.
            if (!this.subjectDirecRuleGroup.ContainsKey(cldModel.Cfs_T1Code)
                || ((DebitCreditDirection)this.subjectDirecRuleGroup[cldModel.Cfs_T1Code][0]).Equals(DebitCreditDirection.Debit))
            {
                moneyCell = tempGrid.GridData.GetCell(jqgvNonCttDebitMoneyCol, rowIndex);
            }
            else
            {
                moneyCell = tempGrid.GridData.GetCell(jqgvNonCttCreditMoneyCol, rowIndex);
            }
            CttSIHandler.SetMoneyCell(moneyCell, cldModel.Ccct_Money.ToString(), cldModel.FractionDigits_Money);

            tempGrid.GridData.GetCell(jqgvNonCttDescCol, rowIndex).CellData = (cldModel.Ccct_Desc == null ? string.Empty : cldModel.Ccct_Desc);

            // The flag is rebuilt in the same "TableID|RowNum" form that UpdateBaseInfo and
            // FilterNonCttClick match against.
            tempGrid.GridData.GetCell(jqgvNonCttFlagCol, rowIndex).CellData = cldModel.TableID + "|" + cldModel.RowNum.ToString();

            tempGrid.EndUpdate();
        }

        /// <summary>
        /// Shows only flagged rows whose key is in list and hides every other flagged row; a null
        /// list hides all of them. Rows with an empty flag keep their current visibility.
        /// </summary>
        private void FilterNonCttClick(List<string> list, AxJQGridViewControl.AxJQGridView gridView)
        {
            //此处隐藏多余的不包含信息的行
            gridView.BeginUpdate();
            for (int row = 1; row < gridView.RowCount; row++)
            {
                if (!string.IsNullOrEmpty(gridView.get_CellData(jqgvNonCttFlagCol, row)))
                {
                    if (list == null || !(list.Contains((gridView.GridData.GetCell(jqgvNonCttFlagCol, row).CellData.ToString()))))
                    {
                        gridView.set_RowVisible(row, false);
                        // Hidden rows are unchecked so that GetNonCttSelectedRecords, which does
                        // not look at visibility, cannot return rows the user can no longer see.
                        if (gridView.GridData.GetCell(jqgvNonCttSelectCol, row).ConvertToControlCell() != null)
                        {
                            gridView.GridData.GetCell(jqgvNonCttSelectCol, row).ConvertToControlCell().state = TControlCellStatus.jqccsUnChecked;
                        }
                    }
                    else
                    {
                        gridView.set_RowVisible(row, true);
                    }
                }
            }
            // With nothing to show, the header select cell is switched to a plain integer cell;
            // otherwise it is set to the multi-state check box type.
            if (list == null || list.Count == 0)
            {
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = TxCellDataType.CLS_CellInt;
            }
            else
            {
                gridView.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = TxCellDataType.CLS_CompleControlCheckBoxMultiState;
            }
            gridView.EndUpdate();
        }

        /// <summary>
        /// Builds the flag keys of non-offset records for the given company pair and subject.
        /// Subjects are widened to every subject of each rule group that contains subjectCode, e.g.
        /// if groups A {1001, 2001} and B {1001, 3001} both contain 1001, records with 1001, 2001
        /// or 3001 qualify.
        /// </summary>
        private List<string> GetFilterNonCttInfo(string srcCode, string dstCode, string subjectCode)
        {
            Dictionary<string, string> subjectList = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Dictionary<string, string>> kvp in this.ruleGroupSubjects)
            {
                if (kvp.Value.ContainsKey(subjectCode))
                {
                    subjectList = subjectList.Union(kvp.Value).ToDictionary(s => s.Key, s => s.Value);
                }
            }
            // Source and destination are crossed: a record qualifies when its destination is
            // srcCode and its source is dstCode.
            var tempNonCttRecords = from s in CttSIHandler.NonCttRecordList
                                    where s.Ccct_Dstcomp == srcCode
                                    && s.Ccct_Srccomp == dstCode
                                    && subjectList.ContainsKey(s.Cfs_T1Code)
                                    select s;
            // Returns null rather than an empty list when nothing matches, which FilterNonCttClick
            // treats as hide all. The query is lazy and is evaluated again by the projection
            // below.
            if (tempNonCttRecords == null || tempNonCttRecords.Count() == 0)
            {
                return null;
            }
            return (from s in tempNonCttRecords
                    select s.TableID.ToString() + "|" + s.RowNum).ToList();
        }

        /// <summary>
        /// Checks or unchecks every visible row that has a control cell in column 1; hidden rows
        /// and the header row keep their state. Refresh repaints the grid once all rows are set.
        /// </summary>
        private void SetIsAllSelected(AxJQGridViewControl.AxJQGridView gridView, bool isAllSelected)
        {
            for (int i = 1; i < gridView.RowCount; i++)
            {
                if (gridView.get_RowVisible(i)
                    && (gridView.GridData.GetCell(1, i).ConvertToControlCell() != null))
                {
                    if (isAllSelected)
                    {
                        gridView.GridData.GetCell(1, i).ConvertToControlCell().state = TControlCellStatus.jqccsChecked;
                    }
                    else
                    {
                        gridView.GridData.GetCell(1, i).ConvertToControlCell().state = TControlCellStatus.jqccsUnChecked;
                    }
                }
            }
            gridView.Refresh();
        }

        /// <summary>
        /// 重新填入表格数据
        /// </summary>
        /// <param name="jqGridView">映射到JQGridView数据</param>
        /// <param name="flagColumn">flag所在列</param>
        /// <returns></returns>
        private JQGridView GetImportGrid(AxJQGridView jqGridView, int flagColumn, List<int> moneyCols)
        {
            // Copies the visible rows and columns of jqGridView into a new grid. The first visible
            // source column is not copied; target column 1 instead holds one sequence value per
            // run of rows sharing the same flag, and that run's column-1 cells get black borders.
            // Returns null when the flag in source row 1 is empty.
            JQGridView targetGridView = new  JQGridViewClass();
            targetGridView.BeginUpdate();
            //初始化新grid
            targetGridView.RowCount = 2; //固定表头
            targetGridView.ColCount = 2; //第一列是SEQID，这列不展示
            string targetFlag = jqGridView.GridData.get_CellData(flagColumn, 1);
            if (string.IsNullOrEmpty(targetFlag))
            {
                return null;
            }

            // This header text is the starting sequence text; whenever a group's text is blank,
            // the running number in seqNum is used instead.
            string seqIDCellData = jqGridView.GridData.GetCell(1, 0).ShowText;
            int oldLineStart = 1;
            int oldLineEnd = 0;
            int row = 0;
            int hideNum = 0;
            int seqNum = 1;

            //计算新表显示的列数（第一列为SEQID不算在内）
            int tempCol = 1;
            // The target column count ends as the number of visible source columns plus one, never
            // below 2, e.g. 4 visible columns give ColCount 5.
            for (int col = 1; col < jqGridView.ColCount; col++)
            {
                if (jqGridView.get_ColVisible(col))
                {
                    if (targetGridView.ColCount - 1 < tempCol)
                    {
                        targetGridView.ColCount += 1;
                    }
                    tempCol++;
                }
            }
            
            for (int col = 1; col < targetGridView.ColCount; col++)
            {
                targetGridView.GridData.set_ColAutoSize(col, true);
            }

            //计算新表中应显示的数据（也就是unhide的数据）
            for (int jqGridRow = 0; row < jqGridView.RowCount; row++)
            {
                // row walks the source from header row 0 while jqGridRow counts target rows; a
                // hidden row only increases hideNum, so it takes no target row.
                if (!jqGridView.get_RowVisible(row))
                {
                    hideNum++;
                    continue;
                }
                //记录下当前row需要减几行才是起始行
                if (row > 0)
                {
                    // The sequence text is read from column 1 of the source row lying hideNum plus
                    // one rows above the current one, where hideNum counts hidden rows since the
                    // last group change.
                    seqIDCellData = jqGridView.GridData.GetCell(1, row - hideNum - 1).ShowText;
                }

                // oldLineEnd advances with every copied row and marks the last target row of the
                // current flag group.
                ++oldLineEnd;
                ++jqGridRow;

                //增加新表格的行数
                if (row > 0)
                {
                    // Target rows 0 and 1 exist from the start; each visible source row after the
                    // header adds one, so source row 0 lands in target row 1.
                    targetGridView.RowCount += 1;
                }
                //计算需要显示的单元格
                int tempRow = 1;
                for (int col = 1; col < jqGridView.ColCount; col++)
                {
                    if (jqGridView.get_ColVisible(col))
                    {
                        // tempRow is the target column index; its first value 1 is skipped, so
                        // copying starts with the second visible source column, placed in target
                        // column 2.
                        if (tempRow > 1)
                        {
                            string cellData = string.Empty;
                            //防止空行
                            if (!string.IsNullOrEmpty(jqGridView.GridData.GetCell(col, row).ShowText))
                            {
                                // Only the text before the first '|' is kept, so "A|B" becomes
                                // "A".
                                cellData = jqGridView.GridData.GetCell(col, row).ShowText.Split(new char[] { '|' })[0];
                            }
                            // moneyCols holds target column indices. The digit count comes from
                            // the text after the last '.', e.g. "1234.56" gives 7 - 4 - 1 = 2;
                            // target row 1, the copied header, is never formatted as money.
                            if (moneyCols.Contains(tempRow) && jqGridRow > 1)
                            {
                                CttSIHandler.SetMoneyCell(targetGridView.GridData.GetCell(tempRow, jqGridRow), cellData, cellData.Length - cellData.LastIndexOf('.') - 1);
                            }
                            else
                            {
                                targetGridView.GridData.set_CellData(tempRow, jqGridRow, cellData);
                            }

                            // Every copied cell gets a black line on all four edges.
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).LEdgeStyle = TxCellEdgeStyle.CLS_LineE;
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).TEdgeStyle = TxCellEdgeStyle.CLS_LineE;
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).REdgeStyle = TxCellEdgeStyle.CLS_LineE;
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).BEdgeStyle = TxCellEdgeStyle.CLS_LineE;

                            targetGridView.GridData.GetCell(tempRow, jqGridRow).LEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).REdgeColor = GridViewHelper.ColorToUint(Color.Black);
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).TEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                            targetGridView.GridData.GetCell(tempRow, jqGridRow).BEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                        }
                        tempRow++;
                    }
                }

                //每一个SEQID对应的分录完成遍历！更新合并区域
                if (jqGridView.GridData.get_CellData(flagColumn, row) != targetFlag)
                {
                    // A flag change ends the previous group: the current row is taken back out of
                    // the range, the column-1 range gets borders and its sequence text is written
                    // into the group's first row, and then the current row opens the next group.
                    // E.g. a group in rows 2 to 4 with a new flag at row 5 gives range 2..4, then
                    // start = end = 5.
                    --oldLineEnd;
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).LEdgeStyle = TxCellEdgeStyle.CLS_LineE;
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).TEdgeStyle = TxCellEdgeStyle.CLS_LineE;
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).REdgeStyle = TxCellEdgeStyle.CLS_LineE;
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).BEdgeStyle = TxCellEdgeStyle.CLS_LineE;

                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).LEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).REdgeColor = GridViewHelper.ColorToUint(Color.Black);
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).TEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                    targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).BEdgeColor = GridViewHelper.ColorToUint(Color.Black);

                    // Blank sequence text is replaced by the running counter, which advances only
                    // at a group change.
                    if (string.IsNullOrEmpty(seqIDCellData.Trim()))
                    {
                        seqIDCellData = (seqNum++).ToString();
                    }
                    targetGridView.GridData.set_CellData(1, oldLineStart, seqIDCellData);

                    oldLineStart = oldLineEnd = oldLineEnd + 1;
                    targetFlag = jqGridView.GridData.get_CellData(flagColumn, row);
                    hideNum = 0;
                }
            }
            // Closes the last group, which no flag change ends; the counter is used here without
            // being advanced.
            if (row == jqGridView.RowCount)
            {
                // Here the sequence text comes from the source row lying hideNum rows above the
                // last row.
                seqIDCellData = jqGridView.GridData.GetCell(1, row - hideNum - 1).ShowText;
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).LEdgeStyle = TxCellEdgeStyle.CLS_LineE;
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).TEdgeStyle = TxCellEdgeStyle.CLS_LineE;
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).REdgeStyle = TxCellEdgeStyle.CLS_LineE;
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).BEdgeStyle = TxCellEdgeStyle.CLS_LineE;

                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).LEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).REdgeColor = GridViewHelper.ColorToUint(Color.Black);
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).TEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                targetGridView.GridData.GetCells(1, oldLineStart, 1, oldLineEnd).BEdgeColor = GridViewHelper.ColorToUint(Color.Black);
                if (string.IsNullOrEmpty(seqIDCellData.Trim()))
                {
                    seqIDCellData = seqNum.ToString();
                }
                targetGridView.GridData.set_CellData(1, oldLineStart, seqIDCellData);
            }
            // Target row 1, holding the copied source header, is bolded across all columns.
            targetGridView.GridData.GetCells(0, 1, targetGridView.ColCount - 1, 1).FontBold = true;
            targetGridView.EndUpdate();
            return targetGridView;
        }
        /// <summary>
        /// 手动抵销错误信息
        /// </summary>
        /// <param name="flag"></param>
        private void ManualCttError(int flag)
        {
            // Shows the information message for manual offset failure codes 0 to 11; any other
            // code shows nothing.
            switch (flag)
            {
                case 0:
                    MessageBox.Show("单边抵销的选中记录应来源于同一家单位", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 1:
                    MessageBox.Show("单边抵销的选中记录的对方单位信息不一致", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 2:
                    MessageBox.Show("手动抵销的记录不应少于两条", "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 3:
                    MessageBox.Show("选中的记录应该既有借方又有贷方", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 4:
                    MessageBox.Show("选中的记录应该属于同一个一级规则分组", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 5:
                    MessageBox.Show("在对方单位区域中选中的记录应来源于同一家单位", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 6:
                    MessageBox.Show("对方单位区域选中的记录不符合单位对", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 7:
                    MessageBox.Show("本方单位区域选中的记录不符合单位对", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 8:
                    MessageBox.Show("规则分组里没有设置科目", "提示", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 9:
                    MessageBox.Show("单边抵销的科目不一致", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 10:
                    MessageBox.Show("对方单位为差额单位的记录不参与生成抵销分录", "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 11:
                    MessageBox.Show("对方单位为当前合并单位的记录不参与生成抵销分录", "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collects the flag keys of every row whose select cell is checked, hidden rows included,
        /// skipping header row 0. Returns an empty list when nothing is checked.
        /// </summary>
        private List<string> GetNonCttSelectedRecords(AxJQGridViewControl.AxJQGridView gridView)
        {
            List<string> flags = new List<string>();
            for (int row = 1; row < gridView.RowCount; row++)
            {
                if (gridView.GridData.GetCell(jqgvNonCttSelectCol, row).ConvertToControlCell() != null
                    && gridView.GridData.GetCell(jqgvNonCttSelectCol, row).ConvertToControlCell().state == TControlCellStatus.jqccsChecked)
                {
                    flags.Add(gridView.GridData.GetCell(jqgvNonCttFlagCol, row).CellData);
                }
            }
            return flags;
        }

        #region 窗体事件

        private void CttSIUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                // ClearSession runs both here and when the tab closes, so each opening starts from
                // an empty handler session.
                CttSIHandler.ClearSession();
                this.FunTabClosing += new EventHandler<CancelEventArgs>(CttSIUserControl_Closing);

                //参数初始化
                this.ArgsInit();

                //单位树初始化
                this.CldCompTreeInit();

                //抵销类型初始化
                this.CttTypeInit();

                //规则树初始化
                this.RuleTreeInit();

                //科目树初始化
                CttSIHandler.GetSubjects(this.QueryArgs.TaskID, this.QueryArgs.CurrentPeriod);
                this.SubjectTreeInit(CttSIHandler.SubjectInfo);

                //主要为了控制两个线程：确认抵销分录载入线程，确认抵销与合并区域为空线程
                this.lblCttSi.Text = "正在加载中...... 已加载抵销分录 0 条";
                // This needs tvwCompany to have a selected node after CldCompTreeInit; otherwise
                // the exception is caught below and shown.
                this.lblSrcNonCtt.Text = "正在加载中...... 已加载 " + tvwCompany.SelectedNode.Text + " -未抵销记录 " + 0 + " 条";
                this.splDowmAreaHorizontal.Panel2Collapsed = true;

                // System.Timers.Timer raises Elapsed on a thread-pool thread every 200 ms until it
                // is disposed. The timers are kept in fields so that ResetInfo can reach them.
                timer1 = new System.Timers.Timer(200);
                timer1.Elapsed += new System.Timers.ElapsedEventHandler(timer1_Elapsed);
                timer1.Start();

                timer2 = new System.Timers.Timer(200);
                timer2.Elapsed += new System.Timers.ElapsedEventHandler(timer2_Elapsed);
                timer2.Start();
            }
            catch (Exception ex)
            {
                // Any failure during loading is reported in a message form instead of propagating.
                MessageForm.Show(ex, this.FindForm() as IWin32Window);
            }
        }

        private void CttSIUserControl_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Clears the handler session when the tab closes; the close is never cancelled
                // here.
                CttSIHandler.ClearSession();
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Disposes both load timers, which stops their Elapsed callbacks, then resets
        /// CttSIHandler's static counters to -1 and its entry and record lists to empty. Null
        /// timers are skipped.
        /// </summary>
        public void ResetInfo()
        {
            if (timer1 != null)
            {
                timer1.Dispose();
            }
            if (timer2 != null)
            {
                timer2.Dispose();
            }
            CaltaFen.ROL.Client.CFS.Task.Task.CttSIHandler.CttSiNum = -1;
            CaltaFen.ROL.Client.CFS.Task.Task.CttSIHandler.CttSIList = new List<CttSubItems>();
            CaltaFen.ROL.Client.CFS.Task.Task.CttSIHandler.NonCttNum = -1;
            CaltaFen.ROL.Client.CFS.Task.Task.CttSIHandler.NonCttRecordList = new List<CommonCldModel>();
        }

        private void CttSIUserControl_Leave(object sender, EventArgs e)
        {
        }

        #region 抵销条件交互

        /// <summary>
        /// Resets every condition to its default: top-level nodes of the classification and subject
        /// trees unchecked, offset type index 0 and amount range 0 to 0. It then reloads through
        /// tvwCompany_AfterSelect.
        /// </summary>
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            pictureBox2.Focus();
            // IsClear stays false while the controls are being reset and is set back to true
            // before the reload.
            this.IsClear = false;
            foreach (TreeNode tn in this.comboClassify.TreeView.Nodes)
            {
                tn.Checked = false;
            }
            comboClassify.treeView_LostFocus(null, null);
            foreach (TreeNode tn in this.comboTreeSuject.TreeView.Nodes)
            {
                tn.Checked = false;
            }
            comboTreeSuject.treeView_LostFocus(null, null);
            this.comboCttType.SelectedIndex = 0;
            this.numBegin.Text = 0.ToString();
            this.numEnd.Text = 0.ToString();
            this.IsClear = true;

            tvwCompany_AfterSelect(null, null);
        }

        private void pictureBox2_MouseHover(object sender, EventArgs e)
        {
            // Hover and leave swap the button image between indexes 9 and 8 of imageList3.
            this.pictureBox2.Image = this.imageList3.Images[9];
            this.toolTip1.Show("全部", (IWin32Window)sender);
        }

        private void pictureBox2_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBox2.Image = this.imageList3.Images[8];
        }
        #endregion

        #region 客户化设置
        private void chkShowCompCode_CheckedChanged(object sender, EventArgs e)
        {
            // The flag is stored first, and then the company selection handler is rerun with null
            // arguments to rebuild the display.
            this.isShowCorpCode = this.chkShowCompCode.Checked;

            this.tvwCompany_AfterSelect(null, null);
        }
        #endregion


        #region Reousize

        /// <summary>
        /// Grows the group box by 20 pixels when the check box's right edge passes panel1's width
        /// and the box is at initSize. It shrinks by 20 when the edge is back inside and the box is
        /// taller. E.g. X 300 plus width 120 is 420, so a 400-wide panel makes it grow. An edge
        /// exactly equal to the width changes nothing.
        /// </summary>
        private void grpBrowseType_Resize(object sender, EventArgs e)
        {
            Point chkLocal = this.chkShowCompCode.Location;

            if (chkLocal.X + this.chkShowCompCode.Width > this.panel1.Width && this.grpBrowseType.Height == CttSIUserControl.initSize)
            {
                this.grpBrowseType.Height += 20;
            }
            else if (this.chkShowCompCode.Location.X + this.chkShowCompCode.Width < this.panel1.Width && this.grpBrowseType.Height > CttSIUserControl.initSize)
            {
                this.grpBrowseType.Height -= 20;
            }
        }
        #endregion

        #endregion

        #region TabControl
        /// <summary>
        /// The tab message hooks are empty overrides, so this control registers for and handles no
        /// messages.
        /// </summary>
        public override void RegisterMessage()
        {

        }

        public override void UnRegisterMessage()
        {

        }

        public override void OnMessage(object sender, Object msg)
        {
            
        }
        #endregion
    }

}
