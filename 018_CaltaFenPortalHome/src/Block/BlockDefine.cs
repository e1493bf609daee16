using System;
using CaltaFen.Portal.Home.Config;

namespace CaltaFen.Portal.Home.Block
{
    /// <summary>
    /// 首页块配置
    /// </summary>
    [Serializable]
    public class BlockDefine
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 首页编号
        /// </summary>
        public string HomeId { get; set; }

        /// <summary>
        /// 容器编号
        /// </summary>
        public string ContainerId { get; set; }

        /// <summary>
        /// 块类型
        /// </summary>
        public string BlockType { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        /// 块模板编号
        /// </summary>
        public string BlockTemplateId { get; set; }

        /// <summary>
        /// 块内容模板编号
        /// </summary>
        public string ContentTemplateId { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public decimal Height { get; set; }        

        /// <summary>
        /// 块内容配置
        /// </summary>
        public BlockContentConfig ContentConfig { get; set; }        
    }
}
