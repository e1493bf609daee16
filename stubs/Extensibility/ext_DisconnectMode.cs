// Stands in for Extensibility.ext_DisconnectMode (the Visual Studio add-in host's Extensibility
// assembly, not served by any package registry): why an add-in was unloaded.
namespace Extensibility
{
    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1,
        ext_dm_UISetupComplete = 2,
        ext_dm_SolutionClosed = 3
    }
}
