/*
 * Date-and-time expression value whose _dateOnly flag picks the reported type, DATE or DATETIME.
 * The flag also cuts off the stored time and shapes the text form. NULL is the empty DATETIME
 * instance.
 */
using System;

namespace com.miletra.expression.data
{
    /// <summary>
    /// 日期时间值；只含日期时类型为 DATE。
    /// </summary>
    [Serializable]
    public class DateTimeData : AbstractData
    {
        public static readonly DateTimeData NULL = new DateTimeData();

        private readonly DateTime _value;
        private readonly bool _isNull;
        private readonly bool _dateOnly;

        private DateTimeData()
        {
            _isNull = true;
        }

        /// <summary>空值（dateOnly 时类型为 DATE）</summary>
        protected DateTimeData(bool dateOnly)
        {
            _isNull = true;
            _dateOnly = dateOnly;
        }

        public DateTimeData(DateTime value)
        {
            _value = value;
        }

        public DateTimeData(DateTime value, bool dateOnly)
        {
            // With dateOnly, the time is cut off here, so a later AsDateTime returns midnight.
            _value = dateOnly ? value.Date : value;
            _dateOnly = dateOnly;
        }

        public override int dataType
        {
            get { return _dateOnly ? DataType.DATE : DataType.DATETIME; }
        }

        public override bool isNull
        {
            get { return _isNull; }
        }

        public override object AsObject
        {
            get { return _isNull ? null : _value; }
        }

        public override DateTime AsDateTime
        {
            get { return _isNull ? DateTime.MinValue : _value; }
        }

        public override string AsString
        {
            get
            {
                if (_isNull)
                    return string.Empty;
                // Midnight prints as a date only, even for DATETIME. Other times add HH:mm:ss in
                // 24-hour form.
                return _value.ToString(_dateOnly || _value.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", Invariant);
            }
        }

        public override double AsFloat
        {
            // ToOADate gives an OLE Automation number: whole days in the integer part and the time
            // of day as the fraction.
            get { return _isNull ? 0d : _value.ToOADate(); }
        }
    }
}
