/*
 * Keeps one application-wide timestamp under the HomePortal_FileTime key in ASP.NET application
 * state, so callers can tell whether content changed after a time they cached. UpdateFileTime
 * stamps the current time, and FileIsModefy compares a given time against that stamp.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;

namespace CaltaFen.Portal
{
    public class CacheManager
    {
        /// <summary>
        /// 更新文件最后修改时间
        /// </summary>
        internal static void UpdateFileTime()
        {
            HttpContext.Current.Application["HomePortal_FileTime"] = DateTime.Now;
        }

        /// <summary>
        /// 比较文件最后修改时间
        /// </summary>
        public static bool FileIsModefy(DateTime time)
        {
            DateTime? lastfiletime = HttpContext.Current.Application["HomePortal_FileTime"] as DateTime?;
            // On the first check after startup no stamp exists yet, so the current time is stored;
            // any time taken before that call then counts as modified, e.g. a time from a minute
            // earlier returns true.
            if (!lastfiletime.HasValue)
            {
                lastfiletime = DateTime.Now;
                HttpContext.Current.Application["HomePortal_FileTime"] = lastfiletime;
            }
            if (lastfiletime == null)
            {
                return false;
            }
            else
            {
                return time < lastfiletime.GetValueOrDefault();
            }
        }
    }
}
