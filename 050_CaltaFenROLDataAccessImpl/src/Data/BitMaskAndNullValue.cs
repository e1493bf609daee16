/*
 * Pairs the bit that a group-by column contributes to the grouping id with the null value that
 * matches the column's result type.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// 按值位图分组时记录列的位偏移掩码和NULL值
    /// </summary>
    internal struct BitMaskAndNullValue
    {
        internal readonly int BitMask;
        internal readonly com.miletra.expression.data.AbstractData NullValue;

        internal BitMaskAndNullValue(int bitMask, com.miletra.expression.data.AbstractData nullValue)
        {
            this.BitMask = bitMask;
            this.NullValue = nullValue;
        }
    }
}
