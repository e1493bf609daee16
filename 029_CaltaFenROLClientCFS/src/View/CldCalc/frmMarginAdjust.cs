/*
 * Shows grouped offset entries in a grid so the user can adjust their debit and credit amounts,
 * then saves the result. On load, each entry's lines are sorted by direction and written to
 * consecutive grid rows, with a merged sequence cell per entry. Edits to an amount cell are
 * normalised and recompute that row's margin cell, and description edits are length-checked. On
 * confirm, grid values are copied back into CttSIListInfo, each entry's debit and credit totals
 * must match, and the list goes to CttSIHandler.ModifyInputSI. On success the returned items
 * replace the old ones in CttSIHandler.CttSIList. The caller must set CttSIListInfo and QueryArgs
 * before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Cal;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.CFS.Service.Common;
using JQGridViewControl;
using CaltaFen.ROL.Client.WinMain.Common.Helper;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
   public partial class frmMarginAdjust : Form
    {
        #region Props
       /// <summary>
       /// Entries to edit. They must be set before Load. Load replaces each item's SIInfo with a
       /// sorted list, and confirm updates those line objects in place.
       /// </summary>
       public List<CttSubItems> CttSIListInfo { get; set; }
       /// <summary>
       /// Supplies the task, data area, company and period passed to ModifyInputSI on confirm. Only
       /// the caller can set it.
       /// </summary>
       public CttQueryArgs QueryArgs { private get; set; }
        
       #endregion
        #region Fields

        /// <summary>
        /// Set to false by the description-change handler when the text is too long.
        /// GetAdjustSIList resets it to true on entry.
        /// </summary>
        private  bool isCorrectDec = true;
       #endregion
        #region Ctor
       public frmMarginAdjust()
       {
           InitializeComponent();
           // The grid's columns are set up before the display-text handler is attached.
           MarginGridViewInit();
           jqgvMargin.OnConvertShowText += jqgvMargin_OnConvertShowText;
       }

        #endregion

        #region Private Methods

       /// <summary>
       /// 初始化抵销界面Grid
       /// </summary>
       private void MarginGridViewInit()
       {
           // Header i labels grid column i+1. Column 1 is the merged sequence cell, 2–5 hold debit
           // and credit unit and subject, and 6–7 hold the amounts. Column 8 is the margin, 9 the
           // description, 10 the entry number, 11 the original money and 12 the source type.
           String[] headers = {
                                  "序号", "借方单位", "借方科目", "贷方单位", "贷方科目", "借方金额", "贷方金额", "差额","描述",
                                  "分录标识", "金额","数据来源"
                              };
           int[] rightCols = { 0, 10, 11, 12 };
           Task.Task.CttSIHandler.InitGridView(jqgvMargin, headers, rightCols);

           // Each key is a set of column indexes that share the width given as the value.
           Dictionary<List<int>, int> widths = new Dictionary<List<int>, int>();
           widths.Add(new List<int> { 1 }, 50);
           widths.Add(new List<int> { 2, 4, 9 }, 200);
           widths.Add(new List<int> { 3, 5 }, 120);
           widths.Add(new List<int> { 6, 7, 8 }, 100);
           Task.Task.CttSIHandler.SetGridColWidth(jqgvMargin, widths);
       }

       /// <summary>
       /// Rows start at 1, and the row count is one more than the data rows. An entry whose lines
       /// fill rows r..n gets a merged column-1 cell over those rows.
       /// </summary>
       private void LoadAdjustData(List<CttSubItems> cttSubItemses)
       {
           int rowCount = Task.Task.CttSIHandler.CalcGridRowCount(cttSubItemses);
           if (rowCount > 0)
           {
               jqgvMargin.RowCount = rowCount + 1;
           }
           int r = 1;
           int n = 1;
           int siNo = 0;
           jqgvMargin.BeginUpdate();
           jqgvMargin.ActOptions |= (1 << 8);
           foreach (CttSubItems cttSub in cttSubItemses)
           {
               // siNo is the 1-based entry number. It is written to column 10 so GetAdjustSIList
               // can tell where one entry's rows end.
               siNo++;
               var siList = cttSub.SIInfo.OrderBy(s => s.Ccct_Direct).ToList();
               foreach (CommonCldModel userData in siList)
               {
                   JQGridViewControl.JQGridCell cell = null;
                   // A debit line fills columns 2, 3 and 6 and locks credit column 7. A credit
                   // line fills 4, 5 and 7 and locks debit column 6.
                   if (userData.Ccct_Direct.Equals(DebitCreditDirection.De)) //借方
                   {
                       // Unit and subject cells store "name|code". jqgvMargin_OnConvertShowText
                       // displays only the name part.
                       jqgvMargin.GridData.GetCell(2, n).CellData = userData.Ccct_SrccompName + "|" + userData.Ccct_Srccomp;
                       jqgvMargin.GridData.GetCell(3, n).CellData = userData.Cfs_T1CodeName + "|" + userData.Cfs_T1Code;
                       cell = jqgvMargin.GridData.GetCell(6, n);
                       jqgvMargin.GridData.GetCell(7, n).CanWrite = false;
                   }
                   else  //贷方
                   {
                       jqgvMargin.GridData.GetCell(4, n).CellData = userData.Ccct_SrccompName + "|" + userData.Ccct_Srccomp;
                       jqgvMargin.GridData.GetCell(5, n).CellData = userData.Cfs_T1CodeName + "|" + userData.Cfs_T1Code;
                       cell = jqgvMargin.GridData.GetCell(7, n);
                       jqgvMargin.GridData.GetCell(6, n).CanWrite = false;
                   }
                   Task.Task.CttSIHandler.SetMoneyCell(cell, userData.Ccct_Cttmoney.ToString(), userData.FractionDigits_CttMoney);
                   cell.LEdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                   cell.REdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                   cell.TEdgeColor = GridViewHelper.ColorToUint(Color.Blue);
                   cell.BEdgeColor = GridViewHelper.ColorToUint(Color.Blue);

                   cell.LEdgeStyle = TxCellEdgeStyle.EDGE_SINGLE;
                   cell.REdgeStyle = TxCellEdgeStyle.EDGE_SINGLE;
                   cell.TEdgeStyle = TxCellEdgeStyle.EDGE_SOLID;
                   cell.BEdgeStyle = TxCellEdgeStyle.EDGE_SOLID;
                   // The amount cell is the only editable cell on the row, apart from the
                   // description in column 9.
                   cell.CanWrite = true;
                   JQGridViewControl.JQGridCell cell1 = jqgvMargin.GridData.GetCell(8, n);
                   Task.Task.CttSIHandler.SetMoneyCell(cell1, userData.Ccct_Cttmargin.ToString(), userData.FractionDigits_Cttmargin);
                   jqgvMargin.GridData.GetCell(9, n).CellData = userData.Ccct_Desc;
                   jqgvMargin.GridData.GetCell(10, n).CellData = siNo.ToString();
                   jqgvMargin.GridData.GetCell(11, n).CellData = userData.Ccct_Money.ToString();
                   jqgvMargin.GridData.GetCell(12, n).CellData = Convert.ToInt32(userData.Ccct_Srctype).ToString();
                   jqgvMargin.GridData.set_RowAutoSize(n, true);

                   n++;
               }
               // When the inner loop ends, n points one row past the entry, so n = n - 1 makes it
               // the entry's last row before the merge. Example: an entry starting at r=3 with two
               // lines leaves n=5, merges rows 3–4, and the next entry starts at row 5.
               jqgvMargin.GridData.Merge(1, r, 1, n = n - 1);
               jqgvMargin.GridData.GetCell(1, r).CellData = siNo.ToString();
               jqgvMargin.GridData.GetCell(1, r).HorzAlign = TxCellTextAlign.TA_CENTER;
               jqgvMargin.GridData.GetCell(1, r).DataType = TxCellDataType.DC_STRING;
               jqgvMargin.GridData.GetCells(1, r, 5, n).CanWrite = false;
               jqgvMargin.GridData.GetCells(8, r, 8, n).CanWrite = false;
               jqgvMargin.GridData.GetCells(10, r, 10, n).CanWrite = false;
               // Entries alternate background by entry number: even entries are grey and odd ones
               // white.
               if (siNo%2 == 0)
               {
                   jqgvMargin.GridData.GetCells(1, r, jqgvMargin.ColCount - 1, n).BackStyle = TxCellBGStyle.BA_GRAY;
                   jqgvMargin.GridData.GetCells(1, r, jqgvMargin.ColCount - 1, n).BackColor =
                       GridViewHelper.ColorToUint(Color.FromArgb(0xE0E0E0));
               }
               else
               {
                   jqgvMargin.GridData.GetCells(1, r, jqgvMargin.ColCount - 1, n).BackStyle = TxCellBGStyle.BA_NONE;
                   jqgvMargin.GridData.GetCells(1, r, jqgvMargin.ColCount - 1, n).BackColor =
                       GridViewHelper.ColorToUint(Color.White);
               }

               r = n = n + 1;
           }

           jqgvMargin.EndUpdate();
       }

       /// <summary>
       /// Sorts each entry's lines by direction, the same key LoadAdjustData uses. GetAdjustSIList
       /// matches grid rows to SIInfo[j] by position, so this order must match the grid's row
       /// order.
       /// </summary>
       private List<CttSubItems> OrderByDirec(List<CttSubItems> subItemses)
       {
           for (int i = 0; i < subItemses.Count; i++)
           {
               subItemses[i].SIInfo = subItemses[i].SIInfo.OrderBy(s => s.Ccct_Direct).ToList();
           }
           return subItemses;
       }


       /// <summary>
       /// 获取差额调整SI数据
       /// </summary>
       /// <returns></returns>
       private List<CttSubItems> GetAdjustSIList()
       {
           // Walks rows 1..RowCount-1 and writes each row's amount and description back into
           // CttSIListInfo[siNO-1].SIInfo[j]. It returns null if any entry's debit and credit
           // totals differ. Entries processed before that point have already been updated in
           // place.
           isCorrectDec = true;
           jqgvMargin.Editing = false;
           if (!isCorrectDec)
           {
               return null;
           }
           int siNO = 1;
           int j = 0;
           decimal jSum = new decimal(0);
           decimal dSum = new decimal(0);
           int i = 1;
           for (; i < jqgvMargin.RowCount; i++)
           {
               int curSit = Convert.ToInt32(jqgvMargin.GridData.GetCell(10, i).CellData); //当前分录标识
               if (siNO == curSit)
               {
                   // A row counts as debit when its debit-unit cell (column 2) is filled. Only
                   // then is column 6 read, otherwise column 7.
                   if (!string.IsNullOrEmpty(jqgvMargin.GridData.GetCell(2, i).CellData))
                   {
                       jSum += Convert.ToDecimal(jqgvMargin.GridData.GetCell(6, i).CellData);  //借方小计
                       CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Cttmoney = Convert.ToDecimal(jqgvMargin.GridData.GetCell(6, i).CellData);
                   }
                   else
                   {
                       dSum += Convert.ToDecimal(jqgvMargin.GridData.GetCell(7, i).CellData);  //贷方小计                      
                       CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Cttmoney = Convert.ToDecimal(jqgvMargin.GridData.GetCell(7, i).CellData);
                   }
                   // For sources other than Task, the margin is the original money minus the
                   // entered amount; for example, 100 and 80 give 20. For Task rows, the money
                   // becomes the entered amount and the margin 0.
                   if (!((CommonTableSrc)Convert.ToInt32(jqgvMargin.GridData.GetCell(12, i).CellData)).Equals(CommonTableSrc.Task))
                   {
                       CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Cttmargin = (CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Money -
                                                                 CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Cttmoney);
                   }
                   else
                   {
                       CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Money = CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Cttmoney;
                       CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Cttmargin = new decimal(0);
                   }
                   CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Modifysource = CommonTableSrc.Task;  //差额调整稽核值为1
                   CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Modifytime = DateTime.Now;
                   CttSIListInfo[siNO - 1].SIInfo[j].Ccct_Desc = jqgvMargin.GridData.GetCell(9, i).CellData;
                   j++;
               }
               else
               {
                   // The entry number changed, so the previous entry is complete and its totals
                   // are compared.
                   if (jSum != dSum)
                   {
                       MessageBox.Show("第" + siNO + "条分录抵销金额不相等", "提示", MessageBoxButtons.OK,
                                       MessageBoxIcon.Information);
                       return null;
                   }
                   siNO++;
                   // Steps back so the first row of the next entry is read again under the new
                   // siNO. For example, if entry 1 ends at row 2, row 3 triggers the check and is
                   // then reprocessed as entry 2.
                   i--;
                   j = 0;
                   jSum = new decimal(0);
                   dSum = new decimal(0);
               }
           }
           // The last entry has no following row to trigger the comparison, so its totals are
           // checked here.
           if (i == jqgvMargin.RowCount && jSum != dSum)
           {
               MessageBox.Show("第" + siNO + "条分录抵销金额不相等", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
               return null;
           }
           return CttSIListInfo;
       }

        #endregion

        #region Events

       private void frmMarginAdjust_Load(object sender, EventArgs e)
       {
           try
           {
               // Sorts before loading so the grid rows and SIInfo positions line up for
               // GetAdjustSIList.
               CttSIListInfo = OrderByDirec(CttSIListInfo);
               LoadAdjustData(CttSIListInfo);
           }
           catch (Exception ex)
           {
               MessageForm.Show(ex, this);
           }
       }

       private void btnConfirm_Click(object sender, EventArgs e)
       {
           List<CttSubItems> cttSIs = GetAdjustSIList();
           // A null or empty result keeps the dialog open. Any validation message has already been
           // shown.
           if (cttSIs == null || cttSIs.Count == 0)
           {
               return;
           }
           var sis = Task.Task.CttSIHandler.ModifyInputSI(cttSIs, QueryArgs.TaskID, QueryArgs.DataAreaCode,
                                                          QueryArgs.CldCompInfo.DWZDM, QueryArgs.CurrentPeriod);
           if (sis != null && sis.Count > 0)
           {
               // Removes the items in the handler's shared CttSIList whose Ccss_Id matches an
               // edited entry, then appends the saved items returned by ModifyInputSI.
               var removeIDs = cttSIs.Select(s => s.Ccss_Id);
               var removeSIs = CttSIHandler.CttSIList.Where(s => removeIDs.Contains(s.Ccss_Id));
               CttSIHandler.CttSIList = CttSIHandler.CttSIList.Except(removeSIs).ToList();
               CttSIHandler.CttSIList.AddRange(sis);
               DialogResult = DialogResult.OK;
               Close();
           }
           else
           {
               // A null or empty result from ModifyInputSI is reported as a database error, and
               // the dialog stays open.
               MessageBox.Show("数据库更新出错", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);

           }

       }

       private void jqgvMargin_OnConvertShowText(object sender,
                                                 IJQGridViewEvents_OnConvertShowTextEvent e)
       {
           // For data rows in columns 2–5, shows only the text before the first '|'. This hides
           // the code stored after it.
           if (!string.IsNullOrEmpty(e.data) && e.col < 6 && e.col > 1 && e.row > 0)
           {
               e.show = e.data.Split('|')[0];
           }
       }

       private void btnCancel_Click(object sender, EventArgs e)
       {
           // Closes without changing CttSIListInfo or the shared list.
           DialogResult = DialogResult.Cancel;
           Close();
       }

       private void jqgvMargin_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
       {
           // The amount is checked with IsDecimal. Invalid text is replaced with "0", and valid
           // text is rewritten in its Convert.ToDecimal string form.
           if (e.col == 6 || e.col == 7)   //借方、贷方金额发生改变，
           {
               if (e.row > 0)
               {
                   string data = jqgvMargin.GridData.GetCell(e.col, e.row).CellData;
                   if (!string.IsNullOrEmpty(data))
                   {
                       bool isDec = Task.Task.CttSIHandler.IsDecimal(data);
                       if (!isDec)
                       {
                           MessageBox.Show("抵销金额输入数据有误,请重新输入", "提示", MessageBoxButtons.OK,
                                           MessageBoxIcon.Information);
                           jqgvMargin.GridData.GetCell(e.col, e.row).CellData = Convert.ToDecimal(0).ToString();
                       }
                       else
                       {
                           jqgvMargin.GridData.GetCell(e.col, e.row).CellData =
                               Convert.ToDecimal(jqgvMargin.GridData.GetCell(e.col, e.row).CellData).ToString();
                       }

                       //如果是任务金额，差额=金额；否则，使用原来的公式(差额=金额-当前单位科目金额)
                       if (((CommonTableSrc)Convert.ToInt32(jqgvMargin.GridData.GetCell(12, e.row).CellData)).Equals(CommonTableSrc.Task))
                       {
                           jqgvMargin.GridData.GetCell(8, e.row).CellData =
                               jqgvMargin.GridData.GetCell(e.col, e.row).CellData;
                       }
                       else
                       {
                           jqgvMargin.GridData.GetCell(8, e.row).CellData =
                               (Convert.ToDecimal(jqgvMargin.GridData.GetCell(11, e.row).CellData) -
                                Convert.ToDecimal(jqgvMargin.GridData.GetCell(e.col, e.row).CellData)).ToString();
                       }
                                                    
                   }
               }
           }
           if (e.col == 9 && e.row > 0)  //描述
           {
               // If IsOverFlow reports the description too long, the cell is cleared and
               // isCorrectDec is set to false.
               bool isOVerFlow = Task.Task.CttSIHandler.IsOverFlow(jqgvMargin.GridData.GetCell(e.col, e.row).CellData);
               if (isOVerFlow)
               {
                   MessageBox.Show("描述信息的长度不能超过100个字符,请重新输入", "提示", MessageBoxButtons.OK,
                                   MessageBoxIcon.Information);
                   jqgvMargin.GridData.GetCell(e.col, e.row).CellData = string.Empty;
                   isCorrectDec = false;
               }              
           }
       }
       #endregion 
    }
}
