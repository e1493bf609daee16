/*
 * ROUND function that rounds half away from zero; CURRENCY input stays CURRENCY and everything
 * else becomes FLOAT.
 */
using System;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.num
{
    /// <summary>ROUND(数值[, 小数位数])：四舍五入（中点远离零），小数位数缺省为 0</summary>
    public class Round : Function
    {
        public Round()
            : base("ROUND", "四舍五入", "数学函数")
        {
            Description = "按指定的小数位数四舍五入";
            appendParameter("Value", "数值", DataType.FLOAT);
            // Omitable and not nullable, with a default of 0.
            appendParameter("Digits", "小数位数", DataType.INTEGER, true, false, 0);
        }

        public override int judgeResultType(NodeList parameters)
        {
            return parameters[0].GetResultType() == DataType.CURRENCY ? DataType.CURRENCY : DataType.FLOAT;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            // Digits are read before the null check, so the digit expression is evaluated even for
            // a null value; a void argument uses the declared default of 0.
            int digits = parameters[1] is VoidNode ? System.Convert.ToInt32(Parameters[1].DefaultValue) : parameters[1].GetResult(context).AsInt;
            if (v.isNull)
                return v;
            if (v.dataType == DataType.CURRENCY)
                return new CurrencyData(Math.Round(v.AsCurrency, digits, MidpointRounding.AwayFromZero));
            return new FloatData(RoundFloat(v.AsFloat, digits));
        }

        /// <summary>按小数位数四舍五入（中点远离零），如 0.125 保留两位为 0.13</summary>
        public static double RoundFloat(double value, int digits)
        {
            // Going through decimal makes 2.675, which is stored as a double slightly below 2.675,
            // round to 2.68 as written. Values outside the decimal range throw OverflowException,
            // and digits outside 0..28 throw ArgumentOutOfRangeException.
            return (double)Math.Round((decimal)value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
