/*
 * Implements GETROWNUM, the floating-row sequence number function. Start and Increment default to
 * 1, and the Format string defaults to 0. The row start index given to the constructor is kept in
 * QueryRowStart and handed to every GetRowNumNode created. The Function-level evaluation methods
 * throw and SQL conversion is refused, so only the node produces values.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    public class GetRowNum : Function, FunctionNodeCreator
    {
        /// <summary> 初始化取行号函数
        /// </summary>
        public GetRowNum(int rowStartIndex) :
            base("GETROWNUM", "行序号", "其它函数")
        {
            Description = "返回浮动行行号";

            appendParameter("Start", "开始行号", DataType.DATATYPE_NUMBER, true, false, "1");
            appendParameter("Increment", "增量", DataType.DATATYPE_NUMBER, true, false, "1");
            appendParameter("Format", "行号格式", DataType.DATATYPE_STRING, true, true, "0");
            // Fixed for the lifetime of the function object; each created node receives this same
            // value.
            QueryRowStart = rowStartIndex;
        }

        /// <summary>
        /// 相关查询的查询行起始索引
        /// </summary>
        public int QueryRowStart { get; private set; }

        #region 废弃？

        /// <summary>废弃方法</summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override int judgeResultType(NodeList parameters)
        {
            throw new System.InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>废弃方法</summary>
        /// <param name="context"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override AbstractData callFunction(ExprExecContext context, com.miletra.expression.nodes.NodeList parameters)
        {
            throw new System.InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>是否被SQL支持</summary>
        /// <param name="databaseType"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override bool canConvertToSQL(int databaseType, com.miletra.expression.nodes.NodeList parameters)
        {
            return false;
        }

        #endregion

        #region FunctionNodeCreator 成员

        /// <summary>创建表达式节点</summary>
        /// <param name="token">节点起始符</param>
        /// <param name="function">函数信息</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            var getRowNumNode = new GetRowNumNode(token, function);
            getRowNumNode.Parameters = parameters;
            // Parameters are assigned before ExtractParameters is called with the stored row start
            // index.
            getRowNumNode.ExtractParameters(QueryRowStart);

            return getRowNumNode;
        }

        #endregion
    }
}
