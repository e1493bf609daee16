/*
 * Holds the settings a comment grid hands to its data source as plain settable properties on top
 * of GridProvider, with no logic of its own.
 */
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    /// <summary>
    /// 批注表格的数据提供者
    /// </summary>
    public class CommentGridProvider : GridProvider, ICommentGridProvider
    {
        public string BaseUrl { get; set; }

        public string FormulaId { get; set; }

        public int ColumuType { get; set; }

        public int FormId { get; set; }

        public int SchemeId { get; set; }

        public string KeyWord { get; set; }

        public int LoadType { get; set; }
    }
}
