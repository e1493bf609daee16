/*
 * IF function: judgeResultType merges the types of the two branches, and callFunction evaluates
 * the condition first and then only the branch it selects.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions
{
    /// <summary>
    /// IF(条件, 真值[, 假值])：条件成立取真值，否则取假值（省略时为空值）；只计算选中的一支。
    /// </summary>
    public class IfFunction : Function
    {
        public IfFunction()
            : base("IF", "条件取值", "逻辑函数")
        {
            Description = "条件成立时返回第二个参数的值，否则返回第三个参数的值";
            appendParameter("Condition", "条件", DataType.BOOLEAN);
            appendParameter("TrueValue", "条件成立时的值");
            // Omitable, so RequiredParameterCount is 2 and Syntax brackets this parameter.
            appendParameter("FalseValue", "条件不成立时的值", DataType.UNKNOWN, true);
        }

        public override int judgeResultType(NodeList parameters)
        {
            int t = parameters[1].GetResultType();
            // With no third argument, or a VoidNode in its place, the result type is TrueValue's.
            if (parameters.Count < 3 || parameters[2] is VoidNode)
                return t;
            int e = parameters[2].GetResultType();
            // Equal types, or one UNKNOWN, keep the known type; INTEGER against STRING gives
            // UNKNOWN.
            return t == e || e == DataType.UNKNOWN ? t : (t == DataType.UNKNOWN ? e : DataType.UNKNOWN);
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            if (parameters[0].GetResult(context).AsBool)
                return parameters[1].GetResult(context);
            if (parameters.Count > 2)
                return parameters[2].GetResult(context);
            // With no false branch, the result is the null value for TrueValue's type.
            return AbstractData.getNullValue(parameters[1].GetResultType());
        }
    }
}
