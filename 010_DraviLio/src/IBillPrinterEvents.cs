namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dispatch-only event interface of the bill printer; its IID is the one that
    /// IBillPrinterEvents_EventProvider asks the connection point container for. It declares no events.
    /// </summary>
    [ComImport]
    [Guid("3785D88F-0204-4803-AE05-3AA4CE5A0CCD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IBillPrinterEvents
    {
    }
}
