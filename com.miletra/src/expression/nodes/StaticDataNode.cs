/*
 * Constant leaf node: evaluation returns the stored value, its type comes from that value, and it
 * can always be written as an SQL literal. The four shared instances serve as fixed statistic
 * codes 0 to 3, one each for sum, count, max and min, for the older '',n style of statistic
 * reference. These are shared across trees, so they must not be changed in place.
 */
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 常量节点（数字、字符串、逻辑值）。
    /// </summary>
    public class StaticDataNode : Node
    {
        /// <summary>兼容写法 '',n 的统计方式：0 合计、1 计数、2 最大、3 最小</summary>
        public static readonly StaticDataNode StatNodeSum = new StaticDataNode(new Token("0"), new IntData(0));
        public static readonly StaticDataNode StatNodeCount = new StaticDataNode(new Token("1"), new IntData(1));
        public static readonly StaticDataNode StatNodeMax = new StaticDataNode(new Token("2"), new IntData(2));
        public static readonly StaticDataNode StatNodeMin = new StaticDataNode(new Token("3"), new IntData(3));

        public StaticDataNode(Token token, AbstractData value)
            : base(token)
        {
            Value = value;
        }

        [JsConstruct(0)]
        public AbstractData Value { get; private set; }

        public override string JsType
        {
            get { return "StaticDataNode"; }
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // The same AbstractData instance is returned on every call, so callers must not modify
            // it.
            return Value;
        }

        public override int GetResultType()
        {
            return Value.dataType;
        }

        public override bool canConvertToSQL(int databaseType)
        {
            // A constant can always be written as a literal, whatever the database type.
            return true;
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            WriteSQLConstValue(databaseType, sqlBuffer, Value);
        }

        /// <summary>把常量写成 SQL 常量</summary>
        public static void WriteSQLConstValue(int databaseType, StringBuilder sqlBuffer, AbstractData Value)
        {
            // The null check runs first, so a null of any type is written as NULL. Numbers go out
            // as their AsString text, booleans as 1 or 0. Anything else, such as a string or date,
            // goes through AsString and is wrapped in single quotes with each inner quote doubled,
            // so O'Neil becomes 'O''Neil'. The databaseType argument is not consulted.
            if (Value.isNull)
                sqlBuffer.Append("NULL");
            else if (DataType.IsNumber(Value.dataType))
                sqlBuffer.Append(Value.AsString);
            else if (Value.dataType == DataType.BOOLEAN)
                sqlBuffer.Append(Value.AsBool ? "1" : "0");
            else
                sqlBuffer.Append('\'').Append(Value.AsString.Replace("'", "''")).Append('\'');
        }
    }
}
