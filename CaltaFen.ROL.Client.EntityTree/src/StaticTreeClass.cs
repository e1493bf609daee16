using System;
using System.Text.RegularExpressions;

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

        /// <summary>
        /// 静态树脚本中的一项："实体键":"标题"（标题中的双引号以 \" 转义）
        /// </summary>
        private static readonly Regex EntityEntry = new Regex("\"((?:[^\"\\\\]|\\\\.)*)\":\"((?:[^\"\\\\]|\\\\.)*)\"");

        /// <summary>
        /// 取实体视图的键值表（实体键 → 标题），来自缓存的静态树脚本；取不到时返回 null。
        /// </summary>
        public static HashList<string, string> GetHashList(int entityViewId)
        {
            return ParseHashList(GetEntityStr(entityViewId, false));
        }

        /// <summary>
        /// 从实体树脚本中读出各项的键与标题，一个键只取第一次出现的标题。
        /// </summary>
        public static HashList<string, string> ParseHashList(string entityStr)
        {
            if (entityStr == null)
            {
                return null;
            }
            var hashList = new HashList<string, string>();
            foreach (Match match in EntityEntry.Matches(entityStr))
            {
                string key = match.Groups[1].Value.Replace("\\\"", "\"");
                if (!hashList.ContainsKey(key))
                {
                    hashList.Add(key, match.Groups[2].Value.Replace("\\\"", "\""));
                }
            }
            return hashList;
        }
    }
}
