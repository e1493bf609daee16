namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of a cell that shows a picture: it carries the IID of its default interface IJQGridGraphicCell, and
    /// "new JQGridGraphicCell()" creates a JQGridGraphicCellClass.
    /// </summary>
    [ComImport]
    [Guid("5146538D-2D0D-4DD3-9EEE-8D49DA73FDDC")]
    [CoClass(typeof(JQGridGraphicCellClass))]
    public interface JQGridGraphicCell : IJQGridGraphicCell, IJQGridGraphicCellDispatch
    {
    }
}
