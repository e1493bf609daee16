/*
 * Holds a plain list of grouping parts and renders them comma-separated through a visitor, each
 * part writing its own SQL. Every column index added goes into the inherited AllColumns set. Only
 * columns that come from summarizing groups also go into a second set, which is used to decide
 * GroupingId participation. Adding a summarizing group also switches off ordering support for the
 * whole list.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess {
  /// <summary>
  /// 
  /// <para>多个排列列。</para> 
  /// </summary>
  public sealed class GrpByColumns : GrpByColumnsDef, IGrpByColumnsSqlPart {

    /// <summary>
    /// Parts are rendered in the order they were added.
    /// </summary>
    private readonly List<IGrpByColumnsSqlPart> _columns = new List<IGrpByColumnsSqlPart>();

    private bool _supportOrderByColumn = true;

    /// <summary>
    /// Filled only by Add(GrpBySummarizingGroup). Columns added singly or through a column list do
    /// not count toward GroupingId.
    /// </summary>
    private readonly HashSet<int> _columnsEffectiveInGroupingId = new HashSet<int>();

    /// <summary>
    /// 获取可以参与生成GroupingId的分组列数量。
    /// </summary>
    public override int CountOfColumnsEffectiveInGroupingId {
      // Being a set, a column shared by two summarizing groups is counted once.
      get { return _columnsEffectiveInGroupingId.Count; }
    }

    /// <summary>
    /// 获取是否支持排序。
    /// </summary>
    public override bool SupportOrderByColumn {
      get { return _supportOrderByColumn; }
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法。
    /// </summary>
    /// <param name="columnIndex">数据对象列索引。</param>
    /// <returns>指定的列是否有效。</returns>
    public override bool IsEffectiveInGroupingId(int columnIndex) {
      return _columnsEffectiveInGroupingId.Contains(columnIndex);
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
      // Once a summarizing group is added, ordering stays unsupported; no member sets the flag
      // back.
      _supportOrderByColumn = false;
      summarizingGroup.CollectColumns(AllColumns);
      summarizingGroup.CollectColumns(_columnsEffectiveInGroupingId);
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法，处理组装SQL语句。
    /// </summary>
    /// <param name="grpByColumnsSqlPartVisitor">分组列访问器。</param>
    public void DoVisit(IGrpByColumnsSqlPartVisitor grpByColumnsSqlPartVisitor) {
      var columns = _columns;
      int length = columns.Count;
      if (length > 0) {
        // The first part is written without a separator and each later one after a comma. For
        // example, parts a, b, c give "a,b,c", and an empty list writes nothing.
        columns[0].DoVisit(grpByColumnsSqlPartVisitor);
        for (int k = 1; k < length; k++) {
          grpByColumnsSqlPartVisitor.AppendSql(",");
          columns[k].DoVisit(grpByColumnsSqlPartVisitor);
        }
      }
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法
    /// 收集列索引。
    /// </summary>
    /// <param name="collection">列索引收集容器。</param>
    void IGrpByColumnsSqlPart.CollectColumns(HashSet<int> collection) {
      // When this list is nested in another part, it contributes all of its columns, not just the
      // GroupingId ones.
      collection.UnionWith(AllColumns);
    }
  }
}
