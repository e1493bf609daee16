namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of one cell of the grid: it carries the IID of its default interface IJQGridCell, and
    /// "new JQGridCell()" creates a JQGridCellClass.
    /// </summary>
    [ComImport]
    [Guid("68EAE19C-8D19-4D68-98AD-739DFFB994E1")]
    [CoClass(typeof(JQGridCellClass))]
    public interface JQGridCell : IJQGridCell, IJQGridCellEvents_Event, IJQGridCellDispatch
    {
    }
}
