/*
 * Dispatches a numeric AbstractData to the matching callback of an IDataVisitor and returns that
 * callback's result.
 */
using com.miletra.expression.data;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 让数值数据接受访问者：按数据的类型调用访问者的 OnInt、OnFloat 或 OnCurrency。
    /// </summary>
    public static class DataVisitorExtensions
    {
        /// <summary>整数、浮点、金额数据交给访问者处理，其它类型的数据不能访问</summary>
        public static TResult DoVisit<TResult>(this AbstractData data, IDataVisitor<TResult> visitor)
        {
            // For example, FLOAT data calls OnFloat with AsFloat; any type other than the three
            // numeric ones throws a DataTypeError whose message includes the data's text.
            switch (data.dataType)
            {
                case DataType.INTEGER:
                    return visitor.OnInt(data.AsInt);
                case DataType.FLOAT:
                    return visitor.OnFloat(data.AsFloat);
                case DataType.CURRENCY:
                    return visitor.OnCurrency(data.AsCurrency);
                default:
                    throw new DataTypeError("数据<" + data + ">不是数值，不能进行数额转换");
            }
        }
    }
}
