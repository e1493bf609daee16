namespace CaltaFen.ROL.UI.DataInput.New.Toolbar
{
    /// <summary>
    /// Toolbar model of the data-entry screen (ToolbarBase); it starts anew when the task changes.
    /// </summary>
    public interface IToolbar
    {
    }
}
