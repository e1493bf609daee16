namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// The cell the grid editor moves to when Enter is pressed.
    /// </summary>
    public enum EnterDirection
    {
        LeftToRight,
        TopToBottom,
        RightToLeft,
        BottomToTop
    }
}
