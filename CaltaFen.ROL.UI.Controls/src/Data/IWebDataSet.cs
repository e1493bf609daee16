namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// Marks a model that serves data to a web control (table, list, tree) through a
    /// IWebDataSetProvider.
    /// </summary>
    public interface IWebDataSet
    {
    }
}
