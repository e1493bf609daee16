namespace JQGridViewControl
{
    /// <summary>
    /// A cell viewed as a link, as IJQGridCell.ConvertToHotLink returns it: the text shown, the
    /// address it opens and the target window.
    /// </summary>
    public interface JQGridHotLinkCell
    {
        string Text { get; set; }

        string Reference { get; set; }

        string Target { get; set; }
    }
}
