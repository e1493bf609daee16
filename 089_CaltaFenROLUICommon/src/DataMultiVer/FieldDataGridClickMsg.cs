namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 多版本数据更新历史界面，点击DataGrid中指标字段时，服务器端向前端传递消息时的消息体
    /// </summary>
    public class FieldDataGridClickMsg
    {
        /// <summary>
        /// 初始化 FieldDataGridClickMsg 类的新实例
        /// </summary>
        /// <param name="dataLinkId">数据链接Id</param>
        public FieldDataGridClickMsg(int dataLinkId)
        {
            // Single click sends only the link Id, and the double-click message also carries the
            // data to replace.
            DataLinkId = dataLinkId;
        }

        /// <summary>
        /// 检查的数据链接Id
        /// </summary>
        public int DataLinkId { get; set; }
    }
}
