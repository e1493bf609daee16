namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// How a web tree shows its nodes: with their ids, read only, editable, or with check boxes
    /// below two fixed top levels.
    /// </summary>
    public enum TreeMode
    {
        ShowID = 1,
        ReadOnly = 2,
        ReadWrite = 3,
        MultiChoiceTwoFixedNode = 4
    }
}
