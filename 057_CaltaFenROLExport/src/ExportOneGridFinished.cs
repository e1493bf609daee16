using System;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 一个表格（工作表）导出完成时的通知：工作表名，以及导出失败时的异常（成功时为 null）
    /// </summary>
    public delegate void ExportOneGridFinished(string sheetName, Exception ex);
}
