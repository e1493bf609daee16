/*
 * Predicate that decides which log entries a filtered query keeps.
 */
namespace CaltaFen.Nep.Log
{
    internal delegate bool LogInfoFilter<in TLogInfo>(TLogInfo logInfo) where TLogInfo : LogInfo;
}
