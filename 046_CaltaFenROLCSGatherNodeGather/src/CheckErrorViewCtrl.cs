/*
 * Shows the check errors of a gather task as a paged grid. On load it puts a page size of 10 and
 * page 1 into PageInfo, runs the model action "CheckErrorViewNModel.GetCheckError", fills the grid
 * from CheckErrors, and then matches the pager to PageInfo. The designer binds GetherTaskId,
 * CheckErrors, PageInfo and ReturnObj to the provider source of that model. Because of this,
 * PageInfo has to be set before the action runs, and CheckErrors is only read after it. Picking a
 * page runs the same action with the new page number and redraws the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.CommonControl.Control.PageSelect;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.Gather.CS;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using JQGridViewControl;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.CS.Gather.NodeGather
{
    public partial class CheckErrorViewCtrl : UIForm
    {
        public CheckErrorViewCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 检查错误信息列表
        /// </summary>
        public List<CheckErrorItem> CheckErrors { get; set; }

        /// <summary>
        /// 汇总任务Id
        /// </summary>
        public string GetherTaskId { get; set; }

        /// <summary>
        /// 分页信息
        /// </summary>
        public CheckErrorViewModel.PageInfo PageInfo { get; set; }
        
        /// <summary>
        /// 实体操作返回值
        /// </summary>
        public ReturnObject ReturnObj { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A new PageInfo is bound before the first action, so the first request asks for page
            // 1 with 10 rows per page.
            PageInfo = new CheckErrorViewModel.PageInfo();
            PageInfo.PageSize = 10;
            PageInfo.CurPage = 1;
            Action("CheckErrorViewNModel.GetCheckError");

            ShowErrorList();

            SetPageInfo();
        }

        /// <summary>
        /// 设置分页
        /// </summary>
        private void SetPageInfo()
        {
            // A null PageInfo leaves the pager as the designer built it, with zero pages and zero
            // items.
            if (PageInfo != null)
            {
                // Any page count other than exactly 1, including 0, keeps the pager visible and
                // copies the count and current page into it. A single page hides the pager
                // instead.
                if (PageInfo.PageCount != 1)
                {
                    pageSelect1.PageCount = PageInfo.PageCount;
                    pageSelect1.PageIndex = PageInfo.CurPage;
                    // CheckPageState is called only after both PageCount and PageIndex are set, so
                    // it works with the new pair of values.
                    pageSelect1.CheckPageState();
                }
                else
                {
                    pageSelect1.Visible = false;
                }
            }
        }

        /// <summary>
        /// 呈现错误信息
        /// </summary>
        private void ShowErrorList()
        {
            // A null CheckErrors draws nothing and keeps the window open. An empty list shows a
            // message and closes the form, and the same happens if a page chosen later comes back
            // empty.
            if (CheckErrors != null)
            {
                if (CheckErrors.Count>0)
                {
                    // BeginUpdate is paired with EndUpdate in the finally block, so the grid is
                    // released even if writing a cell throws.
                    axJQGridView1.BeginUpdate();
                    try
                    {
                        //设置列数以及固定行
                        axJQGridView1.GridData.Reset(9, 2);
                        // Reset creates 9 columns and 2 fixed rows. Row 0 and column 0 are hidden,
                        // so the header text sits in row 1 and the visible data columns are 1 to
                        // 8.
                        axJQGridView1.set_RowVisible(0, false);
                        axJQGridView1.set_ColVisible(0, false);
                        //第一列
                        JQGridCell headCell = axJQGridView1.GridData.GetCell(1, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "主代码";
                        headCell.CanInput = false;
                        //第二列
                        headCell = axJQGridView1.GridData.GetCell(2, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "名称";
                        headCell.CanInput = false;
                        //第三列
                        headCell = axJQGridView1.GridData.GetCell(3, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "级次";
                        headCell.CanInput = false;
                        //第四列
                        headCell = axJQGridView1.GridData.GetCell(4, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "出错报表";
                        headCell.CanInput = false;
                        //第五列
                        headCell = axJQGridView1.GridData.GetCell(5, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "指标代码";
                        headCell.CanInput = false;
                        //第六列
                        headCell = axJQGridView1.GridData.GetCell(6, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "总节点数据";
                        headCell.CanInput = false;
                        //第七列
                        headCell = axJQGridView1.GridData.GetCell(7, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "下级汇总数据";
                        headCell.CanInput = false;
                        //第八列
                        headCell = axJQGridView1.GridData.GetCell(8, 1);
                        headCell.HorzAlign = TxCellTextAlign.TA_Center;
                        headCell.CellData = "差额数据";
                        headCell.CanInput = false;

                        // The widths follow the header order: code, report and name are widest,
                        // and the level column is only 40.
                        axJQGridView1.GridData.set_ColWidths(1, 150);
                        axJQGridView1.GridData.set_ColWidths(2, 160);
                        axJQGridView1.GridData.set_ColWidths(3, 40);
                        axJQGridView1.GridData.set_ColWidths(4, 150);
                        axJQGridView1.GridData.set_ColWidths(5, 100);
                        axJQGridView1.GridData.set_ColWidths(6, 100);
                        axJQGridView1.GridData.set_ColWidths(7, 100);
                        axJQGridView1.GridData.set_ColWidths(8, 100);

                        // The data rows are inserted from row 2, just below the header row, so
                        // item i goes to row i + 2. For example, the third error (i = 2) fills row
                        // 4.
                        axJQGridView1.GridData.InsertMultiRow(2, CheckErrors.Count);
                        //设置行数据
                        for (var i = 0; i < CheckErrors.Count; i++)
                        {
                            var errorItem = CheckErrors[i];
                            axJQGridView1.GridData.set_CellData(1, i + 2, errorItem.EntityRowKey);
                            axJQGridView1.GridData.set_CellData(2, i + 2, errorItem.EntityTitle);
                            // Level and the three values are passed through ToString, so the grid
                            // receives text for every cell, including the difference column.
                            axJQGridView1.GridData.set_CellData(3, i + 2, errorItem.RecursiveLevel.ToString());
                            axJQGridView1.GridData.set_CellData(4, i + 2, errorItem.FormTitle);
                            axJQGridView1.GridData.set_CellData(5, i + 2, errorItem.FieldCode);
                            axJQGridView1.GridData.set_CellData(6, i + 2, errorItem.ParentValue.ToString());
                            axJQGridView1.GridData.set_CellData(7, i + 2, errorItem.ChildValue.ToString());
                            axJQGridView1.GridData.set_CellData(8, i + 2, errorItem.MinusValue.ToString());
                        }
                        // The header style covers row 1 from column 0 to ColCount - 1, which
                        // includes the hidden first column.
                        axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                    }
                    finally
                    {
                        axJQGridView1.EndUpdate();
                    }

                    SetPageInfo();
                }
                else
                {
                    CommonMsgDlg.MsgDlg("无检查错误");
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="index"></param>
        private void pageSelect1_SelectPage(int index)
        {
            // The pager index is written into the bound PageInfo before the action runs again, so
            // the reload fetches that page. ShowErrorList then rebuilds the grid through Reset and
            // updates the pager.
            PageInfo.CurPage = index;
            Action("CheckErrorViewNModel.GetCheckError");
            ShowErrorList();
        }
    }
}
