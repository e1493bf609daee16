/*
 * Implements LOWER, which lowercases the argument's string form using invariant-culture rules. A
 * null argument gives a typed string null.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.str
{
    /// <summary>LOWER(字符串)：把字符串转为小写；空值得到空值</summary>
    public class Lower : Function
    {
        public Lower()
            : base("LOWER", "转为小写", "字符串函数")
        {
            Description = "把字符串转为小写";
            appendParameter("Text", "字符串", DataType.STRING);
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.STRING;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            if (v.isNull)
                return AbstractData.getNullValue(DataType.STRING);
            // ToLowerInvariant keeps the result the same whatever the current culture is.
            return new StringData(v.AsString.ToLowerInvariant());
        }
    }
}
