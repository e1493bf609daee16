using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>求值函数</summary>
    public class Evaluate : Eval
    {
        /// <summary>构造函数</summary>
        /// <param name="queryAllocator">查询信息</param>
        public Evaluate(QueryAllocator queryAllocator) : base(queryAllocator, "EVALUATE")
        {
        }
    }
}
