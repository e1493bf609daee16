/*
 * Date-only value: the constructor drops the time, and its own NULL hides DateTimeData.NULL so
 * that the empty value still reports DATE.
 */
using System;

namespace com.miletra.expression.data
{
    /// <summary>
    /// 日期值（只含日期，类型为 DATE）。
    /// </summary>
    [Serializable]
    public sealed class DateData : DateTimeData
    {
        public new static readonly DateData NULL = new DateData();

        private DateData()
            : base(true)
        {
        }

        public DateData(DateTime value)
            : base(value, true)
        {
        }
    }
}
