/*
 * Caches generated static-tree scripts as UTF-8 bytes in one process-wide dictionary. Keys are
 * "entity_" plus the entity view id, and entries are removed by key substring or all at once.
 * Every dictionary access takes a lock on the dictionary itself. The class also converts
 * browser-style time strings to UTC+8.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.UI.EntityTree.StaticTree
{
    /// <summary>
    /// 静态树缓存管理：按键（含实体视图 ID 等关键字）缓存的静态树信息
    /// </summary>
    public static class StaticTreeCacheManager
    {
        private static readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();

        /// <summary>
        /// 删除键中含有关键字的静态树缓存（如实体视图 ID）
        /// </summary>
        public static void DelStaticTreeCacheByKeyWord(string keyWord)
        {
            lock (_cache)
            {
                // ToList copies the matching keys first, because removing entries while
                // enumerating Keys throws. Matching is by substring, so keyword "1" also removes
                // entity_12.
                foreach (string key in _cache.Keys.Where(k => k.Contains(keyWord)).ToList())
                    _cache.Remove(key);
            }
        }

        /// <summary>
        /// 删除全部静态树缓存
        /// </summary>
        public static void DelAllStaticTreeCahce()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        /// <summary>
        /// 取实体视图的静态树脚本（UTF-8 字节）：缓存中没有或 rebuild 为真时由 EnumDataHtmlGenerator 生成并存入缓存。
        /// 缓存键含实体视图 ID，DelStaticTreeCacheByKeyWord 按视图 ID 删除它。
        /// reserved：调用方都传 0，不使用。
        /// </summary>
        public static byte[] GetStaticTreeInfoByEntityViewId(CaltaFen.Nep.IContext context, int entityViewId, bool rebuild = false, int reserved = 0)
        {
            string key = "entity_" + entityViewId;
            byte[] info;
            lock (_cache)
            {
                // The lock is released while the script is generated. Two callers missing the same
                // key may both generate it, and the later store wins.
                if (!rebuild && _cache.TryGetValue(key, out info))
                    return info;
            }
            info = Encoding.UTF8.GetBytes(new CaltaFen.ROL.BLL.EnumDataHtmlGenerator(context).GetStaticTreeInfoByEntityViewId(entityViewId));
            lock (_cache)
            {
                _cache[key] = info;
            }
            return info;
        }

        /// <summary>
        /// 把时间字符串（可带时区，如浏览器的 "... GMT+0800 (中国标准时间)"）换成北京时间的字符串；
        /// 不是时间的字符串原样返回
        /// </summary>
        public static string GetBJTimeBystrTimeString(string strTime)
        {
            if (string.IsNullOrEmpty(strTime))
                return strTime;
            // First drops a trailing parenthesised zone name. The second pattern then rewrites
            // "Www Mmm d yyyy hh:mm:ss GMT+hhmm" as "d Mmm yyyy hh:mm:ss +hh:mm", which
            // DateTimeOffset.TryParse reads.
            string text = Regex.Replace(strTime, @"\s*\(.*\)\s*$", "");
            text = Regex.Replace(text, @"^\w{3}\s+(\w{3})\s+(\d{1,2})\s+(\d{4})\s+([\d:]+)\s+(?:GMT|UTC)([+-]\d{2})(\d{2})$", "$2 $1 $3 $4 $5:$6");
            // 不带时区的时间已是本地（北京）时间，原样返回
            DateTimeOffset time;
            // Only text ending in Z or a numeric offset is converted; anything else, or text that
            // fails to parse, returns the original input.
            if (!Regex.IsMatch(text, @"(Z|[+-]\d{2}:?\d{2})$")
                || !DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                return strTime;
            // Shifts the instant to UTC+8, so a clock time of 10:30:00 at +00:00 prints as
            // 18:30:00.
            return time.ToOffset(TimeSpan.FromHours(8)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
