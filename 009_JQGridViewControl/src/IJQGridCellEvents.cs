namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dispatch-only event interface of a cell; its IID is the one that
    /// IJQGridCellEvents_EventProvider asks the connection point container for. It declares no events.
    /// </summary>
    [ComImport]
    [Guid("CA7CA838-6577-4528-9DFD-C6391021BFE2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IJQGridCellEvents
    {
    }
}
