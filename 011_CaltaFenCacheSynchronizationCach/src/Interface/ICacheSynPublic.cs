/*
 * A disposable type whose SynchronizationDeal takes an object, a method name and arguments, and
 * returns a bool.
 */
using System;
using CaltaFen.Nep;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    public interface ICacheSynPublic : IDisposable
    {
        bool SynchronizationDeal(object objlib,string strmethod, object[] methodparams);
    }
}
