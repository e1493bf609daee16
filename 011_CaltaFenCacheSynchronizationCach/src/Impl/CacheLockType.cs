/*
 * Lists the kinds of cache that can be synchronized or locked in the nested CacheType enum, from
 * formulas and authority data to query modes, calibers and portal definitions. The outer class
 * holds no state and only scopes the enum, so callers write CacheLockType.CacheType.Entity.
 * Members take implicit values in declaration order, from 0 for Formula to 14 for
 * PortalDefinition, so any stored numeric value shifts if a member is inserted before the end.
 */
namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    public class CacheLockType
    {
        /// <summary>
        /// A public parameterless constructor; no member of the class needs an instance.
        /// </summary>
        public CacheLockType() { }
        /// <summary>
        /// 服务器列表类型
        /// </summary>
        public enum CacheType
        {
            /// <summary>
            /// 公式
            /// </summary>
            Formula,
            /// <summary>
            /// 权限
            /// </summary>
            Authority,
            /// <summary>
            /// 数据域
            /// </summary>
            DataArea,
            /// <summary>
            /// 实体
            /// </summary>
            Entity,
            /// <summary>
            /// 报表表
            /// </summary>
            Table,
            /// <summary>
            /// 公式方案
            /// </summary>
            FormulaScheme,
            /// <summary>
            /// 用户链接
            /// </summary>
            UserLink,
            /// <summary>
            /// 视图访问次数
            /// </summary>
            ViewCount,
            /// <summary>
            /// 系统设置（加载方式是否立即生成）
            /// </summary>
            SystemOption,
            /// <summary>
            /// 查询模式组
            /// </summary>
            QueryModalGroup,
            /// <summary>
            /// 自定义查询模式
            /// </summary>
            QueryModalDefine,
            /// <summary>
            /// 口径组
            /// </summary>
            CaliberGroup,
            /// <summary>
            /// 口径定义
            /// </summary>
            CaliberDefine,
            /// <summary>
            /// 口径项目
            /// </summary>
            CaliberItem,
            /// <summary>
            /// 门户定义
            /// </summary>
            PortalDefinition
        }
    }
}
