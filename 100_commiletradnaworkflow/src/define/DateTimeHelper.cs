/*
 * Converts between DateTime and text in the yyyy-MM-dd HH:mm:ss form. Formatting applies that
 * pattern directly, while parsing goes through a format provider that the static constructor fills
 * with the date and time patterns.
 */
using System.Globalization;

namespace com.miletra.dna.workflow.define
{
	using System;
	
	/// <summary> 日期时间格式工具
	/// </summary>
	/// <version> 2.2.0.0 2006-05-25 </version>
    public static class DateTimeHelper
    {
        // Methods

        /// <returns>
        /// 将DateTime型变量格式化成字符串(格式:yyyy-MM-dd HH:mm:ss)
        /// </returns>
        public static String ToString(DateTime dateTime)
        {
            // The pattern is applied with the current culture, so the ':' placeholder takes that
            // culture's time separator.
            return dateTime.ToString(DATE_TIME_PATTERN);
        }

        /// <summary>
        /// 将指定字符串转换成System.DateTime类型的变量
        /// </summary>
        /// <param name="dateTimeString">要转换的字符串</param>
        public static DateTime Parse(String dateTimeString)
        {
            // DateTime.Parse is not an exact match: the provider only supplies the patterns and
            // separators to try, unreadable text throws FormatException and a null string throws
            // ArgumentNullException.
            return DateTime.Parse(dateTimeString, DateTimeFormater);
        }

        #region 常量定义

        /// <summary> 格式化日期时间的常量字段实例 yyyy-MM-dd HH:mm:ss</summary>
        public const String DATE_TIME_PATTERN = "yyyy-MM-dd HH:mm:ss"; 
        /// <summary> 格式化日期时间的常量字段实例 yyyy-MM-dd </summary>
        public const String DATE_PATTERN = "yyyy-MM-dd";
        /// <summary> 格式化日期时间的常量字段实例 HH:mm:ss</summary>
        public const String TIME_PATTERN = "HH:mm:ss";

        #endregion

        #region 相关成员变量定义

        private static readonly DateTimeFormatInfo DateTimeFormater;

        #endregion

        #region 静态构造函数

        /// <summary>
        /// Runs before the first use of the class, so DateTimeFormater is built before Parse is
        /// ever called.
        /// </summary>
        static DateTimeHelper()
        {
            DateTimeFormatInfo dateTimeFormater = new DateTimeFormatInfo();
            dateTimeFormater.LongDatePattern = DATE_PATTERN;
            dateTimeFormater.ShortDatePattern = DATE_PATTERN;
            dateTimeFormater.LongTimePattern = TIME_PATTERN;
            dateTimeFormater.ShortTimePattern = TIME_PATTERN;
            DateTimeFormater = dateTimeFormater;
        }

        #endregion
    }
}
