/*
 * An Exception that carries an import or export message; only code in this assembly can create
 * one.
 */
using System;

namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 导入异常
    /// </summary>
    public class ImportExportException : Exception
    {
        internal ImportExportException(string errorMsg)
            : base(errorMsg)
        {
        }
    }
}
