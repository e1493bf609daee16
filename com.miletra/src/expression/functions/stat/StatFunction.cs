/*
 * Provides the shared base for statistical functions that take any number of arguments.
 * callFunction evaluates every parameter in order and flattens enumerable object values into one
 * list, nulls included. It then passes that list to the subclass's Calculate. The static helpers
 * Total, CountOf, Extreme and Average hold the shared null, zero and type rules. Average combines
 * CountOf and Total, so a change to either helper also changes every average.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>
    /// 统计函数：对全部参数的值统计（参数个数不限）。参数的值是集合（如 LIST 的结果）时，统计集合中的每一项。
    /// </summary>
    public abstract class StatFunction : Function
    {
        protected StatFunction(string name, string title)
            : base(name, title, "统计函数")
        {
            // A single declared parameter, "Value", is marked as repeatable. With no arguments at
            // all, Calculate receives an empty list.
            IsInfiniteParameter = true;
            appendParameter("Value", "统计的数据");
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            List<AbstractData> values = new List<AbstractData>();
            // Every parameter is evaluated, even when the subclass only needs the first non-null
            // value.
            foreach (Node parameter in parameters)
                CollectValues(parameter.GetResult(context), values);
            return Calculate(values);
        }

        /// <summary>由各参数的值（空值也在内）算出统计结果</summary>
        protected abstract AbstractData Calculate(List<AbstractData> values);

        /// <summary>把一个值加入 values：集合展开为其中各项</summary>
        internal static void CollectValues(AbstractData value, List<AbstractData> values)
        {
            // Only a non-null OBJECT value whose object is enumerable is expanded. Null
            // references, nulls and every other type go into the list as they are.
            IEnumerable items = value == null || value.isNull || value.dataType != DataType.OBJECT ? null : value.AsObject as IEnumerable;
            if (items == null || value.AsObject is string)
            {
                // A null reference is stored as ObjectData.NULL so that later helpers can read
                // isNull without a null check. A string is enumerable but is kept whole instead of
                // being split into characters.
                values.Add(value ?? ObjectData.NULL);
                return;
            }
            foreach (object item in items)
                CollectValues(item as AbstractData ?? AbstractData.valueOf(item), values);
        }

        /// <summary>参数中第一个数值类型，没有时为 FLOAT</summary>
        protected static int NumberType(NodeList parameters)
        {
            // Parameters are checked in order, so SUM(a, 1.5) takes a's type when a is numeric. At
            // run time, Total picks the result type from the values themselves.
            foreach (Node parameter in parameters)
            {
                int t = parameter.GetResultType();
                if (DataType.IsNumber(t))
                    return t;
            }
            return DataType.FLOAT;
        }

        /// <summary>合计，类型取最宽的：有浮点为浮点，有货币为货币，否则为整数</summary>
        protected static AbstractData Total(List<AbstractData> values, bool ignoreZero)
        {
            double sum = 0;
            decimal currency = 0;
            int type = DataType.INTEGER;
            bool any = false;
            foreach (AbstractData v in values)
            {
                // Nulls are always skipped. With ignoreZero, any value whose AsFloat is 0 is also
                // skipped, and this test is not limited to numeric types.
                if (v.isNull || (ignoreZero && v.AsFloat == 0))
                    continue;
                any = true;
                // The type only widens: INTEGER becomes CURRENCY, and anything else becomes FLOAT.
                // Once it is FLOAT, a later currency value cannot narrow it. Example: 1 and 2.5
                // currency give CURRENCY; adding 0.1 float makes it FLOAT.
                if (v.dataType == DataType.CURRENCY && type != DataType.FLOAT)
                    type = DataType.CURRENCY;
                else if (v.dataType != DataType.INTEGER && v.dataType != DataType.CURRENCY)
                    type = DataType.FLOAT;
                // Both running totals are kept in parallel. The chosen type decides which one is
                // returned, so currency sums keep decimal precision.
                sum += v.AsFloat;
                currency += v.AsCurrency;
            }
            if (!any)
                return ObjectData.NULL;
            switch (type)
            {
                // When every value was an integer, the double sum is cast to int.
                case DataType.INTEGER: return new IntData((int)sum);
                case DataType.CURRENCY: return new CurrencyData(currency);
                default: return new FloatData(sum);
            }
        }

        /// <summary>计数：includeNull 时空值也计入，ignoreZero 时零不计入</summary>
        protected static int CountOf(List<AbstractData> values, bool includeNull, bool ignoreZero)
        {
            int count = 0;
            foreach (AbstractData v in values)
            {
                // A null is counted only when includeNull is set. A non-null value is counted
                // unless ignoreZero is set and the value is a numeric zero.
                if (v.isNull ? includeNull : !(ignoreZero && DataType.IsNumber(v.dataType) && v.AsFloat == 0))
                    count++;
            }
            return count;
        }

        /// <summary>最大（sign 为 1）或最小（sign 为 -1）的非空值，都为空时为空</summary>
        protected static AbstractData Extreme(List<AbstractData> values, int sign)
        {
            AbstractData result = null;
            foreach (AbstractData v in values)
            {
                // The current result is replaced only when the new value compares strictly beyond
                // it in the direction of sign, so the first of several equal extremes wins.
                if (!v.isNull && (result == null || AbstractData.compare(v, result) * sign > 0))
                    result = v;
            }
            return result ?? ObjectData.NULL;
        }

        /// <summary>平均值：合计除以计数，计数为 0 时为空</summary>
        protected static AbstractData Average(List<AbstractData> values, bool includeNull, bool ignoreZero)
        {
            // The divisor follows the includeNull and ignoreZero rules, while Total always skips
            // nulls. This is how includeNull makes nulls act as zeros.
            int count = CountOf(values, includeNull, ignoreZero);
            if (count == 0)
                return ObjectData.NULL;
            AbstractData total = Total(values, ignoreZero);
            // A null total means that only nulls were counted. It is treated as 0, so
            // AVGINCLUDENULL(null, null) gives 0.0, not null.
            return new FloatData((total.isNull ? 0 : total.AsFloat) / count);
        }
    }
}
