using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    ///     定义 <see cref="IGrpByColumnsSqlPart"/> 类型以支持分组化。
    /// </summary>
    public abstract class GrpByColumnsDef
    {
        /// <summary>
        ///     获取所定义的包括所有分组列的总数。
        /// </summary>
        public int ColumnsCount
        {
            // The set ignores duplicates, so adding the same index twice counts once.
            get { return AllColumns.Count; }
        }

        /// <summary>
        ///     获取所定义的在分组化标识列表上有效的分组列的数目。
        /// </summary>
        public abstract int CountOfColumnsEffectiveInGroupingId { get; }

        /// <summary>
        ///     判断所定义是否包含指定的列。
        /// </summary>
        public bool ContainsColumn(int columnIndex)
        {
            return AllColumns.Contains(columnIndex);
        }

        /// <summary>
        ///     判断指定列是否在分组化标识列表上有效。
        /// </summary>
        public abstract bool IsEffectiveInGroupingId(int columnIndex);

        /// <summary>
        ///     获取是否支持按分组列进行排序。
        /// </summary>
        public abstract bool SupportOrderByColumn { get; }

        /// <summary>
        /// Internal constructor keeps subclasses within this assembly.
        /// </summary>
        internal GrpByColumnsDef()
        {
            // 阻止在外部扩展。
            // 使此类成为抽象父类。
        }

        /// <summary>
        ///     增加指定列索引的分组列。
        /// </summary>
        public abstract void Add(int columnIndex);

        /// <summary>
        ///     增加指定列的分组列。
        /// </summary>
        public abstract void Add(GrpByColumnIndex columnIndex);

        /// <summary>所有分组列。</summary>
        protected readonly HashSet<int> AllColumns = new HashSet<int>();
    }
}
