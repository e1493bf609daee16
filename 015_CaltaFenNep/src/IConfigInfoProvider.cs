/*
 * One access point to the async, data-access and logging configuration sections, all read-only.
 */
using CaltaFen.Nep.Async;
using CaltaFen.Nep.DA;

namespace CaltaFen.Nep
{
    internal interface IConfigInfoProvider
    {
        IAsyncConfigInfo AsyncConfigInfo { get; }
        IDaConfigInfo DaConfigInfo { get; }
        ILogConfigInfo LogConfigInfo { get; }
    }
}
