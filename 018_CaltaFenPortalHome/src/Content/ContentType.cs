using System;

namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 内容类型
    /// </summary>
    [Serializable]
    public enum ContentType
    {
        /// <summary>
        /// 新闻类型
        /// </summary>
        News = 1,
        /// <summary>
        /// 文件类型
        /// </summary>
        File = 2,
        /// <summary>
        /// 超链接类型
        /// </summary>
        Hyperlink = 3,
        /// <summary>
        /// 其他类型
        /// </summary>
        Other = 0
    }

    /// <summary>
    /// 文件类型枚举
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 图片
        /// </summary>
        Img,
        /// <summary>
        /// Flash
        /// </summary>
        Flash,
        /// <summary>
        /// 其他文件
        /// </summary>
        Other,
        /// <summary>
        /// To lower: the value FileContent.GetFileType uses.
        /// </summary>
        ToLower = 3,
    }
}
