using System;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 客户端静态树的公共设置：取静态树（服务器 StaticTreeCacheManager）时所用的版本时间、期间与操作。
    /// </summary>
    public static class StaticTreeClass
    {
        /// <summary>
        /// 取静态树的版本时间（调用方取期间的最后日期）
        /// </summary>
        public static DateTime Time { get; set; }

        /// <summary>
        /// 当前期间
        /// </summary>
        public static string CurPeriod { get; set; }

        /// <summary>
        /// 取静态树时的操作
        /// </summary>
        public static int Operation { get; set; }

        /// <summary>
        /// 取实体视图的实体树字符串。byState 为真时按本类的当前期间与操作取（服务器据此按状态生成树），
        /// 否则取缓存的静态树。
        /// </summary>
        public static string GetEntityStr(int entityViewId, bool byState)
        {
            var staticTree = new StaticTree.StaticTree();
            return byState
                ? staticTree.GetEntityStr(entityViewId, CurPeriod, Operation)
                : staticTree.GetEntityStr(entityViewId, null, 0);
        }
    }
}
