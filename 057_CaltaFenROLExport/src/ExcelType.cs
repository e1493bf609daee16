namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 导出的Excel文件类型：Excel 97-2003 的 .xls，或 Excel 2007 起的 .xlsx。
    /// 调用处对同一类型用了不同的名字，同值的成员是同一类型。
    /// </summary>
    public enum ExcelType
    {
        /// <summary>
        /// Excel 97-2003（.xls）
        /// </summary>
        Excel = 0,
        Excel2003 = Excel,
        Xls = Excel,
        XLS = Excel,
        et_Xls = Excel,

        /// <summary>
        /// Excel 2007 及以后（.xlsx）
        /// </summary>
        Excel2007 = 1,
        Excel2013 = Excel2007,
        Xlsx = Excel2007
    }
}
