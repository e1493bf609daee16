/*
 * Describes a hyperlink content item whose type is set to Hyperlink. Url and Image have no column
 * of their own in ContentDefineControler, so they are saved only inside the serialized HC_INFO
 * blob.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Linq.Expressions;

namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 超链接内容定义
    /// </summary>
    [Serializable]
    public class HyperlinkContent : ContentDefine
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HyperlinkContent()
        {
            ContentType = Content.ContentType.Hyperlink;
        }

        /// <summary>
        /// 获取或设置超链接的URL
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 超链接图像展示图片URL
        /// </summary>
        public string Image { get; set; }
    }
}
