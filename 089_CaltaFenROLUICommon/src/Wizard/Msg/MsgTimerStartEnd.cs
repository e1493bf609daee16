/*
 * Message carrying a timer interval and optionally a GUID; the one-argument constructor leaves
 * _Guid at its default value.
 */
using System;
using CaltaFen.ROL.UI.Model;
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgTimerStartEnd
    {
        public MsgTimerStartEnd(int interval, Guid guid)
        {
            Interval = interval;
            _Guid = guid;
        }

        public MsgTimerStartEnd(int interval)
        {
            Interval = interval;
        }

        public Guid _Guid { get; private set; }
        public int Interval { get; private set; }
    }
}
