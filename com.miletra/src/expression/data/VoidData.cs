/*
 * Represents the absence of a result: the private constructor leaves VOID as the only instance,
 * which always reports type VOID, isNull true and a null object.
 */
using System;

namespace com.miletra.expression.data
{
    /// <summary>
    /// 无返回值（如赋值、过程函数的结果）。
    /// </summary>
    [Serializable]
    public sealed class VoidData : AbstractData
    {
        public static readonly VoidData VOID = new VoidData();

        private VoidData()
        {
        }

        public override int dataType
        {
            get { return DataType.VOID; }
        }

        public override bool isNull
        {
            get { return true; }
        }

        public override object AsObject
        {
            get { return null; }
        }
    }
}
