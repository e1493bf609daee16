/*
 * DATE function returning a DATE value: with no first argument it gives today's local date, and
 * otherwise it builds the date from year, month and day.
 */
using System;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.date
{
    /// <summary>
    /// DATE()：今天的日期；DATE(年, 月, 日)：指定的日期。
    /// </summary>
    public class Date : Function
    {
        public Date()
            : base("DATE", "日期", "日期函数")
        {
            Description = "无参数时返回今天的日期，否则返回由年、月、日组成的日期";
            // All three are omitable so that DATE() parses; callFunction then requires all three
            // whenever a date is given.
            appendParameter("Year", "年", DataType.INTEGER, true);
            appendParameter("Month", "月", DataType.INTEGER, true);
            appendParameter("Day", "日", DataType.INTEGER, true);
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.DATE;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            // A missing or void year means today, whatever the other arguments are.
            if (parameters.Count == 0 || parameters[0] is VoidNode)
                return new DateTimeData(DateTime.Today, true);
            if (parameters.Count < 3 || parameters[1] is VoidNode || parameters[2] is VoidNode)
                throw new ExpressionException("DATE函数需要年、月、日三个参数");
            // An impossible date, such as month 13, makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            return new DateTimeData(new DateTime(parameters[0].GetResult(context).AsInt,
                parameters[1].GetResult(context).AsInt, parameters[2].GetResult(context).AsInt), true);
        }

        /// <summary>今天的日期（yyyyMMdd）</summary>
        public override string ToString()
        {
            // Unlike Function.ToString, this gives today's date rather than the name, so its text
            // changes each day.
            return DateTime.Today.ToString("yyyyMMdd");
        }
    }
}
