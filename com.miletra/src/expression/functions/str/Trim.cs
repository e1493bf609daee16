/*
 * Implements TRIM, which removes leading and trailing whitespace from the argument's string form.
 * A null argument gives a typed string null.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.str
{
    /// <summary>TRIM(字符串)：去掉字符串首尾的空白；空值得到空值</summary>
    public class Trim : Function
    {
        public Trim()
            : base("TRIM", "去掉首尾空格", "字符串函数")
        {
            Description = "去掉字符串首尾的空白";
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
            // String.Trim() strips every Unicode whitespace character at both ends, not just
            // spaces. Inner whitespace is kept.
            return new StringData(v.AsString.Trim());
        }
    }
}
