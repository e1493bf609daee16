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
        /// file (DownLoadHandle)
        /// </summary>
        File = 3,
        /// <summary>
        /// file only (DataInputFmlPlugin)
        /// </summary>
        FileOnly = 4,
        /// <summary>
        /// folder (DownLoadHandle)
        /// </summary>
        Folder = 5,
        /// <summary>
        /// none (EntryPageFormatExport)
        /// </summary>
        None = 6,
    }
}
