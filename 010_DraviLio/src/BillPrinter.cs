namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the bill printer: it carries the IID of its default interface IBillPrinter, and
    /// "new BillPrinter()" creates a BillPrinterClass.
    /// </summary>
    [ComImport]
    [Guid("4AB52B1D-9544-4823-AF2D-CD97DE429FD1")]
    [CoClass(typeof(BillPrinterClass))]
    public interface BillPrinter : IBillPrinter, IBillPrinterEvents_Event
    {
    }
}
