namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The managed event interface of IBillPrinterEvents, which IBillPrinterEvents_EventProvider implements over the
    /// printer's connection point. The printer's events are not declared in this source form of
    /// its type library, so the interface carries no members.
    /// </summary>
    [ComVisible(false)]
    public interface IBillPrinterEvents_Event
    {
    }
}
