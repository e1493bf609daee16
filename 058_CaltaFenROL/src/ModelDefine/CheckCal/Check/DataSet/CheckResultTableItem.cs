using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.DataSet
{
    /// <summary>
    /// 审核结果表格容器项
    /// </summary>
    public class CheckResultTableItem : WebTableItem
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public CheckResultTableItem(string key)
        {
            // The key becomes the row's Gid and identifies this error row in the table.
            Gid = key;
        }

        /// <summary>
        /// 错误信息序号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 错误信息内容
        /// </summary>
        public string Content { get; set; }
    }
}
