/*
 * Accumulates one aggregate over region rows. collect checks every condition against the current
 * row and folds the data source's value into a running sum, count or extreme. readData turns that
 * state into a result of the chosen kind. clear zeroes the state for a new task, and restoreResult
 * can substitute a saved result until the next clear.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.data;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 统计项：区域的每一行，各条件都为真时把数据源的值计入统计（求和、计数、最大、最小、平均）；
    /// 区域执行完后 readData 读出统计结果。
    /// </summary>
    public class StatItem : DataReader
    {
        public const int SUM = 0;
        public const int COUNT = 1;
        public const int MAX = 2;
        public const int MIN = 3;
        public const int AVG = 4;

        /// <summary>
        /// Conditions are combined with AND: a row counts only if every one reads true.
        /// </summary>
        private readonly List<DataReader> _conditions = new List<DataReader>();
        /// <summary>
        /// Running total shared by SUM and AVG; _count counts the rows included.
        /// </summary>
        private double _sum;
        private int _count;
        /// <summary>
        /// Current MAX or MIN value, null until the first non-null value arrives.
        /// </summary>
        private AbstractData _extreme;
        /// <summary>
        /// When set, readData returns this instead of the accumulated state.
        /// </summary>
        private AbstractData _restored;

        public StatItem(int statKind, int dataType)
        {
            StatKind = statKind;
            DataType = dataType;
        }

        /// <summary>统计方式（SUM、COUNT、MAX、MIN、AVG）</summary>
        public int StatKind { get; private set; }

        /// <summary>结果的数据类型</summary>
        public int DataType { get; private set; }

        /// <summary>统计的数据</summary>
        public DataReader DataSource { get; private set; }

        public void setDataSource(DataReader dataSource)
        {
            // Leaves existing conditions in place.
            DataSource = dataSource;
        }

        /// <summary>设置统计的数据与它自己的条件（条件可为 null）</summary>
        public void setDataSource(DataReader dataSource, DataReader condition)
        {
            DataSource = dataSource;
            AppendCondition(condition);
        }

        /// <summary>追加一个条件（各条件都为真的行才计入）</summary>
        public void AppendCondition(DataReader condition)
        {
            // Null and already present conditions are ignored, so conditions only accumulate.
            if (condition != null && !_conditions.Contains(condition))
                _conditions.Add(condition);
        }

        /// <summary>计入当前行</summary>
        public void collect()
        {
            foreach (DataReader condition in _conditions)
            {
                AbstractData c = condition.readData();
                // A condition reading null counts as false, and the row is skipped.
                if (c == null || !c.AsBool)
                    return;
            }
            AbstractData value = DataSource == null ? null : DataSource.readData();
            // COUNT counts every row that passes the conditions, even when the value is null or
            // there is no data source.
            if (StatKind == COUNT)
            {
                _count++;
                return;
            }
            // Other kinds skip null values: for 3, null, 5, SUM gives 8 and AVG gives 4, while
            // COUNT gives 3.
            if (value == null || value.isNull)
                return;
            _count++;
            switch (StatKind)
            {
                case MAX:
                    // The strict comparison keeps the first of equal values.
                    if (_extreme == null || AbstractData.compare(value, _extreme) > 0)
                        _extreme = value;
                    break;
                case MIN:
                    if (_extreme == null || AbstractData.compare(value, _extreme) < 0)
                        _extreme = value;
                    break;
                // Covers SUM and AVG, which both need only the running total and _count.
                default:
                    _sum += value.AsFloat;
                    break;
            }
        }

        /// <summary>清除统计结果</summary>
        public void clear()
        {
            // Any restored result is dropped too, so readData falls back to the accumulated state.
            _restored = null;
            _sum = 0;
            _count = 0;
            _extreme = null;
        }

        /// <summary>
        /// 以保存过的统计结果为本项的结果（如批处理中按批值缓存的结果），直到下次 clear。
        /// </summary>
        public void restoreResult(AbstractData result)
        {
            // Stored by reference and returned from readData unchanged until clear.
            _restored = result;
        }

        public AbstractData readData()
        {
            if (_restored != null)
                return _restored;
            switch (StatKind)
            {
                case COUNT:
                    // The count ignores DataType.
                    return new IntData(_count);
                case MAX:
                case MIN:
                    // When no value was collected, MAX and MIN give ObjectData.NULL.
                    return _extreme ?? ObjectData.NULL;
                case AVG:
                    // No counted rows gives null rather than a division by zero.
                    return _count == 0 ? ObjectData.NULL : new FloatData(_sum / _count);
                default:
                    // For an INTEGER result the int cast truncates the total: 7.9 gives 7, and
                    // -7.9 gives -7.
                    return data.DataType.INTEGER == DataType ? new IntData((int)_sum) : new FloatData(_sum);
            }
        }
    }
}
