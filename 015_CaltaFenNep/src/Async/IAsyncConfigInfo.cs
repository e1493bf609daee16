/*
 * Read-only async settings: maximum threads, minimum idle threads, idle time in milliseconds.
 */
namespace CaltaFen.Nep.Async
{
    internal interface IAsyncConfigInfo
    {
        int MaxThreadCount { get; }
        int MinIdleThreadCount { get; }
        int MaxIdleMilliseconds { get; }
    }
}
