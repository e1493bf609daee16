using System.Collections.Generic;
namespace CaltaFen.ROL.DataTransfer.AscParam
{
    /// <summary>
    /// 表结构接口。
    /// </summary>
    public interface IAsiTableInfo
    {
        /// <summary>
        /// 字段个数。
        /// </summary>
        int FieldCount { get; }
        /// <summary>
        /// 表名。
        /// </summary>
        string TableCode { get; }
        /// <summary>
        /// 表格内数据。
        /// </summary>
        int TotalRowCount { get; }
        /// <summary>
        /// 表格内数据。
        /// </summary>
        int TotalColCount { get; }
        /// <summary>
        /// 获取字段集合。
        /// </summary>
        IEnumerable<IAsiFieldInfo> AllFields { get; }
        /// <summary>
        /// Unlike AllFields, this promises an ordered sequence; use it where column position
        /// matters.
        /// </summary>
        IEnumerable<IAsiFieldInfo> GetAllFieldsWithOrder();

    }
}
