/*
 * Base for syslog messages: it computes the PRI value from facility and level at construction and
 * turns the wrapped log into bytes lazily through the derived ToSyslogText, which SysLogClient
 * reads as Text when sending.
 */
using System;

namespace CaltaFen.ROL.Definitions.SystemLog
{
    public abstract class SyslogMessage
    {
        private readonly int _pri;
        private readonly ISystemLog _systemLog;
        private Byte[] _text;

        internal int PRI
        {
            get
            {
                return _pri;
            }
        }

        internal byte[] Text
        {
            get
            {
                if (_text == null)
                {
                    _text = ToSyslogText(_systemLog);

                    if (_text == null)
                    {
                        // A null result from ToSyslogText becomes an empty array, so Text never
                        // returns null and the conversion is not retried.
                        _text = new byte[0];
                    }
                }

                return _text;
            }
        }

        protected abstract Byte[] ToSyslogText(ISystemLog systemLog);

         

        protected SyslogMessage(SysLogFacility facility, SysLogLevel level, ISystemLog systemLog)
        {
            if (systemLog == null)
            {
                throw new ArgumentNullException("systemLog");
            }

            // PRI is facility times 8 plus level; facility 4 with level 2 gives 34.
            _pri = ((int)facility << 3) + (int)level;
            _systemLog = systemLog;
        }
    }
}
