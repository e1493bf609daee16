using CaltaFen.Nep;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    public interface ICacheSynPublic
    {
        bool SynchronizationDeal(object objlib,string strmethod, object[] methodparams);
    }
}
