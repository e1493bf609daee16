/*
 * Logging settings: where log output goes and whether logging is switched on.
 */
namespace CaltaFen.Nep
{
    public interface ILogConfigInfo
    {
        string Location { get; }
        bool Enabled { get; }
    }
}
