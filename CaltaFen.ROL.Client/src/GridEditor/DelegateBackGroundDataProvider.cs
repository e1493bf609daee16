using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// Fetches the records of a floating region that the form data does not carry yet. A null load
    /// info asks only for a repaint; canceled is set when the request no longer fits the shown form.
    /// </summary>
    public delegate FormDataFloadRegion DelegateBackGroundDataProvider(RegionDataLoadInfo loadInfo, bool refresh, out bool canceled);
}
