namespace JQGridViewControl
{
    /// <summary>
    /// A cell viewed as text, as IJQGridCell.ConvertToText returns it (null when the cell is of
    /// another kind): multi-line, letter case and length limit.
    /// </summary>
    public interface JQGridTextCell
    {
        bool AllowMultiLine { get; set; }

        TxCellTextCase CharCase { get; set; }

        int MaxLength { get; set; }

        /// <summary>The text cell's own multi-line flag, which AttachManageCtrl sets beside AllowMultiLine.</summary>
        bool MultiLine { get; set; }
    }
}
