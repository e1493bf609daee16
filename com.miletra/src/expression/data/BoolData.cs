/*
 * Boolean expression value with three shared instances, TRUE, FALSE and NULL. valueOf hands out
 * the shared instances instead of allocating new ones.
 */
using System;

namespace com.miletra.expression.data
{
    [Serializable]
    public sealed class BoolData : AbstractData
    {
        public static readonly BoolData TRUE = new BoolData(true, false);
        public static readonly BoolData FALSE = new BoolData(false, false);
        /// <summary>
        /// Its stored value is false, so the readers that do not check _isNull give false and 0 for
        /// it.
        /// </summary>
        public static readonly BoolData NULL = new BoolData(false, true);

        private readonly bool _value;
        private readonly bool _isNull;

        public BoolData(bool value)
            : this(value, false)
        {
        }

        private BoolData(bool value, bool isNullValue)
        {
            _value = value;
            _isNull = isNullValue;
        }

        public static BoolData valueOf(bool value)
        {
            return value ? TRUE : FALSE;
        }

        public override int dataType
        {
            get { return DataType.BOOLEAN; }
        }

        public override bool isNull
        {
            get { return _isNull; }
        }

        public override object AsObject
        {
            get { return _isNull ? null : _value; }
        }

        public override bool AsBool
        {
            get { return _value; }
        }

        public override string AsString
        {
            // Written as True or False, which AbstractData.AsBool accepts in any case when the
            // text is read back.
            get { return _isNull ? string.Empty : (_value ? "True" : "False"); }
        }

        public override double AsFloat
        {
            // So convertTo with FLOAT or INTEGER gives 1 for true and 0 for false.
            get { return _value ? 1d : 0d; }
        }

        public override int AsInt
        {
            get { return _value ? 1 : 0; }
        }
    }
}
