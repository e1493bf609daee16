/*
 * Wraps an arbitrary object as an expression value; a null object reports DataType.UNKNOWN rather
 * than OBJECT, and the shared NULL instance is that untyped null.
 */
using System;

namespace com.miletra.expression.data
{
    /// <summary>
    /// 其它类型的对象值；NULL 是无类型的空值。
    /// </summary>
    [Serializable]
    public sealed class ObjectData : AbstractData
    {
        public static readonly ObjectData NULL = new ObjectData(null);

        private readonly object _value;

        public ObjectData(object value)
        {
            _value = value;
        }

        public override int dataType
        {
            get { return _value == null ? DataType.UNKNOWN : DataType.OBJECT; }
        }

        public override bool isNull
        {
            get { return _value == null; }
        }

        public override object AsObject
        {
            get { return _value; }
        }
    }
}
