/*
 * A static constructor starts a worker thread, and StartInit only sleeps six seconds on that
 * thread before it ends.
 */
using System.Threading;

namespace CaltaFen.ROL.PortalIndexModules.Common
{
    public class InitLayoutSchemeProvider
    {
        static InitLayoutSchemeProvider()
        {
            Thread thread = new Thread(new InitLayoutSchemeProvider().StartInit);//工作线程
            thread.Start();
        }

        public void StartInit()
        {
            Thread.Sleep(6000);
        }
    }
}
