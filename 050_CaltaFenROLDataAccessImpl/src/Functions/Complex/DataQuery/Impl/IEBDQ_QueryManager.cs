/*
 * Returns the result of a data query definition within an expression execution context.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
  internal interface IEBDQ_QueryManager
  {
    IDataQueryResult GetDataQueryResult(com.miletra.expression.executors.ExprExecContext rolExecContext,
      DataQueryDefine dataQueryDefine);
  }
}
