/*
 * Writes grid data sources into an NPOI workbook, one sheet per WriteGridData call, and can attach
 * drop-down list validation backed by named dictionaries. CheckInit creates the workbook and its
 * style manager on first need: an HSSF workbook for xls or a streaming SXSSF workbook for xlsx.
 * That happens on the first WriteGridData that finds visible content or on the first AddDic. Each
 * exported cell gets its style from HSSFStyleMgr, which caches styles by the cell's property
 * bytes, so fill, font, borders and number format are filled in on a style's first use and then
 * shared. HSSFHelper supplies the cell type, value text, format strings and font conversions.
 * Nothing reaches the stream until EndExport runs, and Dispose calls it if the caller did not.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Excel = NPOI.SS.UserModel;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 该类提供一些方法将jq数据源输出为Excel文件，支持输出数据、样式和数据字典。
    /// </summary>
    /// <remarks>
    /// 使用说明：
    /// 1.创建对象，提供文件流和是否为xls的标记；
    /// 2.使用WriteGridData方法向Excel中写入需要输出的表格数据，多次调用可增加表数量；
    /// 3.如需向Excel写入字典风格数据，使用AddDic添加所需字典，之后把数据的Sheet作为参数传入SetDicBinding方法即可；
    /// 4.输出列表完毕之后一定要调用EndExport方法保存文件，之后请关闭文件流；
    /// </remarks>
    public class GridData2Excel : IDisposable
    {
        #region 成员变量

        /// <summary>
        /// 用于输出的文件的文件流
        /// </summary>
        private FileStream _fs;
        /// <summary>
        /// 工作簿，每个jq表就在这个工作簿中增加一个sheet
        /// </summary>
        private Excel.IWorkbook _workbook;
        /// <summary>
        /// Hssf格式样式管理器
        /// </summary>
        private HSSFStyleMgr _hssfStyleMgr;
        /// <summary>
        /// 是否为Excel文件，否的话为Excel2007文件（xlsx）
        /// </summary>
        private bool _isXls;

        /// <summary>
        /// 用于表示加载字典列表的Sheet
        /// </summary>
        private Excel.ISheet _dicSheet;
        /// <summary>
        /// 用于获取字典验证的对象，需要在创建词典列表Sheet之后生成（懒加载）
        /// </summary>
        private Excel.IDataValidationHelper _dvHelper;
        /// <summary>
        /// 专门存储输出的所有的数据词典
        /// </summary>
        private Dictionary<string, Excel.IDataValidationConstraint> _dicFinder = new Dictionary<string, Excel.IDataValidationConstraint>();
        /// <summary>
        /// 是否已经通过EndExport写出工作簿
        /// </summary>
        private bool _isExported;

        #endregion
        #region 构造函数


        /// <summary>
        /// 构造函数，需要讲输出路径对应的FileStream传入
        /// </summary>
        public GridData2Excel(FileStream fs, bool isXls)
        {
            // Only the stream and the format flag are stored here. No workbook exists until
            // WriteGridData finds visible content or AddDic runs, so an instance that writes
            // nothing leaves the stream untouched by EndExport and Dispose.
            this._fs = fs;
            this._isXls = isXls;
        }

        #endregion
        #region 属性


        /// <summary>
        /// 是否输出表格样式，默认为false
        /// </summary>
        public bool IsExportFormStyle
        {
            // Read only for cells whose style InitCellStyle has just created. When true, font,
            // alignment, indent, wrap and the right and bottom borders are set through HSSFHelper.
            get;
            set;
        }

        /// <summary>
        /// 是否支持输出背景颜色，默认为false
        /// </summary>
        public bool IsExportBackColor
        {
            // When true, cells with a fresh style that are not silver headers get either a solid
            // fill or an explicit no-fill. Silver header cells are filled grey whether or not this
            // is set.
            get;
            set;
        }
        
        #endregion
        #region 公有方法


        /// <summary>
        /// 输出JQ表格到文件中
        /// </summary>
        /// <param name="gridData">要输出的数据源</param>
        /// <param name="sheetName">生成的sheet的名称</param>
        public Excel.ISheet WriteGridData(com.miletra.grid.GridData gridData, string sheetName)
        {
            # region 数据有效性：是否存在显示的表格数据、样式管理器是否初始化

            // 数据有效性
            bool br = false;
            // The grid passes the check if any row is visible or, failing that, any column is.
            // Both scans start at index 0, while the export loop below starts at 1.
            for (int i = 0; i < gridData.RowCount; i++)
            {
                if (gridData.getRowVisible(i))
                {
                    br = true;
                    break;
                }

            }
            if (!br)
            {
                for (int i = 0; i < gridData.ColCount; i++)
                {
                    if (gridData.getColVisible(i))
                    {
                        br = true;
                        break;
                    }
                }
            }
            // With nothing visible, null is returned before CheckInit runs. No sheet is added, and
            // this call creates no workbook.
            if (!br)
            {
                return null;
            }

            this.CheckInit();

            #endregion
            // 创造sheet
            Excel.ISheet sheet =
                this._workbook.CreateSheet(sheetName);

            #region 输出jq表数据

            // 第几行，从0开始
            int row  = 0;
            // 第几列，从0开始
            int col = 0;
            // Source row 0 and column 0 are never exported, since both loops start at 1. The
            // output indexes row and col advance only for visible source rows and columns, so
            // hidden ones leave no gap. For example, visible source rows 1, 3 and 4 become sheet
            // rows 0, 1 and 2.
            for (int sourceRow = 1; sourceRow < gridData.RowCount; sourceRow++)
            {
                // 初始化复制列为0
                col = 0;
                // 是否可见
                if (gridData.getRowVisible(sourceRow))
                {
                    // 获取row以及row中的cell
                    Excel.IRow spRow = sheet.CreateRow(row);
                    // Source heights are scaled by 15 into NPOI row height units, so a height of
                    // 20 gives 300. The product is cast to short, so it must stay at or below
                    // 32767 to keep its value.
                    spRow.Height = (short)(gridData.getRowHeights(sourceRow) * 15);   //300 分为20pt高度代表25个单位高度，即1pt约代表25/20=1.25个单位高度
                    for (int sourceCol = 1; sourceCol < gridData.ColCount; sourceCol++)
                    {
                        if (gridData.getColVisible(sourceCol))
                        {
                            // Column widths are set only while handling source row 1, and only if
                            // that row is visible, because this branch sits inside the visible-row
                            // check.
                            if (sourceRow == 1)
                            {
                                /*处理列宽问题*/
                                if (_isXls)
                                {
                                    // xls widths use a factor of 36.5, so a source width of 100
                                    // becomes 3650 width units.
                                    sheet.SetColumnWidth(col, (short)(gridData.getColWidths(sourceCol) * 36.5));    //800    测量法：72个单位宽代表1inch， 1inch = 72pt， 25个单位宽代表1pt， 915/25 = 36.6， 4.15个excel宽度单位（9号宋体） = 1pt = 72单位宽度
                                }
                                else
                                {
                                    // xlsx uses a factor of 32 instead, so the same width of 100
                                    // becomes 3200.
                                    sheet.SetColumnWidth(col, (short)(gridData.getColWidths(sourceCol) * 32));　//2007列宽进行微调
                                }
                            }

                            // For a cell inside a merged block, the returned cell reports the
                            // block's top-left position in CellTop and CellLeft. isMerge is
                            // therefore true for every covered cell except the top-left one.
                            com.miletra.grid.GridCell jqCell = gridData.getCell(sourceCol, sourceRow);

                            // 判断是否合并，合并的话要进行左上角判断
                            bool isMerge = jqCell.CellTop != sourceRow || jqCell.CellLeft != sourceCol;

                            // 需要额外获取的cell数据
                            string cellData = null;

                            // 初始化单元格
                            Excel.ICell spCell;

                            // The type stays Blank for empty cells. Otherwise
                            // JQCellType2HSSFCellType picks the type and fills cellData, reading
                            // from the block's top-left cell when isMerge is true.
                            Excel.CellType celltype = Excel.CellType.Blank;
                            bool isHasCellStyle = false;

                            #region 首先创建cell，判断是哪种类型，然后创建；同时设置Cell的样式，如果有缓存则使用缓存的样式
                            // 空白单元格
                            if (jqCell.EmptyCell)
                            {
                                spCell = spRow.CreateCell(col, Excel.CellType.Blank);
                                // InitCellStyle assigns a style in both cases. True means a cached
                                // style shared with earlier cells that have identical property
                                // bytes, and the formatting steps below leave it alone. False
                                // means a new style, already cached, that those steps fill in.
                                isHasCellStyle = this._hssfStyleMgr.InitCellStyle(spCell, jqCell);
                            }
                            else
                            {
                                // 1 数据格式转化
                                celltype = HSSFHelper.JQCellType2HSSFCellType(isMerge, gridData, jqCell, out cellData);
                                spCell = spRow.CreateCell(col, celltype);

                                // 先前写的样式
                                isHasCellStyle = this._hssfStyleMgr.InitCellStyle(spCell, jqCell);
                            }          

                            #endregion

                            // 合并判断，之前初始化要合并的cell的数据，这里合并操作
                            if (!isMerge)
                            {
                                // Only the top-left cell of a block adds a region. Covered cells
                                // still get their own sheet cells and styles, and the region then
                                // displays only the top-left one.
                                if (jqCell.RowSpan > 1 || jqCell.ColSpan > 1)
                                {
                                    // The region uses the sheet's row and col counters. Its extent
                                    // counts only the visible rows and columns of the block.
                                    int lastMergeRow = row;
                                    // Example: a block over source rows 3 to 5 whose top-left
                                    // lands on sheet row 2, with source row 4 hidden, counts only
                                    // row 5 and so ends at sheet row 3.
                                    for (int r = jqCell.CellTop + 1; r <= jqCell.CellBottom; r++)
                                    {
                                        if (gridData.getRowVisible(r)) lastMergeRow++;
                                    }
                                    int lastMergeCol = col;
                                    for (int c = jqCell.CellLeft + 1; c <= jqCell.CellRight; c++)
                                    {
                                        if (gridData.getColVisible(c)) lastMergeCol++;
                                    }
                                    // If every other row and column of the block is hidden, the
                                    // block shrinks to one sheet cell and no region is added.
                                    if (lastMergeRow > row || lastMergeCol > col)
                                    {
                                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(row, // firstRow
                                            lastMergeRow, // lastRow
                                            col, // firstCol
                                            lastMergeCol)); // lastCol
                                    }
                                }
                            }

                            #region 处理背景色

                            // Fills are applied only to non-covered cells with a new style. A
                            // reused style already carries the fill set for the first cell with
                            // the same property bytes, and changing it would change every cell
                            // sharing it.
                            if (!isMerge && !isHasCellStyle)
                            {
                                // Header cells flagged SilverHead get a solid 25 percent grey fill
                                // whatever IsExportBackColor says.
                                if (jqCell.SilverHead)
                                {
                                    spCell.CellStyle.FillPattern = NPOI.SS.UserModel.FillPattern.SolidForeground;
                                    spCell.CellStyle.FillForegroundColor = (short)NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                                }
                                else
                                {
                                    if (this.IsExportBackColor)
                                    {
                                        // A fill is written when BackStyle is non-zero or
                                        // BackColor equals one of three listed values. Every other
                                        // case gets an explicit no-fill with the automatic color.
                                        if (jqCell.BackStyle != 0 || jqCell.BackColor == -16777201 || jqCell.BackColor == -16777211 ||
                                            jqCell.BackColor == -16777208)
                                        {
                                            spCell.CellStyle.FillPattern = Excel.FillPattern.SolidForeground;

                                            // xls styles take a palette index from the style
                                            // manager. The xlsx branch sets an RGB color object,
                                            // which needs the style cast to XSSFCellStyle.
                                            if (this._isXls)
                                            {
                                                spCell.CellStyle.FillForegroundColor = this._hssfStyleMgr.JQColor2HssfColorIndex((uint)jqCell.BackColor);
                                            }
                                            else
                                            {
                                                ((NPOI.XSSF.UserModel.XSSFCellStyle)spCell.CellStyle).FillForegroundXSSFColor = this._hssfStyleMgr.JQColor2XssfColor2007((uint)jqCell.BackColor);
                                            }
                                        }
                                        else
                                        {
                                            spCell.CellStyle.FillPattern = Excel.FillPattern.NoFill;
                                            spCell.CellStyle.FillForegroundColor = (short)NPOI.HSSF.Util.HSSFColor.Automatic.Index;
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region 处理字体颜色边框线等样式信息

                            if (this.IsExportFormStyle && !isHasCellStyle)
                            {
                                // Each fresh style gets a new font of its own, which HSSFHelper
                                // then fills. Because the style is cached, later cells with the
                                // same property bytes share this font as well.
                                Excel.IFont font = this._workbook.CreateFont();
                                spCell.CellStyle.SetFont(font);
                                HSSFHelper.JQCellFont2HssfCellFont(_hssfStyleMgr, jqCell, ref spCell, ref font, cellData);
                                // Only right and bottom borders are set. The line between two
                                // cells comes from the left or upper cell's edge, so the first
                                // sheet column gets no left border and the first row no top
                                // border.
                                spCell.CellStyle.BorderRight = HSSFHelper.JQBorderStyle2HssfBorderStyle(jqCell.REdgeStyle);
                                spCell.CellStyle.BorderBottom = HSSFHelper.JQBorderStyle2HssfBorderStyle(jqCell.BEdgeStyle);
                            }
 
                            #endregion

                            #region 处理单元格的内容data
                            
                            // 空白单元格
                            if (jqCell.EmptyCell)
                            {
                                // Empty cells show a dash. Setting a string value turns the blank
                                // cell into a string cell.
                                spCell.SetCellValue("—");
                            }
                            // 存在内容
                            else
                            {
                                // 1 只要不是合并单元格的非左上角单元格正常创建和样式处理；2 是日期类型的数据（特殊处理，应该是没有动态属性的数据）；
                                if (!isMerge ||
                                    !string.IsNullOrEmpty(cellData))
                                {
                                    // 日期类型特殊处理
                                    if (jqCell.DataType == 5)
                                    {
                                        // A date value is written only when the source text is
                                        // non-empty and the cell's DateTime is not MinValue.
                                        // Otherwise the cell keeps no value but still gets the
                                        // date format below.
                                        if (!string.IsNullOrEmpty(cellData))
                                        {
                                            DateTime dtData = jqCell.DateTime;
                                            if (dtData != DateTime.MinValue)
                                            {
                                                spCell.SetCellValue(dtData);
                                            }
                                        }

                                        // 存在区域锁定的需求，日期文本内容不是问题
                                        spCell.CellStyle.DataFormat = this._hssfStyleMgr.GetFormatIdx("yyyy/m/d");
                                    }
                                    else
                                    {
                                        // Covered cells reach this point only with non-empty
                                        // cellData, which was taken from the block's top-left
                                        // cell, so they hold a copy of the top-left value hidden
                                        // under the merged region.
                                        switch (jqCell.DataType)
                                        {
                                            // These types leave the cell without a value;
                                            // JQCellType2HSSFCellType already typed them Blank
                                            // with no data.
                                            case 6:         // 附件列
                                            case 7:         // 超链接文本列
                                            case 11:        // 多语言列
                                                break;
                                            case 9:         // 超链接列
                                                if (!string.IsNullOrEmpty(cellData))
                                                {
                                                    spCell.SetCellValue(cellData);
                                                }
                                                break;
                                            case 2: // 数值
                                                    // 设置样式
                                                string strDataFormat = HSSFHelper.GetNumricDataFormat(jqCell);
                                                // The number format goes only onto a new style. A
                                                // reused style already has the format chosen for the
                                                // first cell with the same property bytes.
                                                if (!isHasCellStyle)
                                                {
                                                    spCell.CellStyle.DataFormat = this._hssfStyleMgr.GetFormatIdx(strDataFormat);
                                                }
                                                // 设置内容							
                                                if (!string.IsNullOrEmpty(cellData))
                                                {
                                                    double dValue;
                                                    // Thousands separators were already stripped, so
                                                    // "1,234.5" arrives as "1234.5" and is stored as the
                                                    // number 1234.5. Text that still fails to parse
                                                    // under the current culture is kept as a string.
                                                    if (double.TryParse(cellData, out dValue))
                                                    {
                                                        spCell.SetCellValue(dValue);
                                                    }
                                                    else
                                                    {
                                                        spCell.SetCellValue(cellData);
                                                    }
                                                }
                                                break;
                                            case 3: // 货币类数据
                                                string strDataFormat2 = HSSFHelper.GetNumricDataFormat(jqCell);
                                                if (!isHasCellStyle)
                                                {
                                                    spCell.CellStyle.DataFormat = this._hssfStyleMgr.GetFormatIdx(strDataFormat2);
                                                }
                                                // Currency uses the same parse-or-text rule as
                                                // numbers. Only the format string differs, since it
                                                // may carry a currency sign.
                                                if (!string.IsNullOrEmpty(cellData))
                                                {
                                                    double dValue;
                                                    if (double.TryParse(cellData, out dValue))
                                                    {
                                                        spCell.SetCellValue(dValue);
                                                    }
                                                    else
                                                    {
                                                        spCell.SetCellValue(cellData);
                                                    }
                                                }
                                                break;
                                            case 4:  // 字符串类数据
                                                if (!string.IsNullOrEmpty(cellData))
                                                {
                                                    spCell.SetCellValue(cellData);
                                                }
                                                break;
                                            default: // 其它类都是文本
                                                if (!string.IsNullOrEmpty(cellData))
                                                {
                                                    spCell.SetCellValue(cellData);
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        
                            #endregion
                            // col advances only inside the visible-column branch, so it counts
                            // sheet columns rather than source columns; the width and merge code
                            // above depend on that.
                            col++;

                        }//if (gridData.getColVisible(sourceCol))

                    }//for

                    // row likewise advances only for visible source rows, keeping sheet rows
                    // contiguous.
                    row++;
                }//if (gridData.getRowVisible(sourceRow))

            }
            #endregion

            // The returned sheet is the one callers hand to SetDicBinding to attach validation to
            // it.
            return sheet;

        }

        /// <summary>
        /// 完成输出，将数据由内存写入文件，正式输出，必须调用，否则无效输出
        /// </summary>
        public void EndExport()
        {
            // With no workbook, meaning neither WriteGridData with visible content nor AddDic ever
            // ran, this does nothing. Otherwise the whole workbook is serialized in one pass.
            if (this._workbook != null)
            {
                // Writing starts at the beginning of the stream wherever its position was left.
                // The stream is not truncated or closed here.
                this._fs.Position = 0;
                this._workbook.Write(_fs);
                // The flag stops Dispose from writing the workbook a second time.
                this._isExported = true;
                if (_fs.CanWrite)
                {
                    this._fs.Flush();
                }
            }
        }

        #region 字典处理methods

        /// <summary>
        /// 向文件中输出数据字典
        /// </summary>
        /// <param name="dicName">要输出的数据字典名称</param>
        /// <param name="dicItemList">要输出的数据字典项</param>
        public void AddDic(string dicName, string[] dicItemList)
        {
            // The dictionary sheet and validation helper are created once, on the first AddDic
            // call. SetDicBinding uses that helper and the stored constraints, so it needs at
            // least one AddDic call first and a dicName that was added. Adding the same dicName
            // twice throws from Dictionary.Add.
            if (this._dicSheet == null)
            {
                CheckInit();

                // The sheet takes its place in workbook order when it is created here, so adding
                // dictionaries before any WriteGridData puts it first. The list items are stored
                // in the constraint itself; no cells are written to this sheet.
                this._dicSheet = this._workbook.CreateSheet("$dicSheet"); // 目的是把dicSheet流放到前面，这样在查看数据字典的时候可能效果比较好
                // 创建数据过滤辅助器，直接通过sheet来创建的
                this._dvHelper = this._dicSheet.GetDataValidationHelper();
            }

            // 创建显式数据有效性
            Excel.IDataValidationConstraint dvConstraint = this._dvHelper.CreateExplicitListConstraint(dicItemList);

            // 加入字典管理中
            this._dicFinder.Add(dicName, dvConstraint);
        }

        /// <summary>
        /// 设置字典绑定：data validation，目前支持显示字典而不支持可编辑的字典，因为编辑了下拉框里面选择的数据就不正确了
        /// </summary>
        /// <param name="sheet">要设置数据验证的sheet</param>
        /// <param name="dicName">要设置数据验证的字典名称</param>
        /// <param name="left">左侧位置（因为web页面传过来值就是从1开始的，所以之前程序都在read或者CellRangeAddressList中进行-1操作）</param>
        /// <param name="top">上侧位置（同上）</param>
        /// <param name="right">右侧位置（同上）</param>
        /// <param name="bottom">下侧位置（同上）</param>
        public void SetDicBinding(Excel.ISheet sheet, string dicName, int left, int top, int right, int bottom)
        {
            // 创建“数据验证”的边界
            NPOI.SS.Util.CellRangeAddressList dvRange = new NPOI.SS.Util.CellRangeAddressList(top, bottom, left, right);
            // 创建数据验证对象
            Excel.IDataValidation dv = this._dvHelper.CreateValidation(this._dicFinder[dicName], dvRange);

            // 2007数据验证的具体规则：如果选中数据错误是禁止输入，正常会弹出一个警告框；2003的样式大概是有一横一竖黄色的警告框
            if (dv is NPOI.XSSF.UserModel.XSSFDataValidation)
            {
                // ** 从这里可以看出来，2007如果验证规则存在并且数据有效性不匹配的情况可以后面编辑出来，2003的话编辑规则需要删除才能显示正确的内容
                dv.SuppressDropDownArrow = true;
                // Cell indexes reach CellRangeAddressList unchanged, in the order first row, last
                // row, first column, last column, so callers must supply zero-based values. The
                // validation is built by the dictionary sheet's helper but attached to the given
                // sheet. For xlsx the error box is also enabled for entries outside the list.
                dv.ShowErrorBox = true;
            }
            else
            {
                // xls validations get only the drop-down arrow setting.
                dv.SuppressDropDownArrow = true;
            }
            
            // 添加到Sheet中即可，相当于设置了绑定
            sheet.AddValidationData(dv);
        }

        #endregion

        #endregion
        #region 私有方法


        /// <summary>
        /// 检查有关属性是否已经被初始化
        /// 因为支持输出到一个文件中，需要对检查进行抽象
        /// </summary>
        private void CheckInit()
        {
            // Called by WriteGridData and AddDic. Whichever runs first creates the workbook, and
            // later calls reuse it, so every sheet lands in the same file.
            if (this._workbook == null)
            {
                // 初始化工作簿等对象，使用样式管理器
                if (this._isXls)
                { this._workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(); }
                else
                { this._workbook = new NPOI.XSSF.Streaming.SXSSFWorkbook(); }
                // The style manager is bound to this workbook, because styles, fonts and formats
                // belong to the workbook that created them.
                this._hssfStyleMgr = new HSSFStyleMgr(this._workbook);
            }
        }

        #endregion
        #region 非托管资源


        /// <summary>
        /// 释放非托管资源，结束文档输出
        /// </summary>
        public void Dispose()
        {
            // With no workbook there is nothing to write or release. The file stream is neither
            // closed nor disposed here; it stays with the caller that passed it in.
            if (_workbook != null)
            {
                // Disposing writes the workbook through EndExport, unless EndExport has already
                // written it.
                if (!this._isExported)
                {
                    // A caller that never called EndExport still gets the file written when the
                    // instance is disposed.
                    this.EndExport();
                }
                ((IDisposable)_workbook).Dispose();
            }
        }

        #endregion


        #region HSSFStayleMgr class
        /// <summary>
        /// hssf样式管理器，因为直接创建workbook.createCellStyle()耗时比较多
        /// 而且一般情况下数据都比较统一，所以直接存储范例样式在集合中
        /// 以后从集合中读取出来再进行具体的修改，效率应该能够提升不少
        /// </summary>
        internal class HSSFStyleMgr
        {
            /// <summary>
            /// 目前操作的表格
            /// </summary>
            private Excel.IWorkbook _workbook;
            /// <summary>
            /// 这两个是为了复用对象进行处理的缓冲
            /// </summary>
            private NPOI.SS.UserModel.IFont _tmpFont;
            private NPOI.SS.UserModel.ICellStyle _tmpStyle;
            /// <summary>
            /// 是否是Excel类型，也即是否是2007的文件
            /// </summary>
            private bool _isXls;
            /// <summary>
            /// cell样式存储管理容器
            /// </summary>
            private Dictionary<int, Excel.ICellStyle> _cellStyleFinder = new Dictionary<int, Excel.ICellStyle>();
            /// <summary>
            /// cell字体样式存储管理容器
            /// </summary>
            private Dictionary<int, Excel.IFont> _cellFontFinder = new Dictionary<int, Excel.IFont>();
            /// <summary>
            /// 数据格式管理容器
            /// </summary>
            private Dictionary<string, short> _dataFormatFinder = new Dictionary<string, short>();
            /// <summary>
            /// 所有color管理容器，值：我们BGR的数值（和UINT的大小是一样的，我们颜色是小端存储），键：short类型索引
            /// 为提高效率：如果使用BGR的字符串当然也能主键，但是效率太低，还是整型合理一些
            /// </summary>
            private Dictionary<uint, short> _colorFinder = new Dictionary<uint, short>();
            /// <summary>
            /// 2007的颜色管理容器，需要重新设置RGB颜色
            /// </summary>
            private Dictionary<uint, NPOI.XSSF.UserModel.XSSFColor> _color2007Finder = new Dictionary<uint, NPOI.XSSF.UserModel.XSSFColor>();
            /// <summary>
            /// 存储不同的CellStyle的管理对象，根据一定的规则来区分，目前根据：NativeProperties是否相同来区分样式
            /// </summary>
            private Dictionary<int, Excel.ICellStyle> _cellStylesFinder = new Dictionary<int, Excel.ICellStyle>();

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <remarks>设置缓冲区的CellFont和CellStyle对象，减少新建对象的开销</remarks>
            internal HSSFStyleMgr(Excel.IWorkbook workbook)
            {
                // The manager takes the file format from the workbook's runtime type rather than
                // from a flag, so it matches whatever CheckInit created.
                this._workbook = workbook;
                this._isXls = (workbook is NPOI.HSSF.UserModel.HSSFWorkbook);
                if (_isXls)
                {
                    this._tmpFont = this._workbook.CreateFont();
                    this._tmpStyle = this._workbook.CreateCellStyle();
                }
            }

            /// <summary>
            /// 提供功能创建CellStyle对象
            /// 正常来讲2007的样式要多很多，因为并没有一个统一的样式字典表，例如设置一个日期居中的表格，但是宽度设置不一样就有多少样式，因为宽度变化导致文本显示的开头不一样
            /// </summary>
            /// <param name="cell">对应的单元格</param>
            /// <param name="jqCell">jq单元格对象</param>
            /// <returns>是否设置了样式</returns>
            internal bool InitCellStyle(Excel.ICell cell, com.miletra.grid.GridCell jqCell)
            {
                // The cache key is the hash of the Base64 text of the cell's PropData, so cells
                // with identical property bytes share one style object.
                int code = Convert.ToBase64String(jqCell.PropData).GetHashCode();
                Excel.ICellStyle curStyle;
                // On a hit the shared style is assigned and true is returned, telling the caller
                // not to change it.
                if (this._cellStylesFinder.TryGetValue(code, out curStyle))
                {
                    cell.CellStyle = curStyle;
                    return true;
                }
                else
                {
                    // On a miss the new style is cached before the caller formats it. Since the
                    // cache holds the same object, later cells with these bytes receive whatever
                    // formatting WriteGridData applies to this first cell.
                    cell.CellStyle = this._workbook.CreateCellStyle();
                    this._cellStylesFinder.Add(code, cell.CellStyle);
                    return false;
                }
            }
            #region 样式有关处理methods

            /// <summary>
            /// 根据Excel格式获取格式的索引信息（类似颜色索引）
            /// </summary>
            /// <param name="dataFormatStr"></param>
            /// <returns></returns>
            public short GetFormatIdx(string dataFormatStr)
            {
                short val;
                // Format strings are cached with their indexes so repeated cells skip the workbook
                // lookup. GetFormat returns the existing index for a known string or registers a
                // new one.
                if (this._dataFormatFinder.TryGetValue(dataFormatStr, out val))
                {
                    return val;
                }

                NPOI.SS.UserModel.IDataFormat dataFormat = this._workbook.CreateDataFormat();
                val = dataFormat.GetFormat(dataFormatStr);
                this._dataFormatFinder.Add(dataFormatStr, val);
                return val;
            }

            /// <summary>
            /// 根据JQ颜色创建颜色索引
            /// </summary>
            /// <param name="jqColor">JQ的颜色属性，注意：JQ使用的大小端模式和Excel 2003、2007都是相反的</param>
            /// <returns></returns>
            public short JQColor2HssfColorIndex(uint jqColor)
            {
                short resultVal;
                // A fixed set of input values maps straight to palette indexes and returns before
                // the cache is consulted, so those values are never added to it.
                switch (jqColor)
                {
                    case 0x000000:
                        return 0;
                    case 0xE0E0E0:
                    case 0xFFFFFF:
                    case 0xFF000005:
                        return 1;
                    case 0x0000FF:
                        return 2;
                    case 0x55FF99:
                        return 3;
                    case 0xFF0000:
                        return 4;
                    case 0x00FFFF:
                        return 5;
                    case 0xFF00AA:
                    case 0xFF00FF:
                        return 6;
                    case 0xFFFF00:
                    case 0x99FF00:
                    case 0xAAE000:
                        return 7;
                    case 0x000055:
                    case 0x000080:
                        return 37;
                    case 0x008000:
                        return 17;
                    case 0x550000:
                    case 0x800000:
                        return 18;
                    case 0x008080:
                        return 19;
                    case 0x800080:
                        return 20;
                    case 0x555500:
                    case 0x808000:
                        return 21;
                    case 0xC0C0C0:
                    case 0xFF00000F:
                        return 22;
                    case 0x666666:
                    case 0x808080:
                        return 23;
                    case 0xFFAAAA:
                        return 24;
                    case 0xAA55AA:
                    case 0x5500AA:
                    case 0x5500FF:
                        return 25;
                    case 0xFFFFAA:
                        return 27;
                    case 0x550055:
                        return 28;
                    case 0x5555AA:
                    case 0x5555FF:
                    case 0xAAAAFF:
                        return 29;
                    case 0xAA5500:
                    case 0xF06600:
                        return 30;
                    case 0xFFAA00:
                        return 40;
                    case 0xF6F6F6:
                    case 0xAAFFAA:
                        return 42;
                    case 0x55FFCC:
                    case 0x55AAAA:
                    case 0x55FFFF:
                    case 0xAAFFFF:
                        return 43;
                    case 0xFFAAFF:
                    case 0xAA55FF:
                        return 45;
                    case 0xFF55CC:
                        return 46;
                    case 0x55AAFF:
                        return 47;
                    case 0xF06655:
                        return 48;
                    case 0xAAAA55:
                        return 49;
                    case 0x00AA66:
                    case 0x00FF66:
                    case 0x00FFAA:
                        return 50;
                    case 0x00CCFF:
                        return 51;
                    case 0x0066FF:
                        return 53;
                    case 0xAA6655:
                        return 54;
                    case 0x66AA00:
                    case 0x55CC55:
                    case 0xAAFF66:
                        return 57;
                    case 0x005500:
                        return 58;
                    case 0x005555:
                        return 59;
                    case 0x0055AA:
                        return 60;
                    case 0xAA0055:
                        return 62;
                    case 0x333333:
                        return 63;
                    default:
                        break;
                }
                
                // 已经存在对应的index，直接返回
                if (this._colorFinder.TryGetValue(jqColor, out resultVal))
                {
                    return resultVal;
                }

                // 转换为RGB
                var rgb = CaltaFen.JavaLib.src.grid.convertor.GridColorConverter.UintToRGB(jqColor);
                // Colors outside the table that miss the cache are split into three RGB components
                // by UintToRGB. For xls, an exact palette match is tried first, then the closest
                // palette entry, and that entry's index is used.
                if (this._isXls)
                {
                    // 寻找最近的颜色
                    var hssfPradefinedColor = (_workbook as NPOI.HSSF.UserModel.HSSFWorkbook).GetCustomPalette().FindColor(System.Convert.ToByte(rgb[0]), System.Convert.ToByte(rgb[1]), System.Convert.ToByte(rgb[2]));
                    if (hssfPradefinedColor == null) // 不存在相同的颜色
                    {
                        hssfPradefinedColor = (_workbook as NPOI.HSSF.UserModel.HSSFWorkbook).GetCustomPalette().FindSimilarColor(System.Convert.ToByte(rgb[0]), System.Convert.ToByte(rgb[1]), System.Convert.ToByte(rgb[2]));
                    }
                    resultVal = hssfPradefinedColor.Indexed;
                }
                else // 2007文件
                {
                    // Convert.ToByte throws if a component falls outside 0 to 255.
                    byte[] rgbBytes = new byte[3];
                    rgbBytes[0] = System.Convert.ToByte((int)rgb[0]);
                    rgbBytes[1] = System.Convert.ToByte((int)rgb[1]);
                    rgbBytes[2] = System.Convert.ToByte((int)rgb[2]);
                    var xssf = new NPOI.XSSF.UserModel.XSSFColor(rgbBytes);
                    resultVal = xssf.Indexed;

                }
                
                // Only values outside the fixed table reach this line, and only after a cache
                // miss, so Add never meets a duplicate key.
                this._colorFinder.Add(jqColor, resultVal);
                return resultVal;
            }

            public NPOI.XSSF.UserModel.XSSFColor JQColor2XssfColor2007(uint jqColor)
            {
                NPOI.XSSF.UserModel.XSSFColor resultVal;
                // Results are cached per input value, so each distinct color builds one XSSFColor
                // that is then shared by every style and font using it.
                if (this._color2007Finder.TryGetValue(jqColor, out resultVal))
                {
                    return resultVal;
                }

                // 需要手动指定颜色的方法
                bool isReturn = false;
                // Two input values get fixed RGB triples instead of conversion, and they are
                // cached like any other value.
                switch (jqColor)
                {
                    case 0xFF000005:
                        resultVal = new NPOI.XSSF.UserModel.XSSFColor(new byte[] { 255, 255, 255 });
                        isReturn = true;
                        break;
                    case 0xFF00000F:
                        resultVal = new NPOI.XSSF.UserModel.XSSFColor(new byte[] { 192, 192, 192 });
                        isReturn = true;
                        break;
                    default:
                        break;
                }

                if (!isReturn)
                {
                    // 转换为RGB
                    var rgb = CaltaFen.JavaLib.src.grid.convertor.GridColorConverter.UintToRGB(jqColor);
                    // Every other value goes through UintToRGB, and each component is converted to
                    // a byte; a component outside 0 to 255 throws.
                    byte[] rgbBytes = new byte[3];
                    rgbBytes[0] = System.Convert.ToByte((int)rgb[0]);
                    rgbBytes[1] = System.Convert.ToByte((int)rgb[1]);
                    rgbBytes[2] = System.Convert.ToByte((int)rgb[2]);
                    resultVal = new NPOI.XSSF.UserModel.XSSFColor(rgbBytes);
                }

                this._color2007Finder.Add(jqColor, resultVal);
                return resultVal;
            }
            #endregion
        }


        #endregion
    }

}
