namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the print settings of one axis: it carries the IID of its default interface IPrintAxisInfo, and
    /// "new PrintAxisInfo()" creates a PrintAxisInfoClass.
    /// </summary>
    [ComImport]
    [Guid("9FF2D8CD-8725-490C-92AE-E1743E14527C")]
    [CoClass(typeof(PrintAxisInfoClass))]
    public interface PrintAxisInfo : IPrintAxisInfo
    {
    }
}
