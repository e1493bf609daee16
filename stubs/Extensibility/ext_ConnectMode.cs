// Stands in for Extensibility.ext_ConnectMode (the Visual Studio add-in host's Extensibility
// assembly, not served by any package registry): how an add-in was loaded.
namespace Extensibility
{
    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1,
        ext_cm_External = 2,
        ext_cm_CommandLine = 3,
        ext_cm_Solution = 4,
        ext_cm_UISetup = 5
    }
}
