/*
 * Keeps three lists of log IDs per instance, one for full loads, one for searches and one for
 * filtered queries, so paging does not re-run the ID query each time. GetCacheObj picks the list
 * from the condition and fills it from the log runtime controller only when it is empty; the query
 * methods then cut a window of IDs from it and ask the controller for the matching log items. A
 * list is refreshed only after SetCacheObjNull replaces it, and RemoveItem drops a deleted ID from
 * every list.
 */
using System.Collections.Generic;
using CaltaFen.Framework.Caching;
using CaltaFen.Nep;
using CaltaFen.Nep.SAL;


namespace CaltaFen.ROL.Definitions
{
    public class SystemLogCache
    {
        #region Fields
        /// <summary>
        /// SQL语句中单行的数量，防止版本二从前台传过到服务端的SQL语句过长，导致标记号为NULL，IIS服务器对长度有影响
        /// </summary>
        private const int sqlLen = 800;
        private IContext _context;
        /// <summary>
        /// An empty list means not yet loaded, so a query that truly finds no logs is re-run on
        /// every call.
        /// </summary>
        private IList<int> _logCache = new List<int>();
        private IList<int> _logSearchCache = new List<int>();
        private IList<int> _logLeachCache = new List<int>();

        #endregion

        #region Constructors
        /// <summary>
        /// 日志缓存构造函数
        /// </summary>
        /// <param name="context">上下文</param>
        public SystemLogCache(IContext context)
        {
            _context = context;
        }

        #endregion

        #region Methods
        /// <summary>
        /// 根据查询条件获取缓存对象
        /// </summary>
        /// <param name="logCondition">查询条件对象</param> 
        /// <returns>查询后日志IDs</returns>
        private IList<int> GetCacheObj(ISystemLogCondition logCondition, int userid, out int arySize)
        {
            arySize = 0;
            ISystemLogRuntimeController systemLogManager = SystemLogManagerFactory.NewInstance();

            // 条件是否设置为null, 如果条件设置为null，则查询条件里只有模块、计算机名称、最末记录序号
            if (logCondition == null)
            {
                // With no condition the full list is used and the returned size stays 0, which
                // callers pass on to ParseToStr.
                if (_logCache.Count == 0)
                {
                     this._logCache = systemLogManager.QueryLogsIdByCondition(null,userid,null,"desc");   
                }
                return this._logCache;
            }


            // 序号分段截取长度
            arySize = logCondition.rowEnd - logCondition.rowStart;
            // IsLoad takes precedence over any search text or cache type.
            if (logCondition.IsLoad)
            {
                if (_logCache.Count == 0)
                {
                    this._logCache = systemLogManager.QueryLogsIdByCondition(logCondition, userid, null, "desc");   
                }
                // arySize holds rowEnd minus rowStart, so rows 40 to 60 give 20; when that is
                // negative the whole list's count is used instead.
                if (arySize < 0)
                {
                    arySize = _logCache.Count;
                }
                
                return this._logCache;
            }
            // Search text alone is not enough; CacheType must also be Search, otherwise the
            // filtered list is used.
            if (!string.IsNullOrEmpty(logCondition.FindContent) && logCondition.CacheType == LogCacheType.Search)
            {
                if (_logSearchCache.Count == 0)
                {
                    this._logSearchCache = systemLogManager.QueryLogsIdByCondition(logCondition, userid, null, "desc");   
                }
                if (arySize < 0)
                {
                    arySize = _logSearchCache.Count;
                }
                return this._logSearchCache;
            }
           
            // All remaining conditions share the filtered list, so a new filter reuses the old IDs
            // until SetCacheObjNull(Leach) clears it.
            if (this._logLeachCache.Count == 0)
            {
                this._logLeachCache = systemLogManager.QueryLogsIdByCondition(logCondition, userid, null, "desc");
            }
            if (arySize < 0)
            {
                arySize = _logLeachCache.Count;
            }
             
            return this._logLeachCache;
        }

        /// <summary>
        /// 区域内根据查询条件获取日志IDs
        /// </summary>
        /// <param name="logCondition">查询条件</param>
        /// <param name="userid">用户id</param> 
        /// <param name="cache">缓存条件</param>
        /// <param name="addNum">开始取值数</param>  
        /// <returns>查询后日志IDs</returns>
        private List<int> QueryLogsId(ISystemLogCondition logCondition, int userid, IList<int> cache, int addNum)
        {
            // Passes the full count, which ParseToStr trims to the IDs from addNum to the end of
            // the cache.
            Dictionary<int, string[]> dictQuery = this.ParseToStr(addNum, cache, cache.Count);
            ISystemLogRuntimeController systemLogManager = SystemLogManagerFactory.NewInstance();
            List<int> listIds = new List<int>(); 
            IList<int> resultLogIds;
            // Each chunk of at most 800 IDs is a separate controller query; results are appended
            // in chunk order.
            foreach (string[] ids in dictQuery.Values)
            {
                resultLogIds = systemLogManager.QueryLogsIdByCondition(logCondition, userid, ids, "desc");
                if (resultLogIds != null && resultLogIds.Count > 0)
                {
                    listIds.AddRange(resultLogIds);
                }

            }
            return listIds;

        }

