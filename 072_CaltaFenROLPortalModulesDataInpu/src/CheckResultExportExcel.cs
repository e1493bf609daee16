/*
 * Writes audit-check results to an .xls workbook through NPOI. CreateExcel writes the summary
 * lines as full-width merged rows, then a blank row, a section heading, a grey header row and one
 * row per error, passing the next row index through every helper. Each helper first asks
 * IsBeyondRowLimit whether that index has passed RowLimit. If it has, the current workbook is
 * saved into a GUID-named folder and a fresh one replaces the shared workbook, sheet and style
 * fields. When any such split happened, the folder is zipped and removed, and FileName and Suffix
 * then name the .zip instead of a single .xls.
 */
using System;
using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using System.IO;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin
{
    /// <summary>
    /// 封装对excel单元格的操作
    /// </summary>
    public class CheckResultExportExcel
    {
        #region 指定变量

        /// <summary>
        /// Header texts by column; the second entry stays empty because CreateTitle merges columns
        /// 0 and 1 and never writes index 1.
        /// </summary>
        private readonly string[] _title = new string[]{"审核公式", "", "提示内容", "错误说明"};
        private const int ColCount = 4;
        private const string FilePrefix = "CheckResult";
        private const string SuffixExcel = ".xls";
        private const string SuffixZip = ".zip";
        /// <summary>
        /// The check runs before each row is created, so a row index of 30000 starts a new workbook
        /// and each sheet holds at most rows 0 through 29999, i.e. 30000 rows.
        /// </summary>
        private const int RowLimit = 29999;     //行数限制最多允许有多少行

        private IWorkbook _hssfworkbook;
        /// <summary>
        /// Indexes 0 to 3 hold bordered, wrapping styles indented by their own index; index
        /// ColCount (4) is the unindented centered style.
        /// </summary>
        private ICellStyle[] _hssfCellStyle;
        private ISheet _hssfSheet;

        /// <summary>
        /// GUID set by CreateExcel; it names the single .xls, or both the folder of split workbooks
        /// and the final .zip.
        /// </summary>
        private string _strFileName;
        /// <summary>
        /// Number of workbooks already written to the split folder, which is also the number used
        /// for the next file; it is set to zero only in the constructor.
        /// </summary>
        private int _workBookNum;
        public string FileName { get; private set; }
        public string Suffix
        {
            get
            {
                // Any earlier split means the result was zipped.
                if (_workBookNum <= 0)
                {
                    return SuffixExcel;
                }
                return SuffixZip;
            }
        }

        #endregion

        #region 构造

        /// <summary>
        /// 创建工作簿、工作表、工作表样式
        /// </summary>
        public CheckResultExportExcel()
        {
            _workBookNum = 0;
            _strFileName = "";
            // The first workbook must exist before any row helper runs, because they all write
            // into the shared fields.
            CreateHssf(out _hssfworkbook, out _hssfSheet, out _hssfCellStyle);
        }

        /// <summary>
        /// 创建工作簿、工作表、工作表样式
        /// </summary>
        private void CreateHssf(out IWorkbook hssfWorkbook,out ISheet hssfSheet,out ICellStyle[] hssfCellStyles)
        {
            hssfWorkbook = new HSSFWorkbook();
            // One extra slot beyond the four column styles holds the centered style.
            hssfCellStyles = new ICellStyle[ColCount+1];
            hssfSheet = hssfWorkbook.CreateSheet("Sheet1");//创建Sheet
            // Widths are in 1/256 of a character, so 20 characters for column 0 and 60 for the
            // others.
            hssfSheet.SetColumnWidth(0, 20 * 256);
            hssfSheet.SetColumnWidth(1, 60 * 256);
            hssfSheet.SetColumnWidth(2, 60 * 256);
            hssfSheet.SetColumnWidth(3, 60 * 256);

            for (short i = 0; i < ColCount; i++)
            {
                hssfCellStyles[i] = GetStyle(hssfWorkbook.CreateCellStyle(), i);
            }
            //标题居中
            hssfCellStyles[ColCount] = GetStyle(hssfWorkbook.CreateCellStyle(), 0);
            hssfCellStyles[ColCount].Alignment = HorizontalAlignment.Center;
        }

        private ICellStyle GetStyle(ICellStyle hssfCellStyle, short spaceNum)
        {
            //右下左上的边框
            hssfCellStyle.WrapText = true;//换行
            hssfCellStyle.BorderBottom = BorderStyle.Thin;
            hssfCellStyle.BorderLeft = BorderStyle.Thin;
            hssfCellStyle.BorderRight = BorderStyle.Thin;
            hssfCellStyle.BorderTop = BorderStyle.Thin;
            hssfCellStyle.Indention = spaceNum; //缩进
            return hssfCellStyle;
        }

        #endregion

        #region  excel操作表格中内容
        /// <summary>
        /// 检测是否超过行数限制
        /// </summary>
        /// <param name="path"></param>
        /// <param name="rowNum"></param>
        /// <returns></returns>
        private int IsBeyondRowLimit(string path,int rowNum)
        {
            // Example: with rowNum 30000 the workbook is saved as CheckResult0.xls (post-increment
            // leaves the counter at 1) and 0 is returned, so the caller writes that row at the top
            // of the new sheet; the header row is not repeated there.
            if (rowNum > RowLimit && rowNum != 0)
            {
                string dicPath = System.IO.Path.Combine(path, _strFileName);
                if (!Directory.Exists(dicPath))
                {
                    Directory.CreateDirectory(dicPath);
                }
                using (FileStream filestream = new FileStream(System.IO.Path.Combine(dicPath, FilePrefix + (_workBookNum++).ToString() + SuffixExcel), FileMode.OpenOrCreate))
                {
                    _hssfworkbook.Write(filestream);
                }
                // Replaces all three shared fields, so any row written after this lands in the new
                // workbook.
                CreateHssf(out _hssfworkbook, out _hssfSheet, out _hssfCellStyle);
                return 0;//重新创建一个工作簿
            }
            return rowNum;
        }
        /// <summary>
        /// 创建标题
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="value"></param>
        private int CreateTitle(string path,int rowNum, string[] value)
        {
            rowNum = IsBeyondRowLimit(path, rowNum);
            IRow headerRow = _hssfSheet.CreateRow(rowNum++);
            for (int i = 0; i < ColCount; i++)
            {
                ICell hssfCell = headerRow.CreateCell(i);
                if (i == 1)
                {
                    // rowNum was already advanced, so rowNum - 1 is this row; columns 0 and 1
                    // become one cell.
                    _hssfSheet.AddMergedRegion(new CellRangeAddress(rowNum - 1, rowNum - 1, 0, 1));
                }
                // Each header cell gets its own centered style with a 25% grey square-pattern fill
                // instead of a style from the shared array.
                ICellStyle style = _hssfworkbook.CreateCellStyle();
                style = GetStyle(style, 0);
                style.Alignment = HorizontalAlignment.Center;
                style.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                style.FillPattern = FillPattern.Squares;
                style.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                hssfCell.CellStyle = style;
                if (i != 1)
                {
                    hssfCell.SetCellValue(value[i]);
                }
            }
            return rowNum;
        }
        //创建行
        private int CreateRow(string path,int rowNum, string[] value)
        {
            // Every cell uses style 0; value needs at least four entries, and index 1 is ignored
            // because that cell is merged into column 0.
            rowNum = IsBeyondRowLimit(path, rowNum);
            IRow headerRow = _hssfSheet.CreateRow(rowNum++);
            for (int i = 0; i < ColCount; i++)
            {
                ICell hssfCell = headerRow.CreateCell(i);
                if (i == 0)
                {
                    hssfCell.CellStyle = _hssfCellStyle[0];
                }
                if (i == 1)
                {
                    hssfCell.CellStyle = _hssfCellStyle[0];
                    _hssfSheet.AddMergedRegion(new CellRangeAddress(rowNum - 1, rowNum - 1, 0, 1));
                }
                if (i == 2)
                {
                    hssfCell.CellStyle = _hssfCellStyle[0];
                }
                if (i == 3)
                {
                    hssfCell.CellStyle = _hssfCellStyle[0];
                }
                if (i != 1)
                {
                    hssfCell.SetCellValue(value[i]);
                }
            }
            return rowNum;
        }
        /// <summary>
        /// 创建一行,设置样式
        /// </summary>
        /// <param name="rowNum">当前行数</param>
        /// <param name="value">单元格的值</param>
        /// <param name="spaceCount">相对于左边的缩进"空格"数量</param>
        private int CreateRow(string path,int rowNum, string value,short spaceCount)//合并一行
        {
            // Writes one text across all four columns; spaceCount picks the style from the shared
            // array, so it must be 0 to 4, and 4 gives the centered style.
            rowNum = IsBeyondRowLimit(path, rowNum);
            IRow headerRow = _hssfSheet.CreateRow(rowNum++);
            for (int i = 0; i < ColCount; i++)
            {
                ICell hssfCell = headerRow.CreateCell(i);
                if (i == 0)
                {
                    hssfCell.SetCellValue(value);
                }
                hssfCell.CellStyle = _hssfCellStyle[spaceCount];
            }
            // Merging after the loop joins the four styled cells into one, which shows the text
            // from column 0.
            _hssfSheet.AddMergedRegion(new CellRangeAddress(rowNum - 1, rowNum - 1, 0, ColCount - 1));
            return rowNum;
        }
        #endregion

        /// <summary>
        /// 创建Excel
        /// </summary>
        /// <param name="path"></param>
        /// <param name="context"></param>
        /// <param name="checkErrorResult"></param>
        /// <param name="summaryItems"></param>
        public void CreateExcel(string path,IContext context,List<CheckErrorData> checkErrorResult, List<string> summaryItems)
        {
            // A new GUID on each call keeps output from separate exports from sharing names in
            // path.
            _strFileName = Guid.NewGuid().ToString();
            int rowNum = 0;
            //处理汇总结果
            foreach(var item in summaryItems)
            {
                rowNum = CreateRow(path, rowNum, item, 0);
            }
            // The blank row separates the summary from the error section.
            rowNum = CreateRow(path, rowNum, "", 0);
            rowNum = CreateRow(path, rowNum, "审核错误信息", 0);
            rowNum = CreateTitle(path, rowNum, _title);

            foreach (CheckErrorData data in checkErrorResult)
            {
                // Column order: expression, merged blank, description, context data.
                string[] detail = new string[]{data.Expression ,"",data.Description,data.ContextData};
                rowNum = CreateRow(path, rowNum, detail);
            }

            string file;
            string xlsFileName;
            // The last workbook is never saved by IsBeyondRowLimit, so it goes into the folder
            // under the current counter; after one split the folder holds CheckResult0.xls and
            // CheckResult1.xls.
            if (_workBookNum > 0)
            {
                xlsFileName = FilePrefix + _workBookNum.ToString()+SuffixExcel;
                file = System.IO.Path.Combine(path, _strFileName);//文件目录
                file = System.IO.Path.Combine(file, xlsFileName);     //目录+文件名                  
            }
            else
            {
                var defaultXlsFileName = _strFileName + SuffixExcel;
                file = System.IO.Path.Combine(path, defaultXlsFileName);//文件目录
                // FileName holds only the name, without path, for the caller to combine.
                FileName = defaultXlsFileName;
            }

            using (FileStream filestream = new FileStream(file, FileMode.OpenOrCreate))
            {
                _hssfworkbook.Write(filestream);
            }

            //需要压缩
            if (_workBookNum > 0)
            {
                string filedic = System.IO.Path.Combine(path, _strFileName);
                string filezip = System.IO.Path.Combine(path, _strFileName+SuffixZip);

                CultureInfo Language = Thread.CurrentThread.CurrentCulture;
                // The zip is built under the zh-CN culture, and the previous culture is put back
                // right after.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
                FastZip fz = new FastZip();
                // The zip is created beside the folder rather than inside it; recursion is on and
                // a null filter takes every file.
                fz.CreateZip(filezip, filedic, true, null);//压缩目录
                Thread.CurrentThread.CurrentCulture = Language;

                FileName = _strFileName + SuffixZip;
                //删除目录
                Directory.Delete(filedic, true);
            }
            
        }
    }
}
