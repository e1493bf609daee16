using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using com.miletra.dal.definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    ///     参与分组的列的索引。
    /// </summary>
    /// <remarks>
    ///     本类实际指代一个 <see cref="Boolean">布尔型</see> 的
    ///     &lt;<c>x<i>y</i></c>&gt; ，其中 &lt;<c>y</c>&gt; 代指 格式：<c>g<i>k'_b'</i></c>，
    ///     &lt;<c>k'</c>&gt; 代指该分组列的序号，本身不持久化 &lt;<c>x</c>&gt; 只是 &lt;<c>y</c>&gt; 脱离于组合后的 sql 内部序列化的临时代替值。
    /// </remarks>
    public struct GrpByColumnIndex
        : IGrpByColumnsSqlPart
    {
        /// <summary>包装列的索引。</summary>
        public readonly int ColumnIndex;

        /// <summary>创建一个分组列对列的包装，用在过滤规则中，用于替换列。</summary>
        /// <param name="columnIndex">要使用的列的索引。</param>
        public GrpByColumnIndex(int columnIndex)
        {
            // Value type: copies carry the index, so there is no shared state.
            ColumnIndex = columnIndex;
        }

        /// <summary>创建一个分组列对分组列的包装，用在过滤规则中，用于替换分组列。</summary>
        /// <param name="columnIndex">要使用的分组列的索引。</param>
        public GrpByColumnIndex(GrpByColumnIndex columnIndex)
        {
            ColumnIndex = columnIndex.ColumnIndex;
        }

        /// <summary>
        ///     分派当前分组列或分组列集合对应的 SQL 到指定的访问对象。
        /// </summary>
        public void DoVisit(IGrpByColumnsSqlPartVisitor grpByColumnsSqlPartVisitor)
        {
            // Emits only the column, with no parentheses, unlike the list form.
            grpByColumnsSqlPartVisitor.AppendColumn(ColumnIndex);
        }

        // @see IGrpByColumnsSqlPart.CollectColumns
        public void CollectColumns(HashSet<int> collection)
        {
            collection.Add(ColumnIndex);
        }
    }
}
