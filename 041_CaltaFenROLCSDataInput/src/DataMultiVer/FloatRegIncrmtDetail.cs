/*
 * Shows one floating region's data in a read-only grid window with a pager, and reports clicks on
 * data cells through SendLocation. LoadMethod loads the form template from FormParasHelper into
 * the grid, then writes the entries of Data's region into it according to Data.RegionKind, adding
 * rows or columns after FloatRegStartNum, and sets up the pager from Data.ItemCount. Choosing a
 * page builds a MyFloatControl from Data, TaskId and DataAreaCode, and LoadFormData writes that
 * page's entries in the same way. Each written cell's CellScript holds the entry's fkey and
 * data-link id joined by '+', which the click handler splits apart again to raise SendLocation.
 * MyControl is a separate UI control that binds its VersionId property into a data model
 * definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.miletra.text;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Controls.Grid;
using CellValue = CaltaFen.ROL.UI.Controls.Grid.FormDataCell;
using CaltaFen.JavaLib.src.grid.convertor;
using AxJQGridViewControl;
using JQGridViewControl;
using WeifenLuo.WinFormsUI.Docking;

namespace CaltaFen.ROL.CS.DataInput.DataMultiVer
{
    /// <summary>
    /// The caller must set Data, FormParasHelper, TaskId and DataAreaCode before calling LoadMethod
    /// or changing the page. LoadMethod checks only Data for null, and both loads use
    /// FormParasHelper without checking it.
    /// </summary>
    public class FloatRegIncrmtDetail : DockContent
    {
        /// <summary>
        /// True only while the click handler is raising SendLocation. If a handler of that event
        /// calls LoadMethod back on this window, the call returns at once instead of rebuilding the
        /// grid under the click.
        /// </summary>
        private bool _selfInvoke = false;

        /// <summary>
        /// 当前浮动区域窗体数据
        /// </summary>
        private MyFloatControl myFloatControl;

        /// <summary>
        /// 定位委托
        /// </summary>
        /// <param name="datalinkId"></param>
        /// <param name="links"></param>
        public delegate void DelegateSendLocation(string datalinkId, List<int> links);

        /// <summary>
        /// 定位事件
        /// </summary>
        public FloatRegIncrmtDetail.DelegateSendLocation SendLocation;

        /// <summary>
        /// Dispose releases this container when it is not null. This class's InitializeComponent
        /// never assigns it, so here it stays null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Hosts the region's grid. Every load writes values, cell scripts, visibility and, in
        /// LoadMethod, read-only flags through its GridData.
        /// </summary>
        private AxJQGridViewControl.AxJQGridView axJQGridView1;

        /// <summary>
        /// 当前浮动区域数据信息
        /// </summary>
        public CsDataItem Data
        {
            get;
            set;
        }

        /// <summary>
        /// 当前任务ID
        /// </summary>
        public int TaskId
        {
            // Passed only to the MyFloatControl built when a page is chosen; LoadMethod does not
            // read it.
            get;
            set;
        }

        /// <summary>
        /// 数据域代码
        /// </summary>
        public string DataAreaCode
        {
            // Like TaskId, this is only copied into MyFloatControl on a page change.
            get;
            set;
        }

        /// <summary>
        /// 表单参数辅助类
        /// </summary>
        public FormParaPackage FormParasHelper
        {
            // Supplies the template through FormDefine.BinaryData and resolves each numeric
            // data-link id to a DataLinkDefine. That definition's PosX and PosY give the template
            // cell where the entry's value is written.
            get;
            set;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public FloatRegIncrmtDetail()
        {
            // Builds the grid, pager and panels, and connects the pager's SelectPage and the
            // grid's OnCellClick to this class's handlers.
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloatRegIncrmtDetail_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 加载方法
        /// </summary>
        public void LoadMethod()
        {
            // Returns without doing anything while this window is itself raising SendLocation, so
            // a location sent from here does not reload the same grid.
            if (_selfInvoke)
            {
                return;
            }
            //加载窗体数据
            if ((object)this.Data != null)
            {
                // Grid updates are frozen for the whole rebuild. The finally block ends the update
                // even if a cast, a lookup or a Convert.ToInt32 below throws.
                this.axJQGridView1.BeginUpdate();
                try
                {
                    //浮动区域ID
                    int regid = this.Data.FloatRegionId;
                    //获得锚定表格模板
                    FormDefine form = this.FormParasHelper.FormDefine;
                    //填充锚定表格数据
                    string gridData = Base64.byteArrayToBase64(form.BinaryData);

                    // Receives each cell's fkey attribute. When TryGetValue finds none and yields
                    // null, null + "+" + id concatenates to "+id", and the click handler then
                    // reads an empty fkey.
                    string cscript = string.Empty;
                    // The template's binary data reaches the grid as Base64 before any row or
                    // column is inserted, so the insert positions and PosX/PosY offsets below are
                    // relative to the template layout.
                    this.axJQGridView1.SetWebGrid(gridData);

                    //获得数据区域数据

                    //浮动数据
                    FormDataFload float_data;
                    //浮动区域数据
                    FormDataFloadRegion float_region;
                    //浮动区域行数据
                    FormDataFloadRegionData float_row_data;
                    //单元格数据
                    CellValue cell;
                    //行记数
                    int rowCount = 0;

                    //得到浮动区域数据
                    float_data = (FormDataFload)this.Data.MyFloatFormData.Fload;
                    // Regions are keyed by the region id as a string; for example, region 12 is
                    // looked up under "12".
                    float_region = (FormDataFloadRegion)float_data[regid.ToString()];

                    // Apart from the default case, each kind first hides every template row (or
                    // column, for the column kind). Only the lines that receive an entry are made
                    // visible again.
                    switch (this.Data.RegionKind)
                    {
                          //变长区域——行变区域
                        case DataRegionKind.DATA_REGION_ROW_EXPAND:
                            //隐藏行
                            for (int i = 0; i < this.axJQGridView1.RowCount; i++)
                            {
                                this.axJQGridView1.set_RowVisible(i, false);
                            }
                            //隐藏左上角列
                            this.axJQGridView1.set_ColVisible(0, false);

                            //如果浮动区域的行数量大于1，插行
                            if (float_region.Count > 1)
                            {
                                // The template already holds one entry row, so only Count - 1 rows
                                // are added. For example, 4 entries insert 3 rows. These rows are
                                // inserted after FloatRegStartNum, as in the group branch.
                                this.axJQGridView1.GridData.InsertMultiRow(Data.FloatRegStartNum + 1, float_region.Count - 1);
                            }

                            // rowCount numbers the entries from 1, and entry n is written at the
                            // template position shifted by n - 1. For example, a link at PosY 5
                            // fills rows 5, 6 and 7 when there are three entries. The first branch
                            // below is the same write with an offset of 0.
                            for (int i = 0; i < float_region.Count; i++)
                            {
                                //浮动区域的某行数据
                                float_row_data = (FormDataFloadRegionData)float_region[i];
                                rowCount++;

                                //行数据中包含的数据连接列表ID
                                foreach (string dataId in float_row_data.DataLinks)
                                {
                                    //单元格数据
                                    cell = float_row_data[dataId];

                                    //数据连接对象
                                    DataLinkDefine linkdefine = (DataLinkDefine)this.FormParasHelper.GetDataLinkDefine(Convert.ToInt32(dataId));

                                    //第一行不需要插入
                                    if (rowCount <= 1)
                                    {
                                        // Each write sets the value, tags the cell with fkey and
                                        // link id for the click handler, shows the cell's row and
                                        // makes the cell read-only.
                                        this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY, cell.Value);
                                        cell.Attributes.TryGetValue("fkey", out cscript);
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                        this.axJQGridView1.set_RowVisible(linkdefine.PosY, true);
                                        //只读
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CanWrite = false;
                                    }
                                    else
                                    {
                                        // For example, with PosY 5 and rowCount 4 the value goes
                                        // to row 8, one of the rows that InsertMultiRow added
                                        // after FloatRegStartNum.
                                        this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY + rowCount - 1, cell.Value);
                                        cell.Attributes.TryGetValue("fkey", out cscript);
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY + rowCount - 1).CellScript = cscript + "+" + dataId;
                                        this.axJQGridView1.set_RowVisible(linkdefine.PosY + rowCount - 1, true);
                                        //只读
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY + rowCount - 1).CanWrite = false;
                                    }
                                }
                            }
                            break;
                          //变长区域——列变区域
                        case DataRegionKind.DATA_REGION_COL_EXPAND:
                            //隐藏列
                            for (int i = 0; i < this.axJQGridView1.ColCount; i++)
                            {
                                this.axJQGridView1.set_ColVisible(i, false);
                            }
                            //隐藏左上角行
                            this.axJQGridView1.set_RowVisible(0, false);

                            //如果浮动区域的行数量大于1，插列
                            if (float_region.Count > 1)
                            {
                                // Same as the row kind with the axes swapped. Columns are inserted
                                // after FloatRegStartNum, the entry offset is added to PosX, and
                                // row 0 is hidden instead of column 0.
                                this.axJQGridView1.GridData.InsertMultiCol(Data.FloatRegStartNum + 1, float_region.Count - 1);
                            }

                            for (int i = 0; i < float_region.Count; i++)
                            {
                                //浮动区域的某行数据
                                float_row_data = (FormDataFloadRegionData)float_region[i];
                                // Here rowCount counts columns. Entry n lands in column PosX + n -
                                // 1, so the second entry for a link at PosX 3 goes to column 4.
                                rowCount++;

                                //行数据中包含的数据连接列表ID
                                foreach (string dataId in float_row_data.DataLinks)
                                {
                                    //单元格数据
                                    cell = float_row_data[dataId];

                                    //数据连接对象
                                    DataLinkDefine linkdefine = (DataLinkDefine)this.FormParasHelper.GetDataLinkDefine(Convert.ToInt32(dataId));

                                    //第一行不需要插入
                                    if (rowCount <= 1)
                                    {
                                        this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY, cell.Value);
                                        cell.Attributes.TryGetValue("fkey", out cscript);
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                        this.axJQGridView1.set_ColVisible(linkdefine.PosX, true);
                                        //只读
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CanWrite = false;
                                    }
                                    else
                                    {
                                        this.axJQGridView1.GridData.set_CellData(linkdefine.PosX + rowCount - 1, linkdefine.PosY, cell.Value);
                                        cell.Attributes.TryGetValue("fkey", out cscript);
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX + rowCount - 1, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                        this.axJQGridView1.set_ColVisible(linkdefine.PosX + rowCount - 1, true);
                                        //只读
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX + rowCount - 1, linkdefine.PosY).CanWrite = false;
                                    }
                                }
                            }
                            break;
                          //分组区域——行变组
                        case DataRegionKind.DATA_REGION_GROUP_ROW:
                            //隐藏行
                            for (int i = 0; i < this.axJQGridView1.RowCount; i++)
                            {
                                this.axJQGridView1.set_RowVisible(i, false);
                            }
                            //隐藏左上角列
                            this.axJQGridView1.set_ColVisible(0, false);

                            //如果浮动区域的行数量大于1，插行
                            if (float_region.Count > 1)
                            {
                                // Row growth works exactly as in the row kind. The difference is
                                // below, where each written cell also gets a background colour.
                                this.axJQGridView1.GridData.InsertMultiRow(Data.FloatRegStartNum + 1, float_region.Count - 1);
                            }


                            for (int i = 0; i < float_region.Count; i++)
                            {
                                //浮动区域的某行数据
                                float_row_data = (FormDataFloadRegionData)float_region[i];
                                rowCount++;

                                //行数据中包含的数据连接列表ID
                                foreach (string dataId in float_row_data.DataLinks)
                                {
                                    //单元格数据
                                    cell = float_row_data[dataId];

                                    //数据连接对象
                                    DataLinkDefine linkdefine = (DataLinkDefine)this.FormParasHelper.GetDataLinkDefine(Convert.ToInt32(dataId));

                                    //第一行不需要插入
                                    if (rowCount <= 1)
                                    {
                                        this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY, cell.Value);
                                        cell.Attributes.TryGetValue("fkey", out cscript);
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                        // Only this kind in LoadMethod colours cells.
                                        // HtmlColorToUint converts the entry's Style string into
                                        // the grid's colour value.
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).BackColor = GridColorConverter.HtmlColorToUint(cell.Style);
                                        this.axJQGridView1.set_RowVisible(linkdefine.PosY, true);
                                        //只读
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CanWrite = false;
                                    }
                                    else
                                    {
                                        this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY + rowCount - 1, cell.Value);
                                        cell.Attributes.TryGetValue("fkey", out cscript);
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY+ rowCount - 1).CellScript = cscript + "+" + dataId;
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY + rowCount - 1).BackColor = GridColorConverter.HtmlColorToUint(cell.Style);
                                        this.axJQGridView1.set_RowVisible(linkdefine.PosY + rowCount - 1, true);
                                        //只读
                                        this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY + rowCount - 1).CanWrite = false;
                                    }
                                }
                            }

                            break;
                        //定长区域
                        case DataRegionKind.DATA_REGION_UNIQUE:
                            //隐藏行
                            for (int i = 0; i < this.axJQGridView1.RowCount; i++)
                            {
                                this.axJQGridView1.set_RowVisible(i, false);
                            }
                            //隐藏左上角列
                            this.axJQGridView1.set_ColVisible(0, false);

                            if (float_region.Count > 1)
                            {
                                // The fixed-length kind writes no cell values and shows no rows.
                                // With more than one entry, it only calls DuplicateRow with
                                // FloatRegStartNum + 1, FloatScrollCount, Count - 1 and
                                // FloatRegStartNum + 1.
                                this.axJQGridView1.GridData.DuplicateRow(Data.FloatRegStartNum + 1, Data.FloatScrollCount, float_region.Count - 1, Data.FloatRegStartNum + 1);
                            }

                            break;
                        // Any other kind keeps the template exactly as loaded: nothing is hidden
                        // and no entries are written.
                        default:
                            break;
                    }

                    //背景色浅灰
                    this.axJQGridView1.GridData.GetCells(0, 1, this.axJQGridView1.ColCount - 1, 1).SilverHead = true;

                    //设置分页控件
                    pageSelect1.PageCount = Data.ItemCount > 10 ? Convert.ToInt32(Math.Ceiling(Data.ItemCount / 10.0)) : 1;
                    // The PageCount line above assumes ten items per page. For example, 23 items
                    // give ceil(2.3) = 3 pages, and 10 items or fewer, including 0, give 1 page.
                    pageSelect1.TotalCount = Data.ItemCount;
                    pageSelect1.SetTotalCount(string.Format("共{0}项", pageSelect1.TotalCount));
                    pageSelect1.PageIndex = 1;
                    pageSelect1.CheckPageState();


                    //设置选中第一个单元格
                    ((System.Windows.Forms.Control)this.axJQGridView1).Select();
                    // The grid control is selected first, so the current cell set at column 1, row
                    // 1 has keyboard focus.
                    this.axJQGridView1.SetCurrent(1, 1);

                }
                finally
                {
                    //解冻
                    this.axJQGridView1.EndUpdate();
                }


            }
        }

        /// <summary>
        /// 加载浮动区域数据
        /// </summary>
        private void LoadFormData()
        {
            //浮动数据
            FormDataFload float_data;
            //浮动区域数据
            FormDataFloadRegion float_region;
            //浮动区域行数据
            FormDataFloadRegionData float_row_data;
            //单元格数据
            CellValue cell;
            //行记数
            int rowCount = 0;


            // Writes the per-kind entries as LoadMethod does, but reads them from
            // myFloatControl.FormData, so pageSelect1_SelectPage must fill myFloatControl first.
            // It neither reloads the template nor freezes updates, so its hiding and inserting act
            // on the grid as the previous load left it.
            string cscript = string.Empty;
            //得到浮动区域数据
            float_data = (FormDataFload)this.myFloatControl.FormData.Fload;
            // Uses the same string key as LoadMethod, the region id from Data, applied to the
            // page's data.
            float_region = (FormDataFloadRegion)float_data[Data.FloatRegionId.ToString()];

            switch (this.Data.RegionKind)
            {
                //变长区域——行变区域
                case DataRegionKind.DATA_REGION_ROW_EXPAND:
                    //隐藏行
                    for (int i = 0; i < this.axJQGridView1.RowCount; i++)
                    {
                        this.axJQGridView1.set_RowVisible(i, false);
                    }
                    //隐藏左上角列
                    this.axJQGridView1.set_ColVisible(0, false);

                    //如果浮动区域的行数量大于1，插行
                    if (float_region.Count > 1)
                    {
                        // Count - 1 rows are inserted because the grid already holds one line for
                        // the first entry; for example, 5 entries on a page insert 4 rows.
                        this.axJQGridView1.GridData.InsertMultiRow(Data.FloatRegStartNum + 1, float_region.Count - 1);
                    }

                    for (int i = 0; i < float_region.Count; i++)
                    {
                        //浮动区域的某行数据
                        float_row_data = (FormDataFloadRegionData)float_region[i];
                        rowCount++;

                        //行数据中包含的数据连接列表ID
                        foreach (string dataId in float_row_data.DataLinks)
                        {
                            //单元格数据
                            cell = float_row_data[dataId];

                            //数据连接对象
                            DataLinkDefine linkdefine = (DataLinkDefine)this.FormParasHelper.GetDataLinkDefine(Convert.ToInt32(dataId));

                            //第一行不需要插入
                            if (rowCount <= 1)
                            {
                                // Values, visibility and cell scripts are set here. Read-only
                                // flags and group colors are left as the grid already has them.
                                this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY, cell.Value);
                                cell.Attributes.TryGetValue("fkey", out cscript);
                                this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                this.axJQGridView1.set_RowVisible(linkdefine.PosY, true);
                            }
                            else
                            {
                                this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY + rowCount - 1, cell.Value);
                                cell.Attributes.TryGetValue("fkey", out cscript);
                                this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY + rowCount - 1).CellScript = cscript + "+" + dataId;
                                this.axJQGridView1.set_RowVisible(linkdefine.PosY + rowCount - 1, true);
                            }
                        }
                    }
                    break;
                //变长区域——列变区域
                case DataRegionKind.DATA_REGION_COL_EXPAND:
                    //隐藏列
                    for (int i = 0; i < this.axJQGridView1.ColCount; i++)
                    {
                        this.axJQGridView1.set_ColVisible(i, false);
                    }
                    //隐藏左上角行
                    this.axJQGridView1.set_RowVisible(0, false);

                    //如果浮动区域的行数量大于1，插列
                    if (float_region.Count > 1)
                    {
                        // Columns are inserted after FloatRegStartNum, matching the PosX offset
                        // that the loop below adds.
                        this.axJQGridView1.GridData.InsertMultiCol(Data.FloatRegStartNum + 1, float_region.Count - 1);
                    }

                    for (int i = 0; i < float_region.Count; i++)
                    {
                        //浮动区域的某行数据
                        float_row_data = (FormDataFloadRegionData)float_region[i];
                        // Entry n is written at column PosX + n - 1, and its column is made
                        // visible.
                        rowCount++;

                        //行数据中包含的数据连接列表ID
                        foreach (string dataId in float_row_data.DataLinks)
                        {
                            //单元格数据
                            cell = float_row_data[dataId];

                            //数据连接对象
                            DataLinkDefine linkdefine = (DataLinkDefine)this.FormParasHelper.GetDataLinkDefine(Convert.ToInt32(dataId));

                            //第一行不需要插入
                            if (rowCount <= 1)
                            {
                                this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY, cell.Value);
                                cell.Attributes.TryGetValue("fkey", out cscript);
                                this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                this.axJQGridView1.set_ColVisible(linkdefine.PosX, true);
                            }
                            else
                            {
                                this.axJQGridView1.GridData.set_CellData(linkdefine.PosX + rowCount - 1, linkdefine.PosY, cell.Value);
                                cell.Attributes.TryGetValue("fkey", out cscript);
                                this.axJQGridView1.GridData.GetCell(linkdefine.PosX + rowCount - 1, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                this.axJQGridView1.set_ColVisible(linkdefine.PosX + rowCount - 1, true);
                            }
                        }
                    }
                    break;
                //分组区域——行变组
                case DataRegionKind.DATA_REGION_GROUP_ROW:
                    //隐藏行
                    for (int i = 0; i < this.axJQGridView1.RowCount; i++)
                    {
                        this.axJQGridView1.set_RowVisible(i, false);
                    }
                    //隐藏左上角列
                    this.axJQGridView1.set_ColVisible(0, false);

                    //如果浮动区域的行数量大于1，插行
                    if (float_region.Count > 1)
                    {
                        // Row insertion matches the row kind. In this method the group kind also
                        // sets no read-only flags and no background colours.
                        this.axJQGridView1.GridData.InsertMultiRow(Data.FloatRegStartNum + 1, float_region.Count - 1);
                    }


                    for (int i = 0; i < float_region.Count; i++)
                    {
                        //浮动区域的某行数据
                        float_row_data = (FormDataFloadRegionData)float_region[i];
                        rowCount++;

                        //行数据中包含的数据连接列表ID
                        foreach (string dataId in float_row_data.DataLinks)
                        {
                            //单元格数据
                            cell = float_row_data[dataId];

                            //数据连接对象
                            DataLinkDefine linkdefine = (DataLinkDefine)this.FormParasHelper.GetDataLinkDefine(Convert.ToInt32(dataId));

                            //第一行不需要插入
                            if (rowCount <= 1)
                            {
                                this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY, cell.Value);
                                cell.Attributes.TryGetValue("fkey", out cscript);
                                this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY).CellScript = cscript + "+" + dataId;
                                this.axJQGridView1.set_RowVisible(linkdefine.PosY, true);
                            }
                            else
                            {
                                this.axJQGridView1.GridData.set_CellData(linkdefine.PosX, linkdefine.PosY + rowCount - 1, cell.Value);
                                cell.Attributes.TryGetValue("fkey", out cscript);
                                this.axJQGridView1.GridData.GetCell(linkdefine.PosX, linkdefine.PosY + rowCount - 1).CellScript = cscript + "+" + dataId;
                                this.axJQGridView1.set_RowVisible(linkdefine.PosY + rowCount - 1, true);
                            }
                        }
                    }

                    break;
                //定长区域
                case DataRegionKind.DATA_REGION_UNIQUE:
                    //隐藏行
                    for (int i = 0; i < this.axJQGridView1.RowCount; i++)
                    {
                        this.axJQGridView1.set_RowVisible(i, false);
                    }
                    //隐藏左上角列
                    this.axJQGridView1.set_ColVisible(0, false);

                    if (float_region.Count > 1)
                    {
                        // As in LoadMethod, the fixed-length kind only calls DuplicateRow when
                        // there is more than one entry, and writes no values.
                        this.axJQGridView1.GridData.DuplicateRow(Data.FloatRegStartNum + 1, Data.FloatScrollCount, float_region.Count - 1, Data.FloatRegStartNum + 1);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 分页控件选择页事件
        /// </summary>
        /// <param name="index"></param>
        private void pageSelect1_SelectPage(int index)
        {
            //创建浮动区域数据加载类
            myFloatControl = new MyFloatControl();
            //设置版本ID
            myFloatControl.VersionId = Data.VersionId;
            //设置表单ID
            myFloatControl.FormId = Data.FormId;
            //当前任务ID
            myFloatControl.TaskId = TaskId;
            //数据域编码
            myFloatControl.DataAreaCode = DataAreaCode;
            //设置浮动区域主键
            myFloatControl.MasterKeys = Data.MasterKeys;
            //浮动ID
            myFloatControl.FloatRegId = Data.FloatRegionId;
            //指定页码
            myFloatControl.CurrentPageIndex = index;
            //载入浮动区域数据
            myFloatControl.PageSelect();

            // A new MyFloatControl is built on every page change from Data, TaskId and
            // DataAreaCode. PageSelect must run before LoadFormData, because LoadFormData reads
            // the FormData that PageSelect produces. CheckPageState runs after the page has been
            // fetched.
            pageSelect1.CheckPageState();
            //载入表格数据
            LoadFormData();
        }

        /// <summary>
        /// 鼠标点击数据对应的浮动区域，定位到具体的单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void axJQGridView1_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            //CS脚本
            string cscript = this.axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellScript;
            // Cells that no load has tagged have an empty script or one without '+', so clicks on
            // them send nothing.
            if (string.IsNullOrEmpty(cscript) || cscript.IndexOf('+') < 0)
            {
                return;
            }

            // For example, "K+17" gives fkey "K" and link id 17, and "+17" (written when no fkey
            // attribute existed) gives an empty fkey. A non-numeric part after '+' makes
            // Convert.ToInt32 throw.
            string fkey = cscript.Split('+')[0];
            //字符串解析出对应的datalinkid
            int link_id = Convert.ToInt32(cscript.Split('+')[1]);

            // The location is sent as a one-item list that holds only the clicked cell's link id.
            List<int> links = new List<int>();
            links.Add(link_id);

            if (SendLocation != null)
            {
                //数据被选中时是否由自己触发标记
                this._selfInvoke = true;
                // While this call runs, _selfInvoke makes LoadMethod ignore any reload this window
                // receives as a result.
                SendLocation(fkey, links);
            }
            // Cleared after the call whether or not a handler was attached.
            this._selfInvoke = false;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases components only on an explicit Dispose call (disposing is true), not on the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel2 (Fill, holding the grid) is added before panel1 (Bottom, holding the pager).
        /// WinForms docks the later controls in the collection first, so the pager takes the bottom
        /// 33 pixels and the grid fills the rest. The grid's initial state comes from the resource
        /// "axJQGridView1.OcxState".
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FloatRegIncrmtDetail));
            this.pageSelect1 = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // pageSelect1
            // 
            this.pageSelect1.AutoSize = true;
            this.pageSelect1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSelect1.Location = new System.Drawing.Point(0, 0);
            this.pageSelect1.Name = "pageSelect1";
            this.pageSelect1.PageCount = 0;
            this.pageSelect1.PageIndex = 0;
            this.pageSelect1.Size = new System.Drawing.Size(563, 33);
            this.pageSelect1.TabIndex = 0;
            this.pageSelect1.TotalCount = 0;
            this.pageSelect1.SelectPage += new CaltaFen.CommonControl.Control.PageSelect.DelegatePageSelect(this.pageSelect1_SelectPage);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pageSelect1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 200);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(563, 33);
            this.panel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.axJQGridView1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(563, 200);
            this.panel2.TabIndex = 2;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView1.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(563, 200);
            this.axJQGridView1.TabIndex = 0;
            this.axJQGridView1.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.axJQGridView1_OnCellClick);
            // 
            // FloatRegIncrmtDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(563, 233);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "FloatRegIncrmtDetail";
            this.TabText = "版本增量明细";
            this.Text = "版本增量明细";
            this.Load += new System.EventHandler(this.FloatRegIncrmtDetail_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A UI control whose VersionId property InitializeComponent binds, through a PropertyBinding
    /// in providerSource1, into a ModelDefine that is added to Models with the model, name and
    /// provider type strings given there.
    /// </summary>
    public class MyControl : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// Created in InitializeComponent and passed to the ProviderSource constructor, so Dispose
        /// releases the provider through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the VersionId binding and serves as the Provider of the model definition
        /// registered in InitializeComponent.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;

        public MyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bound by name: InitializeComponent refers to it through the Member string "VersionId",
        /// so renaming the property also requires changing that string.
        /// </summary>
        public string VersionId
        {
            get;
            set;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// components is created before the ProviderSource because the provider's constructor takes
        /// it. The binding is added to the provider before the provider is assigned to the
        /// ModelDefine, and CanSetNull is set to false on the provider.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding nedafdata_propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(components);
            this.SuspendLayout();
            // 
            // nedafdata_propertyBinding1
            // 
            nedafdata_propertyBinding1.Control = this;
            nedafdata_propertyBinding1.Member = "VersionId";
            nedafdata_propertyBinding1.Name = "VersionId";
            this.providerSource1.Bindings.Add(nedafdata_propertyBinding1);
            this.providerSource1.CanSetNull = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CaltaFen.ROL.UI.Window.Core.ModelDefine nEdafDatadefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            nEdafDatadefine.IsPostBack = false;
            nEdafDatadefine.ModelType = "ModelTDataMultiVer";
            nEdafDatadefine.Name = "ModelNDataMultiVer";
            nEdafDatadefine.Provider = this.providerSource1;
            nEdafDatadefine.ProviderType = "UI.CS.DataMultiVer.Provider";
            nEdafDatadefine.References = null;
            nEdafDatadefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.None;
            this.Models.Add(nEdafDatadefine);
            this.Name = "MyControl";
            this.Size = new System.Drawing.Size(143, 150);
            this.ResumeLayout(false);
        }
    }
}
