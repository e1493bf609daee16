/*
 * Writes grids directly into an Excel file through GridData2Excel, using one file stream that
 * stays open for the whole export. Calls must go Begin, then GridToExcel once per sheet, then End
 * to finish the workbook, then Dispose to close the file.
 */
using System;
using System.IO;
using com.miletra.grid;

namespace CaltaFen.ROL.Export
{
    internal class ExportByNpoi : ExportExcel
    {
        /// <summary>
        /// NPOI生成并转换Excel的辅助类
        /// </summary>
        private GridData2Excel _gridData2Excel;

        /// <summary>
        /// FIleStream的类
        /// </summary>
        private FileStream _fileStream;

        #region 构造方法

        /// <summary>
        /// NPOI构造函数
        /// </summary>
        /// <param name="excelType">Excel的类型</param>
        /// <param name="excelFileName">Excel文件名</param>
        /// <param name="isExpBkColor">是否导出颜色</param>
        /// <param name="isExpFormStyle">是否导出表单样式</param>
        internal ExportByNpoi(string rootFilePath, ExcelType excelType, string excelFileName, bool isExpBkColor, bool isExpFormStyle)
            : base(rootFilePath, excelType, excelFileName, isExpBkColor, isExpFormStyle)
        {
        }

        #endregion

        #region 事件方法

        /// <summary>
        /// NPOI Begin事件的方法 创建GridData2Excel
        /// </summary>
        public override void Begin()
        {
            // FileMode.CreateNew throws IOException if ExcelFilePath already exists, so an
            // existing file is never overwritten.
            _fileStream = new FileStream(ExcelFilePath, FileMode.CreateNew);
            // The legacy format is chosen only when the name ends in "xls", ignoring case. A name
            // ending in "xlsx" ends in "x", so it gets the 2007 format.
            _gridData2Excel = new GridData2Excel(_fileStream,  ExcelFileName.EndsWith("xls", StringComparison.OrdinalIgnoreCase));
            _gridData2Excel.IsExportBackColor = _isExpBkColor;
            _gridData2Excel.IsExportFormStyle = _isExpFormStyle;
        }

        /// <summary>
        /// NPOI End事件的方法 执行GridData2Excel的Dispose方法
        /// </summary>
        public override void End()
        {
            if (_gridData2Excel != null)
            {
                _gridData2Excel.Dispose();
            }
        }

        public override void GridToExcel(GridData gridData, string sheetName)
        {
            // Requires Begin to have run; before that _gridData2Excel is null.
            _gridData2Excel.WriteGridData(gridData, sheetName);
        }

        /// <summary>
        /// 文件流的关闭方法
        /// </summary>
        public override void Dispose()
        {
            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream.Dispose();
            }
        }

        #endregion
    }
}
