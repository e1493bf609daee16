using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Library;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.DownLoad
{
    /// <summary>
    /// Byte-backed, and 0 means keep the files. Default values therefore delete nothing.
    /// </summary>
    public enum DeleteType : byte
    {
        NoDelete = 0,
        DeleteParentFolder = 1,
        DeleteFile = 2,
        /// <summary>
        /// File: the value DownLoadHandle.ProcessRequest uses.
        /// </summary>
        File = 3,
        /// <summary>
        /// File only: the value DataInputFmlPlugin.ExportCheckResultToExcel uses.
        /// </summary>
        FileOnly = 4,
        /// <summary>
        /// Folder: the value DownLoadHandle.ProcessRequest uses.
        /// </summary>
        Folder = 5,
        /// <summary>
        /// None: the value EntryModel.DownloadInfo uses.
        /// </summary>
        None = 6,
        /// <summary>
        /// One: the single temporary file ExportLogInfo.LogDownLoadInfo builds; deleted like DeleteFile.
        /// </summary>
        One = DeleteFile,
    }
}
