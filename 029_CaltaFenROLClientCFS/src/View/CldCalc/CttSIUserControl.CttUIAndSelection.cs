/*
 * Renders consolidation offset entries into the jqgvCttSI grid in batches, reads back which
 * entries the user ticked, and filters the handler's entry and non-offset record lists by the
 * companies picked in the left and right trees. UpdateCttUI is called with isEnabled true while
 * entries are still loading and false for the final pass. It holds back entries that GetErrorSi
 * reports in errCttsiList, appends the rest after the existing rows, and renders the held-back
 * ones only on the final pass. Each entry gets a merged selection cell, debit or credit cells
 * stored as "display|code", and a background chosen from its error flag, its status and a running
 * flag counter kept in the flag column. The selection readers scan that merged checkbox column and
 * map the stored ids back to CttSIHandler.CttSIList or to plain id lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.UI.QueryPanel.CS;
using System.Collections;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.ProBar;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.Client.Query.Message;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Client.CFS.Task;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.UI.DataInput.Base;
using CaltaFen.ROL.Client.CFS.Common;


namespace CaltaFen.ROL.Client.CFS.View.CldCalc {
    /// <summary>
    /// 合并抵销Control
    /// </summary>
    public partial class CttSIUserControl : CfsUserControlBaseNew {

        #region 界面重构（新增）

        /// <summary>
        /// 更新抵销分录的UI界面(未验证)
        /// </summary>
        /// <param name="alist"></param>
        private void UpdateCttUI(List<CttSubItems> alist,bool isEnabled) {
            // The batch is split into entries to draw now and error entries to defer; a null or
            // empty batch passes through unchanged.
            List<CttSubItems> cttsiList = new List<CttSubItems>();
            if (alist == null || alist.Count == 0) {
                cttsiList = alist;
            } else {
                List<CttSubItems> errList = GetErrorSi(alist);
                if (errList.Count() > 0) {
                    // Error entries build up across loading calls in errCttsiList and are drawn
                    // together after the valid ones on the final call.
                    errCttsiList.AddRange(errList);
                    cttsiList = alist.Except(errList).ToList();
                } else {
                    cttsiList = alist;
                }
            }
            // Nothing to draw: during loading, only the progress label is refreshed. On the final
            // call, the method stops after the label unless deferred errors remain, which are then
            // drawn as the batch.
            if (cttsiList == null || cttsiList.Count == 0) {
                if (isEnabled) {
                    lblCttSi.Text = "正在加载中...... 已加载抵销分录 " + currentCttCount + " 条";
                    return;
                } else {
                    if (errCttsiList.Count == 0) {
                        lblCttSi.Text = "已抵销分录 共有 " + currentCttCount + " 条";
                        return;
                    } else {
                        cttsiList = errCttsiList;
                    }
                }
            } else {
                // On the final call, deferred error entries are appended after this batch's valid
                // entries, so they land at the bottom of the grid.
                if (!isEnabled && errCttsiList.Count > 0) {
                    cttsiList.AddRange(errCttsiList);
                }
            }

            // The grid is grown by the handler's computed row count before any cell is written,
            // because every cell is addressed by an absolute row index.
            int totalRowCount = CttSIHandler.CalcGridRowCount(cttsiList);
            // currentCttCount counts entries, not grid rows, and keeps growing across calls, so
            // the label shows the running total.
            currentCttCount += cttsiList.Count;
            if (isEnabled) {
                lblCttSi.Text = "正在加载中...... 已加载抵销分录 " + currentCttCount + " 条";
            } else {
                lblCttSi.Text = "已抵销分录 共有 " + currentCttCount + " 条";
            }

            int cttStartDiv = 0, cttStartRow = 0, flag = 0;
            // A grid with exactly two rows is treated as empty: row 0 is the header and row 1 is
            // overwritten, so rows start at 1 and the count becomes batch rows plus the header.
            if (jqgvCttSI.RowCount == 2) {
                cttStartDiv = 1;
                cttStartRow = 1;
                jqgvCttSI.RowCount = totalRowCount + 1;
            } else {
                // Otherwise the batch is appended after the last row. The flag is resumed from the
                // last row's flag column so the alternating colours continue; for example, five
                // rows with last flag 2 plus two entries of 2 and 3 lines fill rows 5 to 9 with
                // flags 3 and 4, giving ten rows.
                cttStartDiv = jqgvCttSI.RowCount;
                cttStartRow = jqgvCttSI.RowCount;
                flag = Convert.ToInt32(jqgvCttSI.GridData.GetCell(jqgvCttSIFlagCol, jqgvCttSI.RowCount - 1).CellData);
                jqgvCttSI.RowCount += totalRowCount;
            }
            jqgvCttSI.BeginUpdate();

            // Row 0 of the select column becomes a checkbox cell; each entry's merged cell gets
            // its own checkbox in SetMergeCells.
            jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, 0).DataType = CShowGridViewCellDefine.CF_ControlCheckBoxColumn;

            foreach (var item in cttsiList) {
                // Lines are sorted by direction so that all lines of the same direction sit on
                // adjacent rows within the entry.
                List<CommonCldModel> tempCcrls = item.SIInfo.OrderBy(s => s.Ccct_Direct).ToList();
                // One flag value per entry. Every row of the entry stores it, and its parity picks
                // the row colour.
                flag++;
                foreach (CommonCldModel ccrl in tempCcrls) {
                    // Each line fills one grid row: debit lines write the debit company, subject
                    // and money columns, and every other direction writes the credit columns.
                    if (ccrl.Ccct_Direct.Equals(DebitCreditDirection.Debit)) {
                        SetCompCell(jqgvCttSI.GridData.GetCell(jqgvCttSIDebitCompCol, cttStartRow), ccrl.Ccct_Srccomp, ccrl.Ccct_SrccompName);
                        SetQcItemText(jqgvCttSI, cttStartRow, ccrl.Ccct_Srccomp, jqgvCttSIDebitCompCol);

                        SetSubjectCell(jqgvCttSI.GridData.GetCell(jqgvCttSIDebitSubjectCol, cttStartRow), ccrl.Cfs_T1CodeName, ccrl.Cfs_T1Code);

                        CttSIHandler.SetMoneyCell(jqgvCttSI.GridData.GetCell(jqgvCttSIDebitMoneyCol, cttStartRow), ccrl.Ccct_Cttmoney.ToString(), ccrl.FractionDigits_CttMoney);
                    } else {
                        SetCompCell(jqgvCttSI.GridData.GetCell(jqgvCttSICreditCompCol, cttStartRow), ccrl.Ccct_Srccomp, ccrl.Ccct_SrccompName);
                        SetQcItemText(jqgvCttSI, cttStartRow, ccrl.Ccct_Srccomp, jqgvCttSICreditCompCol);

                        SetSubjectCell(jqgvCttSI.GridData.GetCell(jqgvCttSICreditSubjectCol, cttStartRow), ccrl.Cfs_T1CodeName, ccrl.Cfs_T1Code);

                        CttSIHandler.SetMoneyCell(jqgvCttSI.GridData.GetCell(jqgvCttSICreditMoneyCol, cttStartRow), ccrl.Ccct_Cttmoney.ToString(), ccrl.FractionDigits_CttMoney);
                    }

                    // Margin, description, line id, rule id and flag are written on every row, so
                    // any row of an entry can be mapped back to it.
                    CttSIHandler.SetMoneyCell(jqgvCttSI.GridData.GetCell(jqgvCttSISubMoneyCol, cttStartRow), ccrl.Ccct_Cttmargin.ToString(), ccrl.FractionDigits_Cttmargin);
                    jqgvCttSI.GridData.GetCell(jqgvCttSIDescCol, cttStartRow).CellData = string.IsNullOrEmpty(ccrl.Ccct_Desc) ? string.Empty : ccrl.Ccct_Desc;
                    // The line's Ccss_Id stored here is the id that GetCttSIList and
                    // GetCttSIListByState read back to resolve selections.
                    jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, cttStartRow).CellData = ccrl.Ccss_Id.ToString();
                    jqgvCttSI.GridData.GetCell(jqgvCttSIRuleIdCol, cttStartRow).CellData = item.Ccr_Id.ToString();
                    jqgvCttSI.GridData.GetCell(jqgvCttSIFlagCol, cttStartRow).CellData = flag.ToString();

                    cttStartRow++;
                }
                // The entry's rows span cttStartDiv to cttStartRow - 1 in the select column and
                // are merged into one cell that shows the production mode.
                SetMergeCells(jqgvCttSI, jqgvCttSISelectCol, cttStartDiv, jqgvCttSISelectCol, cttStartRow - 1, item.Ccss_Mode);
                // The colour covers the full width of the entry's rows. IsError is passed as the
                // grey flag and Ccss_Status as the allow flag, so a false status gives red.
                SetGridBackColor(flag, jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, cttStartDiv, jqgvCttSI.ColCount - 1, cttStartRow - 1), item.IsError, item.Ccss_Status);
                // The next entry starts on the row after this one.
                cttStartDiv = cttStartRow;
            }
            jqgvCttSI.EndUpdate();
            // Deferred errors are cleared only after the final pass has drawn them, so loading
            // calls keep accumulating them.
            if (!isEnabled && errCttsiList.Count > 0) {
                errCttsiList.Clear();
            }
        }

        /// <summary>
        /// 格式化Grid单位列的显示数据
        /// </summary>
        /// <param name="cell">Grid单元格</param>
        /// <param name="compCode">单位内码</param>
        /// <param name="compName">单位名称</param>
        private void SetCompCell(JQGridCell cell, string compCode, string compName) {
            // The text before "|" is the display and the code after it is the key. For name A and
            // code 001 this gives "A(001)|001" when codes are shown and "A|001" otherwise.
            if (isShowCorpCode) {
                cell.CellData = compName + "(" + compCode + ")" + "|" + compCode;
            } else {
                cell.CellData = compName + "|" + compCode;
            }
        }

        /// <summary>
        /// 格式化Grid科目列的显示数据
        /// </summary>
        /// <param name="cell">Grid单元格</param>
        /// <param name="name"></param>
        /// <param name="code"></param>
        private void SetSubjectCell(JQGridCell cell, string name, string code) {
            // Same "display|code" layout as the company cells, with the subject name before the
            // bar.
            cell.CellData = name + "|" + code;
        }

        /// <summary>
        /// 合并并设置GridView的抵销分录（新增）
        /// </summary>
        /// <param name="gridView">抵销分录的GridView</param>
        /// <param name="left">左边的列序号</param>
        /// <param name="top">上面的行序号</param>
        /// <param name="right">右边的列序号</param>
        /// <param name="bottom">下面的行序号</param>
        private void SetMergeCells(AxJQGridViewControl.AxJQGridView gridView, int left, int top, int right, int bottom, ProduceType cttMode) {
            // Merging turns the entry's rows into one select cell, so a single checkbox covers the
            // whole entry.
            gridView.GridData.Merge(left, top, right, bottom);
            gridView.GridData.GetCells(left, top, right, bottom).DataType = CShowGridViewCellDefine.CF_ControlCheckBoxColumn;
            JQGridCell selectCell = gridView.GridData.GetCell(left, top);
            // Automatic, Manual and Heterograph map to their labels; any other mode falls through
            // to the last label.
            string mode = cttMode == ProduceType.Automatic ? "自动" : cttMode == ProduceType.Manual ? "手动" : cttMode == ProduceType.Heterograph ? "输入" : "补录";
            selectCell.CellData = mode;
        }

        /// <summary>
        /// 设置GridView抵销分录区域的背景色
        /// </summary>
        /// <param name="flagNum">当前数据的标记值</param>
        /// <param name="cells">选中的区域</param>
        /// <param name="isFlag">是否设置成为已审，即灰色背景</param>
        /// <param name="isAllowCtt">是否设置为师范抵销，不是则设置为红色背景</param>
        private void SetGridBackColor(int flagNum, JQGridCells cells, bool isFlag, bool isAllowCtt) {
            // The checks run in priority order: the first flag wins, so grey overrides red, and
            // red overrides the alternation.
            if (isFlag) {
                cells.BackStyle = TxCellBGStyle.xtpBGStyleColor;
                cells.BackColor = GridViewHelper.ColorToUint(Color.Gray);
            } else if (!isAllowCtt) {
                cells.BackStyle = TxCellBGStyle.xtpBGStyleColor;
                cells.BackColor = GridViewHelper.ColorToUint(Color.Red);
            } else {
                // Even flags get the 0xE0E0E0 colour with a stretched-bitmap style, and odd flags
                // get white, so neighbouring entries alternate.
                if (flagNum % 2 == 0) {
                    cells.BackStyle = TxCellBGStyle.xtpBGStyleColor | TxCellBGStyle.xtpBGStyleBitmapStretch;
                    cells.BackColor = (GridViewHelper.ColorToUint(Color.FromArgb(0xE0E0E0)));
                } else {
                    cells.BackStyle = TxCellBGStyle.xtpBGStyleColor;
                    cells.BackColor = (GridViewHelper.ColorToUint(Color.White));
                }
            }
        }

        #endregion

        #region GridView选中项

        /// <summary>
        /// 获取GridView中用户选中的抵销分录明细列表
        /// </summary>
        /// <param name="srcCompany">左树的当前选中的内码</param>
        /// <param name="dstCompany">右树的当前选中的内码</param>
        /// <returns>储存用户选中的抵销分录明细项列表</returns>
        private List<CttSubItems> GetCttSIList(string srcCompany, string dstCompany) {   
            // Returns null, not an empty list, when the handler has no entries; callers must check
            // for null.
            if (CttSIHandler.CttSIList == null || CttSIHandler.CttSIList.Count == 0) { return null; }
            // Selecting the consolidating company itself (QueryArgs.CldCompInfo.DWZDM) means no
            // filtering.
            if (srcCompany.Equals(this.QueryArgs.CldCompInfo.DWZDM)) {
                return CttSIHandler.CttSIList;
            } else {
                if (string.IsNullOrEmpty(dstCompany)) {
                    // With no right-tree choice, an entry is kept if any of its lines belongs to
                    // the left company.
                    return CttSIHandler.CttSIList.Where(s => s.SIInfo.Exists(m => m.DWZDM.Equals(srcCompany))).ToList();
                } else {
                    // With both trees set, an entry needs one line from each company; the two
                    // lines may be different lines of the same entry.
                    return CttSIHandler.CttSIList.Where(s => s.SIInfo.Exists(m => m.DWZDM.Equals(dstCompany)) && s.SIInfo.Exists(m => m.DWZDM.Equals(srcCompany))).ToList();
                }
            }
        }

        /// <summary>
        /// 获取GridView中与当前选中的单位匹配的记录列表（第一选择器）
        /// </summary>
        /// <param name="srcCompany">当前选中的内码</param>
        /// <param name="dstCompany">当前选中的内码</param>
        /// <returns></returns>
        private List<CommonCldModel> GetSrcFilterRecordInfo(string srcCompany, string dstCompany) {
            // Returns null when there are no non-offset records, and also below when the left
            // company owns none.
            if (CttSIHandler.NonCttRecordList == null || CttSIHandler.NonCttRecordList.Count == 0) { return null; }
            if (srcCompany.Equals(this.QueryArgs.CldCompInfo.DWZDM)) {
                return CttSIHandler.NonCttRecordList;
            } else {
                if (string.IsNullOrEmpty(dstCompany)) {   //如果右树取消全选
                    IEnumerable<CommonCldModel> srcDWZDM = CttSIHandler.NonCttRecordList.Where(s => s.DWZDM == srcCompany);
                    if (srcDWZDM.Count() == 0) {
                        return null;
                    }
                    // The left company's records are kept only when their counterparty is in
                    // allCompanies.
                    return srcDWZDM.Where(s => allCompanies.ContainsKey(s.Ccct_Dstcomp)).ToList();
                } else {   //如果右树不为空
                    IEnumerable<CommonCldModel> srcDWZDM = CttSIHandler.NonCttRecordList.Where(s => s.DWZDM == srcCompany);
                    if (srcDWZDM.Count() == 0) {
                        return null;
                    }
                    // The right company's entry in CompaniesDict supplies the companies accepted
                    // as counterparties, and the right company itself is accepted as well.
                    Dictionary<string, CldCompanyModel> tempCompanies = CttSIHandler.CompaniesDict[dstCompany];
                    return srcDWZDM.Where(s => tempCompanies.ContainsKey(s.Ccct_Dstcomp) || s.Ccct_Dstcomp.Equals(dstCompany)).ToList();
                }
            }
        }

        /// <summary>
        /// 获取GridView中与当前选中的单位匹配的记录列表（第二选择器）
        /// </summary>
        /// <param name="srcCompany"></param>
        /// <param name="dstCompany"></param>
        /// <returns></returns>
        private List<CommonCldModel> GetDstFilterRecordInfo(string srcCompany, string dstCompany) {
            if (CttSIHandler.NonCttRecordList == null || CttSIHandler.NonCttRecordList.Count == 0) { return null; }
            if (srcCompany.Equals(this.QueryArgs.CldCompInfo.DWZDM)) {
                // For the consolidating company, the second selector returns null; the first
                // selector already returns every record.
                return null;
            } else {
                if (string.IsNullOrEmpty(dstCompany)) {   //如果右树为空，则以左树为标准筛选孙公司的范围，筛选上层抵销分录
                    // The reverse side: records owned by any other company whose counterparty is
                    // the left company or a company listed under it in CompaniesDict.
                    IEnumerable<CommonCldModel> srcDWZDM = CttSIHandler.NonCttRecordList.Where(s => s.DWZDM != srcCompany);
                    if (srcDWZDM.Count() == 0) {
                        return null;
                    }
                    return srcDWZDM.Where(s => CttSIHandler.CompaniesDict[srcCompany].ContainsKey(s.Ccct_Dstcomp) || s.Ccct_Dstcomp.Equals(srcCompany)).ToList();
                } else {   //如果右树不为空，则以右树为标准
                    // With a right-tree choice, only the right company's records are checked,
                    // against the same counterparty set built from the left company.
                    IEnumerable<CommonCldModel> dstDWZDM = CttSIHandler.NonCttRecordList.Where(s => s.DWZDM == dstCompany);
                    if (dstDWZDM.Count() == 0) {
                        return null;
                    }
                    return dstDWZDM.Where(s => CttSIHandler.CompaniesDict[srcCompany].ContainsKey(s.Ccct_Dstcomp) || s.Ccct_Dstcomp.Equals(srcCompany)).ToList();
                }
            }
        }



        /// <summary>
        /// 从GridView中取被选中的抵销分录行
        /// </summary>
        /// <returns></returns>
        private List<CttSubItems> GetCttSIList() {
            List<int> idList = new List<int>();
            // Row 0 is the header, so scanning starts at 1.
            for (int i = 1; i < jqgvCttSI.RowCount; i++) {
                if (jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, i).ConvertToControlCell() != null && jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, i).ConvertToControlCell().state == CEnumAreaOps.caSelected) {
                    int tempId = Convert.ToInt32(jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, i).CellData);
                    // Every row of a merged entry can report the selected state, so ids are
                    // de-duplicated before lookup.
                    if (!idList.Contains(tempId)) {
                        idList.Add(tempId);
                    }
                }
            }
            List<CttSubItems> cttc = new List<CttSubItems>();
            if (idList.Count > 0) {
                // Stored ids are matched against Ccss_Id of the handler's entries. With nothing
                // selected, an empty list is returned rather than null.
                cttc = CttSIHandler.CttSIList.Where(s => idList.Contains(s.Ccss_Id)).ToList();
            }
            return cttc;
        }

        /// <summary>
        /// Returns the ids of selected entries, not entries: state 0 takes rows that are not red,
        /// state 1 takes red rows, and any other value gives an empty list.
        /// </summary>
        private List<int> GetCttSIListByState(int state) {
            List<int> idList = new List<int>();
            switch (state) {//state:0-已审；1-未审
                case 0:
                    for (int i = 1; i < jqgvCttSI.RowCount; i++) {
                        if (jqgvCttSI.GridData.GetCell(this.jqgvCttSISelectCol, i).ConvertToControlCell() != null && jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, i).ConvertToControlCell().state == CEnumAreaOps.caSelected
                            && jqgvCttSI.GridData.GetCell(this.jqgvCttSISelectCol, i).BackColor != GridViewHelper.ColorToUint(Color.Red)) {
                            int tempId = Convert.ToInt32(jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, i).CellData);
                            if (!idList.Contains(tempId)) {
                                idList.Add(tempId);
                            }
                        }
                    }
                    break;
                case 1:
                    for (int i = 1; i < jqgvCttSI.RowCount; i++) {
                        if (jqgvCttSI.GridData.GetCell(this.jqgvCttSISelectCol, i).ConvertToControlCell() != null && jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, i).ConvertToControlCell().state == CEnumAreaOps.caSelected
                            && jqgvCttSI.GridData.GetCell(this.jqgvCttSISelectCol, i).BackColor == GridViewHelper.ColorToUint(Color.Red)) {
                            int tempId = Convert.ToInt32(jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, i).CellData);
                            if (!idList.Contains(tempId)) {
                                idList.Add(tempId);
                            }
                        }
                    }
                    break;
            }

            return idList;
        }



        #endregion

        #region 基本操作

        /// <summary>
        /// 根据抵销分录行的标记位，提取一行数据
        /// </summary>
        /// <param name="flag">标记位，由TableID与RowNum组成</param>
        /// <returns></returns>
        private CommonCldModel GetSingleRecord(string flag) {
            // The flag must be "TableID|RowNum". The first match is taken, and indexing [0] throws
            // ArgumentOutOfRangeException when no record matches.
            return CttSIHandler.NonCttRecordList.Where(s => flag.Equals(s.TableID + "|" + s.RowNum)).ToList()[0];
        }

        /// <summary>
        /// 修改基础数据的基本操作
        /// </summary>
        private void ModifyBaseInfo(string flag) {
            // The record found by its flag supplies the company, the table and the filter values
            // used to open base-data editing for the current task.
            var tmodel = GetSingleRecord(flag);
            MSGSelectEntitys entityInfo = CttSIHandler.GetEntityInfo(new string[] { tmodel.DWZDM }, QueryArgs.TaskID);
            int[] taskId = new int[] { QueryArgs.TaskID };
            List<QuerySelectFieldItem> fieldInfo = CttSIHandler.GetFieldInfo(tmodel.TableID, QueryArgs.TaskID);
            string filters = CttSIHandler.GetBaseInfoFilter(tmodel, QueryArgs.TaskID);
            // The task id is wrapped in a one-element array for ModifyBaseDataClick, and the
            // record itself is passed along as well.
            ModifyBaseDataClick(taskId, entityInfo, fieldInfo, filters, tmodel);
        }

        #endregion

    }
}
