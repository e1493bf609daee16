/*
 * Event handlers that load and show offset entries and not-yet-offset records for the unit picked
 * in a company tree, and that run the toolbar actions on the selected entries. Picking a tree node
 * fetches entries and source and destination records for that unit, filters them, fills three
 * grids and updates their count captions. Each toolbar action reads the selected entries through
 * GetCttSIList(), opens a dialog or calls CttSIHandler, and refreshes by calling
 * tvwCompany_AfterSelect(null, null) when the action succeeds. That refresh reads only
 * tvwCompany.SelectedNode, so a node must already be selected. Export writes up to three grids
 * into one Excel file chosen through sfileDialog, whose FileOk handler first removes any existing
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Task.Task;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using JQGridViewControl;
using CaltaFen.ROL.Client.CFS.Component;
using AxJQGridViewControl;
namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        #region 事件处理

        /// <summary>
        /// 选择公司树节点事件
        /// </summary>
        private void tvwCompany_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Skips the reload while either timer is missing or still enabled, so a refresh never
            // runs while a timer is active.
            if (timer1 == null || timer2 == null || timer1.Enabled || timer2.Enabled)
                return;
            // When IsClear is false the grids and captions are left exactly as they were.
            if (!IsClear) return; 
            // selChild stays empty unless a node at level 2 or deeper is picked. For example,
            // picking node "B" under level-1 node "A" gives selZb = "A" and selChild = "B", while
            // picking "A" itself gives selZb = "A" and selChild = "".
            string selZb = string.Empty;
            string selChild = string.Empty;
            if (tvwCompany.SelectedNode.Level == 0)//为合并主体
            {
                selZb = tvwCompany.SelectedNode.Name;
            }
            else if (tvwCompany.SelectedNode.Level == 1)//合并范围内的单位
            {
                selZb = tvwCompany.SelectedNode.Name;
            }
            else//明细单位
            {
                selZb = tvwCompany.SelectedNode.Parent.Name;
                selChild = tvwCompany.SelectedNode.Name;
            }

            //根据选择的单位查询抵销分录信息
            List<CttSubItems> cttSubItems = GetCttSIList(selZb, selChild);

            //查询源单位和目标单位未抵销记录信息
            List<CommonCldModel> srcFilterRecords = GetSrcFilterRecordInfo(selZb, selChild);
            // Destination records are queried with the same two keys as the source records.
            List<CommonCldModel> dstFilterRecords = GetDstFilterRecordInfo(selZb, selChild);

            //过滤已选定的过滤条件
            List<CttSubItems> filterCttSi = FilterRecordInfo(cttSubItems);

            //进行源单位未过滤信息的取值
            List<CommonCldModel> srcFilterRecordsCur = FilterRecordInfo(srcFilterRecords);
            // Only the source list is narrowed further, by company and by the "show non-offset"
            // checkbox. The destination list passes through FilterRecordInfo alone.
            srcFilterRecordsCur = GetRecordsByComp(srcFilterRecordsCur, chkShowNonCtt.Checked);

            //进行目的单位未过滤信息的取值
            List<CommonCldModel> dstFilterRecordsCur = FilterRecordInfo(dstFilterRecords);

            //显示抵销分录和源单位和目标单位未抵销记录数据
            ShowCttSIList(filterCttSi);
            ShowFilterRecordInfo(srcFilterRecordsCur, dstFilterRecordsCur);

            //显示共有条数
            lblCttSi.Text = "已抵销分录 共有 " + (filterCttSi == null ? 0 : filterCttSi.Count) + " 条";
            // At level 0 only the source caption is rewritten, so grpDstNonCtt keeps whatever text
            // it had from the previous selection.
            if (tvwCompany.SelectedNode.Level == 0)
            {
                lblSrcNonCtt.Text = tvwCompany.SelectedNode.Text + "-未抵销记录 " + (srcFilterRecordsCur == null ? 0 : srcFilterRecordsCur.Count) + " 条";
            }
            else if (tvwCompany.SelectedNode.Level == 1)
            {
                lblSrcNonCtt.Text = tvwCompany.SelectedNode.Text + "-未抵销记录 " + (srcFilterRecordsCur == null ? 0 : srcFilterRecordsCur.Count) + " 条";
                grpDstNonCtt.Text = "其它参与合并单位-未抵销记录 " + (dstFilterRecordsCur == null ? 0 : dstFilterRecordsCur.Count) + " 条";
            }
            else
            {
                // For a detail node the source caption uses the parent unit's name and the
                // destination caption uses the detail unit's own name, matching how selZb and
                // selChild were split above.
                lblSrcNonCtt.Text = tvwCompany.SelectedNode.Parent.Text + "-未抵销记录 " + (srcFilterRecordsCur == null ? 0 : srcFilterRecordsCur.Count) + " 条";
                grpDstNonCtt.Text = tvwCompany.SelectedNode.Text + "-未抵销记录 " + (dstFilterRecordsCur == null ? 0 : dstFilterRecordsCur.Count) + " 条";
            }

        }

        /// <summary>
        /// 鼠标选单位树节点事件
        /// </summary>
        private void tvwCompany_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            #region 设置下方未抵销表格的多选设置

            // BeginUpdate and EndUpdate bracket the row changes so the grid is redrawn once.
            jqgvDstNonCtt.BeginUpdate();

            // Makes every row from index 1 visible again. Row 0 is skipped because its
            // select-column cell is switched between checkbox and text below.
            for (int i = 1; i < jqgvDstNonCtt.RowCount; i++)
            {
                jqgvDstNonCtt.set_RowVisible(i, true);
            }
            // Row 0's select cell becomes a checkbox only when there is data to pick: more than
            // two rows, or a flag value in row 1. For example, RowCount 2 with an empty flag in
            // row 1 leaves it as text.
            if (jqgvDstNonCtt.RowCount > 2 || jqgvDstNonCtt.GridData.get_CellData(jqgvNonCttFlagCol, 1) != null)
            {
                jqgvDstNonCtt.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = JQGridViewControl.TxCellDataType.IsCheckBox;
            }
            else
            {
                jqgvDstNonCtt.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = JQGridViewControl.TxCellDataType.IsText;
            }

            jqgvDstNonCtt.EndUpdate();

            jqgvSrcNonCtt.BeginUpdate();

            for (int i = 1; i < jqgvSrcNonCtt.RowCount; i++)
            {
                jqgvSrcNonCtt.set_RowVisible(i, true);
            }
            // Same rule as the destination grid, except the source grid's row 0 select cell stays
            // text whenever a root (level 0) node is selected.
            if (tvwCompany.SelectedNode.Level != 0 && (jqgvSrcNonCtt.RowCount > 2 || jqgvSrcNonCtt.GridData.get_CellData(jqgvNonCttFlagCol, 1) != null))
            {
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = JQGridViewControl.TxCellDataType.IsCheckBox;
            }
            else
            {
                jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSelectCol, 0).DataType = JQGridViewControl.TxCellDataType.IsText;
            }

            jqgvSrcNonCtt.EndUpdate();

            #endregion
        }

        /// <summary>
        /// 选择单位树节点之前的事件
        /// </summary>
        private void tvwCompany_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // preNode remembers the last tinted node so that only one node carries the highlight.
            // This runs before the selection changes, even when AfterSelect then returns early.
            if (preNode != null)
                preNode.BackColor = Color.Empty;
            e.Node.BackColor = Color.LightSteelBlue;
            preNode = e.Node;
        }

        /// <summary>
        /// 显示/隐藏列
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // tempGrid must already point at a grid before the column chooser can open.
            if (tempGrid == null)
            {
                MessageBox.Show("请选择需要进行调整的表格", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Collects the column indexes handed to colSelect. The entry grid contributes its id,
            // rule and flag columns, and either record grid contributes its flag and rule columns.
            // For any other grid the list stays empty.
            List<int> colNames = new List<int>();
            if (jqgvCttSI.Equals(tempGrid))
            {
                colNames.Add(jqgvCttSICttIdCol);
                colNames.Add(jqgvCttSIRuleIdCol);
                colNames.Add(jqgvCttSIFlagCol);
            }
            else if (jqgvSrcNonCtt.Equals(tempGrid))
            {
                colNames.Add(jqgvNonCttFlagCol);
                colNames.Add(jqgvNonCttRuleCol);
            }
            else if (jqgvDstNonCtt.Equals(tempGrid))
            {
                colNames.Add(jqgvNonCttFlagCol);
                colNames.Add(jqgvNonCttRuleCol);
            }
            CaltaFen.GridViewComm.GridViewConFun f = new CaltaFen.GridViewComm.GridViewConFun(tempGrid);
            f.colSelect(string.Empty, 0, colNames);
        }

        /// <summary>
        /// 添加常用分录
        /// </summary>
        private void tsrBtnAddCommon_Click(object sender, EventArgs e)
        {
            // The parameterless overload gives the entries treated as selected. Exactly one must
            // be selected to continue.
            List<CttSubItems> cttSiList = GetCttSIList();
            if (cttSiList.Count == 0)
            {
                MessageBox.Show("请选择要添加为常用分录的抵销分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (cttSiList.Count > 1)
            {
                MessageBox.Show("一次只能添加一条常用分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Rejects the entry when any source unit has two or more lines with the same T1 code.
            // For example, lines (U1,1001),(U1,1001),(U2,1001) are rejected, while
            // (U1,1001),(U2,1001) pass.
            var groupBySrccompn = from s in cttSiList[0].SIInfo group s by s.Ccct_Srccomp;
            foreach (var groupSrccomp in groupBySrccompn)
            {
                if (groupSrccomp.Count() > 1)//同一个单位有多条分录
                {
                    var groupByt1code = from s in groupSrccomp group s by s.Cfs_T1Code;
                    foreach (var groupT1code in groupByt1code)
                    {
                        if (groupT1code.Count() > 1)//同一科目
                        {
                            MessageBox.Show("该分录中存在单位与科目相同的记录，不能作为常用分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                }
            }

            #region 获取集合

            // The dialog result is not checked, and no refresh follows.
            using (frmAddCommonSI frmAddCommon = new frmAddCommonSI()) //添加常用分录
            {
                frmAddCommon.AddedCommonSI = cttSiList[0];
                frmAddCommon.QueryArgs = QueryArgs;
                frmAddCommon.ShowDialog();
            }

            #endregion
        }

        /// <summary>
        /// 输入调整
        /// </summary>
        private void tsrBtnInputAdjust_Click(object sender, EventArgs e)
        {
            // Input adjustment needs a margin unit with a non-empty DWZDM in QueryArgs.
            if (QueryArgs.MarginCompInfo == null || string.IsNullOrEmpty(QueryArgs.MarginCompInfo.DWZDM))
            {
                MessageBox.Show("没有差额单位,暂时不能进行输入调整", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            List<CttSubItems> cttSiList = GetCttSIList();
            // With nothing selected, or no InputAdjust entry among the selection, a dialog for a
            // new adjustment opens. Otherwise the branch below edits an existing one.
            if (cttSiList.Count == 0 || !cttSiList.Exists(s => s.Ccss_Mode.Equals(ProduceType.InputAdjust)))
            {
                #region 输入调整添加修改分录

                using (frmInputAdjust frmInputAdj = new frmInputAdjust())
                {
                    frmInputAdj.QueryArgs = QueryArgs;
                    frmInputAdj.RuleGroups = ruleGroups;
                    frmInputAdj.ShowDialog();
                    if (frmInputAdj.DialogResult == DialogResult.OK)
                    {
                        // Refreshes the grids from the current tree selection. The null arguments
                        // are fine because AfterSelect never reads them.
                        tvwCompany_AfterSelect(null, null);
                    }
                }

                #endregion
                return;
            }

            // The query is deferred, so Count() and ToList() each run it again over cttSiList.
            var inputAdjustCttSI = from s in cttSiList where s.Ccss_Mode.Equals(ProduceType.InputAdjust) select s;
            if (inputAdjustCttSI.Count() > 1)
            {
                MessageBox.Show("只能选择一条输入调整的分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            #region 输入调整修改分录

            using (frmSingleSI frmSingleSi = new frmSingleSI())
            {
                // At this point exactly one InputAdjust entry exists. Selected entries of other
                // modes are ignored.
                var adjustCttSI = inputAdjustCttSI.ToList()[0];
                // The dialog gets a clone as the original entry, and its detail lines come from a
                // second clone with TableName and RowNum cleared, so the cached entry's lines stay
                // as they were.
                frmSingleSi.InputCttSI = (CttSubItems)adjustCttSI.Clone();

                var siInfoCopy = ((CttSubItems)adjustCttSI.Clone()).SIInfo;
                foreach (var ccm in siInfoCopy)
                {
                    ccm.TableName = null;
                    ccm.RowNum = null;
                }
                frmSingleSi.CommonCldModelList = siInfoCopy;
                frmSingleSi.QueryArgs = QueryArgs;
                frmSingleSi.RuleGroups = ruleGroups;

                frmSingleSi.ShowDialog();
                if (frmSingleSi.DialogResult == DialogResult.OK)
                {
                    tvwCompany_AfterSelect(null, null);
                }
            }

            #endregion
        }

        /// <summary>
        /// 差额调整
        /// </summary>
        private void tsrBtnMarginAdjust_Click(object sender, EventArgs e)
        {
            List<CttSubItems> cttSiList = GetCttSIList();

            if (cttSiList.Count == 0)
            {
                MessageBox.Show("请选择需要调整差额的分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The selection is refused if any entry comes from input adjustment or automatic
            // margin adjustment.
            if (cttSiList.Exists(s => s.Ccss_Mode.Equals(ProduceType.InputAdjust) || s.Ccss_Mode.Equals(ProduceType.AutoMarginAdjust)))
            {
                MessageBox.Show("输入调整生成的分录不能进行差额调整", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            #region 过滤配置的条件

            frmMarginAdjust frmMarginAdj = new frmMarginAdjust();
            // The dialog gets clones made by DeepCopyCttSi rather than the selected objects
            // themselves.
            frmMarginAdj.CttSIListInfo = DeepCopyCttSi(cttSiList);
            frmMarginAdj.QueryArgs = QueryArgs;
            frmMarginAdj.ShowDialog();
            if (frmMarginAdj.DialogResult == DialogResult.OK)
            {
                tvwCompany_AfterSelect(null, null);
            }
            // The form is disposed explicitly here because it is not wrapped in a using block.
            frmMarginAdj.Dispose();

            #endregion
        }

        /// <summary>
        /// Returns a new list with one Clone() per entry, in the same order. An empty input gives
        /// an empty list. How deep each copy goes depends on CttSubItems.Clone.
        /// </summary>
        private List<CttSubItems> DeepCopyCttSi(List<CttSubItems> cttSubItemses)
        {
            List<CttSubItems> cttSi = new List<CttSubItems>();
            CttSubItems newCttSi;
            foreach (CttSubItems s in cttSubItemses)
            {
                newCttSi = (CttSubItems)s.Clone();
                cttSi.Add(newCttSi);
            }
            return cttSi;
        }

        /// <summary>
        /// 删除抵销分录
        /// </summary>
        private void tsrDelete_Click(object sender, EventArgs e)
        {
            List<CttSubItems> cttSiList = GetCttSIList();
            if (cttSiList.Count == 0)
            {
                MessageBox.Show("请选择要删除的抵销分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Choosing No cancels without touching the database or the cache.
            if (MessageBox.Show("确定删除选中的已抵销分录吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // The delete is keyed by task, data area, consolidated unit code and current period
            // from QueryArgs.
            bool deleteOK = CttSIHandler.DeleteCttSI(cttSiList, QueryArgs.TaskID, QueryArgs.DataAreaCode, QueryArgs.CldCompInfo.DWZDM, QueryArgs.CurrentPeriod);

            if (deleteOK)
            {
                // Only after a successful delete is the local cache brought in line. Each entry
                // leaves CttSIList. Each of its lines gets Ccss_Id -1 and status UnCtt, and lines
                // whose source type is Records go back into NonCttRecordList so the refresh shows
                // them as not offset.
                foreach (CttSubItems item in cttSiList)
                {
                    //删除抵销分录集合中抵销分录
                    CttSIHandler.CttSIList.Remove(item);

                    //修改未抵销记录集合中未抵销记录的信息
                    foreach (CommonCldModel ccm in item.SIInfo)
                    {
                        ccm.Ccss_Id = -1;
                        ccm.Ccct_Cttstatus = CttStatus.UnCtt;
                        if (ccm.Ccct_Srctype.Equals(CommonTableSrc.Records))
                        {
                            CttSIHandler.NonCttRecordList.Add(ccm);
                        }
                    }
                }
                tvwCompany_AfterSelect(null, null);
            }
            else
            {
                // On failure the cached lists are left unchanged.
                MessageBox.Show("数据库删除失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the visible grids to an Excel file rather than reading one in.
        /// </summary>
        private void tsrBtnImport_Click(object sender, EventArgs e)
        {
            // Row 1 of each grid's id or flag column is the data marker. When all three are empty
            // there is nothing to write.
            if (jqgvCttSI.GridData.get_CellData(jqgvCttSICttIdCol, 1) == null && jqgvSrcNonCtt.GridData.get_CellData(jqgvNonCttFlagCol, 1) == null && jqgvDstNonCtt.GridData.get_CellData(jqgvNonCttFlagCol, 1) == null)
            {
                System.Windows.Forms.MessageBox.Show("表格中没有数据", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            sfileDialog.Filter = "Excel文件(*.xls)|*.xls";
            sfileDialog.OverwritePrompt = true;
            sfileDialog.RestoreDirectory = true;
            sfileDialog.FileOk += new CancelEventHandler(sfileDialog_FileOk);//绑定文件名改变事件处理
            if (sfileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // A progress indicator stays shown until End() after the last grid is written.
                CommonControl.ShowGIFProc.Start("", "正在导出数据，请稍候.");
                List<List<int>> jeColIds = new List<List<int>>();
                List<int> rows = new List<int>();
                List<int> cols = new List<int>();

                CaltaFen.ROL.Client.CFS.UIComps.GridSumHelper gridsumHelper = new CaltaFen.ROL.Client.CFS.UIComps.GridSumHelper();

                //资产/负债表格
                var gridBar = GetImportGrid(jqgvCttSI, jqgvCttSICttIdCol, new List<int>() { jqgvCttSIDebitMoneyCol, jqgvCttSICreditMoneyCol, jqgvCttSISubMoneyCol });
                if (gridBar != null)
                {
                    gridBar.CallExportToExcelEx(sfileDialog.FileName, lblCttSi.Text);
                    gridsumHelper.ExportFootSumToExcel(sfileDialog.FileName, gridBar, 0, 1);
                    // Each exported grid's money column indexes are recorded one lower than the
                    // on-screen indexes, along with its row and column counts.
                    jeColIds.Add(new List<int>() { jqgvCttSIDebitMoneyCol - 1, jqgvCttSICreditMoneyCol - 1, jqgvCttSISubMoneyCol - 1 });
                    rows.Add(gridBar.RowCount);
                    cols.Add(gridBar.ColCount);
                }

                //未抵消表格-源
                var grid = GetImportGrid(jqgvSrcNonCtt, jqgvNonCttFlagCol, new List<int>() { jqgvNonCttDebitMoneyCol, jqgvNonCttCreditMoneyCol });
                if (grid != null)
                {
                    grid.CallExportToExcelEx(sfileDialog.FileName, lblSrcNonCtt.Text);
                    gridsumHelper.ExportFootSumToExcel(sfileDialog.FileName, grid, 0, 1);
                    jeColIds.Add(new List<int>() { jqgvNonCttDebitMoneyCol - 1, jqgvNonCttCreditMoneyCol - 1 });
                    rows.Add(grid.RowCount);
                    cols.Add(grid.ColCount);
                }

                //未抵消表格-其他
                if (tvwCompany.SelectedNode.Level != 0)
                {
                    // The grid variable is reused for the destination grid.
                    grid = GetImportGrid(jqgvDstNonCtt, jqgvNonCttFlagCol, new List<int>() { jqgvNonCttDebitMoneyCol, jqgvNonCttCreditMoneyCol });
                    if (grid != null)
                    {
                        grid.CallExportToExcelEx(sfileDialog.FileName, grpDstNonCtt.Text);
                        gridsumHelper.ExportFootSumToExcel(sfileDialog.FileName, grid, 0, 1);
                        jeColIds.Add(new List<int>() { jqgvNonCttDebitMoneyCol - 1, jqgvNonCttCreditMoneyCol - 1 });
                        rows.Add(grid.RowCount);
                        cols.Add(grid.ColCount);
                    }
                }

                CommonControl.ShowGIFProc.End();
                MessageBox.Show(string.Format("导出文件成功，路径为：{0}", sfileDialog.FileName));
            }
        }

        /// <summary>
        /// Runs when the user confirms a file name in the save dialog, before the dialog closes.
        /// </summary>
        private void sfileDialog_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                //文件存在则删除
                if (File.Exists(sfileDialog.FileName))
                {
                    // An existing file is removed so that the export starts from a new file.
                    File.Delete(sfileDialog.FileName);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("文件无法删除,请关闭后重试", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // When deletion fails, for example because the file is open elsewhere, setting
                // Cancel keeps the save dialog open so another name can be chosen.
                e.Cancel = true;
            }
        }

        #endregion

    }
}
