namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the report printer: it carries the IID of its default interface IReportPrinter, and
    /// "new ReportPrinter()" creates a ReportPrinterClass.
    /// </summary>
    [ComImport]
    [Guid("469A3AF2-56A3-4505-938E-3C2DC4EF541E")]
    [CoClass(typeof(ReportPrinterClass))]
    public interface ReportPrinter : IReportPrinter, IReportPrinterEvents_Event
    {
    }
}
