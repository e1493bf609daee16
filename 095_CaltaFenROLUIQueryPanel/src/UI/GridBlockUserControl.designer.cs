namespace CaltaFen.ROL.UI.QueryPanel.UI
{
    public partial class GridBlockUserControl
    {
        protected global::CaltaFen.ROL.UI.Controls.View.GridControl Grid;
    }
}
