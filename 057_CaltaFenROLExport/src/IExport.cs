using com.miletra.grid;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 表格导出：把 GridData 存为 dat 文件，再由外部转换工具把 dat 文件转为 Excel 文件。
    /// </summary>
    public interface IExport
    {
        /// <summary>保存为 dat 文件，返回文件路径；没有生成时返回 null。</summary>
        string SaveAsDatFile(GridData gridData, string datAddress);

        /// <summary>将一个 dat 文件导出为 Excel 文件，成功返回 true，失败时 errorMsg 说明原因。</summary>
        bool ExportDatToExcel(string datFileAddress, string excelFileAddress, string commandAddress, string fileName,
            bool isExportBackColor, bool isExportFormStyle, out string errorMsg);

        /// <summary>将一个文件夹中的 dat 文件导出为一个 Excel 文件，成功返回 true，失败时 errMsg 说明原因。</summary>
        bool ExportDatsToExcel(string datsDiretoryAddress, string excelFileAddress, string commandAddress, string fileName,
            bool isExportBackColor, bool isExportFormStyle, out string errMsg);
    }
}
