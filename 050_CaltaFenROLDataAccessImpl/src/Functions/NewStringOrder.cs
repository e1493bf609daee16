using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.util;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 生成序号 NEWSTRINGORDER() 使用OrderGenerator生成递增的序号
    /// </summary>
    public class NewStringOrder : Function
    {
        #region 构造
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public NewStringOrder()
            : base("NEWSTRINGORDER", "生成序号", "其它函数")
        {
            // Each call produces a new value, and canConvertToSQL returns false so the call is
            // never pushed into SQL.
            Description = "生成递增的字符串序号";
        }
        #endregion

        /// <summary>
        /// 评估返回值类型
        /// </summary>
        /// <param name="parameters">参数列表</param>
        /// <returns>返回值类型</returns>
        public override int judgeResultType(NodeList parameters)
        {
            return DataType.STRING;
        }

        /// <summary>
        /// 调用函数，执行计算
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="parameters">参数</param>
        /// <returns>结果数据</returns>
        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            return AbstractData.valueOf(OrderGenerator.NewStringOrder());
        }

        /// <summary>
        /// 不能转换为SQL
        /// </summary>
        /// <param name="databaseType">数据库类型</param>
        /// <param name="parameters">表达式节点列表</param>
        /// <returns>总是 false</returns>
        public override bool canConvertToSQL(int databaseType, NodeList parameters)
        {
            return false;
        }
    }
}
