namespace CaltaFen.ROL.Client.WinMain.Common
{
    /// <summary>
    /// 主界面信息列表中的一条信息
    /// </summary>
    public class PortalInfoItem
    {
        /// <summary>
        /// 信息标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 显示的文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 附带的数据对象
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 所在的信息列表
        /// </summary>
        public IPortalInfoCtrl PortalInfo { get; set; }
    }
}
