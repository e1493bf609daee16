using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 常量节点（数字、字符串、逻辑值）。
    /// </summary>
    public class DataNode : Node
    {
        public DataNode(Token token, AbstractData value)
            : base(token)
        {
            Value = value;
        }

        public AbstractData Value { get; private set; }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            return Value;
        }

        public override int GetResultType()
        {
            return Value.dataType;
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return true;
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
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
