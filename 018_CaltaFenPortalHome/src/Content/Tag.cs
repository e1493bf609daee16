namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 标签
    /// </summary>
    public struct Tag
    {
        /// <summary>
        /// 标签文本
        /// </summary>
        public string TagText;
        /// <summary>
        /// 标签链接地址
        /// </summary>
        public string Href;
    }
}
