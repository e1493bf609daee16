/*
 * Lifecycle stages an exporter reports through IExport.State: not initialised, initialised,
 * flushed.
 */
namespace CaltaFen.ROL.FormDataIO
{
    public enum ExportState
    {
        NoInited = 0, Inited = 1, Flushed = 2
    }
}
