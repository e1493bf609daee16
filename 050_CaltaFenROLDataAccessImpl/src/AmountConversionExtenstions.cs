/*
 * Extension methods that scale an amount as an AmountConversionInfo describes, with a double
 * overload and a decimal overload. Only the ShrinkWithDivide manner is handled: the value is
 * divided by Divisor and rounded to FractionDigits, and any other manner throws
 * NotSupportedException.
 */
using System;
using com.miletra.expression.functions.num;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 数额转换扩展方法类。
    /// </summary>
    /// <remarks>
    /// 作为Framework引用DataAccess类库。
    /// </remarks>
    internal static class AmountConversionExtenstions
    {
        /// <summary>
        /// 计算转换后的值。
        /// </summary>
        /// <param name="acInfo"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double DoConversion(this AmountConversionInfo acInfo, double value)
        {
            if (acInfo.Manner == AmountConversionInfo.ConversionManner.ShrinkWithDivide)
            {
                // For example, value 12345.678 with Divisor 1000 and FractionDigits 2 gives
                // 12.345678, which rounds to 12.35; a zero Divisor yields infinity or NaN here
                // instead of an exception.
                return Round.RoundFloat(value / acInfo.Divisor, acInfo.FractionDigits);
            }
            else
            {
                throw new NotSupportedException(string.Format("不支持的数额转换方式：{0}。", acInfo.Manner));
            }
        }

        /// <summary>
        /// 计算转换后的值。
        /// </summary>
        /// <param name="acInfo"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal DoConversion(this AmountConversionInfo acInfo, decimal value)
        {
            if (acInfo.Manner == AmountConversionInfo.ConversionManner.ShrinkWithDivide)
            {
                // Divisor is cast to decimal before dividing, so a zero Divisor throws
                // DivideByZeroException; Math.Round without a mode rounds midpoints to even, so
                // 1.125 at 2 digits gives 1.12.
                return Math.Round(value / (decimal)acInfo.Divisor, acInfo.FractionDigits);
            }
            else
            {
                throw new NotSupportedException(string.Format("不支持的数额转换方式：{0}。", acInfo.Manner));
            }
        }
    }
}