        /// <summary>
        /// 将id解析为Dictionary分段，每段最多sqlLen个id
        /// </summary>
        /// <param name="addNum">开始取id的序号</param>
        /// <param name="cache">id缓存</param>
        /// <param name="arySize">需要解析的序号长度</param>
        /// <returns>分段后的Dictionary</returns>
        private Dictionary<int, string[]> ParseToStr(int addNum, IList<int> cache, int arySize)
        {
            // Zero requested IDs yields null rather than an empty dictionary; QueryLogItems and
            // QueryAllLogItems test for both.
            if (arySize == 0)
            {
                return null;
            }
            // Clamps the window to the cache end: addNum 20 with 20 IDs asked from a 30-ID cache
            // takes only 10; if addNum is past the end the count goes negative, the loop does not
            // run and the dictionary is empty.
            if (arySize + addNum > cache.Count)
            {
                arySize = cache.Count - addNum;
            }
            //分段后的Dictionary
            Dictionary<int, string[]> dict = new Dictionary<int, string[]>();
            //Dictionary 序号开始位置
            int dictAry = 0;
            string[] str = null;
            int num = 0;
            for (int i = 0; i < arySize; i++)
            {
                //取str数组的长度
                if (i == 0)
                {
                    // The first array is sized to the smaller of arySize and sqlLen, so 300 IDs
                    // give one 300-slot array and 1000 IDs start with 800.
                    int a = arySize - i > sqlLen ? sqlLen : arySize - i;
                    str = new string[a];
                }
                str[num] = cache[i + addNum].ToString();
                num++;
                //每段里最多为sqlLen个id
                if (num >= sqlLen || i == arySize - 1)
                {
                    // Keys run 0, 1, 2 in chunk order, so dict[0] is always the start of the
                    // window.
                    dict.Add(dictAry, str);
                    // The size uses arySize - i - 1, the ids still to come; for 1000 ids
                    // the second chunk gets 1000 - 799 - 1 = 200 slots, all of them filled.
                    int aryLen = arySize - i - 1 > sqlLen ? sqlLen : arySize - i - 1;
                    str = new string[aryLen];
                    num = 0;
                    dictAry++;
                }


            }

            return dict;
        }

        #endregion
        #region ISystemLogCacheManager 成员

