/*
 * Keeps the largest or smallest non-null value seen, as Mode says, and returns it converted to the
 * requested data type, or that type's null value when none came.
 */
using com.miletra.expression.data;

namespace CaltaFen.Util.Statistics
{
    /// <summary>
    /// The largest or the smallest of the values (compared as AbstractData.compare does), as a
    /// value of the result type.
    /// </summary>
    public class DataSelector : IDataHandler
    {
        public enum Mode
        {
            Max,
            Min
        }

        private readonly int _dataType;
        private readonly Mode _mode;
        private AbstractData _selected;

        private DataSelector(int dataType, Mode mode)
        {
            _dataType = dataType;
            _mode = mode;
        }

        public static DataSelector NewInstance(int dataType, Mode mode)
        {
            return new DataSelector(dataType, mode);
        }

        public void Handle(AbstractData data)
        {
            if (data == null || data.isNull)
            {
                return;
            }
            if (_selected == null)
            {
                // The first non-null value is kept without any comparison.
                _selected = data;
                return;
            }
            int order = AbstractData.compare(data, _selected);
            // The comparison is strict, so among equal values the earliest is kept. For example,
            // under Max, 5 then 5 keeps the first 5.
            if (_mode == Mode.Max ? order > 0 : order < 0)
            {
                _selected = data;
            }
        }

        public AbstractData Result
        {
            // The value is stored as handed in and converted only when read, so all comparisons
            // use the original values.
            get { return _selected == null ? AbstractData.getNullValue(_dataType) : _selected.convertTo(_dataType); }
        }
    }
}
