namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 多版本数据差异比对界面，双击DataGrid中指标字段时，服务器端向前端传递消息时的消息体
    /// </summary>
    public class FieldDataCompareWebTabMsg
    {
        /// <summary>
        /// 初始化 FieldDataCompareWebTabMsg 类的新实例
        /// </summary>
        /// <param name="tabItemName">tabItem的名称</param>
        public FieldDataCompareWebTabMsg(string tabItemName)
        {
            // Carries the name of the selected tab so the front end can switch to it.
            TabItemName = tabItemName;
        }

        /// <summary>
        /// 选中TabItem的名称
        /// </summary>
        public string TabItemName { get; set; }
    }
}
