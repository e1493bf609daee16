namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 多版本数据更新历史界面，双击DataGrid中指标字段时，服务器端向前端传递消息时的消息体
    /// </summary>
    public class FieldDataGridDbclickMsg
    {
        /// <summary>
        /// 初始化 FieldDataGridDbclickMsg 类的新实例
        /// </summary>
        /// <param name="dataLinkId">数据链接Id</param>
        /// <param name="replaceData">替换的数据</param>
        public FieldDataGridDbclickMsg(int dataLinkId, string replaceData)
        {
            // ReplaceData may be null or empty, because the constructor does not check it.
            DataLinkId = dataLinkId;
            ReplaceData = replaceData;
        }

        /// <summary>
        /// 检查的数据链接Id
        /// </summary>
        public int DataLinkId { get; set; }

        /// <summary>
        /// 替换的数据
        /// </summary>
        public string ReplaceData { get; set; }
    }
}
