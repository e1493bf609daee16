using com.miletra.expression.data;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
  /// <summary>
  /// 数据查询的结果
  /// </summary>
  internal interface IDataQueryResult
  {
    /// <summary>
    /// 数据查询定义
    /// </summary>
    DataQueryDefine DataQueryDefine { get; }

    /// <summary>
    /// 获取字段的值
    /// </summary>
    AbstractData GetValue(ROLExecContext rolExecContext, string fieldName, int fieldType, AbstractData[] rowIdInfos);
  }
}
