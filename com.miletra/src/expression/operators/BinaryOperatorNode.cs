/*
 * Evaluates binary expressions, both as a tree node and through static ResultType and Evaluate
 * helpers shared with BinaryOperator. The operator text comes from the token. Logical operators
 * are handled first, then comparison, then concatenation, and everything else is arithmetic in
 * Calculate. Calculate picks the first path that matches: string concatenation, date arithmetic,
 * currency decimals, integer arithmetic, and finally double. The node can also write itself as a
 * fully parenthesised SQL expression.
 */
using System;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace com.miletra.expression.operators
{
    /// <summary>
    /// 二元运算：算术（+ - * / %）、连接（&amp;）、比较（= &lt;&gt; &lt; &lt;= &gt; &gt;=）与逻辑（AND OR）。
    /// 运算符记在 Token.data 中（已规范为大写，== 记为 =，!= 记为 &lt;&gt;，&amp;&amp; 记为 AND，|| 记为 OR）。
    /// 算术中空值按 0 计；AND、OR 只在需要时计算右边。
    /// </summary>
    public class BinaryOperatorNode : Node
    {
        public BinaryOperatorNode(Token token, Node left, Node right)
            : base(token)
        {
            Left = left;
            Right = right;
        }

        [JsConstruct(0)]
        public string Operator
        {
            get { return Token.data; }
        }

        [JsConstruct(1)]
        public Node Left { get; private set; }

        [JsConstruct(2)]
        public Node Right { get; private set; }

        public override string JsType
        {
            get { return "BinaryOperatorNode"; }
        }

        public override int ChildCount
        {
            // Always two children, even when one side is null. The container walks skip null
            // children.
            get { return 2; }
        }

        public override Node GetChild(int index)
        {
            if (index == 0) return Left;
            if (index == 1) return Right;
            throw new ArgumentOutOfRangeException("index");
        }

        public static bool IsCompare(string op)
        {
            return op == "=" || op == "<>" || op == "<" || op == "<=" || op == ">" || op == ">=";
        }

        public override int GetResultType()
        {
            return ResultType(Operator, Left, Right);
        }

        /// <summary>运算 op 作用于 left、right 时的结果类型（BinaryOperator 也用它）</summary>
        internal static int ResultType(string op, Node left, Node right)
        {
            // Checks run in order, and the first match decides. Examples: INTEGER + INTEGER gives
            // INTEGER, INTEGER / INTEGER gives FLOAT, DATE + INTEGER gives DATE, DATE - DATETIME
            // gives FLOAT, and FLOAT * CURRENCY gives CURRENCY. Comparison, logic and & never look
            // at the operand types.
            if (IsCompare(op) || op == "AND" || op == "OR")
                return DataType.BOOLEAN;
            if (op == "&")
                return DataType.STRING;
            int l = left.GetResultType(), r = right.GetResultType();
            if (op == "+" && (l == DataType.STRING || r == DataType.STRING))
                return DataType.STRING;
            if ((op == "+" || op == "-") && (l == DataType.DATE || l == DataType.DATETIME) && DataType.IsNumber(r))
                return l;
            if (op == "-" && (l == DataType.DATE || l == DataType.DATETIME) && (r == DataType.DATE || r == DataType.DATETIME))
                return DataType.FLOAT;
            if (op == "/")
                return (l == DataType.CURRENCY || r == DataType.CURRENCY) ? DataType.CURRENCY : DataType.FLOAT;
            if (l == DataType.CURRENCY || r == DataType.CURRENCY)
                return DataType.CURRENCY;
            if (l == DataType.INTEGER && r == DataType.INTEGER)
                return DataType.INTEGER;
            // Reached only when no earlier rule matched, so one UNKNOWN side makes the result
            // UNKNOWN unless the other side is CURRENCY.
            if (l == DataType.UNKNOWN || r == DataType.UNKNOWN)
                return DataType.UNKNOWN;
            return DataType.FLOAT;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            return Evaluate(Operator, exprExecContext, Left, Right);
        }

        /// <summary>计算 left op right（BinaryOperator 也用它）</summary>
        internal static AbstractData Evaluate(string op, ExprExecContext exprExecContext, Node left, Node right)
        {
            // C#'s && and || short-circuit, so the right operand is evaluated only when the left
            // does not already decide the result. Any side effects on the right, such as an
            // assignment, are skipped then.
            if (op == "AND")
                return BoolData.valueOf(left.GetResult(exprExecContext).AsBool && right.GetResult(exprExecContext).AsBool);
            if (op == "OR")
                return BoolData.valueOf(left.GetResult(exprExecContext).AsBool || right.GetResult(exprExecContext).AsBool);

            // Every other operator evaluates both sides, left first.
            AbstractData l = left.GetResult(exprExecContext);
            AbstractData r = right.GetResult(exprExecContext);
            if (IsCompare(op))
                return BoolData.valueOf(Compare(op, l, r));
            if (op == "&")
                return new StringData(l.AsString + r.AsString);
            // Any op not matched above, including an unknown spelling, goes to Calculate. There an
            // unrecognised op falls to the modulo case.
            return Calculate(op, l, r);
        }

        private static bool Compare(string op, AbstractData l, AbstractData r)
        {
            // With this global option on, a null facing a number is compared as 0. For example,
            // null < 5 compares 0 with 5 and gives true. Against a non-numeric value, or when both
            // sides are null, the values are passed on unchanged.
            if (CompareOptions.CompareNullAsZero)
            {
                if (l.isNull && !r.isNull && DataType.IsNumber(r.dataType))
                    l = new IntData(0);
                else if (r.isNull && !l.isNull && DataType.IsNumber(l.dataType))
                    r = new IntData(0);
            }
            int c = AbstractData.compare(l, r);
            switch (op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case "<=": return c <= 0;
                case ">": return c > 0;
                // Covers >=, the only comparison op left after the cases above.
                default: return c >= 0;
            }
        }

        private static bool IsDate(int type)
        {
            return type == DataType.DATE || type == DataType.DATETIME;
        }

        private static bool IsNumeric(AbstractData d)
        {
            return d.isNull || DataType.IsNumber(d.dataType) || d.dataType == DataType.BOOLEAN;
        }

        private static AbstractData Calculate(string op, AbstractData l, AbstractData r)
        {
            int lt = l.dataType, rt = r.dataType;
            // + concatenates only when one side is a string that does not parse as a number. "a" +
            // 1 gives "a1", while "12" + 3 falls through to the numeric paths below.
            if (op == "+" && ((lt == DataType.STRING && !IsNumericText(l)) || (rt == DataType.STRING && !IsNumericText(r))))
                return new StringData(l.AsString + r.AsString);
            // The left side must be a non-null date. The right side is then either a date, for a
            // difference, or a day count.
            if (IsDate(lt) && !l.isNull && (op == "+" || op == "-"))
            {
                if (IsDate(rt) && op == "-")
                    return new FloatData((l.AsDateTime - r.AsDateTime).TotalDays);
                double days = op == "+" ? r.AsFloat : -r.AsFloat;
                // The day count may be fractional. The flag passed is whether the left operand is
                // a DATE.
                return new DateTimeData(l.AsDateTime.AddDays(days), lt == DataType.DATE);
            }
            // Currency wins over integer and float, so 2 * 1.5 with either side CURRENCY is
            // computed in decimal.
            if (lt == DataType.CURRENCY || rt == DataType.CURRENCY)
            {
                decimal a = l.AsCurrency, b = r.AsCurrency;
                switch (op)
                {
                    case "+": return new CurrencyData(a + b);
                    case "-": return new CurrencyData(a - b);
                    case "*": return new CurrencyData(a * b);
                    case "/": CheckDivisor(b == 0m); return new CurrencyData(a / b);
                    default: CheckDivisor(b == 0m); return new CurrencyData(a % b);
                }
            }
            // Null and boolean operands count as integers. Division is excluded, so 7 / 2 goes to
            // the double path and gives 3.5, while 7 % 2 stays integral and gives 1.
            bool intOnly = (lt == DataType.INTEGER || l.isNull || lt == DataType.BOOLEAN)
                && (rt == DataType.INTEGER || r.isNull || rt == DataType.BOOLEAN)
                && IsNumeric(l) && IsNumeric(r) && op != "/";
            if (intOnly)
            {
                long a = l.AsInt, b = r.AsInt, v;
                switch (op)
                {
                    case "+": v = a + b; break;
                    case "-": v = a - b; break;
                    case "*": v = a * b; break;
                    default: CheckDivisor(b == 0); v = a % b; break;
                }
                // The long is boxed and passed to valueOf, which picks the data class for it.
                return AbstractData.valueOf((object)v);
            }
            // The remaining mixes (float, numeric text, and others) are computed as double.
            double x = l.AsFloat, y = r.AsFloat;
            switch (op)
            {
                case "+": return new FloatData(x + y);
                case "-": return new FloatData(x - y);
                case "*": return new FloatData(x * y);
                case "/": CheckDivisor(y == 0d); return new FloatData(x / y);
                default: CheckDivisor(y == 0d); return new FloatData(x % y);
            }
        }

        private static bool IsNumericText(AbstractData d)
        {
            double v;
            // Parses with the invariant culture, so "1.5" counts as numeric and "1,5" does not.
            return double.TryParse(d.AsString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v);
        }

        private static void CheckDivisor(bool isZero)
        {
            // Every division and modulo path calls this before dividing. A zero divisor raises an
            // ExpressionException, not a .NET arithmetic error or infinity.
            if (isZero)
                throw new ExpressionException("除数不能为零");
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return Left.canConvertToSQL(databaseType) && Right.canConvertToSQL(databaseType);
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            string op = Operator;
            // Each operation is wrapped in parentheses, so the SQL grouping matches the tree
            // without relying on SQL precedence. & is written as the || concatenation operator,
            // and children are always generated with isAssign false.
            sqlBuffer.Append('(');
            Left.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, false);
            sqlBuffer.Append(' ').Append(op == "&" ? "||" : op).Append(' ');
            Right.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, false);
            sqlBuffer.Append(')');
        }
    }
}
