/*
 * Double-precision expression value. NULL is the single empty instance, read as 0, empty text or
 * false.
 */
using System;

namespace com.miletra.expression.data
{
    [Serializable]
    public sealed class FloatData : AbstractData
    {
        public static readonly FloatData NULL = new FloatData();

        private readonly double _value;
        private readonly bool _isNull;

        private FloatData()
        {
            _isNull = true;
        }

        public FloatData(double value)
        {
            _value = value;
        }

        public override int dataType
        {
            get { return DataType.FLOAT; }
        }

        public override bool isNull
        {
            get { return _isNull; }
        }

        public override object AsObject
        {
            get { return _isNull ? null : _value; }
        }

        public override string AsString
        {
            // Invariant culture always writes a dot as the decimal separator.
            get { return _isNull ? string.Empty : _value.ToString(Invariant); }
        }

        public override int AsInt
        {
            // Rounds half away from zero, so 2.5 gives 3 and -2.5 gives -3.
            get { return _isNull ? 0 : (int)Math.Round(_value, MidpointRounding.AwayFromZero); }
        }

        public override double AsFloat
        {
            get { return _isNull ? 0d : Convert.ToDouble(_value); }
        }

        public override decimal AsCurrency
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinity or a value beyond the
            // decimal range.
            get { return _isNull ? 0m : Convert.ToDecimal(_value); }
        }

        public override bool AsBool
        {
            // Any non-zero value is true, NaN included, since NaN != 0 holds.
            get { return !_isNull && _value != 0; }
        }
    }
}
