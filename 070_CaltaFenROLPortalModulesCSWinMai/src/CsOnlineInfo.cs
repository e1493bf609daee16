/*
 * Plain data holders: counters and a date string describing online activity, plus an active user's
 * login time.
 */
using System;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CsOnlineInfo
    {
        public string CurDate;
        public int CurActive;
        public int TotalCount;
        public int HisCount;
        public string ExtInfo;
    }

    public class ActiveUser
    {
        public DateTime LoginTime { get; set; }
    }
}
