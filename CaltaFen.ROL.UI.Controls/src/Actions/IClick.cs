namespace CaltaFen.ROL.UI.Controls.Actions
{
    /// <summary>
    /// A model told that its client clicked one of its items (a tab, a toolbar button).
    /// </summary>
    public interface IClick
    {
        void Click();
    }
}
