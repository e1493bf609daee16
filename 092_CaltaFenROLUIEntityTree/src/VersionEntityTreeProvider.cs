/*
 * A plain settable property bag implementing IVersionEntityTreeProvider. It carries the version
 * period mode, dated-version support, the query version date, the selected tree node, view IDs,
 * the model name base and authority flags to the entity tree.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class VersionEntityTreeProvider : IVersionEntityTreeProvider
    {
        /// <summary>
        /// true 版本档期模式，时期接口中包含非物理表；
        /// false 基础模式，时期接口中包含物理表。
        /// </summary>
        public string VersionPeriod { get; set; }

        /// <summary>
        /// 支持带时效的版本
        /// </summary>
        public bool SupportDatedVersion { get; set; }

        /// <summary>
        /// 带时效查询维护页签所在树节点选择的版本时间。
        /// </summary>
        public string QueryVersionDate { get; set; }

        /// <summary>
        /// 实体树节点,用于初始化选中节点
        /// </summary>
        public HtmlTreeItem CurrentEntity { get; set; }


        /// <summary>
        /// Entity view ID for the tree; its use is not shown here.
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// 实体树ModelNameBase,用来在实体样式页签判断当前实体树是哪一个维度
        /// </summary>
        public string ModelNameBase { get; set; }

        /// <summary>
        /// View ID used for version lookups; only the value is held here.
        /// </summary>
        public int VersionViewId { get; set; }

        /// <summary>
        /// 功能权限标志
        /// </summary>
        public int AuthorityOperations { get; set; }
    }
}
