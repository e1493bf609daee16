/*
 * Produces an Excel file in two stages through an external converter. Each grid passed to
 * GridToExcel is saved as a dat file in the given folder, and End then runs the converter over
 * that whole folder to write ExcelFilePath. Begin and Dispose do nothing, so all the work happens
 * in GridToExcel and End, which must be called in that order.
 */
using System.IO;
using com.miletra.grid;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// The inherited GridsToExcel routes each sheet through GridToExcel, so per-sheet dat failures
    /// reach the finished-event handlers, while a converter failure in End is thrown.
    /// </summary>
    internal class ExportByDat : ExportExcel
    {
        /// <summary>
        /// Dat文件落地时，所在的文件夹路径
        /// </summary>
        private readonly string _datFolder;

        /// <summary>
        /// 调用外部工具的命令地址
        /// </summary>
        private readonly string _commandAddressGridToXls = GetGridsToXls("GridsToXls.exe");

        #region 构造方法

        /// <summary>
        /// 通过Dat文件生成Excel需要的构造函数
        /// </summary>
        /// <param name="excelType">Excel的类型</param>
        /// <param name="excelFileName">Excel文件名</param>
        /// <param name="datFolder">SubGrid信息文件夹</param>
        /// <param name="isExpBkColor">是否导出颜色</param>
        /// <param name="isExpFormStyle">是否导出表单样式</param>
        internal ExportByDat(string rootFilePath, ExcelType excelType, string excelFileName, string datFolder, bool isExpBkColor, bool isExpFormStyle)
            : base(rootFilePath, excelType, excelFileName, isExpBkColor, isExpFormStyle)
        {
            _datFolder = datFolder;
        }

        /// <summary>
        /// 根据传入的参数获取外围转换Excel工具的路径
        /// </summary>
        /// <param name="fileName">转换Excel工具名称</param>
        /// <returns>转换Excel工具路径</returns>
        private static string GetGridsToXls(string fileName)
        {
            // The converter is expected at
            // BaseDirectory\Modules\DataExchange\DataImportExport\tool\GridsToXls.exe; this path
            // is computed once per instance.
            var rootFilePath = System.AppDomain.CurrentDomain.BaseDirectory;
            var fileFolder = Path.Combine(rootFilePath, "Modules");
            fileFolder = Path.Combine(fileFolder, "DataExchange");
            fileFolder = Path.Combine(fileFolder, "DataImportExport");
            fileFolder = Path.Combine(fileFolder, "tool");
            fileFolder = Path.Combine(fileFolder, fileName);
            return fileFolder;
        }

        #endregion

        #region 事件方法

        /// <summary>
        /// 开始通过Dat文件生成Excel的方法
        /// </summary>
        public override void Begin()
        {
        }

        /// <summary>
        /// 结束通过Dat文件生成Excel的方法
        /// </summary>
        public override void End()
        {
            //导excel
            SaveExcelFile(ExcelFileName, ExcelFilePath, _datFolder);
        }

        /// <summary>
        /// 将传入的gridData保存到指定的文件夹路径中 
        /// </summary>
        /// <param name="gridData">需要保存的GridData</param>
        /// <param name="sheetName">对应的SheetName</param>
        public override void GridToExcel(GridData gridData, string sheetName)
        {
            // Sheet names become dat file names with '+' and invalid characters replaced and the
            // fixed prefix 00000_ added, so two sheets whose cleaned names match write to the same
            // file.
            var datName = CheckDatFileName(sheetName);
            var datFilePath = Path.Combine(_datFolder, datName);
            //导出dat文件
            SaveDatFile(sheetName, gridData, datFilePath);
        }

        /// <summary>
        /// 导出操作完成后执行的方法
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion

        #region 保存Excel和Dat文件的方法

        /// <summary>
        /// 保存GridData到指定的文件路径中，生成的文件后缀名为dat
        /// </summary>
        /// <param name="datFileName">dat文件名</param>
        /// <param name="gridData">需要保存的GridData</param>
        /// <param name="dataFileAddress">保存的完整路径</param>
        /// <returns>生成的dat文件路径</returns>
        private string SaveDatFile(string datFileName, GridData gridData, string dataFileAddress)
        {
            // SaveAsDatFile returns null when no file appeared. File.Exists(null) is false, so
            // that case ends in a FileNotFoundException carrying the sheet name.
            Export ea = new Export();
            string returnValue = ea.SaveAsDatFile(gridData, dataFileAddress);
            if (!File.Exists(returnValue))
            {
                throw new FileNotFoundException(ExportException.ExGridToDat, datFileName);
            }
            return returnValue;
        }

        /// <summary>
        /// 保存Excel文件为指定的文件路径
        /// </summary>
        /// <param name="excelFileName">Excel文件名</param>
        /// <param name="excelFilePath">Excel文件路径</param>
        /// <param name="datParentFolder">Dat文件所在的父路径</param>
        private void SaveExcelFile(string excelFileName, string excelFilePath, string datParentFolder)
        {
            Export ea = new Export();
            string errMsg = string.Empty;
            // Blocks until the converter finishes or its timeout passes. On a false result the
            // converter's message is wrapped in an ExportException naming the Excel file.
            if (!ea.ExportDatToExcel(datParentFolder, excelFilePath,
                _commandAddressGridToXls, excelFileName, _isExpBkColor, _isExpFormStyle, out errMsg))
            {
                throw new ExportException(excelFileName, "数据导出失败：" + errMsg);
            }
            // Checked again so that a run reported as successful but leaving no file still raises
            // an error.
            if (!File.Exists(excelFilePath))
            {
                throw new FileNotFoundException(ExportException.ExExcelFileNotFound, excelFileName);
            }
        }

        #endregion
    }
}
