using System;

namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 公告栏属性配置
    /// </summary>
    [Serializable]
    public class CharacterProperty
    {
        /// <summary>
        /// 是否为默认展现
        /// </summary>
        public bool IsShow { get; set; }

        /// <summary>
        /// 是否为重要内容
        /// </summary>
        public bool IsImport { get; set; }

        /// <summary>
        /// 标题样式
        /// </summary>
        public string TitleStyle { get; set; }

        /// <summary>
        /// 是否最新
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 展示记录条数
        /// </summary>
        public int ShowDataCount { get; set; }
    }
}
