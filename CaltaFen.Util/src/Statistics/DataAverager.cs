/*
 * Averages non-null data values as doubles and returns the mean in the requested data type, or
 * that type's null value when none were seen.
 */
using com.miletra.expression.data;

namespace CaltaFen.Util.Statistics
{
    /// <summary>
    /// The mean of the values, as a value of the result type.
    /// </summary>
    public class DataAverager : IDataHandler
    {
        private readonly int _dataType;
        private double _sum;
        private int _count;

        private DataAverager(int dataType)
        {
            _dataType = dataType;
        }

        public static DataAverager NewInstance(int dataType)
        {
            return new DataAverager(dataType);
        }

        public void Handle(AbstractData data)
        {
            if (data == null || data.isNull)
            {
                return;
            }
            // Every type is added as double, unlike DataAccumulator's decimal path. Nulls count
            // toward neither sum nor count, so 1, null, 4 averages to 2.5.
            _sum += data.AsFloat;
            _count++;
        }

        public AbstractData Result
        {
            get
            {
                // With no non-null value there is no mean, and this check also keeps the division
                // below from being 0/0.
                if (_count == 0)
                {
                    return AbstractData.getNullValue(_dataType);
                }
                return AbstractData.valueOf(_sum / _count).convertTo(_dataType);
            }
        }
    }
}
