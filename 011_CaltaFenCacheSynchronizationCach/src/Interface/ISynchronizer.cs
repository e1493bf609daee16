/*
 * DoSynchronization receives a SyncMethodInfo and an argument array, and reports the outcome as a
 * bool.
 */
using CaltaFen.JavaLib.CacheSynchronization;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    public interface ISynchronizer
    {

        /// <summary>
        /// Service -> lib
        /// </summary>
        bool DoSynchronization( SyncMethodInfo methodInfo, object[] objparams);
    }
}
