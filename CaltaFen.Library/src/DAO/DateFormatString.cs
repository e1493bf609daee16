namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// The text form of a date that DatabaseHelper.ToDateSql converts: yyyy-MM-dd (YearToDay)
    /// or yyyy-MM-dd HH:mm:ss (YearToSecond). DateTime and DateTimes are other names callers use
    /// for YearToSecond, Oralce one for YearToDay.
    /// </summary>
    public enum DateFormatString
    {
        YearToDay,
        YearToSecond,

        DateTime = YearToSecond,
        DateTimes = YearToSecond,
        Oralce = YearToDay
    }
}
