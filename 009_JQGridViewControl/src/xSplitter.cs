namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the grid's splitter: it carries the IID of its default interface ISplitter, and
    /// "new xSplitter()" creates a xSplitterClass.
    /// </summary>
    [ComImport]
    [Guid("B341CF71-17B2-4EFB-ABEF-0E317496A698")]
    [CoClass(typeof(xSplitterClass))]
    public interface xSplitter : ISplitter
    {
    }
}
