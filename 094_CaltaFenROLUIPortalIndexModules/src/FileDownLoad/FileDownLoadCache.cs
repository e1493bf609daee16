/*
 * Holds prepared download descriptors in one Dictionary kept in the ASP.NET application cache
 * under "filedownloadcache" and keyed by FileDataDownLoad.ID. All three methods take the same
 * static lock around their whole body, so lookups and inserts within the process do not
 * interleave. The first insert creates the dictionary with a one-day absolute expiry and High
 * priority. When the cache drops it, every entry goes at once and the next insert starts a new
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;

namespace CaltaFen.ROL.UI.PortalIndexModules.FileDownLoad
{
    public class FileDownLoadCache
    {
        public const string FileDownLoadCachestr = "filedownloadcache";

        /// <summary>
        /// Dictionary is not thread-safe, so any new code touching the cached dictionary must take
        /// this lock too.
        /// </summary>
        private static readonly object fileDownLoadCacheLock = new object();

        /// <summary>
        /// 判断是否存在缓存对象
        /// </summary>
        /// <param name="fileDownLoadDataId"></param>
        /// <returns></returns>
        public static bool HasFileDownLoadCache(int fileDownLoadDataId)
        {
            bool flag = false;
            // The lock's body is the if statement below, including its else branch where present.
            lock (fileDownLoadCacheLock)
            if (HttpContext.Current.Cache[FileDownLoadCachestr] != null)
            {
                // The cast assumes nothing of another type was stored under the same key; anything
                // else throws InvalidCastException.
                Dictionary<int, FileDataDownLoad> fileDownLoadList = (Dictionary<int, FileDataDownLoad>)HttpContext.Current.Cache[FileDownLoadCachestr];
                if (fileDownLoadList.ContainsKey(fileDownLoadDataId))
                {
                    flag=true;
                }
            }
            // False when the cache holds no dictionary or the id is missing.
            return flag;
        }
        /// <summary>
        /// 根据fileDownLoadDataId获取一个预先生成好的下载文件信息
        /// </summary>
        /// <param name="fileDownLoadDataId"></param>
        /// <returns></returns>
        public static FileDataDownLoad GetFileDownLoadById(int fileDownLoadDataId)
        {
            FileDataDownLoad fddl=null;
            lock (fileDownLoadCacheLock)
            if (HttpContext.Current.Cache[FileDownLoadCachestr] != null)
            {
                Dictionary<int, FileDataDownLoad> fileDownLoadList = (Dictionary<int, FileDataDownLoad>)HttpContext.Current.Cache[FileDownLoadCachestr];
                if (fileDownLoadList.ContainsKey(fileDownLoadDataId))
                {
                    fddl = fileDownLoadList[fileDownLoadDataId];
                }
            }
            // Null when the cache holds no dictionary or the id is absent.
            return fddl;
        }
        /// <summary>
        /// 插入文件缓存对象
        /// </summary>
        /// <param name="fileDataDownLoad"></param>
        public static void InsertFileDownLoadDataToCache(FileDataDownLoad fileDataDownLoad)
        {
            lock (fileDownLoadCacheLock)
            if (HttpContext.Current.Cache[FileDownLoadCachestr] != null)
            {
                Dictionary<int, FileDataDownLoad> fileDownLoadList = (Dictionary<int, FileDataDownLoad>)HttpContext.Current.Cache[FileDownLoadCachestr];
                // An existing id is overwritten, so the last insert wins.
                if (fileDownLoadList.ContainsKey(fileDataDownLoad.ID))
                {
                    fileDownLoadList[fileDataDownLoad.ID] = fileDataDownLoad;
                }
                else
                {
                    fileDownLoadList.Add(fileDataDownLoad.ID, fileDataDownLoad);
                }
                HttpContext.Current.Cache[FileDownLoadCachestr] = fileDownLoadList;
            }
            else
            {
                Dictionary<int, FileDataDownLoad> fileDownLoadList=new Dictionary<int,FileDataDownLoad>();
                fileDownLoadList.Add(fileDataDownLoad.ID, fileDataDownLoad);
                // Cache.Add is only reached when no entry exists. It sets an absolute expiry one
                // day from now, no sliding expiry, High priority, and no dependency or removal
                // callback.
                HttpContext.Current.Cache.Add(FileDownLoadCachestr, fileDownLoadList, null,
                                              DateTime.Now.AddDays(1),
                                              System.Web.Caching.Cache.NoSlidingExpiration,
                                              System.Web.Caching.CacheItemPriority.High, null);
            }
        }

    }
}
