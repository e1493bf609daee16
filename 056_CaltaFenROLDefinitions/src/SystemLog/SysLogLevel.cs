namespace CaltaFen.ROL.Definitions.SystemLog
{
    /// <summary>
    /// Syslog severity levels (RFC 5424); SyslogMessage puts the level in the lower three bits of PRI.
    /// </summary>
    public enum SysLogLevel
    {
        Emergency = 0,
        Alert = 1,
        Critical = 2,
        Error = 3,
        Warning = 4,
        Notice = 5,
        Information = 6,
        Debug = 7
    }
}
