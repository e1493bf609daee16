/*
 * ABS function: keeps the numeric input type in both the type judgment and the result, and passes
 * null values through unchanged.
 */
using System;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.num
{
    /// <summary>ABS(数值)：绝对值</summary>
    public class Abs : Function
    {
        public Abs()
            : base("ABS", "绝对值", "数学函数")
        {
            Description = "返回数值的绝对值";
            appendParameter("Value", "数值", DataType.FLOAT);
        }

        public override int judgeResultType(NodeList parameters)
        {
            int t = parameters[0].GetResultType();
            // A non-numeric or unknown argument type is judged as FLOAT.
            return DataType.IsNumber(t) ? t : DataType.FLOAT;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            if (v.isNull)
                return v;
            switch (v.dataType)
            {
                case DataType.INTEGER: return new IntData(Math.Abs(v.AsInt));
                case DataType.CURRENCY: return new CurrencyData(Math.Abs(v.AsCurrency));
                // Any other type is read as a float, so the result is FLOAT.
                default: return new FloatData(Math.Abs(v.AsFloat));
            }
        }
    }
}
