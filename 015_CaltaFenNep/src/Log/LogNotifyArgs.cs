/*
 * Carries the batch of committed log entries passed to LogSavedEvent handlers; the collection is
 * stored as given.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.Nep.Log
{
    public class LogNotifyArgs : EventArgs
    {
        #region Constructors

        public LogNotifyArgs(ICollection<LogInfo> logInfos)
        {
            this.LogInfos = logInfos;
        }
        #endregion

        #region Properties
        public readonly ICollection<LogInfo> LogInfos;
        #endregion
    }
}
