/*
 * Holds the divisor, fraction digits, unit name and manner that define how an amount is scaled,
 * and supplies the Do extensions that perform the scaling for double and decimal values. Only the
 * Round manner is computed. Balance, ShrinkWithDivide or any other value throws
 * NotSupportedException, while RoundOff passes because it equals Round. Instances come from
 * NewForRound, so BalanceRange is always 0.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.functions.num;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    internal static class AmountConversionMannerExtensions
    {
        #region 扩展

        internal static double Do(this AmountConversionInfo.ConversionManner manner, double value, AmountConversionInfo acInfo)
        {
            if (AmountConversionInfo.ConversionManner.Round == manner)
            {
                // Divides first, then rounds the quotient to FractionDigits places through the
                // library's Round.RoundFloat.
                return Round.RoundFloat(value / acInfo.Divisor, acInfo.FractionDigits);
            }
            throw new NotSupportedException(string.Format("不支持的数额转换方式：{0}。", manner));
        }

        internal static decimal Do(this AmountConversionInfo.ConversionManner manner, decimal value, AmountConversionInfo acInfo)
        {
            if (AmountConversionInfo.ConversionManner.Round == manner)
            {
                // The double divisor is cast to decimal, and Decimal.Round with a digit count
                // rounds halves to even. So 1234.5 with divisor 1 and 0 digits gives 1234, and
                // 12345 with divisor 100 and 2 digits gives 123.45.
                return Decimal.Round(value / (decimal)acInfo.Divisor, acInfo.FractionDigits);
            }
            throw new NotSupportedException(string.Format("不支持的数额转换方式：{0}。", manner));
        }

        #endregion
    }

    /// <summary>
    /// 数额转换的基本信息。(一般情况下，由数据实体提供)
    /// </summary>
    public sealed class AmountConversionInfo
    {
        private AmountConversionInfo(double divisor, byte fractionDigits, string unitName, ConversionManner conversionManner, double balanceRange)
        {
            // Zero, negative and NaN divisors are rejected, so Do never divides by zero.
            // FractionDigits is a byte and can't be negative, but values above 28 make
            // Decimal.Round throw.
            if (divisor <= 0.0 || double.IsNaN(divisor))
            {
                throw new ArgumentException("不合理的参数值：" + divisor, "divisor");
            }

            Divisor = divisor;
            FractionDigits = fractionDigits;
            UnitName = unitName;
            Manner = conversionManner;
            BalanceRange = balanceRange;
        }

        /// <summary>
        /// The only public way to build an instance: it fixes the manner to Round and BalanceRange
        /// to 0.
        /// </summary>
        public static AmountConversionInfo NewForRound(double divisor, byte fractionDigits, string unitName)
        {
            return new AmountConversionInfo(divisor, fractionDigits, unitName, ConversionManner.Round, 0.0d);
        }

        #region 属性

        /// <summary>
        /// 数额转换的除数。
        /// </summary>
        public double Divisor { get; private set; }

        /// <summary>
        /// 数额转换后的小数位数。
        /// </summary>
        public byte FractionDigits { get; private set; }

        /// <summary>
        /// 数额转换所用的单位名称。
        /// </summary>
        public string UnitName { get; private set; }

        /// <summary>
        /// 数额转换的方式。
        /// </summary>
        public ConversionManner Manner { get; private set; }

        /// <summary>
        /// 在方式为Balance时，允许的总值误差。
        /// </summary>
        public double BalanceRange { get; private set; }

        #endregion

        #region 转换方式的定义

        /// <summary>
        /// 转换方式定义。
        /// </summary>
        public enum ConversionManner
        {
            /// <summary>
            /// 简单四舍五入；该方式转换恒进行并忽略误差。
            /// </summary>
            Round = 0,

            /// <summary>
            /// 平衡式(总值误差控制在指定范围内)。
            /// </summary>
            Balance = 1,
            /// <summary>
            /// Divides the value by the divisor and rounds it to the fraction digits (AmountConversionExtenstions.DoConversion).
            /// </summary>
            ShrinkWithDivide = 2,
            /// <summary>
            /// 四舍五入 as MeasureConversion names it: the same as Round.
            /// </summary>
            RoundOff = Round,
        }

        #endregion
    }
}
