using System;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 超链接设置配置信息改变时通告
    /// </summary>
    public class LinkSettingChangeMsg
    {
        /// <summary>
        /// 超链接模块
        /// </summary>
        public LinkModel[] LinkModules { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="linkModels"></param>
        public LinkSettingChangeMsg(LinkModel[] linkModels) { LinkModules = linkModels; }
    }

    /// <summary>
    /// 链接配置对象
    /// </summary>
    public class LinkModel
    {
        /// <summary>
        /// 链接名字
        /// </summary>
        public String LinkName { get; set; }

        /// <summary>
        /// 链接路径
        /// </summary>
        public String LinkUrl { get; set; }

        /// <summary>
        /// 链接描述
        /// </summary>
        public String LinkDesc { get; set; }

        /// <summary>
        /// 链接图片
        /// </summary>
        public String LinkImg { get; set; }
    }
}
