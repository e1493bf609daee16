/*
 * Holds a string expression value whose type is always STRING, even when the string is null;
 * isNull and AsObject expose the null, while AsString turns it into an empty string so callers
 * that format text need no null check.
 */
using System;

namespace com.miletra.expression.data
{
    [Serializable]
    public sealed class StringData : AbstractData
    {
        public static readonly StringData NULL = new StringData(null);

        private readonly string _value;

        public StringData(string value)
        {
            _value = value;
        }

        public override int dataType
        {
            get { return DataType.STRING; }
        }

        public override bool isNull
        {
            get { return _value == null; }
        }

        public override object AsObject
        {
            get { return _value; }
        }

        public override string AsString
        {
            get { return _value ?? string.Empty; }
        }
    }
}
