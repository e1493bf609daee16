namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The managed event interface of IReportPrinterEvents, which IReportPrinterEvents_EventProvider implements over the
    /// printer's connection point. The printer's events are not declared in this source form of
    /// its type library, so the interface carries no members.
    /// </summary>
    [ComVisible(false)]
    public interface IReportPrinterEvents_Event
    {
    }
}
