/*
 * Base for the Excel exporters. It fixes the output file name and path at construction and drives
 * a sequence of grid-to-sheet writes. Subclasses supply Begin, GridToExcel, End and Dispose.
 * GridsToExcel calls GridToExcel once per dictionary entry and reports each sheet's outcome
 * through OneGridExportFinishedEvent. The static helpers build file names that carry a required
 * suffix and have '+' and invalid characters replaced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using com.miletra.grid;
using CaltaFen.Util;

namespace CaltaFen.ROL.Export
{
    internal abstract class ExportExcel : IDisposable
    {
        #region 字段
        
        protected readonly string _rootPath;

        /// <summary>
        /// Excel文件名
        /// </summary>
        public readonly string ExcelFileName;

        /// <summary>
        /// Excel文件名
        /// </summary>
        public readonly string ExcelFileNameWithoutEx;

        /// <summary>
        /// Excel文件路径
        /// </summary>
        public readonly string ExcelFilePath;

        /// <summary>
        /// 是否导出颜色的标识
        /// </summary>
        protected readonly bool _isExpBkColor;

        /// <summary>
        /// 是否导出表单样式的标识
        /// </summary>
        protected readonly bool _isExpFormStyle;

        /// <summary>
        /// 导出文件完后执行的方法
        /// </summary>
        private ExportOneGridFinished _eventOneGridFinished;

        #endregion
        
        #region 事件方法

        /// <summary>
        /// 保存Excel执行方法
        /// </summary>
        public abstract void Begin();

        /// <summary>
        /// 保存Excel文件执行方法
        /// </summary>
        public abstract void End();

        /// <summary>
        /// 将Grid转换为Excel的方法
        /// </summary>
        /// <param name="gridData">需要转换的Grid</param>
        /// <param name="sheetName">对应的Sheet名</param>
        public abstract void GridToExcel(GridData gridData, string sheetName);

        /// <summary>
        /// 执行的方法
        /// </summary>
        public abstract void Dispose();

        #endregion
        
        #region 构造方法

        /// <summary>
        /// NPOI构造函数
        /// </summary>
        /// <param name="excelType">Excel的类型</param>
        /// <param name="excelFileName">Excel文件名</param>
        /// <param name="isExpBkColor">是否导出颜色</param>
        /// <param name="isExpFormStyle">是否导出表单样式</param>
        protected ExportExcel(string rootPath, ExcelType excelType, string excelFileName, bool isExpBkColor, bool isExpFormStyle)
        {
            this._rootPath = rootPath;
            if (excelType == ExcelType.Excel)
            {
                // ExcelType.Excel selects FileTypes.Excel and every other value selects
                // FileTypes.Excel2007; CheckFileName appends that suffix only if the name lacks
                // it.
                ExcelFileName = CheckFileName(excelFileName, FileTypes.Excel);
            }
            else
            {
                ExcelFileName = CheckFileName(excelFileName, FileTypes.Excel2007);
            }
            // Taken from the raw argument, so it is unfiltered, and it is null or empty when no
            // name was given, even though ExcelFileName then gets a timestamp name.
            ExcelFileNameWithoutEx = Path.GetFileNameWithoutExtension(excelFileName);
            this._isExpBkColor = isExpBkColor;
            this._isExpFormStyle = isExpFormStyle;
            // Both subclasses write to this combined path, so the root folder must be set
            // correctly by whoever builds the exporter.
            ExcelFilePath = Path.Combine(this._rootPath, ExcelFileName);
        }

        #endregion

        #region 事件

        public event ExportOneGridFinished OneGridExportFinishedEvent
        {
            // Synchronized accessors lock on the instance, so handlers added or removed from
            // several threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._eventOneGridFinished += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._eventOneGridFinished -= value;
            }
        }

        #endregion

        #region 导出比较慢方法
        
        /// <summary>
        /// Errors are caught per sheet and handed to the handlers with the sheet name, so one
        /// failed grid does not stop the rest. With no subscriber, such errors are dropped here.
        /// </summary>
        public void GridsToExcel(Dictionary<string, GridData> grids)
        {
            foreach (var grid in grids)
            {
                try
                {
                    this.GridToExcel(grid.Value, grid.Key);

                    if (this._eventOneGridFinished!=null)
                    {
                        // A null exception tells the handler that this sheet succeeded.
                        this._eventOneGridFinished(grid.Key,null);
                    }
                }
                catch (System.Exception exception)
                {
                    if (this._eventOneGridFinished != null)
                    {
                        this._eventOneGridFinished(grid.Key, exception);
                    }
                }
                
            }
        }
        #endregion

        #region 公用方法

        /// <summary>
        /// 判定Dat文件的名称 
        /// 过滤 dat 文件名中包含的 + 字符。
        /// 在 dat 文件名前加序列号
        /// </summary>
        /// <param name="datFileName">需要判定的Dat文件名</param>
        /// <returns>判定完成的Dat文件名</returns>
        public static string CheckDatFileName(string datFileName)
        {
            if (string.IsNullOrEmpty(datFileName))
            {
                // A null or empty sheet name maps to a fixed default file name.
                return "00000_grid.dat";
            }
            datFileName = FilterInvalidCharInFileName(datFileName);
            // For example, "A+B" is filtered to "A_B", prefixed to "00000_A_B", and then given the
            // Dat suffix by CheckFileName.
            datFileName = "00000_" + datFileName;
            return CheckFileName(datFileName, FileTypes.Dat);
        }

        /// <summary>
        ///  判断所需要保存Excel文件对应文件名称
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="fileType">文件类型(结尾必须和fileName保持一致)</param>
        /// <returns>返回保存后Excel文件的名称</returns>
        public static string CheckFileName(string fileName, FileType fileType)
        {
            string fileTypeFix = fileType.Suffix;
            if (string.IsNullOrEmpty(fileName))
            {
                // An empty name becomes a yyyyMMddHHmmss timestamp plus the suffix, so two such
                // exports in the same second get the same name.
                return DateTime.Now.ToString("yyyyMMddHHmmss") + fileTypeFix;
            }
            // EndsWith(string) here is culture-sensitive and case-sensitive, so a name whose
            // suffix differs only in letter case gets the suffix appended again.
            if (fileName.EndsWith(fileTypeFix))
            {
                return FilterInvalidCharInFileName(fileName);
            }
            var fileTempName = fileName + fileTypeFix;
            return FilterInvalidCharInFileName(fileTempName);
        }

        /// <summary>
        /// 过滤根据名称生成的文件
        /// </summary>
        /// <param name="fileName">需要过滤的文件名</param>
        /// <returns>生成的文件</returns>
        public static string FilterInvalidCharInFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            // '+' is replaced first; FileUtil handles the remaining characters that are invalid in
            // file names.
            fileName = fileName.Replace("+", "_");
            //去除不能作为文件名的字符      
            return FileUtil.ReplaceInvalidCharsInFilename(fileName);
        }

        #endregion
    }
}
