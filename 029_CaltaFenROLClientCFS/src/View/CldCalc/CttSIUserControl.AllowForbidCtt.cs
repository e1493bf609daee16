/*
 * Lets the user forbid or allow offsetting for the entries checked in the jqgvCttSI grid. Each
 * toolbar handler collects the entry ids, asks CttSIHandler to persist the new state, and updates
 * the cached CttSIList entries. It then repaints the checked rows. A red background on a row's
 * CttId cell marks it as forbidden, and the repaint helpers read and write that color. Dispose
 * also clears the handler's session.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Entities;
using JQGridViewControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.CFS.Task.Task;
namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        private void tsrForbid_Click(object sender, EventArgs e)
        {
            // State 0 is passed here and 1 in tsrAllow_Click; null or an empty list means nothing
            // usable is checked, so the handler stops after an information box.
            List<int> idList = GetCttSIListByState(0);
            if (idList == null||idList.Count==0)
            {
                MessageBox.Show("请选择允许抵销的分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The cached list and grid change only when this call reports success, so on failure
            // the screen keeps matching the database.
            bool res = CttSIHandler.AllowCtt(idList, 0);
            if (res)
            {
                // The query is deferred and runs during the foreach; each item is matched by
                // Ccss_Id against idList.
                var Sub = from s in CttSIHandler.CttSIList
                          where idList.Contains(s.Ccss_Id)
                          select s;
                foreach (CttSubItems s in Sub)
                {
                    s.Ccss_Status = false;
                }
                // Repaints from the grid's check boxes rather than from idList.
                ForbidCtt();
            }
            else
            { MessageBox.Show("数据库更新失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }
        private void tsrAllow_Click(object sender, EventArgs e)
        {
            List<int> idList = GetCttSIListByState(1);
            if (idList == null||idList.Count==0)
            {
                MessageBox.Show("请选择已禁止抵销的分录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Mirrors tsrForbid_Click: state 1 in, Ccss_Status set to true, then AllowCtt
            // repaints.
            bool res = CttSIHandler.AllowCtt(idList, 1);
            if (res)
            {
                var Sub = from s in CttSIHandler.CttSIList
                          where idList.Contains(s.Ccss_Id)
                          select s;
                foreach (CttSubItems s in Sub)
                {
                    s.Ccss_Status = true;
                }
                AllowCtt();
            }
            else
            { MessageBox.Show("数据库更新失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }
        /// <summary>
        /// 选中行允许抵销
        /// </summary>
        private void AllowCtt()
        {
            // BeginUpdate and EndUpdate bracket the batch of cell changes.
            jqgvCttSI.BeginUpdate();
            // Row 0 is skipped; data is read from row 1 up to RowCount - 1.
            for (int row = 1; row < jqgvCttSI.RowCount; ++row)
            {
                if (((JQControlCell)(jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, row)).ConvertToControlCell()).state == TControlCellStatus.ccsChecked)
                {
                    // Only rows currently painted red, meaning forbidden, are restored.
                    if (jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, row).BackColor == GridViewHelper.ColorToUint(System.Drawing.Color.Red))
                    {
                        var flag = Convert.ToInt32(jqgvCttSI.GridData.GetCell(jqgvCttSIFlagCol, row).CellData);
                        // The parity of the flag column picks the restored background: flag 4 gets
                        // a translucent light gray (0xE0E0E0) across the select-to-CttId cells,
                        // and flag 3 gets white.
                        if (flag % 2 == 0)
                        {
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackStyle = TxCellBGStyle.cbgTranslucenceSolid;
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackColor = GridViewHelper.ColorToUint(System.Drawing.Color.FromArgb(0xE0E0E0));            
                        }
                        else
                        {
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackColor = GridViewHelper.ColorToUint(System.Drawing.Color.White);                
                        }
                    }
                }
            }
            jqgvCttSI.EndUpdate();

        }
        /// <summary>
        /// 选中行禁止抵销
        /// </summary>

        private void ForbidCtt()
        {
            jqgvCttSI.BeginUpdate();
            for (int row = 1; row < jqgvCttSI.RowCount; ++row)
            {
                if (((JQControlCell)(jqgvCttSI.GridData.GetCell(jqgvCttSISelectCol, row)).ConvertToControlCell()).state == TControlCellStatus.ccsChecked)
                {
                    // Rows already red are left as they are.
                    if (jqgvCttSI.GridData.GetCell(jqgvCttSICttIdCol, row).BackColor != GridViewHelper.ColorToUint(System.Drawing.Color.Red))
                    {
                        var flag = Convert.ToInt32(jqgvCttSI.GridData.GetCell(jqgvCttSIFlagCol, row).CellData);
                        // Either parity ends the same way: no background style, red over the
                        // select-to-CttId cells, which AllowCtt later looks for.
                        if (flag % 2 == 0)
                        {
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackStyle = TxCellBGStyle.cbgNone;
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackColor = GridViewHelper.ColorToUint(System.Drawing.Color.Red);
                        }
                        else
                        {
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackStyle = TxCellBGStyle.cbgNone;
                            jqgvCttSI.GridData.GetCells(jqgvCttSISelectCol, row, jqgvCttSICttIdCol, row).BackColor = GridViewHelper.ColorToUint(System.Drawing.Color.Red);
                        }
                    }
                    
                }
            }
            jqgvCttSI.EndUpdate();

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Runs after base.Dispose on every call, whether disposing is true or false.
            CttSIHandler.ClearSession();
        }
    }
}
