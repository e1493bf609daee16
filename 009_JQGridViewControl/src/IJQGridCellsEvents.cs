namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dispatch-only event interface of a range of cells; its IID is the one that
    /// IJQGridCellsEvents_EventProvider asks the connection point container for. It declares no events.
    /// </summary>
    [ComImport]
    [Guid("0C6834D8-A06A-4F43-A211-04CE56E9A42A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IJQGridCellsEvents
    {
    }
}
