using System;
using CaltaFen.Nep;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.NoticeManager
{
    /// <summary>
    /// 单条系统通知定义
    /// </summary>
    [Serializable]
    public class NoticeDefine
    {
        /// <summary>
        /// 获取或设置标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 获取或设置发送人
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// 获取或设置标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 获取或设置消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 获取或设置消息时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 获取或设置排序
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        /// 获取或设置是否重要通知
        /// </summary>
        public bool IsImport { get; set; }

    }
}
