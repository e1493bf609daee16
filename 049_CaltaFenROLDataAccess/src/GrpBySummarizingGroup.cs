/*
 * One ROLLUP or CUBE group, whose SQL depends on the visitor's database type. For SQL Server the
 * columns are wrapped in rollup(...) or cube(...). For MySQL they are followed by " with rollup",
 * and cube is rejected. Any other database type gets the bare comma-separated columns. It has no
 * overload for adding another summarizing group.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess {
  /// <summary>
  /// 
  /// <para>汇总分组。</para> 
  /// </summary>
  public sealed class GrpBySummarizingGroup : GrpByColumnsDef, IGrpByColumnsSqlPart {

    private readonly List<IGrpByColumnsSqlPart> _columns = new List<IGrpByColumnsSqlPart>();

    private readonly SummarizingMethod _summarizingMethod;

    /// <summary>
    /// 构造函数。
    /// </summary>
    /// <param name="summarizingMethod">汇总类型。</param>
    public GrpBySummarizingGroup(SummarizingMethod summarizingMethod) {
      // None is rejected at construction, so rendering only has to handle the remaining methods.
      if (summarizingMethod == SummarizingMethod.None) {
        throw new ArgumentException("指定了无效的参数值：" + SummarizingMethod.None, "summarizingMethod");
      }

      _summarizingMethod = summarizingMethod;
    }

    /// <summary>
    /// 获取该分组框中包含的汇总类型。
    /// </summary>
    public SummarizingMethod SummarizingMethod {
      get { return _summarizingMethod; }
    }

    /// <summary>
    /// 获取可以参与生成GroupingId的分组列数量。
    /// </summary>
    public override int CountOfColumnsEffectiveInGroupingId {
      get { return AllColumns.Count; }
    }

    /// <summary>
    /// 获取是否支持排序。
    /// </summary>
    public override bool SupportOrderByColumn {
      // This part itself reports ordering as supported; GrpByColumns still turns its own flag off
      // when it receives one.
      get { return true; }
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法
    /// </summary>
    /// <param name="columnIndex">数据对象列索引。</param>
    /// <returns>指定的列是否有效。</returns>
    public override bool IsEffectiveInGroupingId(int columnIndex) {
      // Every collected column of the group counts toward GroupingId.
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
    /// 实现由IGrpByColumnsSqlPart接口定义的方法，处理组装SQL语句。
    /// </summary>
    /// <param name="grpByColumnsSqlPartVisitor">分组列访问器</param>
    public void DoVisit(IGrpByColumnsSqlPartVisitor grpByColumnsSqlPartVisitor) {
      // For example, RollUp over columns a and b renders " rollup(a,b)" on SQL Server and "a,b
      // with rollup" on MySQL.
      if (grpByColumnsSqlPartVisitor.DbType == CaltaFen.Nep.DA.DatabaseType.SqlServer) {
        if (_summarizingMethod == SummarizingMethod.RollUp) {
          grpByColumnsSqlPartVisitor.AppendSql(" rollup(");
        } else if (_summarizingMethod == SummarizingMethod.Cube) {
          grpByColumnsSqlPartVisitor.AppendSql(" cube(");
        } else {
          // Reached only for a method other than None, RollUp or Cube, since None was rejected at
          // construction.
          throw new ApplicationException("程序实现错误。");
        }
      }

      var columns = _columns;
      int length = columns.Count;
      if (length > 0) {
        columns[0].DoVisit(grpByColumnsSqlPartVisitor);
        for (int k = 1; k < length; k++) {
          grpByColumnsSqlPartVisitor.AppendSql(",");
          columns[k].DoVisit(grpByColumnsSqlPartVisitor);
        }
      }

      // Database types other than SQL Server and MySQL get neither a wrapper nor a suffix.
      if (grpByColumnsSqlPartVisitor.DbType == CaltaFen.Nep.DA.DatabaseType.SqlServer) {
        grpByColumnsSqlPartVisitor.AppendSql(")");
      } else if (grpByColumnsSqlPartVisitor.DbType == CaltaFen.Nep.DA.DatabaseType.MySql) {
        if (_summarizingMethod == SummarizingMethod.RollUp) {
          grpByColumnsSqlPartVisitor.AppendSql(" with rollup");
        } else if (_summarizingMethod == SummarizingMethod.Cube) {
          // The columns have already been appended to the visitor when this is thrown, so the
          // partial SQL should not be used.
          throw new ROLDataException("MySql不支持Cube");
        } else {
          throw new ApplicationException("程序实现错误。");
        }
      }
    }

    /// <summary>
    /// 实现由IGrpByColumnsSqlPart接口定义的方法
    /// 收集列索引。
    /// </summary>
    /// <param name="collection">列索引收集容器。</param>
    public void CollectColumns(HashSet<int> collection) {
      // Unlike the other grouping parts, this is public rather than an explicit interface member,
      // so callers can collect the group's columns directly.
      collection.UnionWith(AllColumns);
    }
  }
}
