/*
 * Writes one LogInfo entry using the data access object it is given.
 */
using CaltaFen.Nep.DA;

namespace CaltaFen.Nep.Log
{
    internal interface ILogManager
    {
        void Log(IDao dao, LogInfo logInfo);
    }
}
