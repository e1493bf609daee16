namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the grid's print settings: it carries the IID of its default interface IPrintInfo, and
    /// "new PrintInfo()" creates a PrintInfoClass.
    /// </summary>
    [ComImport]
    [Guid("00AEDBC3-2698-45A7-B663-F21537B10A73")]
    [CoClass(typeof(PrintInfoClass))]
    public interface PrintInfo : IPrintInfo
    {
    }
}
