namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of a range of cells: it carries the IID of its default interface IJQGridCells, and
    /// "new JQGridCells()" creates a JQGridCellsClass.
    /// </summary>
    [ComImport]
    [Guid("41D02B49-86B4-42F0-92AC-00465239BE3C")]
    [CoClass(typeof(JQGridCellsClass))]
    public interface JQGridCells : IJQGridCells, IJQGridCellsEvents_Event, IJQGridCellsDispatch
    {
    }
}
