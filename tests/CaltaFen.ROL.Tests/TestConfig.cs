using System;
using System.Configuration;
using System.Reflection;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// A web control's request (HttpContext) makes Mono's System.Web take the configuration system
    /// over for good, and the test config's "ROL" connection is then gone. The tests that read the
    /// test config take the client configuration back first.
    /// </summary>
    internal static class TestConfig
    {
        internal static void UseClientConfig()
        {
            Type manager = typeof(ConfigurationManager);
            Type client = manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            PropertyInfo current = manager.GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo change = manager.GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic);
            if (client == null || current == null || change == null || client.IsInstanceOfType(current.GetValue(null)))
            {
                return;
            }
            change.Invoke(null, new[] { Activator.CreateInstance(client, true) });
        }
    }
}
