/*
 * Immutable message carrying a GUID and a time interval, both set once by the constructor and only
 * readable afterwards.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgTimerIsUp
    {
        public Guid _Guid { get; private set; }
        private int _TimeInterval;
        public int TimeInterval
        {
            get
            {
                return _TimeInterval;
            }
        }

        public MsgTimerIsUp(Guid guid, int timeInterval)
        {
            this._Guid = guid;
            this._TimeInterval = timeInterval;
        }
    }
}
