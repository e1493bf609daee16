/*
 * Wraps one AxJQGridView grid with table-editing commands that a form or a context menu calls. The
 * commands cover inserting, deleting, hiding and moving rows and columns, cell formatting,
 * merging, clipboard and undo, file open, save and print, and Excel or text transfer. Most
 * formatting commands share one walk: for each field from GetSelectedField, visit every cell from
 * Top to Bottom and Left to Right inclusive, change a property, and report whether any cell was
 * visited. Insertions pick a target index from the current cell or from a one-row or one-column
 * selection, insert in GridData, then call ResetRowColToDefaultStatus so the new row or column
 * starts from fixed default styling. The grid, the menu, the last file name used by open and save,
 * and the HideCol list filled by column selection are the state shared between calls. The grid
 * must be assigned before any command runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AxJQGridViewControl;
using NPOI.HSSF.UserModel;
using JQGridViewControl;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using NPOI.SS.UserModel;
using System.Data;
using NPOI.HPSF;
using CaltaFen.CommonControl;

namespace CaltaFen.GridViewComm
{
    /*    
     * 该文件中定义了一个类
     * GridViewConFun类，JQGridView控件的功能列表
     * 说明：该类定义了JQGridView控件的一系列功能。目前已经实现的功能如下：
             setChangeSize：设定表格是否可以改变大小。
             insertRow：插入行。
             delRow：删除行。
             appendRow：追加行。
             hideRow：隐藏行。
             showHiddenRow：显示被隐藏的行。
             insertCol：插入列。
             deleteCol：删除列。
             addCol：追加列。
             hideCol：隐藏列。
             showHiddenCol：显示被隐藏的列。
             cellProp：弹出“单元格属性”窗体。
             undo：undo操作。
             copy：复制操作。
             paste：粘贴操作。
             cut：剪切操作。
             merge：单元格合并操作。
             unmerge：单元格分割操作。
             importFromText：从文本文件导入。
             exportToText：导出到文本文件。
             openFile：打开文件
             saveTable：保存文件
             saveAsTable：另存文件
             printSetup：打印设置
             printPreview：打印预览
             print：打印

    */
    /// <summary>
    /// JQGridView控件功能定义
    /// 提供jqgrid可选列、增删行列、冻结表头、选中字段处理功能
    /// </summary>
    public class GridViewConFun
    {
        //控件名称
        private AxJQGridView _aXJQGridView;
        //菜单名称
        private ContextMenuStrip _Menu;
        // 打开关闭文件的文件名
        private string fileName;
        //隐藏的列标记
        public List<int> HideCol;
        /// <summary>
        /// Setting this only replaces the reference, so the items and their click handlers come
        /// from whoever built the menu, either setMenu or the caller.
        /// </summary>
        public ContextMenuStrip Menu
        {
            get { return _Menu; }
            set { _Menu = value; }
        }
        /// <summary>
        /// Assigning the grid also runs setChangeSize on it, so a grid set here gets the same
        /// ActOptions bits as one passed to a constructor; no menu is built and no mouse event is
        /// hooked by this setter.
        /// </summary>
        public AxJQGridView  AXJQGridView
        {
            get { return _aXJQGridView; }
            set { _aXJQGridView = value;setChangeSize(_aXJQGridView);}
        }

        /// <summary>
        /// Leaves the grid and menu null, so AXJQGridView must be assigned before any command is
        /// called, and no right-click menu is wired.
        /// </summary>
        public GridViewConFun()
        {
            HideCol = new List<int>();
        }
        //构造函数，提供AxJQGridView控件传入工具类
        public GridViewConFun(AxJQGridView aXJQGridView)
        {
            // Builds a fresh menu with setMenu but does not subscribe to OnMouseDown, so in this
            // case the caller decides when Menu is shown.
            _aXJQGridView = aXJQGridView;
            setChangeSize(_aXJQGridView);
            setMenu();
            HideCol = new List<int>();
        }
        //构造函数，提供AxJQGridView控件传入工具类
        public GridViewConFun(AxJQGridView aXJQGridView, ContextMenuStrip menu)
        {
            // Uses the caller's menu as given, without adding items, and is the one constructor
            // that subscribes AXJQGridView_OnMouseDown, so a right-click on the grid pops that
            // menu at the cursor.
            _aXJQGridView = aXJQGridView;
            setChangeSize(_aXJQGridView);
            _Menu = menu;
            HideCol = new List<int>();
            AXJQGridView.OnMouseDown += new AxJQGridViewControl.IJQGridViewEvents_OnMouseDownEventHandler(AXJQGridView_OnMouseDown);
            
        }
        /// <summary>
        /// Builds a new ContextMenuStrip and replaces _Menu, with one item per command: insert row;
        /// undo, copy, paste, cut and clear; cell definition, merge and unmerge; then export and
        /// import of text. Each Click handler only forwards to the public method of the same role,
        /// so menu and code callers get the same behaviour.
        /// </summary>
        private void setMenu()
        {
            //插入行菜单处理
            ToolStripMenuItem insert = new ToolStripMenuItem();
            insert.Text = "插入行";
            insert.Click += new EventHandler(insert_Click);
            
            // 横线
            ToolStripSeparator line1 = new ToolStripSeparator();

            //创建菜单
            this._Menu = new ContextMenuStrip();

            //撤销菜单处理
            ToolStripMenuItem undo = new ToolStripMenuItem();
            undo.Text = "撤销";
            undo.Click += new EventHandler(undo_Click);

            //复制菜单处理
            ToolStripMenuItem copy = new ToolStripMenuItem();
            copy.Text = "复制";
            copy.Click += new EventHandler(copy_Click);

            //粘贴菜单处理
            ToolStripMenuItem paste = new ToolStripMenuItem();
            paste.Text = "粘贴";
            paste.Click += new EventHandler(paste_Click);

            //剪切菜单处理
            ToolStripMenuItem cut = new ToolStripMenuItem();
            cut.Text = "剪切";
            cut.Click += new EventHandler(cut_Click);

            //清空菜单处理
            ToolStripMenuItem clear = new ToolStripMenuItem();
            clear.Text = "清空";
            clear.Click += new EventHandler(clear_Click);

            // 横线
            ToolStripSeparator line2 = new ToolStripSeparator();


            //单元格定义菜单处理
            ToolStripMenuItem cell = new ToolStripMenuItem();
            cell.Text = "单元格定义";
            cell.Click += new EventHandler(cell_Click);

            //合并单元格菜单处理
            ToolStripMenuItem merge = new ToolStripMenuItem();
            merge.Text = "合并单元格";
            merge.Click += new EventHandler(merge_Click);

            //拆分单元格菜单处理
            ToolStripMenuItem unmerge = new ToolStripMenuItem();
            unmerge.Text = "拆分单元格";
            unmerge.Click += new EventHandler(unmerge_Click);

            // 横线
            ToolStripSeparator line3 = new ToolStripSeparator();


            //导入文本菜单处理
            ToolStripMenuItem importText = new ToolStripMenuItem();
            // The three separators split the items into four groups in the order passed to
            // AddRange below, where export text is placed before import text.
            importText.Text = "导入文本";
            importText.Click += new EventHandler(importText_Click);

            //导出文本菜单处理
            ToolStripMenuItem exportText = new ToolStripMenuItem();
            exportText.Text = "导出文本";
            exportText.Click += new EventHandler(exportText_Click);

            // 添加菜单项
            this._Menu.Items.AddRange(new ToolStripItem[]{
                                                                insert,
                                                                line1,
                                                                undo, 
                                                                copy,
                                                                paste,
                                                                cut,
                                                                clear,
                                                                line2,
                                                                cell,
                                                                merge,
                                                                unmerge,
                                                                line3,
                                                                exportText,
                                                                importText});
        }

        #region 菜单操作
        /// <summary>
        /// Each handler below ignores sender and event args and forwards to one command; return
        /// values such as insertRow's bool are dropped, so a failure shows only through any message
        /// box the command itself raises.
        /// </summary>
        private void insert_Click(object sender, EventArgs e)
        {
            insertRow();
        }

        private void exportText_Click(object sender, EventArgs e)
        {
            exportToText();
        }

        private void importText_Click(object sender, EventArgs e)
        {
            importFromText();
        }

        private void unmerge_Click(object sender, EventArgs e)
        {
            unmerge();
        }

        private void merge_Click(object sender, EventArgs e)
        {
            merge();
        }

        private void cell_Click(object sender, EventArgs e)
        {
            cellProp();
        }

        private void clear_Click(object sender, EventArgs e)
        {
            cellClear();
        }

        private void undo_Click(object sender, EventArgs e)
        {
            undo();
        }

        private void cut_Click(object sender, EventArgs e)
        {
            cut();
        }

        private void paste_Click(object sender, EventArgs e)
        {
            paste();
        }

        private void copy_Click(object sender, EventArgs e)
        {
            copy();
        }
        #endregion
        
        //JQGridView控件的右键菜单处理函数
        private void AXJQGridView_OnMouseDown(object sender, AxJQGridViewControl.IJQGridViewEvents_OnMouseDownEvent e)
        {
            //如果点击右键则显示快捷菜单
            if (e.button.ToString().Equals("mbRight"))
            {
                // The button is recognised by the string form of its enum value, so only a value
                // that prints as mbRight opens the menu; it is shown at the screen cursor
                // position, and Menu must be non-null at this point.
                Menu.Show(System.Windows.Forms.Cursor.Position);
            }
        }
        #region  公共函数
        /// <summary>
        /// Replaces the whole grid layout and content with a string of the form getWebGrid returns,
        /// the same exchange copyGridView uses between two grids.
        /// </summary>
        public void setWebGrid(string str)
        {
            AXJQGridView.SetWebGrid(str);
        }
        public string getWebGrid()
        {
            return AXJQGridView.GetWebGrid();
        }
        /// <summary>
        /// 设置控件的读写
        /// </summary>
        /// <param name="flag">是否读写</param>
        public void setWriteAndRead(bool flag)
        {
            // Both loops start at 1, so row 0 and column 0 are never touched and the last indices
            // visited are RowCount-1 and ColCount-1. Cells flagged EmptyCell keep their
            // permissions; every other cell gets CanModify, CanWrite and CanInput equal to flag. A
            // failure on one cell shows the exception text in a message box and the loop goes on
            // with the next cell.
            for (int i = 1; i < AXJQGridView.RowCount; i++)
            {
                for (int j = 1; j < AXJQGridView.ColCount; j++)
                {

                    try
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(j, i);
                        if (!cell.EmptyCell)
                        {
                            cell.CanModify = flag;
                            cell.CanWrite = flag;
                            cell.CanInput = flag;
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.ToString());
                    }

                }
            }
        }
        /// <summary>
        /// 设置控件只读
        /// </summary>
        public void setReadonly()
        {
            // Locks cells that hold data and cells flagged EmptyCell; a cell that is neither keeps
            // its permissions, so a blank input cell stays writable while a filled label cell next
            // to it is locked. Like setWriteAndRead it skips row 0 and column 0 and reports each
            // failing cell in a message box.
            for (int i = 1; i < AXJQGridView.RowCount; i++)
            {
                for (int j = 1; j < AXJQGridView.ColCount; j++)
                {
                    try
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(j, i);
                        if (!string.IsNullOrEmpty(cell.CellData))
                        {
                            cell.CanModify = false;
                            cell.CanInput = false;
                            cell.CanWrite = false;
                        }
                       
                        if (cell.EmptyCell)
                        {
                            cell.CanModify = false;
                            cell.CanInput = false;
                            cell.CanWrite = false;
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.ToString());
                    }

                }
            }
        }
        /// <summary>
        /// 自动设定列宽
        /// </summary>
        public void AutoSizeForText()
        {
            // This loop starts at 0, so column 0 is marked for auto-size as well; gridColAutoSize
            // does the same work.
            for (int i = 0; i < AXJQGridView.ColCount; i++)
            {
                AXJQGridView.GridData.set_ColAutoSize(i, true);
            }

        }
        /// <summary>
        /// 弹出一个窗体 来定义列宽
        /// </summary>
        /// <returns></returns>
        public DialogResult SetColWidth()
        {
            // The dialog receives the grid itself and is initialised by init before being shown
            // modally; its result is returned so the caller can react to OK or cancel.
            ColWidthDialog frm = new ColWidthDialog(AXJQGridView);
            frm.init();
            return frm.ShowDialog();
        }
        /// <summary>
        /// 弹出一个窗体 来定义行高
        /// </summary>
        /// <returns></returns>
        public DialogResult SetRowHeight(IWin32Window parent)
        {
            // Same pattern as SetColWidth, but owned by parent and disposed by the using block
            // once ShowDialog has returned.
            using (RowHeightDialog frm = new RowHeightDialog(AXJQGridView))
            {
                frm.init();
                return frm.ShowDialog(parent);
            }
        }

        /// <summary>
        /// 设置控件的所有选中字段为只读
        /// </summary>
        /// <param name="value">是否只读</param>
        /// <returns>如果对单元格进行了操作则返回true，否则返回false</returns>
        public bool setSelectCellsReadonly(bool value)
        {
            // The result turns true as soon as any cell is visited, so false means there was no
            // selected cell. value is inverted into the three permissions: true locks, false
            // unlocks, and EmptyCell is not consulted. Each cell is redrawn with UpdateCell right
            // after its change.
            bool out_bo = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                //获得第i个字段域
                GridField field = AXJQGridView.GetSelectedField(i);
                //循环单元格，并处理
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        //获得指定行列的单元格
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        //设置单元格可以修改属性
                        cell.CanModify = !value; 
                        //设置单元格可以输入属性
                        cell.CanInput = !value;
                        //设置单元格可以写操作
                        cell.CanWrite = !value;
                        //将指定行列的单元格的设置更新到视图上
                        AXJQGridView.UpdateCell(col, row);
                        out_bo = true;
                    }
                }
            }
            return out_bo ;
        }
        /// <summary>
        /// 拷贝单元格风格
        /// </summary>
        /// <param name="gridView"></param>
        private void copyGridView(AxJQGridView gridView)
        {
            // Copies the other grid's full serialised state into this one, then runs setReadonly,
            // so copied cells holding data or flagged EmptyCell become locked.
            AXJQGridView.SetWebGrid(gridView.GetWebGrid());
            setReadonly();
        }
        /// <summary>
        /// 获取单元格数据
        /// </summary>
        /// <param name="ColNum"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        public bool getCellData(int ColNum, int RowNum,ref string value)
        {
            // value is written only when the cell is not flagged EmptyCell; for an EmptyCell the
            // ref argument keeps what the caller passed and false is returned.
            if (!((JQGridCell)AXJQGridView.GridData.GetCell(ColNum,RowNum)).EmptyCell)
            {
                value = AXJQGridView.GridData.get_CellData(ColNum,RowNum);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取单元格
        /// </summary>
        /// <param name="ColNum"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        public JQGridCell getCell(int ColNum, int RowNum)
        {
            return AXJQGridView.GridData.GetCell(ColNum, RowNum);
        }
        /// <summary>
        /// 设置单元格中的数据。
        /// </summary>
        /// <param name="ColNum"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        public bool setCellData(int ColNum, int RowNum, string value)
        {
            // Writes only when the cell's current data is not the empty string and the cell is not
            // EmptyCell, so a cell whose data is "" returns false and is left unchanged. Arguments
            // are column first, then row, as in GridData.
            if (AXJQGridView.GridData.get_CellData(ColNum, RowNum) != "" && !((JQGridCell)AXJQGridView.GridData.GetCell(ColNum, RowNum)).EmptyCell)
            {
                AXJQGridView.GridData.set_CellData(ColNum, RowNum, value);
                return true;
            }

            return false;
        }
        /// <summary>
        /// 根据字符串查找
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool search(string str)
        {
            // Scans row by row from row 0 and, within a row, from column 1, stopping at the first
            // cell whose text contains str by the ordinal, case-sensitive string.Contains; the
            // grid takes focus and that cell becomes current. An empty str matches the first
            // non-null cell, because any string contains the empty string. Calling again finds the
            // same first match.
            for (int row = 0; row < AXJQGridView.RowCount; row++)
            {
                for (int col = 1; col < AXJQGridView.ColCount; col++)
                {
                    if (AXJQGridView.GridData.get_CellData(col, row) != null && AXJQGridView.GridData.get_CellData(col,row).Contains(str))
                    {
                        AXJQGridView.Select();
                        AXJQGridView.SetCurrent(col, row);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 选择一个区域
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        public void SelectField(int left, int top, int right, int bottom)
        {
            // Arguments are left, top, right, bottom, that is the column and row of the top-left
            // corner followed by those of the bottom-right corner.
            AXJQGridView.SelectField(left, top, right, bottom);
        }
        /// <summary>
        /// 对字体进行设置
        /// </summary>
        /// <returns></returns>
        public bool tableFont()
        {
            // The dialog starts from the control's font. On OK the control font is replaced and
            // the chosen bold, italic, size, strike-out and underline go to every cell from (1,1)
            // to (ColCount-1, RowCount-1), leaving row 0 and column 0 alone; the face name is set
            // only on the control. Size is rounded by Convert.ToInt32 half to even: 10.5 points
            // becomes 10, 11.5 becomes 12.
            FontDialog fontDialog1 = new FontDialog();
            fontDialog1.Font = AXJQGridView.Font;
            DialogResult dr = fontDialog1.ShowDialog();
            if (dr.Equals(DialogResult.OK))
            {
                AXJQGridView.Font= fontDialog1.Font;
                ((JQGridCells)AXJQGridView.GridData.GetCells(1, 1, (AXJQGridView.ColCount - 1), (AXJQGridView.RowCount - 1))).FontBold = fontDialog1.Font.Bold;
                ((JQGridCells)AXJQGridView.GridData.GetCells(1, 1, (AXJQGridView.ColCount - 1), (AXJQGridView.RowCount - 1))).FontItalic = fontDialog1.Font.Italic;
                ((JQGridCells)AXJQGridView.GridData.GetCells(1, 1, (AXJQGridView.ColCount - 1), (AXJQGridView.RowCount - 1))).FontSize = Convert.ToInt32(fontDialog1.Font.Size);
                ((JQGridCells)AXJQGridView.GridData.GetCells(1, 1, (AXJQGridView.ColCount - 1), (AXJQGridView.RowCount - 1))).FontStrikeOut = fontDialog1.Font.Strikeout;
                ((JQGridCells)AXJQGridView.GridData.GetCells(1, 1, (AXJQGridView.ColCount - 1), (AXJQGridView.RowCount - 1))).FontUnderLine = fontDialog1.Font.Underline;
                // Redraws after the range changes; true tells the caller that OK was chosen, false
                // that the dialog was dismissed.
                AXJQGridView.Update();
                return true;
            }
            return false;
        }

/// <summary>
/// 设置绘制区域的默认行高
/// </summary>
/// <param name="num"></param>
        public void setTableRowHeight(int num)
        {
            // Sets the default row height of GridData; the two-argument overload below sets one
            // row instead.
            AXJQGridView.GridData.DftRowHeight = num;
        }
        /// <summary>
        /// 设置绘制区域的列宽
        /// </summary>
        /// <param name="num"></param>
        public void setTableColWidth(int num)
        {
            AXJQGridView.GridData.DftColWidth = num;
        }
        /// <summary>
        /// 设置绘制区域的行号、列号行宽
        /// </summary>
        /// <param name="rownum">绘制区域行号</param>
        /// <param name="num">行高（单为像素）</param>
        public void setTableRowHeight(int rownum, int num)
        {
            // Sets height num for row rownum only, where the one-argument overload above changes
            // the default.
            AXJQGridView.GridData.set_RowHeights(rownum, num);
        }
        /// <summary>
        /// 设置绘制区域的行号、列号列宽
        /// </summary>
        /// <param name="rownum">绘制区域列号</param>
        /// <param name="num">列宽（单为像素）</param>
        public void setTableColWidth(int rownum, int num)
        {
            // Sets width num for the single column given by the first argument, where the
            // one-argument overload above changes the default.
            AXJQGridView.GridData.set_ColWidths(rownum, num);
        }
        /// <summary>
        /// 设置绘制区域的行数
        /// </summary>
        /// <param name="rownum"></param>
        public void setTableRowCount(int rownum)
        {
            // Changes the row count directly; unlike appendRow or insertRow, no row is reset to
            // default styling.
            AXJQGridView.RowCount = rownum;
        }
        /// <summary>
        /// 设置绘制区域的列数
        /// </summary>
        /// <param name="colnum"></param>
        public void setTableColCount(int colnum)
        {
            AXJQGridView.ColCount = colnum;
        }
        /// <param name="titles"></param>
        public void setColTitle(List<string> titles,int rownum)
        {
            // Writes titles[0] into column 1, titles[1] into column 2 and so on along row rownum,
            // marks each cell SilverHead, then makes rownum the head row count; titles {"A","B"}
            // with rownum 1 put A at (1,1) and B at (2,1).
            int length ;
            if (AXJQGridView.ColCount >= titles.Count)
            { length = titles.Count; }
            else { length=AXJQGridView.ColCount;    }
            for (int i = 0; i < titles.Count; i++)
            {
                AXJQGridView.SetEditData(i + 1, rownum, titles[i], true);
                ((JQGridCell)AXJQGridView.GridData.GetCell(i + 1, rownum)).SilverHead = true;
            }

            AXJQGridView.HeadRowCount = rownum;
        }
        /// <param name="titles"></param>
        public void setRowTitle(List<string> titles, int colnum)
        {
            // Mirror of setColTitle down column colnum, but capped at the smaller of RowCount and
            // titles.Count: 3 titles with RowCount 10 fill rows 1 to 3, and HeadColCount becomes
            // colnum.
            int length ;
            if (AXJQGridView.RowCount >= titles.Count)
            { length = titles.Count; }
             else { length=AXJQGridView.RowCount;    }
            for (int i = 0; i < length; i++)
            {
                AXJQGridView.SetEditData(colnum, i + 1, titles[i], true);

                ((JQGridCell)AXJQGridView.GridData.GetCell(colnum, i + 1)).SilverHead = true;
            }
            AXJQGridView.HeadColCount = colnum;
        }
        /// <summary>
        /// 刷新指定cell
        /// </summary>
        /// <param name="ColNum"></param>
        /// <param name="RowNum"></param>
        public void UpdateCell(int ColNum, int RowNum)
        {
           AXJQGridView.UpdateCell(ColNum, RowNum);
        }

        /// <summary>
        /// 设定表格是否允许自动更改大小（同数据中的自动列宽和行高 设置区别）
        /// </summary>
        /// <param name="gridView1"></param>
        public void setChangeSize(AxJQGridView gridView1)
        {
            // Clears and then sets the same two ActOptions bits, so whatever they were before, the
            // grid ends with both 0x0800 and 0x1000 set; this is the same sequence as
            // SetGridSizable(grid, true) and runs from the constructors and the AXJQGridView
            // setter.
            gridView1.ActOptions &= ~0x0800;
            gridView1.ActOptions &= ~0x1000;
            gridView1.ActOptions |= 0x0800;
            gridView1.ActOptions |= 0x1000;
        }
        /// <summary>
        /// 设定表格是否可以改变大小
        /// </summary>
        /// <param name="gridView1"></param>
        /// <param name="sizable"></param>
        public void SetGridSizable(AxJQGridView gridView1, Boolean sizable)
        {
            // The last two operations of each branch decide the result: true leaves both bits set,
            // false leaves both cleared, and the &= ~ and |= masks keep every other ActOptions bit
            // as it was.
            if (sizable)
            {
                gridView1.ActOptions &= ~0x0800;
                gridView1.ActOptions &= ~0x1000;
                gridView1.ActOptions |= 0x0800;
                gridView1.ActOptions |= 0x1000;
            }

            else
            {
                gridView1.ActOptions |= 0x0800;
                gridView1.ActOptions |= 0x1000;
                gridView1.ActOptions &= ~0x0800;
                gridView1.ActOptions &= ~0x1000;
            }
        }
        /// <summary>
        /// 设置选中的单元格的时候是选择行还是选中单元格
        /// </summary>
        public void rowSelection()
        {
            // Only clears bit 0x0080 of ActOptions; nothing in this class sets it again.
            AXJQGridView.ActOptions &= ~0x0080;
           
        }
        /// <summary>
        /// 设置表格自动调整大小
        /// </summary>
        public void gridAutoSize()
        {
            // Marks every column and then every row, index 0 included, for automatic sizing; the
            // same as gridColAutoSize followed by gridRowAutoSize.
            for (int i = 0; i < AXJQGridView.ColCount; i++)
            {
                AXJQGridView.GridData.set_ColAutoSize(i, true);
            }

            for (int i = 0; i < AXJQGridView.RowCount; i++)
            {
                AXJQGridView.GridData.set_RowAutoSize(i, true);
            }
        }
        /// <summary>
        /// 设置列大小
        /// </summary>
        public void gridColAutoSize()
        {
            for (int i = 0; i < AXJQGridView.ColCount; i++)
            {
                AXJQGridView.GridData.set_ColAutoSize(i, true);
            }
        }
        /// <summary>
        /// 设置行大小
        /// </summary>
        public void gridRowAutoSize()
        {
            for (int i = 0; i < AXJQGridView.RowCount; i++)
            {
                AXJQGridView.GridData.set_RowAutoSize(i, true);
            }
        }
        /// <summary>
        /// 弹出表格属性设置窗体
        /// </summary>
        public void tableProp()
        {
            // The dialog works on the grid it is given, and its modal result is discarded.
            TablePropDialog tableDialog = new TablePropDialog(AXJQGridView);
            tableDialog.init();
            tableDialog.ShowDialog();
        }

        /// <summary>
        /// 冻结行，列
        /// </summary>
        /// <returns></returns>
        public bool clockHeade(bool value)
        {
            // Needs a current cell outside row 0 and column 0, otherwise nothing is locked and
            // false comes back. true locks the head at the current cell, so current (3, 2) gives
            // LockHead(3, 2); false passes (1, 1) instead.
            if (AXJQGridView.CurCol != 0 && AXJQGridView.CurRow != 0)
            {
                if (value)
                {
                    AXJQGridView.LockHead(AXJQGridView.CurCol, AXJQGridView.CurRow);
                }
                else
                {
                    AXJQGridView.LockHead(1, 1);
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 冻结尾行，列
        /// </summary>
        /// <returns></returns>
        public bool clockTailer(bool value)
        {
            // Same guard as clockHeade. true locks the tail one past the current cell, so current
            // (3, 2) gives LockTail(4, 3); false passes (ColCount, RowCount), one beyond the last
            // valid indices.
            if (AXJQGridView.CurCol != 0 && AXJQGridView.CurRow != 0)
            {
                if (value)
                {
                    AXJQGridView.LockTail(AXJQGridView.CurCol + 1, AXJQGridView.CurRow + 1);
                }
                else
                {
                    AXJQGridView.LockTail(AXJQGridView.ColCount, AXJQGridView.RowCount);
                }
                return true;
            }
            else
                return false;
        }

        //缩小选中单元格的字体
        public void ZoomOutFont(int value)
        {
            // Each selected cell larger than 5 shrinks by value, so 9 with value 2 gives 7, then 5
            // on the next call. A cell at 5 or below instead takes the font size of cell (1, 1),
            // so repeated calls return to that size. Each cell is redrawn immediately.
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        if (cell.FontSize > 5)
                        {
                            cell.FontSize = cell.FontSize - value;
                        }
                        else
                        {
                            cell.FontSize = ((JQGridCell)(AXJQGridView.GridData.GetCell(1, 1))).FontSize;
                        }
                        AXJQGridView.UpdateCell(col, row);
                    }
                }
            }
        }
        /// <summary>
        /// 设置绘制区域选中部分字体是否加粗
        /// </summary>
        /// <param name="value">设置的参数</param>
        /// <returns></returns>
        public bool CellsFontBold(bool value)
        {
            // FontBold is written only where it differs, but every visited cell is redrawn and
            // counted, so the result is true for any non-empty selection even when nothing
            // changed.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        if (cell.FontBold != value)
                        {

                            cell.FontBold = value;

                        }
                        AXJQGridView.UpdateCell(col, row);
                        re = true;
                    }
                }
            }
            return re;
        }
        /// <summary>
        /// 测试选中部分字体是否加粗
        /// </summary>
        /// <returns>是否加粗</returns>
        public bool TestCellsFontBold()
        {
            // A selection of several fields, or of one field wider than a single cell, reports
            // false even when all its cells are bold, so the answer only reflects one selected
            // cell.
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            if (fieldCount == 1)
            {
                GridField field = AXJQGridView.GetSelectedField(0);
                // Returns true only for a single selection whose Top equals Bottom and whose
                // Left equals Right. The cell tested is the one at Top.
                if ((field.Top == field.Bottom) && (field.Left == field.Right))
                {
                    JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(field.Right, field.Top);
                    if (cell.FontBold)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 设置绘制区域选中部分字体是否斜体
        /// </summary>
        /// <param name="value">设置的参数</param>
        /// <returns></returns>
        public bool CellsFontItalic(bool value)
        {
            // Same shape as CellsFontBold for italic: only differing cells change, each visited
            // cell is redrawn, and true comes back whenever anything was selected.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        if (cell.FontItalic != value)
                        {
                            cell.FontItalic = value;
                        }
                        AXJQGridView.UpdateCell(col, row);
                        re = true;
                    }
                }
            }
            return re;
        }
        /// <summary>
        /// 测试选中部分字体是否是斜体
        /// </summary>
        /// <returns>是否是斜体</returns>
        public bool TestCellsFontItalic()
        {
            // True only for exactly one selected field covering a single italic cell; any wider or
            // multiple selection gives false, as in TestCellsFontBold.
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            if (fieldCount == 1)
            {
                GridField field = AXJQGridView.GetSelectedField(0);
                if ((field.Top == field.Bottom) && (field.Left == field.Right))
                {
                    JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(field.Right, field.Top);
                    if (cell.FontItalic)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 插入行
        /// </summary>
        /// <returns></returns>
        public bool insertRow()
        {
            // The target defaults to the current row, but a selection of exactly one field
            // spanning a single row wins with its Top. Example: current row 4 with selection rows
            // 7 to 7 inserts at 7, while selection rows 7 to 9 keeps 4. Indices 1 to RowCount are
            // accepted and 0 returns false; the inserted row is then restyled by
            // ResetRowColToDefaultStatus.
            int currentRow = AXJQGridView.CurRow;
            if (AXJQGridView.GetSelectedFieldCount() == 1)
            {
                GridField field = AXJQGridView.GetSelectedField(0);
                if (field.Top == field.Bottom)
                {
                    currentRow = field.Top;
                }
            }
            if (currentRow > 0 && currentRow <= AXJQGridView.RowCount)
            {
                AXJQGridView.GridData.InsertRow(currentRow);
                ResetRowColToDefaultStatus(currentRow, true);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 插入行
        /// </summary>
        /// <returns></returns>
        public bool insertRow(int currentRow)
        {
            // The argument is only a fallback: a single-row selection overrides it as in
            // insertRow(), and the range check and reset follow that version.
            if (AXJQGridView.GetSelectedFieldCount() == 1)
            {
                GridField field = AXJQGridView.GetSelectedField(0);
                if (field.Top == field.Bottom)
                {
                    currentRow = field.Top;
                }
            }
            if (currentRow > 0 && currentRow <= AXJQGridView.RowCount)
            {
                AXJQGridView.GridData.InsertRow(currentRow);
                ResetRowColToDefaultStatus(currentRow, true);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 插入多行
        /// </summary>
        /// <returns>插入的行数</returns>
        public int insertMultRow()
        {
            // Asks InsertRowsFrm for a count and repeats the single-row insert that many times,
            // re-reading the selection on each pass. The requested count is returned even if the
            // range check skipped every insert, and 0 means the dialog was not accepted; the
            // form's DialogResult property is read after ShowDialog has returned.
            InsertRowsFrm insertRowGrid = new InsertRowsFrm();
            insertRowGrid.ShowDialog();
            if (insertRowGrid.DialogResult == DialogResult.OK)
            {
                int RowCount = Convert.ToInt32(insertRowGrid.NUM_RowCount.Value);
                int currentRow = AXJQGridView.CurRow;
                for (int i = 0; i < RowCount; i++)
                {
                    if (AXJQGridView.GetSelectedFieldCount() == 1)
                    {
                        GridField field = AXJQGridView.GetSelectedField(0);
                        if (field.Top == field.Bottom)
                        {
                            currentRow = field.Top;
                        }
                    }
                    if (currentRow > 0 && currentRow <= AXJQGridView.RowCount)
                    {
                        AXJQGridView.GridData.InsertRow(currentRow);
                        ResetRowColToDefaultStatus(currentRow, true);
                    }
                }
                return RowCount;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 插入多行
        /// </summary>
        /// <returns>插入的行数</returns>
        public int insertMultRow(int currentRow)
        {
            InsertRowsFrm insertRowGrid = new InsertRowsFrm();
            insertRowGrid.Text = "插入行数";
            if (insertRowGrid.ShowDialog() == DialogResult.OK)
            {
                // Only the first inserted row is reset, because flag turns false after the first
                // successful insert; later rows keep the styling InsertRow gives them. Returns the
                // requested count, or 0 on cancel.
                int RowCount = Convert.ToInt32(insertRowGrid.NUM_RowCount.Value);
                bool flag = true;
                for (int i = 0; i < RowCount; i++)
                {
                    if (AXJQGridView.GetSelectedFieldCount() == 1)
                    {
                        GridField field = AXJQGridView.GetSelectedField(0);
                        if (field.Top == field.Bottom)
                        {
                            currentRow = field.Top;
                        }
                    }
                    if (currentRow > 0 && currentRow <= AXJQGridView.RowCount)
                    {
                        AXJQGridView.GridData.InsertRow(currentRow);
                        if (flag)
                        {
                            ResetRowColToDefaultStatus(currentRow, true);
                        }
                        flag = false;
                    }
                }
                return RowCount;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 插入多行
        /// </summary>
        /// <returns>插入的行数</returns>
        public int insertMultRowForEntity(int currentRow)
        {
            // Resets every inserted row, and reports cancel as -1 where the other insertMultRow
            // overloads return 0.
            InsertRowsFrm insertRowGrid = new InsertRowsFrm();
            if (insertRowGrid.ShowDialog() == DialogResult.OK)
            {
                int RowCount = Convert.ToInt32(insertRowGrid.NUM_RowCount.Value);
                for (int i = 0; i < RowCount; i++)
                {
                    if (AXJQGridView.GetSelectedFieldCount() == 1)
                    {
                        GridField field = AXJQGridView.GetSelectedField(0);
                        if (field.Top == field.Bottom)
                        {
                            currentRow = field.Top;
                        }
                    }
                    if (currentRow > 0 && currentRow <= AXJQGridView.RowCount)
                    {
                        // Each insert, the range check and the reset all use currentRow.
                        AXJQGridView.GridData.InsertRow(currentRow);
                        ResetRowColToDefaultStatus(currentRow, true);
                    }
                }
                return RowCount;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 插入多列
        /// </summary>
        /// <returns>插入的列数</returns>
        public int insertMultCol()
        {
            // The range check uses CurCol as read before the loop, while each InsertCol and reset
            // reads CurCol again at that moment; the selection is not consulted. Returns the
            // requested count, or 0 on cancel.
            InsertRowsFrm insertRowGrid = new InsertRowsFrm();
            insertRowGrid.Text = "插入列数";
            if (insertRowGrid.ShowDialog() == DialogResult.OK)
            {
                int ColCount = Convert.ToInt32(insertRowGrid.NUM_RowCount.Value);
                int currentCol = AXJQGridView.CurCol;
                for (int i = 0; i < ColCount; i++)
                {
                    if (currentCol > 0 && currentCol <= AXJQGridView.ColCount)
                    {
                        AXJQGridView.GridData.InsertCol(AXJQGridView.CurCol);
                        ResetRowColToDefaultStatus(AXJQGridView.CurCol, false);
                    }
                }
                return ColCount;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 插入多列
        /// </summary>
        /// <returns>插入的列数</returns>
        public int insertMultCol(int curint)
        {
            InsertRowsFrm insertRowGrid = new InsertRowsFrm();
            insertRowGrid.Text = "插入列数";
            if (insertRowGrid.ShowDialog() == DialogResult.OK)
            {
                // Column counterpart of insertMultRow(int): a selection spanning exactly one
                // column overrides curint, indices 1 to ColCount are accepted, and only the first
                // inserted column is reset.
                int ColCount = Convert.ToInt32(insertRowGrid.NUM_RowCount.Value);
                bool flag = true;
                int currentCol = curint;
                for (int i = 0; i < ColCount; i++)
                {
                    if (AXJQGridView.GetSelectedFieldCount() == 1)
                    {
                        GridField field = AXJQGridView.GetSelectedField(0);
                        if (field.Left == field.Right)
                        {
                            currentCol = field.Left;
                        }
                    }
                    if (currentCol > 0 && currentCol <= AXJQGridView.ColCount)
                    {
                        AXJQGridView.GridData.InsertCol(currentCol);
                        if (flag)
                        {
                            ResetRowColToDefaultStatus(currentCol, false);
                        }
                        flag = false;
                    }
                }
                return ColCount;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 删除行
        /// </summary>
        /// <returns></returns>
        public bool delRow()
        {
            try
            {
                // Inspects only the first selected field; if it spans one row DeleteSelectionRows
                // runs, otherwise an error box asks for a single row. A COMException from the
                // control is shown and gives false, and any other exception, raised anywhere
                // inside the outer try, gives false without a message.
                if (AXJQGridView.GetSelectedField(0).Top == AXJQGridView.GetSelectedField(0).Bottom)
                {
                    int currentRow = AXJQGridView.GetSelectedField(0).Top;
                    try
                    {
                        AXJQGridView.DeleteSelectionRows();
                        return true;
                    }
                    catch (COMException e)
                    {
                        MessageBox.Show(null, e.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show(null, "请选择单独的一行删除，不能选择多行删除", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 删除行
        /// </summary>
        /// <returns></returns>
        public bool delRows()
        {
            // Deletes whatever rows the selection covers without the single-row check; a
            // COMException is reported in an error box, other exceptions pass silently, and both
            // give false.
            try
            {
                AXJQGridView.DeleteSelectionRows();
                return true;
            }
            catch (COMException e)
            {
                MessageBox.Show(null, e.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// 追加行
        /// </summary>
        /// <returns></returns>
        public bool appendRow()
        {
            // Inserts at index RowCount, then reads GridData.RowCount again after the insert, so
            // if the count grows from 10 to 11, row 10 is the one reset. Always returns true.
            AXJQGridView.GridData.InsertRow(AXJQGridView.GridData.RowCount);
            ResetRowColToDefaultStatus(AXJQGridView.GridData.RowCount - 1, true);
            return true;
        }

        public bool hideRow()
        {
            // Hides every row touched by any selected field, rows already hidden included, and
            // returns true even when nothing was selected.
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    AXJQGridView.set_RowVisible(row, false);
                }
            }
            return true;
        }

        public bool showHiddenRow()
        {
            bool re = false;
            // Scans indices 0 through RowCount inclusive and makes each hidden row visible,
            // returning true if at least one had been hidden.
            for (int i = 0; i <= AXJQGridView.RowCount; i++)
            {
                if (AXJQGridView.get_RowVisible(i) == false)
                {
                    AXJQGridView.set_RowVisible(i, true);
                    re = true;
                }
            }
            return re;
        }
        /// <summary>
        /// 显示隐藏行
        /// </summary>
        /// <returns></returns>
        public List<int> ShowHiddenRows()
        {
            // The indices of the rows made visible are listed in ascending order, so they can be
            // hidden again one by one with hideRow(int); an empty list means nothing was hidden.
            List<int> hiddenList = new List<int>();
            for (int i = 0; i <= AXJQGridView.RowCount; i++)
            {
                if (AXJQGridView.get_RowVisible(i) == false)
                {
                    AXJQGridView.set_RowVisible(i, true);
                    hiddenList.Add(i);
                }
            }
            return hiddenList;
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <returns></returns>
        public bool insertCol()
        {
            // Column version of insertRow(): CurCol is replaced by the column of a selection that
            // is exactly one field one column wide, the index must be 1 to ColCount, and the new
            // column is reset to defaults.
            int CurCol = AXJQGridView.CurCol;
            if (AXJQGridView.GetSelectedFieldCount()==1)
	        {
                GridField field = AXJQGridView.GetSelectedField(0);
                if (field.Left == field.Right)
                {
                    CurCol = field.Right;
                }
	        }
            if (CurCol > 0 && CurCol <= AXJQGridView.ColCount)
            {
                AXJQGridView.GridData.InsertCol(CurCol);
                ResetRowColToDefaultStatus(CurCol, false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 插入列
        /// </summary>
        /// <returns></returns>
        public bool insertCol(int CurCol)
        {
            // The parameter is a fallback that a single-column selection overrides; it is then
            // checked and inserted as in insertCol().
            if (AXJQGridView.GetSelectedFieldCount() == 1)
            {
                GridField field = AXJQGridView.GetSelectedField(0);
                if (field.Left == field.Right)
                {
                    CurCol = field.Right;
                }
            }
            if (CurCol > 0 && CurCol <= AXJQGridView.ColCount)
            {
                AXJQGridView.GridData.InsertCol(CurCol);
                ResetRowColToDefaultStatus(CurCol, false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 删除列
        /// </summary>
        /// <returns></returns>
        public bool deleteCol()
        {
            // Checks only the first selected field for a single column before DeleteSelectionCols.
            // Unlike delRow there is no outer catch, so any exception other than COMException
            // reaches the caller.
            if (AXJQGridView.GetSelectedField( 0).Left == AXJQGridView.GetSelectedField(0).Right)
            {
                int currentcol = AXJQGridView.GetSelectedField(0).Left;
                try
                {
                    AXJQGridView.DeleteSelectionCols();
                    return true;
                }
                catch (COMException e)
                {
                    MessageBox.Show(null, e.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                MessageBox.Show(null, "请选择单独的一列删除，不能选择多列删除", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// 删除列
        /// </summary>
        /// <returns></returns>
        public bool deleteCols()
        {
            try
            {
                // Deletes all selected columns without the single-column check; only COMException
                // is caught and shown.
                AXJQGridView.DeleteSelectionCols();
                return true;
            }
            catch (COMException e)
            {
                MessageBox.Show(null, e.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }
        /// <summary>
        /// 追加列
        /// </summary>
        /// <returns></returns>
        public bool addCol()
        {
            // Inserts at the control's ColCount, then resets GridData.ColCount - 1 as read after
            // the insert, the same counting as appendRow.
            AXJQGridView.GridData.InsertCol(AXJQGridView.ColCount);
            ResetRowColToDefaultStatus(AXJQGridView.GridData.ColCount - 1, false);
            return true;
        }

        public bool hideCol()
        {
            // Only columns still visible are hidden, and true comes back only if at least one
            // actually changed, unlike hideRow, which returns true in every case.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int col = field.Left; col <= field.Right; col++)
                {
                    if (AXJQGridView.get_ColVisible(col))
                    {
                        AXJQGridView.set_ColVisible(col, false);
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool hideCol(int i)
        {
            // Hides one column by index without a range check and always returns true;
            // hideRow(int) below does the same for a row.
            AXJQGridView.set_ColVisible(i, false);
            return true;
        }
        public bool hideRow(int i)
        {
            AXJQGridView.set_RowVisible(i, false);
            return true;
        }

        public bool showHiddenCol()
        {
            // Makes every hidden column from 0 to ColCount inclusive visible and returns true if
            // any had been hidden; HideCol is left as it is.
            bool re = false;
            for (int i = 0; i <= AXJQGridView.ColCount; i++)
            {
                if (AXJQGridView.get_ColVisible(i) == false)
                {
                    AXJQGridView.set_ColVisible(i, true);
                    re = true;
                }
            }
            return re;
        }
        /// <summary>
        /// 找到隐藏的列，并且返回
        /// </summary>
        /// <returns></returns>
        public List<int> ShowHiddenColumns()
        {
            // Same scan as showHiddenCol, returning the indices of the columns made visible in
            // ascending order; empty when all were visible.
            List<int> hiddenList = new List<int>();
            for (int i = 0; i <= AXJQGridView.ColCount; i++)
            {
                if (AXJQGridView.get_ColVisible(i) == false)
                {
                    AXJQGridView.set_ColVisible(i, true);
                    hiddenList.Add(i);
                }
            }
            return hiddenList;
        }

        public DialogResult cellProp()
        {
            // Opens the cell property dialog on the whole grid after init and returns its modal
            // result.
            CellPorpDialog cellDialog = new CellPorpDialog(AXJQGridView);
            cellDialog.init();
            return cellDialog.ShowDialog();
        }
        public void undo()
        {
            // UndoActive is switched on each time before Undo(1) asks the grid data to revert one
            // step.
            AXJQGridView.GridData.UndoActive = true;
            AXJQGridView.GridData.Undo(1);
        }
        public void copy()
        {
            AXJQGridView.CopyToClipBoard(true);
        }
        public void paste()
        {
            try
            {
                // Any exception thrown by the control's paste is swallowed, so a failed paste
                // shows no message.
                AXJQGridView.PasteFromClipboard(true);
            }
            catch
            {
            }
        }
        public void cut()
        {
            AXJQGridView.CutToClipboard(true);
        }
        /// <summary>
        /// 清空
        /// </summary>
        /// <returns></returns>
        public bool cellClear()
        {
            // For each selected cell, runs Clear, then blanks the data and script and sets
            // CanModify to true; CanInput and CanWrite are not set here, and no UpdateCell is
            // called. Returns true when any cell was visited.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        ((JQGridCell)cell).Clear();
                        ((JQGridCell)cell).CellData = "";
                        ((JQGridCell)cell).CellScript = null;
                        ((JQGridCell)cell).CanModify = true;
                        re = true;
                    }
                }
            }
            return re;
        }

        public List<string> cellAndDataClear()
        {
            // Only cells with CanWrite are cleared: script to null and data to an empty string,
            // with style kept. Their old scripts come back in visiting order, field by field and
            // row by row; cells without CanWrite add nothing to the list.
            List<string> scripts = new List<string>();
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        if (cell.CanWrite)
                        {
                            scripts.Add(cell.CellScript);
                            ((JQGridCell)cell).CellScript = null;
                            ((JQGridCell)cell).CellData = "";
                        }
                    }
                }
            }
            return scripts;
        }

        public bool merge()
        {
            // Merges each selected field as one rectangle. The first exception stops the loop,
            // shows its message and returns false, and fields merged before it stay merged.
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            try
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    GridField field = AXJQGridView.GetSelectedField(i);
                    AXJQGridView.GridData.Merge(field.Left, field.Top, field.Right, field.Bottom);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        public bool HZmerge()
        {
            // Merges each row of each selected field on its own, so a field of 3 rows by 4 columns
            // becomes three merged 1 by 4 strips rather than one block.
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            try
            {
                for (int i = 0; i < fieldCount; i++)
                {
                    GridField field = AXJQGridView.GetSelectedField(i);
                    for (int row = field.Top; row <= field.Bottom; row++)
                    {
                        AXJQGridView.GridData.Merge(field.Left, row, field.Right, row);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        public bool unmerge()
        {
            // Splits only the merge at the current cell, whatever the selection, and passes on the
            // control's result.
            return AXJQGridView.GridData.UnMerge(AXJQGridView.CurCol, AXJQGridView.CurRow);
        }
        /// <summary>
        /// 直接灰色处理
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool silverHead(bool value)
        {
            // Besides SilverHead, the right edge takes the left edge's colour and style and the
            // bottom edge takes the top edge's, so each cell has matching opposite borders before
            // UpdateCell redraws it.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.SilverHead = value;
                        
                        cell.REdgeColor = cell.LEdgeColor;
                        cell.BEdgeColor = cell.TEdgeColor;
                        cell.REdgeStyle = cell.LEdgeStyle;
                        cell.BEdgeStyle = cell.TEdgeStyle;
                        AXJQGridView.UpdateCell(col, row);
                        re = true;
                    }
                }
            }
            return re;
        }

        public bool TestsilverHead()
        {
           
            // Reads the current cell, not the selection, so the answer reflects only the cell with
            // focus.
            JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(AXJQGridView.CurCol, AXJQGridView.CurRow);
            
            return cell.SilverHead;
        }

        public bool blankCell(bool value)
        {
            // value true makes each selected cell an EmptyCell with its data erased and all three
            // permissions off; false still erases the data but clears EmptyCell and turns the
            // permissions back on. Cells flagged this way are skipped by setWriteAndRead and
            // locked by setReadonly.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.CellData = "";
                        cell.EmptyCell = value;
                        cell.CanModify = !value;
                        cell.CanInput = !value;
                        cell.CanWrite = !value;
                        AXJQGridView.UpdateCell(col, row);
                        re = true;
                    }
                }
            }
            return re;
        }

        public bool horiz()
        {
            // Sets horizontal text on every selected cell, and verti below sets vertical text;
            // neither calls UpdateCell.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.VertText = false;
                        re = true;
                    }
                }
            }
            return re;
        }

        public bool verti()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.VertText = true;
                        re = true;
                    }
                }
            }
            return re;
        }

        public bool HALeft()
        {
            // The five HA methods differ only in the TxCellTextAlign value written to HorzAlign,
            // and each returns true when any cell was visited.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.HorzAlign = TxCellTextAlign.tlLeft;
                        re = true;
                    }
                }
            }
            return re;
        }

        public bool HACenter()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.HorzAlign = TxCellTextAlign.tlCenter;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool HARight()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.HorzAlign = TxCellTextAlign.tlRight;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool HASparse()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.HorzAlign = TxCellTextAlign.tlSparse;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool HAJustified()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // Justified alignment is written as tlAlign, while HASparse uses tlSparse.
                        cell.HorzAlign = TxCellTextAlign.tlAlign;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool VATop()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // Vertical alignment reuses the same enum: top is written as tlLeft and,
                        // in VABottom, bottom as tlRight, with tlCenter, tlSparse and tlAlign for
                        // the other three.
                        cell.VertAlign = TxCellTextAlign.tlLeft;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool VACenter()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.VertAlign = TxCellTextAlign.tlCenter;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool VABottom()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.VertAlign = TxCellTextAlign.tlRight;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool VASparse()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.VertAlign = TxCellTextAlign.tlSparse;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool VAJustified()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.VertAlign = TxCellTextAlign.tlAlign;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool autoWrap(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // Sets WrapLine on each selected cell; exportToExcel copies this flag into
                        // each sheet cell's WrapText.
                        cell.WrapLine = value;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool ZoomOut(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // FitFontSize is written only where it differs, and true comes back only
                        // if at least one cell changed; autoShrink below writes it on every cell
                        // and returns true for any visited cell.
                        if (cell.FitFontSize != value)
                        {
                            cell.FitFontSize = value;
                            re = true;
                        }
                    }
                }
            }
            return re;
        }
        public bool autoShrink(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.FitFontSize = value;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool fontBold(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // A plain setter with no UpdateCell and no change check, unlike
                        // CellsFontBold; fontItalic, fontUnderLine and fontStrikeOut below follow
                        // the same pattern.
                        cell.FontBold = value;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool fontItalic(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.FontItalic = value;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool fontUnderLine(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.FontUnderLine = value;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool fontStrikeOut(bool value)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        cell.FontStrikeOut = value;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool cellBackStyle()
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // The colour is fixed: Color.Cyan (R 0, G 255, B 255) packs through
                        // colorToUint to 0 + 255*256 + 255*65536 = 16776960, with the background
                        // style set to tlBlurSmud.
                        cell.BackColor = colorToUint(Color.Cyan);
                        cell.BackStyle = TxCellBGStyle.tlBlurSmud;
                        re = true;
                    }
                }
            }
            return re;
        }
        public bool CellsBorder(System.Drawing.Color color, TxCellEdgeStyle style)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // The same colour and style go to all four edges of every selected cell,
                        // so the lines between selected cells change as well as the outline.
                        cell.LEdgeColor = colorToUint(color);
                        cell.REdgeColor = colorToUint(color);
                        cell.TEdgeColor = colorToUint(color);
                        cell.BEdgeColor = colorToUint(color);
                        cell.LEdgeStyle = style;
                        cell.REdgeStyle = style;
                        cell.TEdgeStyle = style;
                        cell.BEdgeStyle = style;
                        re = true;
                    }
                }
            }
            return re;
        }

        public bool RegionOutBorder(System.Drawing.Color color, TxCellEdgeStyle style)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    JQGridCell cell;
                    // Only the outline of each field changes: this loop sets left edges in column
                    // Left and right edges in column Right for every row, and the next sets top
                    // edges in row Top and bottom edges in row Bottom for every column. A
                    // one-column field gets both side edges on the same cells.
                    cell = (JQGridCell)AXJQGridView.GridData.GetCell(field.Left, row);
                    cell.LEdgeColor = colorToUint(color);
                    cell.LEdgeStyle = style;
                    cell = (JQGridCell)AXJQGridView.GridData.GetCell(field.Right, row);
                    cell.REdgeColor = colorToUint(color);
                    cell.REdgeStyle = style;
                    
                }
                for (int col = field.Left; col <= field.Right; col++)
                {
                     JQGridCell cell ;
                    cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, field.Top);
                    cell.TEdgeColor = colorToUint(color);
                    cell.TEdgeStyle = style;
                    cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, field.Bottom);
                    cell.BEdgeColor = colorToUint(color);
                    cell.BEdgeStyle = style;
                }
                re = true;
            }
            return re;
        }
        private uint colorToUint(Color c)
        {
            // Packs the colour with R in the low byte, G in the next and B in the third, leaving
            // the top byte zero and ignoring alpha; R 255, G 128, B 0 gives 255 + 32768 + 0 =
            // 33023.
            uint blue = (uint)c.R;
            uint green = ((uint)c.G) << 8;
            uint red = ((uint)c.B) << 16;
            return blue + green + red;
        }

        public void exportToText()
        {
            // Export to text and import from text are both delegated to the control's own
            // commands.
            AXJQGridView.CallExportToText();
        }

        public void importFromText()
        {
            AXJQGridView.CallImportFromText();
        }

        public void exportToExcel()
        {
            // Writes a single-sheet .xls with NPOI. Grid row and column 1 map to sheet row and
            // column 0, so grid row 0 and column 0 are not exported. The busy window opens before
            // the file is created and closes after the workbook is written.
            SaveFileDialog openFileDialog1 = new SaveFileDialog();
            openFileDialog1.Filter = "Excel文件(*.xls)|*.xls";
            openFileDialog1.Title = "导出Excel文件";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                StatusBusyInstance.ShowInstance();
                Stream stream = new FileStream(openFileDialog1.FileName, FileMode.Create);
                HSSFWorkbook workbook = new HSSFWorkbook();
                NPOI.SS.UserModel.ISheet sheet1 = workbook.CreateSheet("Sheet");

                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "示例软件有限公司";

                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();

                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                // Pixel height becomes points by integer 3/4 before conversion: 20 px gives 15 pt,
                // and 21 px gives 63/4 = 15.
                int rowCount = AXJQGridView.GridData.RowCount;
                int colCount = AXJQGridView.GridData.ColCount;
                for (int rowIndex = 1; rowIndex < rowCount; rowIndex++)
                {
                    int rowHeight = AXJQGridView.GridData.get_RowHeights(rowIndex);
                    IRow row1 = sheet1.CreateRow(rowIndex - 1);
                    row1.HeightInPoints = Convert.ToInt32(rowHeight * 3 / 4);

                    for (int colIndex = 1; colIndex < colCount; colIndex++)
                    {
                        JQGridCell cell = AXJQGridView.GridData.GetCell(colIndex, rowIndex);
                        // A sheet column is hidden if any cell exported in it is not string-typed
                        // or the grid column is hidden; once hidden it stays hidden for later
                        // rows.
                        if (cell.DataType != TxCellDataType.tdString || !AXJQGridView.get_ColVisible(colIndex))
                        {
                            sheet1.SetColumnHidden(colIndex - 1, true);
                        }

                        // The status is updated for every cell, but its text names only the row,
                        // so it repeats across a row.
                        StatusBusyInstance.SetCurrentStatus("正在导出第" + rowIndex + "行", rowIndex, rowCount);

                        ICell cell1 = row1.CreateCell(colIndex - 1);
                        cell1.CellStyle.WrapText = cell.WrapLine;
                        if (rowIndex == 1)
                        {
                            // Widths are taken only while the first row is exported, scaled into
                            // NPOI's 1/256-character units: 80 px times 36.57 is 2925.6, which
                            // Convert.ToInt32 rounds to 2926.
                            int colWidth = AXJQGridView.GridData.get_ColWidths(colIndex);
                            sheet1.SetColumnWidth(colIndex - 1, Convert.ToInt32(colWidth * 36.57));
                        }
                        TxCellDataType cdt = cell.DataType;
                        // Number-typed grid cells get a numeric sheet cell type, all others a
                        // string type, before the cell text is written as the value.
                        if (cdt == TxCellDataType.tdNumber)
                        {
                            cell1.SetCellType(NPOI.SS.UserModel.CellType.Numeric);
                        }
                        else
                        {
                            cell1.SetCellType(NPOI.SS.UserModel.CellType.String);
                        }
                        cell1.SetCellValue(cell.CellData);

                    }
                }
                // The stream is closed only after the workbook has been written to it.
                workbook.Write(stream);
                stream.Close();
                StatusBusyInstance.CloseInstance();
            }
        }

        public void importFromExcel()
        {
            // The user picks a .xls file and the control does the whole import; cancelling the
            // dialog leaves the grid unchanged.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Excel文件(*.xls)|*.xls";
            openFileDialog1.Title = "导入Excel文件";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                AXJQGridView.CallImportFromExcel(openFileDialog1.FileName);
            }
        }

        public void openFile()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "报表文件(*.JQC)|*.JQC|所有文件(*.*)|*.*";
            openFileDialog1.Title = "打开报表文件";
            // With unsaved changes the user is asked first: Yes saves through saveTable, No
            // discards, and Cancel returns before the file dialog. After OK the chosen path
            // becomes fileName, so a later saveTable writes back to that file.
            if (isTableModified())
            {
                DialogResult dr = comfirm();
                switch (dr)
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        // If saveTable has to show its save-as dialog and the user cancels it,
                        // opening still goes on to the file dialog.
                        saveTable();
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }
            DialogResult result = openFileDialog1.ShowDialog();
            if (result.Equals(DialogResult.OK))
            {
                fileName = openFileDialog1.FileName;
                AXJQGridView.LoadFromFile(fileName);
            }
        }
        private DialogResult comfirm()
        {
            // Yes, No and Cancel map to save, discard and abort in openFile.
            return MessageBox.Show(null, "表格数据已经被修改，是否保存？", "确认", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);
        }
        private bool isTableModified()
        {
            // Relies on GridData's own Modified flag; nothing in this class resets it.
            return AXJQGridView.GridData.Modified;
        }
        public void saveTable()
        {
            // With no file yet this becomes save-as; otherwise the grid is written to fileName
            // only when Modified is set, so an unmodified grid leaves the file untouched.
            if (this.fileName == null)
            {
                saveAsTable();
            }
            else
            {
                if (isTableModified())
                {
                    AXJQGridView.SaveToFile(this.fileName);
                }
            }
        }
        public void saveAsTable()
        {
            // fileName is replaced only when the dialog returns OK, so a cancel keeps the previous
            // target.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "报表文件(*.JQC)|*.JQC|所有文件(*.*)|*.*";
            saveFileDialog1.Title = "保存报表文件";
            DialogResult result = saveFileDialog1.ShowDialog();
            if (result.Equals(DialogResult.OK))
            {
                fileName = saveFileDialog1.FileName;
                AXJQGridView.SaveToFile(this.fileName);
            }
        }
        public void printSetup()
        {
            // Page setup, preview and printing are the control's own dialogs; of the three, only
            // printPreview catches COMException, showing its message in an error box.
            AXJQGridView.CallPageSetup();
        }
        public void printPreview()
        {
            try
            {
                AXJQGridView.CallPrintPreview();
            }
            catch (COMException e)
            {
                MessageBox.Show(null, e.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public void print()
        {
            AXJQGridView.CallPrint();
        }
        /// <summary>
        /// 选择列
        /// </summary>
        /// <returns></returns>
        public void colSelect(string name, int TitleRowNum)
        {
            // Fills the checklist with one entry per column 1 to ColCount-1, titled from row
            // TitleRowNum or, when empty, 第j列, and checked if the column is visible. On
            // DialogResult.Yes, list item j-1 drives column j: checked shows it, unchecked hides
            // it and adds j to HideCol, which was cleared at the start.
            HideCol.Clear();
            List<int> index = new List<int>();
            selectColForm frm = new selectColForm(index);
            for (int j = 1; j < AXJQGridView.ColCount; j++)
            {
                string str = AXJQGridView.GridData.get_CellData(j, TitleRowNum);
                if (string.IsNullOrEmpty(str))
                {
                    str = "第" + j + "列";
                }
                if (str != null)
                {
                    if (AXJQGridView.get_ColVisible(j))
                    {
                        frm.colListBox.Items.Add(str, true);
                    }
                    else
                    {
                        frm.colListBox.Items.Add(str, false);
                    }
                }
                else
                {
                    MessageBox.Show("请先设定标题");
                    return;
                }
            }
            if (frm.ShowDialog() == DialogResult.Yes)
            {
                for (int j = 1; j < AXJQGridView.ColCount; j++)
                {
                    if (frm.colListBox.GetItemChecked(j - 1))
                    {
                        AXJQGridView.set_ColVisible(j, true);
                    }
                    else
                    {
                        HideCol.Add(j);
                        AXJQGridView.set_ColVisible(j, false);
                    }
                }
            }


        }
        /// <summary>
        /// 选择列
        /// </summary>
        /// <returns></returns>
        public void colSelect(string name, int TitleRowNum, List<int> hideColList)
        {
            // Passes null for alwaysChoose, so only visible columns start checked.
            colSelect(name, TitleRowNum, hideColList, null);
        }

        /// <summary>
        /// 选择列
        /// </summary>
        /// <returns></returns>
        public void colSelect(string name, int TitleRowNum, List<int> hideColList, List<int> alwaysChoose)
        {
            HideCol.Clear();
            // Columns in hideColList are left out of the checklist, so oldNewIndex maps each
            // listed grid column to its list position: ColCount 5 with hideColList {2} gives 1→0,
            // 3→1, 4→2. A column in alwaysChoose starts checked even if hidden. hideColList must
            // be non-null; alwaysChoose may be null.
            Dictionary<int, int> oldNewIndex = new Dictionary<int, int>();
            selectColForm frm = new selectColForm(hideColList);
            frm.alwaysChoose = alwaysChoose;

            int t = 0;
            for (int j = 1; j < AXJQGridView.ColCount; j++)
            {
                if (!hideColList.Contains(j))
                {
                    string str = AXJQGridView.GridData.get_CellData(j, TitleRowNum);
                    if (string.IsNullOrEmpty(str))
                    {
                        str = "第" + j + "列";
                    }
                    if (str != null)
                    {
                        if (AXJQGridView.get_ColVisible(j) || (alwaysChoose != null && alwaysChoose.Contains(j)))
                        {
                            frm.colListBox.Items.Add(str, true);
                        }
                        else
                        {
                            frm.colListBox.Items.Add(str, false);
                        }
                        oldNewIndex.Add(j, t);
                        t++;
                    }
                    else
                    {
                        MessageBox.Show("请先设定标题");
                        return;
                    }
                }
            }
            DialogResult tempResult = frm.ShowDialog();
            if (tempResult == DialogResult.Yes)
            {
                // On Yes the choice is also saved to a file named name plus Col.txt in the startup
                // folder, one line per column as index|title|true or false. Excluded columns get
                // an extra |Default field and go into HideCol, but their visibility is not
                // changed. SetcolSelect reads this file back.
                StreamWriter sw = new StreamWriter(Application.StartupPath + "/" + name + "Col.txt");
                for (int j = 1; j < AXJQGridView.ColCount; j++)
                {
                    if (hideColList.Contains(j))
                    {
                        HideCol.Add(j);
                        sw.WriteLine(j + "|" + AXJQGridView.GridData.get_CellData(j, TitleRowNum) + "|false|Default");

                    }
                    else
                    {
                        // oldNewIndex turns the grid column into its checklist row, because
                        // excluded columns leave no gap in the list.
                        if (frm.colListBox.GetItemChecked(oldNewIndex[j]))
                        {
                            AXJQGridView.set_ColVisible(j, true);
                            sw.WriteLine(j + "|" + AXJQGridView.GridData.get_CellData(j, TitleRowNum) + "|true");
                        }
                        else
                        {
                            HideCol.Add(j);
                            AXJQGridView.set_ColVisible(j, false);
                            sw.WriteLine(j + "|" + AXJQGridView.GridData.get_CellData(j, TitleRowNum) + "|false");
                        }
                        sw.Flush();
                    }
                }
                sw.Close();
            }
        }
        /// <summary>
        /// 设置列显示状态
        /// </summary>
        /// <param name="name"></param>
        public void SetcolSelect(string name)
        {
            // Replays the file written by colSelect: a line with at least three |-separated fields
            // whose third field is false hides the column named in its first field, if that index
            // parses and is below ColCount; 3|Amount|false hides column 3. Lines ending in
            // |false|Default are hidden the same way. Lines marked true change nothing, so columns
            // already hidden stay hidden.
            if (File.Exists(Application.StartupPath + "/" + name + "Col.txt"))
            {
                StreamReader sr = new StreamReader(Application.StartupPath + "/" + name + "Col.txt");
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    string[] strs = line.Split('|');
                    if (strs.Length >= 3)
                    {
                        string flagisShow = strs[2];
                        int index;
                        switch (flagisShow)
                        {
                            case "true": break;
                            case "false":
                                if (int.TryParse(strs[0], out index))
                                {
                                    if (AXJQGridView.ColCount > index)
                                    {
                                        AXJQGridView.set_ColVisible(index, false);
                                    }
                                }
                                break;
                        }
                    }
                }
                sr.Close();
            }
        }
        /// <summary>
        /// 行列前移
        /// </summary>
        public void upMove()
        {
            // Swaps the current row with the one above only when that row is not a head row: with
            // HeadRowCount 1, row 3 swaps with row 2 while row 2 stays put. The current cell then
            // moves to column 1 of the row's new position, so repeated calls keep moving the same
            // row.
            int CurRow = AXJQGridView.CurRow;
            if (CurRow > AXJQGridView.HeadRowCount + 1)
            {
                AXJQGridView.GridData.ExchangeRow((CurRow - 1), CurRow);
                AXJQGridView.Select();
                AXJQGridView.SetCurrent(1, CurRow-1);
            }
            

        }
        /// <summary>
        /// 行列后移
        /// </summary>
        public void downMove()
        {
            int CurRow = AXJQGridView.CurRow;
            // Swaps with the row below unless the current row is already the last, RowCount-1; the
            // current cell follows to column 1 of the row's new position.
            if (CurRow < AXJQGridView.RowCount - 1)
            {
                AXJQGridView.GridData.ExchangeRow(CurRow, (CurRow + 1));
                AXJQGridView.Select();
                AXJQGridView.SetCurrent(1, CurRow + 1);
            }

        }
        public void threadFun()
        {
            // show is started from its own thread but runs on the grid control's UI thread.
            Thread thr = new Thread(new ThreadStart(() => this.AXJQGridView.Invoke(new MethodInvoker(this.show))));
            // The worker thread blocks in Invoke until show has finished, so the UI thread is busy
            // for the whole fill.
            thr.Start();
        }

        private void show()
        {
            // Fills a 10-column grid 100 rows at a time: total is 1,000,000, giving numberpage
            // 10,000. The first block writes each row's own index into rows HeadRowCount+1 to 99;
            // each later page p raises RowCount to (p+1)*100 and writes 0 to 99 into rows p*100 to
            // p*100+99.
            this.AXJQGridView.ColCount = 10;
            int total = 10*100*1000;
            int numberpage = total / 100;
            int lastpage = total % 100;
            this.AXJQGridView.RowCount = 100;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Start();
            //插数据
            for (int i = this.AXJQGridView.HeadRowCount + 1; i < 100; i++)
            {
                for (int j = 1; j < this.AXJQGridView.ColCount; j++)
                {
                    this.AXJQGridView.GridData.set_CellData(j, i, i.ToString());
                }
            }
            for (int page = 1; page < numberpage; page++)
            {
                this.AXJQGridView.RowCount = (page + 1) * 100;
                for (int i = 0; i < 100; i++)
                {
                    for (int j = 1; j < this.AXJQGridView.ColCount; j++)
                    {
                        this.AXJQGridView.GridData.set_CellData(j, i + page * 100, i.ToString());
                    }
                }

            }
            timer.Stop();
            MessageBox.Show("显示完毕" + timer.Interval);
        }

        public static int ShowGoToLineDlg(int lineCount, int currRow)
        {
            // Returns the row chosen in the dialog on OK, otherwise currRow unchanged, so the
            // result can be used as the new current row either way.
            GoToLineDlg gotoLineDlg = new GoToLineDlg(lineCount,currRow);
            if (gotoLineDlg.ShowDialog() == DialogResult.OK)
            {
                return gotoLineDlg.LineMount;
            }
            else
            {
               return currRow;
            }
        }

        public static bool ShowSearchNReplaceDlg(AxJQGridView aXJQGridView)
        {
            // Runs the dialog modally on the given grid and returns its CellDataChenged flag once
            // it is closed.
            SearchNReplaceDlg dlg = new SearchNReplaceDlg(aXJQGridView);
            dlg.ShowDialog();
            return dlg.CellDataChenged;
        }
        
        /// <summary>
        /// 从Excel中导出为区域的数据。类属性二维数组。
        /// </summary>
        /// <returns></returns>
        public static string[,] ImportDataFormExcel()
        {
            // Loads the workbook into the grid of a dialog that is not shown here, between
            // BeginUpdate and EndUpdate, and copies its text out. Grid cell (j, i) lands at [i-1,
            // j-1], so row 0 and column 0 are skipped. The array is sized RowCount by ColCount,
            // one more than is filled in each dimension, so its last row and column stay null.
            // null is returned on cancel.
            ImportDataTransDlg impDataDlg = new ImportDataTransDlg();
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Excel文件(*.xls)|*.xls";
            openFileDialog1.Title = "导入Excel文件";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                impDataDlg.GV_Grid.BeginUpdate();
                impDataDlg.GV_Grid.CallImportFromExcel(openFileDialog1.FileName);
                impDataDlg.GV_Grid.EndUpdate();
                
                string[,] impDataAry = new string[impDataDlg.GV_Grid.RowCount, impDataDlg.GV_Grid.ColCount];
                for (int i = 1; i < impDataDlg.GV_Grid.RowCount; i++)
                {
                    for (int j = 1; j < impDataDlg.GV_Grid.ColCount; j++)
                    {
                        impDataAry[i-1, j - 1] = ((JQGridCell)impDataDlg.GV_Grid.GridData.GetCell(j, i)).CellData;
                    }
                }
                return impDataAry;
                
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// 重置指定行列的样式
        /// </summary>
        /// <param name="rowColIndex">已经在外部将真实呈现的索引值标准化，数值始终是从0开始的</param>
        /// <param name="isRow">是否是行还是列</param>
        public void ResetRowColToDefaultStatus(int rowColIndex, bool isRow)
        {
            // For a row, an index at or past RowCount returns at once; otherwise the header cell
            // in column 0 copies background, font colour, bold and underline from corner cell (0,
            // 0), and cells 1 to ColCount-1 go through ResetCellToDefaultStatus. A column works
            // the same with its header in row 0 and cells 1 to RowCount-1; resetting row 5
            // restyles (0,5) from (0,0) and clears (1,5) onward.
            JQGridCell cell;
            JQGridCell tempCell;
            if (isRow)
            {
                if (rowColIndex >= AXJQGridView.GridData.RowCount)
                {
                    return;
                }
                cell = AXJQGridView.GridData.GetCell(0, rowColIndex);
                cell.BackColor = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).BackColor;
                cell.FontColor = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).FontColor;
                cell.FontBold = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).FontBold;
                cell.FontUnderLine = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).FontUnderLine;
                for (int i = 1; i < AXJQGridView.GridData.ColCount; i++)
                {
                    tempCell = AXJQGridView.GridData.GetCell(i, rowColIndex);
                    ResetCellToDefaultStatus(tempCell);
                }
            }
            else
            {
                if (rowColIndex >= AXJQGridView.GridData.ColCount)
                {
                    return;
                }

                cell = AXJQGridView.GridData.GetCell(rowColIndex, 0);
                cell.BackColor = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).BackColor;
                cell.FontColor = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).FontColor;
                cell.FontBold = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).FontBold;
                cell.FontUnderLine = ((JQGridCell)AXJQGridView.GridData.GetCell(0, 0)).FontUnderLine;
                for (int i = 1; i < AXJQGridView.GridData.RowCount; i++)
                {
                    tempCell = AXJQGridView.GridData.GetCell(rowColIndex, i);
                    ResetCellToDefaultStatus(tempCell);
                }
            }
        }

        private void ResetCellToDefaultStatus(JQGridCell cell)
        {
            // Returns the cell to a blank, writable string cell: data, script, edit text, show
            // text and object are cleared, all edges use style tlNone, the background style is
            // none, and the font becomes 宋体 size 9, height 12, with no bold, italic, underline or
            // strike-out.
            cell.BackColor = 4278190085;
            // Cells in row 1 get a different top-edge colour constant from other rows, and cells
            // in column 1 a different left-edge constant, so the first row and column edges differ
            // from interior ones.
            if (cell.RowNum == 1)
            {
                cell.TEdgeColor = 8421504;
            }
            else
            {
                cell.TEdgeColor = 4278190095;
            }
            cell.TEdgeStyle = TxCellEdgeStyle.tlNone;
            if (cell.ColNum == 1)
            {
                cell.LEdgeColor = 8421504;
            }
            else
            {
                cell.LEdgeColor = 4278190095;
            }
            cell.LEdgeStyle = TxCellEdgeStyle.tlNone;
            cell.BEdgeColor = 4278190095;
            cell.BEdgeStyle = TxCellEdgeStyle.tlNone;
            cell.REdgeColor = 4278190095;
            cell.REdgeStyle = TxCellEdgeStyle.tlNone;
            cell.BackStyle = TxCellBGStyle.tlNone;
            cell.CellData = null;
            // EmptyCell off and all four permissions on, so setReadonly and setWriteAndRead treat
            // the cell as an ordinary cell again.
            cell.EmptyCell = false;
            cell.CanModify = true;
            cell.CanInput = true;
            cell.CanWrite = true;
            cell.CanRead = true;
            cell.CellClass = null;
            cell.DataType = TxCellDataType.tdString;
            cell.EditFullJump = false;
            cell.EditMode = TxCellEditMode.tlOnInput;
            cell.EditText = null;
            cell.FitFontSize = false;
            cell.FontBold = false;
            cell.FontColor = 4278190088;
            cell.FontHeight = 12;
            cell.FontItalic = false;
            cell.FontName = "宋体";
            cell.FontSize = 9;
            cell.FontStrikeOut = false;
            cell.FontUnderLine = false;
            cell.HorzAlign = TxCellTextAlign.tlDefault;
            cell.ImeMode = TxCellImeMode.tlDefault;
            cell.Indent = 0;
            cell.MultiLine = true;
            cell.Obj = null;
            cell.CellScript = null;
            cell.ShowText = null;
            cell.SilverHead = false;
            cell.VertAlign = TxCellTextAlign.tlDefault;
            cell.VertText = false;
            cell.WrapLine = false;
        }

        
        public bool DescreaseIndent(string indent)
        {
            // Removes one indent prefix from each non-empty selected cell; text no longer than
            // indent, or not starting with it, loses all leading spaces instead. With a two-space
            // indent, four spaces then abc becomes two spaces then abc, " x" becomes "x", and a
            // tab then x, length 2, stays as it is because only spaces are trimmed.
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        if (!string.IsNullOrEmpty(cell.CellData))
                        {
                            string test = cell.CellData;
                            if (test.Length <= indent.Length)
                            {
                                cell.CellData = test.TrimStart(' ');
                            }
                            else if (test.Substring(0, indent.Length) == indent)
                            {
                                cell.CellData = test.Substring(indent.Length, test.Length - indent.Length);
                            }
                            else
                            {
                                cell.CellData = test.TrimStart(' ');
                            }
                            re = true;
                        }
                    }
                }
            }
            return re;
        }

        public bool IncreaseIndent(string indent)
        {
            bool re = false;
            int fieldCount = AXJQGridView.GetSelectedFieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                GridField field = AXJQGridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        JQGridCell cell = (JQGridCell)AXJQGridView.GridData.GetCell(col, row);
                        // Prefixes indent to each non-empty selected cell, so abc with a two-space
                        // indent becomes two spaces then abc; empty and null cells are left as
                        // they are and do not count toward the result.
                        if (!string.IsNullOrEmpty(cell.CellData))
                        {
                            string test = cell.CellData;
                            cell.CellData = indent + test;
                            re = true;
                        }
                    }
                }
            }
            return re;
        }
        #endregion
    }
}
