namespace CaltaFen.ROL.UI.Controls.Actions
{
    /// <summary>
    /// A model that runs the command its client names (the provider's CommandName).
    /// </summary>
    public interface ICommand
    {
        void Command();
    }
}
