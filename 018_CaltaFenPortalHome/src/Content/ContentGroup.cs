using System;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Linq.Expressions;

namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 内容（定义）组定义器
    /// </summary>
    [Serializable]
    public class ContentGroup
    {
        /// <summary>
        /// 获取或设置唯一标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 获取或设置内容组标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 获取或设置内容组介绍
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取或设置顺序
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        /// 获取或设置父组标识
        /// </summary>
        public string ParentGroupId { get; set; }
        
        /// <summary>
        /// 元素的根标识
        /// </summary>
        public const string RootKey = "root";
    }
}
