/*
 * Declares the operations of a Word document approval: exporting it, previewing it for export or
 * display, and printing it from either a model or an IPFSServices instance.
 */
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    public interface IDocumentApproval
    {
        /// <summary>
        /// 导出word
        /// </summary>
        /// <returns></returns>
        string ExportWord(bool needAbsAddress);
        /// <summary>
        /// 打印word
        /// </summary>
        /// <returns></returns>
        void PrintWord(CaltaFen.ROL.UI.Model.Common.Model model);
        void PrintWord(CaltaFen.ROL.UI.DataInput.Plugin.IPFSServices toobService);
        /// <summary>
        /// 预览word
        /// </summary>
        /// <returns></returns>
        string PreviewWord(bool isForExport);
    }
}
