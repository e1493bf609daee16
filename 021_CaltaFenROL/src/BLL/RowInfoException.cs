/*
 * Always carries the same fixed message; the constructor takes no arguments to vary it.
 */
using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据区域的种类不能给出单元格的行信息（格式），如 SQL 区域。
    /// </summary>
    [Serializable]
    public class RowInfoException : Exception
    {
        public RowInfoException()
            : base("该数据区域不能取得单元格的行信息。")
        {
        }
    }
}
