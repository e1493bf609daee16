/*
 * Renders its parts inside a " grouping sets (...)" clause, each part separated by a comma. Every
 * column added, whatever its source, counts toward GroupingId. Ordering is never supported.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess {
  /// <summary>
  /// 
  /// <para>一组分组框列表。</para> 
  /// </summary>
  public sealed class GrpByGroupingSets : GrpByColumnsDef, IGrpByColumnsSqlPart {

    /// <summary>
    /// Each entry becomes one grouping set in the rendered clause, in insertion order.
    /// </summary>
    private readonly List<IGrpByColumnsSqlPart> _columns = new List<IGrpByColumnsSqlPart>();

    /// <summary>
    /// 获取可以参与生成GroupingId的分组列数量。
    /// </summary>
    public override int CountOfColumnsEffectiveInGroupingId {
      // Unlike GrpByColumns, every collected column counts here, not only those from summarizing
      // groups.
      get { return AllColumns.Count; }
    }

    /// <summary>
    /// 获取是否支持排序。
    /// </summary>
    public override bool SupportOrderByColumn {
      get { return false; }
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法
    /// </summary>
    /// <param name="columnIndex">数据对象列索引。</param>
    /// <returns>指定的列是否有效。</returns>
    public override bool IsEffectiveInGroupingId(int columnIndex) {
      // Membership in AllColumns alone decides whether a column takes part in GroupingId.
      return AllColumns.Contains(columnIndex);
    }

    /// <summary>
    /// 添加分组列，其仅用于参与分组的计算。
    /// </summary>
    /// <param name="columnIndex">列索引。</param>
    public override void Add(int columnIndex) {
      _columns.Add(new GrpByColumnIndex(columnIndex));
      AllColumns.Add(columnIndex);
    }

    /// <summary>
    /// 添加分组列，其不仅用于参与分组计算，而且可以作为排序列的依据。
    /// </summary>
    /// <param name="columnIndex">列索引。</param>
    public override void Add(GrpByColumnIndex columnIndex) {
      _columns.Add(columnIndex);
      AllColumns.Add(columnIndex.ColumnIndex);
    }

    /// <summary>
    /// 添加一个分组列列表。
    /// </summary>
    /// <param name="columnList">分组列列表。</param>
    public void Add(GrpByColumnList columnList) {
      _columns.Add(columnList);
      columnList.CollectColumns(AllColumns);
    }

    /// <summary>
    /// 添加一个汇总分组。
    /// </summary>
    /// <param name="summarizingGroup">汇总分组。</param>
    public void Add(GrpBySummarizingGroup summarizingGroup) {
      _columns.Add(summarizingGroup);
      // A summarizing group needs no extra flag here, since SupportOrderByColumn is always false.
      summarizingGroup.CollectColumns(AllColumns);
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法，处理组装SQL语句。
    /// </summary>
    /// <param name="grpByColumnsSqlPartVisitor">分组列访问器</param>
    public void DoVisit(IGrpByColumnsSqlPartVisitor grpByColumnsSqlPartVisitor) {
      // The leading space separates the clause from preceding SQL. With no parts, the output is "
      // grouping sets ()".
      grpByColumnsSqlPartVisitor.AppendSql(" grouping sets (");
      var columns = _columns;
      int length = columns.Count;
      if (length > 0) {
        columns[0].DoVisit(grpByColumnsSqlPartVisitor);
        for (int k = 1; k < length; k++) {
          grpByColumnsSqlPartVisitor.AppendSql(",");
          columns[k].DoVisit(grpByColumnsSqlPartVisitor);
        }
      }
      grpByColumnsSqlPartVisitor.AppendSql(")");
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法
    /// 收集列索引。
    /// </summary>
    /// <param name="collection">列索引收集容器。</param>
    void IGrpByColumnsSqlPart.CollectColumns(HashSet<int> collection) {
      // A nested grouping-sets part adds all of its columns to the caller's set.
      collection.UnionWith(AllColumns);
    }
  }
}
