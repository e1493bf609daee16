namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model of the print control: each action is handed to the page's (or the client's)
    /// printer, which runs them in the order given.
    /// </summary>
    public interface IPrinter
    {
        void Action(PrintAction action);
    }
}
