namespace JQGridViewControl
{
    /// <summary>
    /// A cell viewed as a check-box or radio control, as IJQGridCell.ConvertToControlCell returns it:
    /// its checked state.
    /// </summary>
    public interface JQControlCell
    {
        TControlCellStatus state { get; set; }
    }
}
