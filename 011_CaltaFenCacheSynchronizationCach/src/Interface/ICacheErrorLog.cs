/*
 * Writes error details to a log. InsertErrorLog also takes an IContext. Implementations are
 * disposable and are used in using blocks.
 */
using System;
using CaltaFen.Nep;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
   public interface ICacheErrorLog:IDisposable
    {
       void InsertErrorLog(string errrorType, string errorLogInfo, string errorLogStackTrace, string errorLogSource,DateTime errorLogTime, IContext context);

       void WriteErrorLog(string errorType, string errorLogInfo, string errorLogStackTrace, string errorLogSource,DateTime errorLogTime);
    }
}
