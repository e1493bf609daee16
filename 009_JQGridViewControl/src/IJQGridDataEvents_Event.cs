namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The managed event interface of IJQGridDataEvents. Its events are added and removed through the
    /// add_/remove_ methods of IJQGridDataEvents_EventProvider, which C# cannot declare as the accessors of
    /// events here, so the interface itself carries no members.
    /// </summary>
    [ComVisible(false)]
    public interface IJQGridDataEvents_Event
    {
    }
}
