namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// The provider of a web data set: besides the tag, script and index of the result script
    /// model, the page shown
    /// (PageIndex, zero-based) and, for a tree, the key of the node whose children are asked for
    /// (ParentId, empty for the first level).
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebDataSetProvider))]
    public interface IWebDataSetProvider : IResultScriptModelProvider
    {
        int PageIndex { get; set; }

        string ParentId { get; set; }
    }
}
