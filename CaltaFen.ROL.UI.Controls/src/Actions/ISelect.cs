namespace CaltaFen.ROL.UI.Controls.Actions
{
    /// <summary>
    /// A list or tree model told that its client changed the selection.
    /// </summary>
    public interface ISelect
    {
        void Select();
    }
}
