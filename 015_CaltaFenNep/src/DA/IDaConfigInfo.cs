/*
 * Data-access settings; the one member exposes the logging configuration used for data access.
 */
namespace CaltaFen.Nep.DA
{
    public interface IDaConfigInfo
    {
        ILogConfigInfo LogConfigInfo { get; }
    }
}
