/*
 * Grid provider contract bound to CommentGridProvider, exposing a base URL and settable filter
 * values such as formula, column type, form, scheme, keyword and load type.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [ModelProvider(typeof(CommentGridProvider))]
    public interface ICommentGridProvider : IGridProvider
    {
        string BaseUrl { get; set; }
        string FormulaId { get; set; }
        int ColumuType { get; set; }
        int FormId { get; set; }
        int SchemeId { get; set; }
        string KeyWord { get; set; }
       
        int LoadType { get; set; }
    }
}
