namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dispatch-only event interface of the grid data; its IID is the one that
    /// IJQGridDataEvents_EventProvider asks the connection point container for. It declares no events.
    /// </summary>
    [ComImport]
    [Guid("0EC153F2-2694-45D7-8491-E82A1B17202D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IJQGridDataEvents
    {
    }
}
