namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// The model of a web grid form as its client calls it: LoadForm loads the grid of a form and
    /// LoadData gives the form's data (GridForm).
    /// </summary>
    public interface IGrid
    {
        void LoadForm(int formId);

        void LoadData();
    }
}
