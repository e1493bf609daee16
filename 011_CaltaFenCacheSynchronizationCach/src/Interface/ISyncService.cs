/*
 * Combines change notification and synchronization with per-object Register and UnRegister calls.
 */
namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    public interface ISyncService : ICacheSyncRequest, ISynchronizer
    {

        void Register(object obj);

        void UnRegister(object obj);

    }
}
