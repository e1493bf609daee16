/*
 * Builds a binary .xls report of one check run's results with NPOI, and zips several workbooks
 * when the report is long. The nested statistics class loads a text summary and two grouped result
 * sets at construction. CreateExcel then writes the summary, a section grouped by check kind and a
 * section grouped by report, one row at a time. Each row writer first asks IsBeyondRowLimit
 * whether the sheet is full; if it is, the current workbook is saved into a folder named for this
 * export, and a fresh workbook, sheet and styles replace the shared fields. At the end the last
 * workbook is saved either on its own or into that folder, which is then zipped and removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace CaltaFen.ROL.ModelDefine.CheckCal.DataAccess
{
    /// <summary>
    /// 将IDao的数据以Excel格式写出
    /// </summary>
    internal class CheckResultExportExcel
    {
        /// <summary>
        /// Each report row spans four columns, with the first two merged for the item name.
        /// </summary>
        private const int ColCount = 4;
        /// <summary>
        /// Highest row index a sheet may use. When a write would use index 30000, the current
        /// workbook is saved first, so each split workbook holds 30000 rows, indices 0 to 29999.
        /// </summary>
        private const int RowLimit = 29999;
        private const string FilePrefix = "CheckResult";
        private const string SuffixExcel = ".xls";
        private const string SuffixZip = ".zip";
        /// <summary>
        /// 导出的文件名
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// 导出文件的后缀名
        /// </summary>
        public string Suffix => _workBookNum > 0 ? SuffixZip : SuffixExcel ;

        /// <summary>
        /// 导出结果的统计信息
        /// </summary>
        private readonly CheckStatisticalResults _checkStatisticalResults;

        /// <summary>
        /// 导出合并单元格标题
        /// </summary>
        private readonly string[] _title = { "审核项目", "", "条数", "提示内容"};

        #region NPIO导出需要用到的字段

        private IWorkbook _hssfworkbook;
        private ICellStyle[] _hssfCellStyle;
        private ISheet _hssfSheet;
        private string _strFileName;
        /// <summary>
        /// Count of workbooks already saved to the split folder; it also numbers their files
        /// CheckResult0, CheckResult1 and so on.
        /// </summary>
        private int _workBookNum;
        #endregion

        /// <summary>
        /// 创建将导出的数据
        /// </summary>
        /// <param name="iDao"></param>
        /// <param name="checkId"></param>
        public CheckResultExportExcel(IDao iDao, Guid checkId)
        {
            _checkStatisticalResults = new CheckStatisticalResults(iDao, checkId);
            _workBookNum = 0;
            _strFileName = "";
            // The statistics are loaded here, before any file work, so an empty check id or a null
            // data access object throws from the constructor.
            CreateHssf(out _hssfworkbook, out _hssfSheet, out _hssfCellStyle);
        }

        private static void CreateHssf(out IWorkbook hssfWorkbook, out ISheet hssfSheet, out ICellStyle[] hssfCellStyles)
        {
            hssfWorkbook = new HSSFWorkbook();
            // Five styles are built: indices 0 to 3 carry an indent equal to their index, and
            // index 4 has no indent but is centered, for the count column.
            hssfCellStyles = new ICellStyle[5];
            hssfSheet = hssfWorkbook.CreateSheet("Sheet1");
            // Widths are in 1/256 of a character, giving 20 and 60 characters; column 2 keeps the
            // default width.
            hssfSheet.SetColumnWidth(0, 256 * 20);
            hssfSheet.SetColumnWidth(1, 256 * 60);
            hssfSheet.SetColumnWidth(3, 256 * 60);

            for (short i = 0; i < ColCount; i++)
            {
                hssfCellStyles[i] = GetStyle(hssfWorkbook.CreateCellStyle(), i);
            }
            hssfCellStyles[4] = GetStyle(hssfWorkbook.CreateCellStyle(), 0);
            hssfCellStyles[4].Alignment = HorizontalAlignment.Center;
        }

        private static ICellStyle GetStyle(ICellStyle hssfCellStyle, short spaceNum)
        {
            hssfCellStyle.WrapText = true;
            hssfCellStyle.BorderBottom = BorderStyle.Thin;
            hssfCellStyle.BorderLeft = BorderStyle.Thin;
            hssfCellStyle.BorderRight = BorderStyle.Thin;
            hssfCellStyle.BorderTop = BorderStyle.Thin;
            hssfCellStyle.Indention = spaceNum;
            return hssfCellStyle;
        }

        private int IsBeyondRowLimit(string path, int rowNum)
        {
            if (rowNum > RowLimit && rowNum != 0)
            {
                // The split folder sits under the export path and is named by the Guid that
                // CreateExcel assigns, so CreateExcel must run before any rollover.
                string directoryString = Path.Combine(path, _strFileName);
                if (!Directory.Exists(directoryString))
                {
                    Directory.CreateDirectory(directoryString);
                }
                string fileInfoSheet = FilePrefix + (_workBookNum++).ToString() + SuffixExcel;
                using (FileStream xfile = new FileStream(Path.Combine(directoryString, fileInfoSheet), FileMode.OpenOrCreate))
                {
                    _hssfworkbook.Write(xfile);
                }
                // Because the shared fields are replaced here, each row writer calls this method
                // first and writes only at the index it returns.
                CreateHssf(out _hssfworkbook, out _hssfSheet, out _hssfCellStyle);
                return 0;
            }
            return rowNum;
        }

        private int CreateTitle(string path, int rowNum, string[] value)
        {
            rowNum = IsBeyondRowLimit(path, rowNum);
            // The post-increment hands the next free index back to the caller, so the merge below
            // uses rowNum - 1 for the row just created.
            IRow rowTitle = _hssfSheet.CreateRow(rowNum++);
            for (int i = 0; i < ColCount; i++)
            {
                ICell cellTitle = rowTitle.CreateCell(i);
                if (i == 1)
                {
                    _hssfSheet.AddMergedRegion(new CellRangeAddress(rowNum - 1, rowNum - 1, 0, 1));
                }
                ICellStyle style = _hssfworkbook.CreateCellStyle();
                style = GetStyle(style, 0);
                style.Alignment = HorizontalAlignment.Center;
                style.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                style.FillPattern = FillPattern.Squares;
                style.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                cellTitle.CellStyle = style;
                // Column 1 lies inside the merged region and is never written, so value[1] is
                // never read.
                if (i != 1)
                {
                    cellTitle.SetCellValue(value[i]);
                }
            }
            return rowNum;
        }

        private int CreateRow(string path, int rowNum, string[] value)
        {
            rowNum = IsBeyondRowLimit(path, rowNum);
            IRow row = _hssfSheet.CreateRow(rowNum++);
            for (int i = 0; i < ColCount; i++)
            {
                ICell cell = row.CreateCell(i);
                if (i == 0)
                {
                    // Column 0 holds the item text with a three-level indent. Once merged with
                    // column 1 it fills both, and column 1 keeps only its style for the border.
                    cell.CellStyle = _hssfCellStyle[3];
                }
                else if (i == 1)
                {
                    cell.CellStyle = _hssfCellStyle[0];
                    _hssfSheet.AddMergedRegion(new CellRangeAddress(rowNum - 1, rowNum - 1, 0, 1));
                }
                else if (i == 2)
                {
                    cell.CellStyle = _hssfCellStyle[4];
                }
                else if (i == 3)
                {
                    cell.CellStyle = _hssfCellStyle[0];
                }
                if (i != 1)
                {
                    cell.SetCellValue(value[i]);
                }
            }
            return rowNum;
        }

        /// <summary>
        /// Writes one text line across all four merged columns. spaceCount selects the style, so 0,
        /// 1 and 2 give increasing indentation for the summary, section and group headings.
        /// </summary>
        private int CreateRow(string path, int rowNum, string value, short spaceCount)
        {
            rowNum = IsBeyondRowLimit(path, rowNum);
            IRow row = _hssfSheet.CreateRow(rowNum++);
            for (int i = 0; i < ColCount; i++)
            {
                ICell cell = row.CreateCell(i);
                if (i == 0)
                {
                    cell.SetCellValue(value);
                }
                cell.CellStyle = _hssfCellStyle[spaceCount];
            }
            _hssfSheet.AddMergedRegion(new CellRangeAddress(rowNum - 1, rowNum - 1, 0, ColCount - 1));
            return rowNum;
        }

        #region 写入详细信息

        /// <summary>
        /// Writes one row for each entry in each formula's list, and returns the incoming index
        /// unchanged for an empty dictionary. isByFormStatistical takes the count from entry
        /// position 2 instead of 1, while position 0 supplies the item text in both cases.
        /// </summary>
        private int WriteIntoInfo(string path, IFormulaDefinitionsController formulaController, ISimpleAccess simpleAccess, int rowCount, Dictionary<int, List<string[]>> infos, bool isByFormStatistical)
        {
            //是一个不存在的键值对，说明没有内容
            if (infos.Count == 0)
            {
                return rowCount;
            }

            foreach (var item in infos)
            {
                string[] row = new string[ColCount];
                foreach (var content in item.Value)
                {
                    var fmlId = item.Key;
                    // Negative ids are looked up as system formulas and shown as the id in
                    // brackets. For example, id -3 with text "X" and count "5" gives "【-3】：X" and
                    // "5条".
                    if (fmlId < 0)
                    {
                        row[0] = @"【" + item.Key.ToString() + @"】";
                        FormulaDefine formulaDefine = simpleAccess.QuerySystemFormula(fmlId);
                        if (formulaDefine !=null)
                        {
                            row[3] = formulaDefine.Description;
                        }
                        else
                        {
                            row[3] = "";
                        }
                    }
                    else
                    {
                        FormulaDefine formulaDefine = formulaController.QueryFormulaDefine(fmlId);
                        if (formulaDefine != null)
                        {
                            row[0] = formulaDefine.Code;
                            row[3] = formulaDefine.Description;
                        }
                        else
                        {
                            // An unknown positive id falls back to the bare id as its code, with
                            // an empty description.
                            row[0] = item.Key.ToString();
                            row[3] = "";
                        }
                    }
                    row[1] = content[0];
                    if (isByFormStatistical)
                    {
                        row[2] = content[2];
                    }
                    else
                    {
                        row[2] = content[1];
                    }
                    // Column 0 carries both code and text because it is merged with column 1,
                    // which is never written.
                    row[0] = row[0] + @"：" + row[1];
                    row[2] = row[2] + @"条";
                    row[3] = row[3];

                    rowCount = CreateRow(path, rowCount, row);
                }

            }
            return rowCount;
        }

        #endregion

        /// <summary>
        /// 通过数据创建excel文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="context"></param>
        public void CreateExcel(string path, CaltaFen.Nep.IContext context)
        {
            // A new Guid names both the split folder and the output file, so repeated exports to
            // the same path do not share names.
            _strFileName = Guid.NewGuid().ToString();
            int rowCount = 0;
            foreach (string content in _checkStatisticalResults.GetSummary())
            {
                rowCount = CreateRow(path, rowCount, content, 0);
            }
            rowCount = CreateRow(path, rowCount, @"", 0);
            rowCount = CreateRow(path, rowCount, "审核错误信息统计", 0);

            IFormulaDefinitionsController formulaController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);

            rowCount = CreateRow(path, rowCount, @"按审核公式类型统计", 1);
            rowCount = CreateTitle(path, rowCount, _title);

            foreach (var item in _checkStatisticalResults.GetFormulaInfos())
            {
                // Group keys are cast to FormulaCheckKind to pick a heading, and the count
                // dictionary must hold the same key or the lookup throws.
                rowCount = CreateRow(path, rowCount, FmlCheck.ErrorCommonString.stByWhichError[(FormulaCheckKind)item.Key] + "【" + _checkStatisticalResults.GetFormulaInfosCount()[item.Key] + @"条】", 2);
                rowCount = WriteIntoInfo(path, formulaController, simpleAccess, rowCount, item.Value, false);
            }
            
            rowCount = CreateRow(path, rowCount, @"", 0);
            rowCount = CreateRow(path, rowCount, @"按报表统计", 1); 
            rowCount = CreateTitle(path, rowCount, _title);
            foreach (var item in _checkStatisticalResults.GetFromInfos())
            {
                rowCount = CreateRow(path, rowCount, item.Key + "【" + _checkStatisticalResults.GetFromStaticCount()[item.Key] + @"条】", 2);
                rowCount = WriteIntoInfo(path, formulaController, simpleAccess, rowCount, item.Value, true);
            }

            FileStream outFile;
            string fullPath=@"";
            // If any rollover happened, the last workbook joins the others in the folder under the
            // next number. Otherwise it is written straight to the path as the Guid plus .xls.
            if (_workBookNum>0)
            {
                string infoFileName = FilePrefix + _workBookNum.ToString() + SuffixExcel;
                fullPath = Path.Combine(path, _strFileName);
                fullPath = Path.Combine(fullPath, infoFileName);
            }
            else
            {
                var excelName = _strFileName+SuffixExcel;
                fullPath = Path.Combine(path, excelName);
                FileName = excelName;
            }
            using (outFile = new FileStream(fullPath, FileMode.OpenOrCreate))
            {
                _hssfworkbook.Write(outFile);
            }

            if (_workBookNum > 0)
            {
                string zipPath = Path.Combine(path, _strFileName);
                string zipInfo = Path.Combine(path, _strFileName + SuffixZip);

                var ci = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN"); // 当前线程处于非 ZIP 兼容字符集的语言环境（如“zh-CN”）中，如果要使用 ZIP API 来支持其它语言。
                var fz = new FastZip();
                // Recursively zips the whole split folder into the Guid plus .zip beside it, with
                // no file filter.
                fz.CreateZip(zipInfo, zipPath, true, null);
                Thread.CurrentThread.CurrentCulture = ci;

                // FileName now ends in .zip, matching Suffix, which reads .zip whenever
                // _workBookNum is above zero.
                FileName = _strFileName + SuffixZip;

                // The folder is deleted only after the zip is written, which leaves just the
                // archive that FileName names.
                Directory.Delete(zipPath, true);

            }

        }

        #region 内部私有类
        /// <summary>
        /// 统计数据的格式化信息，从检核结果存储的类中获取相应的统计信息
        /// </summary>
        private class CheckStatisticalResults
        {
            #region 存储统计信息

            private readonly ErrorInfo _errorInfo;
            private readonly CheckDataAccessImpl _checkDataAccessImpl;
            private readonly List<string> _summary;
            private readonly Dictionary<int, Dictionary<int, List<string[]>>> _formulaInfos;
            private readonly Dictionary<int, int> _formulaInfosCount = new Dictionary<int, int>(3);

            private readonly Dictionary<string, Dictionary<int, List<string[]>>> _formInfos;
            private readonly Dictionary<string, int> _formStaticCount = new Dictionary<string, int>();
            #endregion

            public CheckStatisticalResults(IDao iDao, Guid checkId)
            {
                if (checkId == Guid.Empty)
                {
                    throw new ArgumentNullException("checkId");
                }
                if (iDao == null)
                {
                    throw new ArgumentNullException("iDao");
                }
                _checkDataAccessImpl = new CheckDataAccessImpl(iDao);
                _errorInfo = ErrorInfo.InstanceWithClass(iDao);

                // The summary text loses its carriage returns and its final character before being
                // split on line feeds, so "a\r\nb\n" becomes the lines a and b.
                string summaryStr = _errorInfo.GetCheckBaseInfoHtml(checkId, true);
                summaryStr = summaryStr.Replace("\r", "");
                summaryStr = summaryStr.Substring(0, summaryStr.Length - 1);
                _summary = summaryStr.Split('\n').ToList();

                // Each call receives a count dictionary that CreateExcel later indexes by the keys
                // of the returned groups.
                _formulaInfos = _checkDataAccessImpl.GetStaticsFormulaInfo(checkId, _formulaInfosCount);

                _formInfos = _checkDataAccessImpl.GetStaticsFormInfo(checkId, _formStaticCount);
            }

            public List<string> GetSummary()
            {
                return _summary;
            }

            public Dictionary<int, int> GetFormulaInfosCount()
            {
                return _formulaInfosCount;
            }
            public Dictionary<int, Dictionary<int, List<string[]>>> GetFormulaInfos()
            {
                return _formulaInfos;
            }

            public Dictionary<string, int> GetFromStaticCount()
            {
                return _formStaticCount;
            }
            public Dictionary<string, Dictionary<int, List<string[]>>> GetFromInfos()
            {
                return _formInfos;
            }

        }
        #endregion
    }
}
