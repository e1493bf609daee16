using System;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// Text format settings for bulk loading: the field separator, the enclosing qualifier and the
    /// date format for exported values.
    /// </summary>
    public interface ISqlLoadFormat
    {
        /// <summary>
        /// 分隔符
        /// </summary>
        String Split { get; }
        /// <summary>
        /// 限定符
        /// </summary>
        String Enclose { get; }
        /// <summary>
        /// 时间格式
        /// </summary>
        String DateFormat { get; }
    }
}
