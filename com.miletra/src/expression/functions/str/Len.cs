/*
 * Implements LEN, which returns the number of UTF-16 characters in the argument's string form. A
 * null argument gives a typed integer null.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.str
{
    /// <summary>LEN(字符串)：返回字符串的字符数；空值得到空值</summary>
    public class Len : Function
    {
        public Len()
            : base("LEN", "字符串长度", "字符串函数")
        {
            Description = "返回字符串的字符数";
            appendParameter("Text", "字符串", DataType.STRING);
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.INTEGER;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            if (v.isNull)
                return AbstractData.getNullValue(DataType.INTEGER);
            // Non-string values are measured through AsString, so the result depends on that
            // value's text form.
            return new IntData(v.AsString.Length);
        }
    }
}
