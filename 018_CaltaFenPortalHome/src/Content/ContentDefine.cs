using System;
using System.Collections.Generic;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 内容（定义）基类
    /// </summary>
    [Serializable]
    public class ContentDefine
    {
        /// <summary>
        /// 获取或设置内容唯一标识
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 获取或设置内容标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 获取或设置内容文本
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 获取或设置顺序
        /// </summary>
        public string Order { get; set; }
        /// <summary>
        /// 获取或设置元素(如为null,则为根元素)
        /// </summary>
        public string ContentGroupId { get; set; }
        /// <summary>
        /// 获取或设置内容类型
        /// </summary>
        public ContentType ContentType { get; set; }
        /// <summary>
        /// 获取或设置最后更新日期
        /// </summary>
        public DateTime NewTime { get; set; }

        /// <summary>
        /// 获取或设置是否表示新的
        /// </summary>
        public bool NewEntry { get; set; }
        
        /// <summary>
        /// 获取或设置反映该信息是否在桌面上显示
        /// </summary>
        public bool IsShow { get; set; }
        
        /// <summary>
        /// 获取或设置反映该信息是否在桌面上显示在顶部
        /// </summary>
        public bool IsTop { get; set; }

        /// <summary>
        /// Runs on insert after Id is assigned and before the row is written, so an override can
        /// read Id and add or change columns in dict.
        /// </summary>
        internal virtual void Inserting(Dictionary<string, object> dict)
        {
        }

        /// <summary>
        /// Runs on update before the row is written; Id is the existing key here, and overrides may
        /// change the columns in dict.
        /// </summary>
        internal virtual void Updateing(Dictionary<string, object> dict)
        {
        }

        //所有继承该类者 必须支持序列化
    }
}
