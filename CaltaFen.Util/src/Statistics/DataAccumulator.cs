/*
 * Sums non-null data values into a running total and returns it as a value of the requested data
 * type, or as that type's null value when nothing was summed.
 */
using com.miletra.expression.data;

namespace CaltaFen.Util.Statistics
{
    /// <summary>
    /// The sum of the values, as a value of the result type. Floating values add up as double,
    /// the others as decimal.
    /// </summary>
    public class DataAccumulator : IDataHandler
    {
        private readonly int _dataType;
        private double _floatSum;
        private decimal _decimalSum;
        private bool _hasValue;

        private DataAccumulator(int dataType)
        {
            _dataType = dataType;
        }

        public static DataAccumulator NewInstance(int dataType)
        {
            return new DataAccumulator(dataType);
        }

        public void Handle(AbstractData data)
        {
            if (data == null || data.isNull)
            {
                return;
            }
            // FLOAT adds as double, and every other type, integers included, adds as decimal,
            // which keeps for example 0.1 + 0.2 exact at 0.3.
            if (_dataType == DataType.FLOAT)
            {
                _floatSum += data.AsFloat;
            }
            else
            {
                _decimalSum += data.AsCurrency;
            }
            // Set only after a non-null value, so values summing to 0 still give 0 rather than
            // null.
            _hasValue = true;
        }

        public AbstractData Result
        {
            get
            {
                if (!_hasValue)
                {
                    return AbstractData.getNullValue(_dataType);
                }
                AbstractData sum = _dataType == DataType.FLOAT ? AbstractData.valueOf(_floatSum) : AbstractData.valueOf(_decimalSum);
                // The sum is built as double or decimal and then converted. For example, 2 and 3
                // under a non-FLOAT type add to decimal 5, which convertTo then turns into the
                // result type.
                return sum.convertTo(_dataType);
            }
        }
    }
}
