namespace CaltaFen.ROL.Definitions.SystemLog
{
    /// <summary>
    /// Syslog facility codes (RFC 5424); SyslogMessage puts the code in the upper bits of PRI.
    /// </summary>
    public enum SysLogFacility
    {
        Kernel = 0,
        User = 1,
        Mail = 2,
        Daemon = 3,
        Auth = 4,
        Syslog = 5,
        Lpr = 6,
        News = 7,
        Uucp = 8,
        Cron = 9,
        AuthPriv = 10,
        Ftp = 11,
        Ntp = 12,
        Audit = 13,
        Alert = 14,
        Clock = 15,
        Local0 = 16,
        Local1 = 17,
        Local2 = 18,
        Local3 = 19,
        Local4 = 20,
        Local5 = 21,
        Local6 = 22,
        Local7 = 23
    }
}
