using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 查询结果表格中的一个数据单元格：所在的行列、显示的指标，以及所在记录的维度键。
    /// </summary>
    public class CellDefine
    {
        public int Row { get; set; }

        public int Col { get; set; }

        public FieldDefine FieldDefine { get; set; }

        /// <summary>
        /// 单元格所在记录的维度值（NameValueSet 的文本，可由 ParseString 还原）；同一键的单元格写回同一数据行
        /// </summary>
        public string DimisionKey { get; set; }

        /// <summary>
        /// 引用字段的代码（单元格的值）
        /// </summary>
        public string EnumCode { get; set; }

        /// <summary>
        /// 引用字段的代码在所引用实体视图中的标题
        /// </summary>
        public string EnumMean { get; set; }

        /// <summary>
        /// 该指标在这一行上可否写回
        /// </summary>
        public bool CanWrite { get; set; }

        /// <summary>
        /// 指标为图片字段
        /// </summary>
        public bool IsPicture { get; set; }
    }
}
