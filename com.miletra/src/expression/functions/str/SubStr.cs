/*
 * Implements SUBSTR with a 1-based start and an optional length. The start is clamped to the
 * string and the length to what remains, so out-of-range arguments shorten the result instead of
 * failing. A null string gives a string null.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.str
{
    /// <summary>
    /// SUBSTR(字符串, 起始位置[, 长度])：起始位置从 1 起；省略长度取到末尾；超出范围的部分被忽略。
    /// </summary>
    public class SubStr : Function
    {
        public SubStr()
            : base("SUBSTR", "取子串", "字符串函数")
        {
            Description = "从起始位置（从1起）取指定长度的子串";
            appendParameter("Text", "字符串", DataType.STRING);
            appendParameter("Start", "起始位置", DataType.INTEGER);
            appendParameter("Length", "长度", DataType.INTEGER, true);
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.STRING;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            if (v.isNull)
                return StringData.NULL;
            string s = v.AsString;
            // The 1-based start is made 0-based, and anything before the first character is
            // clamped to it. SUBSTR("abc", 0) gives "abc".
            int start = parameters[1].GetResult(context).AsInt - 1;
            if (start < 0)
                start = 0;
            // A start past the end gives an empty string, not null.
            if (start >= s.Length)
                return new StringData(string.Empty);
            int length = s.Length - start;
            // An omitted third argument appears as a VoidNode, and then the substring runs to the
            // end.
            if (parameters.Count > 2 && !(parameters[2] is VoidNode))
            {
                int wanted = parameters[2].GetResult(context).AsInt;
                if (wanted < length)
                    length = wanted < 0 ? 0 : wanted;
            }
            return new StringData(s.Substring(start, length));
        }
    }
}
