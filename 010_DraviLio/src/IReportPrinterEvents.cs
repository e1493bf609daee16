namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dispatch-only event interface of the report printer; its IID is the one that
    /// IReportPrinterEvents_EventProvider asks the connection point container for. It declares no events.
    /// </summary>
    [ComImport]
    [Guid("E2835253-E1B4-4192-9112-0E2940FF5823")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IReportPrinterEvents
    {
    }
}
