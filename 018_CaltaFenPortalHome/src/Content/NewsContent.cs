/*
 * Describes a news content item whose type is set to News. Text and ModifyTime have no column of
 * their own in ContentDefineControler, so they are saved only inside the serialized HC_INFO blob.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 新闻内容定义
    /// </summary>
    [Serializable]
    public class NewsContent : ContentDefine
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewsContent()
        {
            this.ContentType = Content.ContentType.News;
        }

        /// <summary>
        /// 获取或设置新闻文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 获取或设置最后修改日期
        /// </summary>
        public DateTime ModifyTime { get; set; }
    }
}
