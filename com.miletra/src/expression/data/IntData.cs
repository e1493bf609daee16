/*
 * 32-bit integer expression value. NULL is the single empty instance, read as 0, empty text or
 * false.
 */
using System;

namespace com.miletra.expression.data
{
    [Serializable]
    public sealed class IntData : AbstractData
    {
        public static readonly IntData NULL = new IntData();

        private readonly int _value;
        private readonly bool _isNull;

        private IntData()
        {
            _isNull = true;
        }

        public IntData(int value)
        {
            _value = value;
        }

        public override int dataType
        {
            get { return DataType.INTEGER; }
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
            // Invariant culture fixes the minus sign used for negative values.
            get { return _isNull ? string.Empty : _value.ToString(Invariant); }
        }

        public override int AsInt
        {
            get { return _isNull ? 0 : _value; }
        }

        public override double AsFloat
        {
            // Every int fits exactly in a double and in a decimal, so these conversions never lose
            // digits or throw.
            get { return _isNull ? 0d : Convert.ToDouble(_value); }
        }

        public override decimal AsCurrency
        {
            get { return _isNull ? 0m : Convert.ToDecimal(_value); }
        }

        public override bool AsBool
        {
            // Non-zero means true, so convertTo with BOOLEAN turns -1 into TRUE.
            get { return !_isNull && _value != 0; }
        }
    }
}
