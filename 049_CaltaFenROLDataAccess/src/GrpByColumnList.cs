/*
 * Collects group-by column indexes in insertion order and renders them for a SQL visitor as a
 * parenthesised, comma-separated list.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    ///     包含一个数据结构中分组列的 &lt;<c>x<sub>1</sub></c>
    ///     , <c>x</c><sub>2</sub>,・・・, <c>x<sub>n</sub></c>&gt; 的 <see
    ///     cref="IGrpByColumnsSqlPart"/> 类型的封装。
    /// </summary>
    /// <remarks>
    ///     格式：<c>(g<i>k'</i>, g<i>k'</i>+1, ・・・, g<i>k'</i>+<i>n</i>-1)</c>。
    /// </remarks>
    public sealed class GrpByColumnList
        : IGrpByColumnsSqlPart
    {
        public void Add(int columnIndex)
        {
            // A bare index is wrapped in GrpByColumnIndex so that both Add overloads store the
            // same type.
            _columns.Add(new GrpByColumnIndex(columnIndex));
        }

        /// <summary>
        ///     增加一个分组列到集合。
        /// </summary>
        /// <param name="columnIndex">要增加的分组列。</param>
        public void Add(GrpByColumnIndex columnIndex)
        {
            _columns.Add(columnIndex);
        }

        public void DoVisit(IGrpByColumnsSqlPartVisitor grpByColumnsSqlPartVisitor)
        {
            // Writes '(' first and ')' last even when the list is empty, so no columns gives '()'.
            // Columns 2, 5 and 7 give '(', column 2, ',', column 5, ',', column 7, ')', with the
            // column text supplied by the visitor's AppendColumn.
            grpByColumnsSqlPartVisitor.AppendSql("(");
            List<GrpByColumnIndex> columns = _columns;
            int count = columns.Count;
            if (count > 0)
            {
                grpByColumnsSqlPartVisitor.AppendColumn(columns[0].ColumnIndex);

                // The first column is written before the loop so that commas appear only between
                // columns.
                for (int i = 1; i < count; i++)
                {
                    grpByColumnsSqlPartVisitor.AppendSql(",");
                    grpByColumnsSqlPartVisitor.AppendColumn(columns[i].ColumnIndex);
                }
            }
            grpByColumnsSqlPartVisitor.AppendSql(")");
        }

        // @see IGrpByColumnsSqlPart.CollectColumns
        public void CollectColumns(HashSet<int> collection)
        {
            // 本方法会被高频调用，因此使用 for 循环遍历，并在循环前取出 Count。
            List<GrpByColumnIndex> columns = _columns;
            for (int i = 0, n = columns.Count; i < n; i++)
            {
                // The set drops repeats, so an index added twice counts once here even though
                // DoVisit writes it twice.
                collection.Add(columns[i].ColumnIndex);
            }
        }

        /// <summary>
        /// Keeps insertion order and duplicates, unlike the set filled by CollectColumns.
        /// </summary>
        private readonly List<GrpByColumnIndex> _columns = new List<GrpByColumnIndex>();
    }
}
