/*
 * Keeps one process-wide list of table names, guarded by locking the list itself. Contains both
 * checks and registers: the first call for a name records it and returns false. Later calls for
 * that name return true until DeleteCache removes it or ResetCach clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    public class TempTableCacheManager
    {
        private static readonly List<string> _temtablelist = new List<string>();
        public static Boolean Contains(string tableName)
        {
            // Null or empty names are never recorded and always report false.
            if (String.IsNullOrEmpty(tableName))
            {
                return false;
            }
            lock (_temtablelist)
            {
                for (int i = 0; i < _temtablelist.Count; i++)
                {
                    if (_temtablelist[i] == tableName)
                    {
                        return true;
                    }
                }

                // The check and the add run under one lock, so two threads can never both get
                // false for the same name.
                _temtablelist.Add(tableName);
            }          
           
            return false;
        }
        /// <summary>
        /// 用于在无进度任务时，首次，重复导入情况调用。
        /// </summary>
        public static void ResetCach()
        {
            lock (_temtablelist)
            {
                //一切重来
                _temtablelist.Clear();
            }
        }

        public static ICollection<string> GetTempList()
        {
            // The read-only wrapper is over the live list, so later additions and clears show
            // through it.
            return _temtablelist.AsReadOnly();
        }


        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="talbeName">主表英文名</param>
        /// <returns></returns>
        public static Boolean DeleteCache(string talbeName)
        {
            try
            {
                lock (_temtablelist)
                {
                    if (_temtablelist.Contains(talbeName))
                        _temtablelist.Remove(talbeName);
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
