/*
 * Visits definition nodes and exposes the built query info and its execution result.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
  /// <summary>
  /// 基于表达式定义的数据查询
  /// </summary>
  internal interface IExpBasedDataQuery : IEBDQDefiningFuncVisitor
  {
    ICommonQuery GetQueryInfo();

    IDataQueryResult ExecuteQuery();
  }
}