        /// <summary>
        /// 根据查询条件，获取日系列表(区域缓存)
        /// </summary>
        /// <param name="logCondition">查询条件 </param>
        /// <param name="userid">操作用户</param>
        /// <returns>Ilog系统表</returns>
        public IList<ISystemLog> QueryLogItems(ISystemLogCondition logCondition, int userid)
        {
            int dictAry = 0;
            //获取缓存列
            IList<int> cacheid = this.GetCacheObj(logCondition, userid, out dictAry);

            if (dictAry < 0)
            {
                dictAry = cacheid.Count;
            }
            if (cacheid.Count == 0)
            {
                IList<ISystemLog> logresult = new List<ISystemLog>();
                return logresult;
            }
           
            // The window starts at rowStart; with a null condition and a non-empty list it starts
            // at 0 with size 0, so ParseToStr returns null and the controller receives null.
            Dictionary<int, string[]> dict = this.ParseToStr(logCondition == null ? 0 : logCondition.rowStart, cacheid, dictAry);
            
            ISystemLogRuntimeController systemLogManager = SystemLogManagerFactory.NewInstance();

            // Only the first chunk is fetched, so a page returns the logs for at most 800 IDs;
            // QueryAllLogItems fetches every chunk.
            return systemLogManager.QueryLogItems(dict == null || dict.Count == 0 ? null : dict[0]);//获取日系统志集合
        }
        /// <summary>
        /// 根据查询条件，获取日系列表(区域缓存)
        /// </summary>
        /// <param name="logCondition">查询条件 </param>
        /// <param name="userid">操作用户</param>
        /// <returns>Ilog系统表</returns>
        public IList<ISystemLog> QueryExportLogItems(ISystemLogCondition logCondition, int userid)
        {
            int dictAry = 0;
            
            //获取缓存列
            IList<int> cacheid = this.GetCacheObj(logCondition, userid, out dictAry);

            int addnum = 0;
            int arqySize = dictAry;

            if (logCondition != null && logCondition.rowStart > 0)
            {
                addnum = logCondition.rowStart;
            }
            // Here rowEnd is an end index, not a length: rows 100 to 250 read cacheid[100] through
            // cacheid[249]; without a positive rowEnd the GetCacheObj size serves as the end.
            if (logCondition != null && logCondition.rowEnd > 0)
            {
                arqySize = logCondition.rowEnd;
            }
            // Caps the end at the list size; a null condition gives size 0 and an empty result.
            if (arqySize > cacheid.Count)
            {
                arqySize = cacheid.Count;
            }

             string sql = "";
             string[] sqlStr = new string[1];
            ISystemLogRuntimeController systemLogManager = SystemLogManagerFactory.NewInstance();
             List<ISystemLog> logresult = new List<ISystemLog>();
            
            for (int i = addnum; i < arqySize; i++)
            {
                sql += cacheid[i] + ",";
                //拼接长度达到上限或到达末尾时查询一次
                if (sql.Length >= sqlLen || i == arqySize - 1)
                {
                    // Each flush sends one comma-joined string as the single array element; sqlLen
                    // here counts characters, so six-digit IDs (7 characters with the comma) flush
                    // after 115 IDs at 805 characters.
                    sqlStr[0] = sql.TrimEnd(',');
                    
                    IList<ISystemLog> t = systemLogManager.QueryLogItems(sqlStr);

                    if (t != null && t.Count > 0)
                    {
                        logresult.AddRange(t);
                    }
                    sql = "";
                }
            }
            
            return logresult;

        }
        /// <summary>
        /// 获取全部日志列表（区域缓存）
        /// </summary>
        /// <returns>日志系列</returns>
        public IList<ISystemLog> QueryAllLogItems(ISystemLogCondition logCondition, int userid)
        {
            int dictAry = 0;
            IList<ISystemLog> resultid;
             
            IList<int> cacheid = this.GetCacheObj(logCondition, userid, out dictAry);
            if (dictAry < 0)
            {
                dictAry = cacheid.Count;
            }
            if (cacheid.Count == 0)
            {
                return new List<ISystemLog>();
            }
             
            // Same window as QueryLogItems, but every chunk is fetched below, so a window of 1000
            // IDs makes two controller calls.
            Dictionary<int, string[]> dict = this.ParseToStr(logCondition == null ? 0 : logCondition.rowStart, cacheid, dictAry);
             
            ISystemLogRuntimeController systemLogManager = SystemLogManagerFactory.NewInstance();
            List<ISystemLog> logresult = new List<ISystemLog>();
            if (dict != null && dict.Count > 0)
            {
                //取出字段里面的所有数据
                foreach (string[] str in dict.Values)
                {
                    //取出logId对应的日志系列
                    resultid = systemLogManager.QueryLogItems(str);
                    if (resultid != null && resultid.Count > 0)
                    {
                        logresult.AddRange(resultid);
                    }
                };
            }
            return logresult;
        }
 
        /// <summary>
        /// 获取日志记录数（区域缓存）
        /// </summary>
        /// <returns>日志记录数</returns>
        public int GetLogCount(ISystemLogCondition logCondition)
        {
            // Mirrors GetCacheObj's choice of list, except that any non-empty FindContent selects
            // the search list here without the CacheType test; it only counts and never loads, so
            // it returns 0 before the first query.
            if (logCondition == null)
            {
                return this._logCache.Count;
            }
            if (logCondition.IsLoad)//刷新查询
            {
                return this._logCache.Count;
                
            }
            if (!string.IsNullOrEmpty(logCondition.FindContent))//查询查询
            {
                return this._logSearchCache.Count;
            }
            return this._logLeachCache.Count;
        }

        /// <summary>
        /// 删除缓存中指定记录的日志（内存情况、CheckCacheOnWrite = True）
        /// </summary>
        /// <param name="logId">删除日志记录的ID</param>
        public void RemoveItem(int logId)
        {
            // Remove drops the first matching ID in each list; the Count checks skip lists not yet
            // loaded.
            if (_logCache.Count > 0)
            {
                _logCache.Remove(logId);
            }
            if (_logSearchCache.Count > 0)
            {
                _logSearchCache.Remove(logId);
            }
            if (_logLeachCache.Count > 0)
            {
                _logLeachCache.Remove(logId);
            }
        }

        /// <summary>
        /// 重新查询（数据作废）
        /// </summary>
        /// <param name="cacheType">要查询的日志类型</param>
        public void SetCacheObjNull(LogCacheType cacheType)
        {
             
            // Replacing a list with an empty one makes the next GetCacheObj for that type
            // re-query; any other type value changes nothing.
            switch (cacheType)
            {
                case LogCacheType.All :
                    this._logCache = new List<int>();
                    break;
                case LogCacheType.Search:
                    this._logSearchCache = new List<int>();
                    break;
                case LogCacheType.Leach:
                    this._logLeachCache = new List<int>();
                    break;
                default:
                    break;
                    
            }
        }
        #endregion
    }
}
