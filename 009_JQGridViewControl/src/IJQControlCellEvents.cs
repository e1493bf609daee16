namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dispatch-only event interface of a control cell; its IID is the one that
    /// IJQControlCellEvents_EventProvider asks the connection point container for. It declares no events.
    /// </summary>
    [ComImport]
    [Guid("5590D0A5-2649-41B0-A7EE-628A56A3B1F2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IJQControlCellEvents
    {
    }
}
