/*
 * Records which field UIDs an expression run reads, and which of those it later writes. Callers
 * can then tell from WriteReadFieldsCount whether a field was both read as a condition and
 * assigned.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    /// <summary>
    /// 指标运算过程读写情况记录，用于判断计算过程中是否有指标既作为条件字段读过也被赋值过，导致可能出现重复计算问题。
    /// </summary>
    public class ReadWriteTrace
    {
        // 表达式被执行过程中读取过的指标
        private readonly HashSet<int> _readFields = new HashSet<int>();
        // 表达式被执行过程中读取过、也被赋值了的指标
        private readonly HashSet<int> _writeReadFields = new HashSet<int>();

        /// <summary>
        /// 行必录/列必录 其自身的被读被写不算重复
        /// </summary>
        public readonly HashSet<int> SelfReadWriteFields = new HashSet<int>();

        public ReadWriteTrace()
        {
            Enabled = true;
        }

        /// <summary>
        /// Clears only the read and write-read sets; SelfReadWriteFields, Enabled and IsRepeating
        /// keep their values.
        /// </summary>
        public void Reset()
        {
            _readFields.Clear();
            _writeReadFields.Clear();
        }

        public bool Enabled 
        {
            get; 
            set;
        }

        /// <summary>
        /// 表达式中是否有多个对象循环执行的情况，这种情况未准确计数，认为当前公式中没有这种循环
        /// </summary>
        public bool IsRepeating 
        {
            get;
            set;
        }

        public void OnReadField(int fieldUid)
        {
            if (Enabled)
            {
                _readFields.Add(fieldUid);
            }
        }

        public void OnWriteField(int fieldUid)
        {
            // Order matters: a write counts only after a read of the same UID. Reading 5 then
            // writing 5 records 5, while writing 7 unread records nothing. UIDs in
            // SelfReadWriteFields are never counted, and nothing is recorded while Enabled is
            // false.
            if (Enabled && !SelfReadWriteFields.Contains(fieldUid) && _readFields.Contains(fieldUid))
            {
                _writeReadFields.Add(fieldUid);
            }
        }

        public int WriteReadFieldsCount 
        {
            get 
            { 
                return _writeReadFields.Count;
            }
        }
    }
}
